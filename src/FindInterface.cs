/*
 * Calls the action for every component implementing T on each ancestor of the transform, from the
 * nearest parent up to the root; the transform itself is skipped.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 親のオブジェクトに設定されたIEventSystemHandlerを取得する処理
/// </summary>
public static class FindInterface
{
	public static void DoParentEventSystemHandler<T>(this Transform self, Action<T> action)
	  where T : IEventSystemHandler
	{
		var comTransform = self.transform.parent;
		while (comTransform != null)
		{
			var list = comTransform.GetComponents<Component>();
			foreach (var com in list)
			{
				if (com is T)
					action((T)(IEventSystemHandler)com);
			}
			comTransform = comTransform.parent;
		}
	}
}
