// Stand-in for iTweenPath, iTween's path component: a named list of nodes set in the scene.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	// The nodes of the path with this name among the scene's iTweenPath components, or null.
	public static Vector3[] GetPath(string requestedName)
	{
		foreach (iTweenPath p in Object.FindObjectsOfType<iTweenPath>())
		{
			if (p.pathName == requestedName) return p.nodes.ToArray();
		}
		Debug.Log("iTweenPath: no path named " + requestedName);
		return null;
	}
}
