/*
 * A ScriptableObject holding a list of named sheets, each with its own list of rows of type T.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シートデータ: 名前つきのシートごとに行(Param)のリストを持つ
/// </summary>
public class EntitySheet<T> : ScriptableObject
{
    public List<Sheet> sheets = new List<Sheet>();

    [System.Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<T> list = new List<T>();
    }
}
