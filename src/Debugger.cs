/*
 * Logs a list's element type, count and items, each through its ToString, via DebugManager.Log.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Debugger
{
    /// <summary>
    /// リストの中身をログに出す
    /// </summary>
    public static void List<T>(List<T> _list)
    {
        DebugManager.Log("List<" + typeof(T).Name + "> Count:" + _list.Count + " [" + string.Join(", ", _list) + "]");
    }
}
