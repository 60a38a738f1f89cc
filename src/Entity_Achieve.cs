using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Achieve sheet: named sheets, each a list of rows (Param).
/// </summary>
public class Entity_Achieve : ScriptableObject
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
        public string Title_Ja;
        public string Caption_Ja;
    }
}
