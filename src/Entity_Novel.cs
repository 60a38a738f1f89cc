using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Novel sheet: named sheets, each a list of rows (Param).
/// </summary>
public class Entity_Novel : ScriptableObject
{
    public List<Sheet> sheets = new List<Sheet>();

    [System.Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    [System.Serializable]
    public class Param
    {
        public string Method;
        public string Character;
        public string Text_Ja;
    }
}
