using System;
using UnityEngine;

/// <summary>
/// 編集不可用 Attribute
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{

}
