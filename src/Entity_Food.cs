using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Food sheet: named sheets, each a list of rows (Param).
/// </summary>
public class Entity_Food : ScriptableObject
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
        public string Name_Ja;
        public string Name_En;
        public int Category;
    }
}
