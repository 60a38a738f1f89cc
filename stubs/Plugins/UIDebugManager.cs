// Stand-in for UIDebugManager, the on-screen debug console: writes each line to the log.
using UnityEngine;

public class UIDebugManager
{
	static UIDebugManager instance = new UIDebugManager();

	public static UIDebugManager Instance()
	{
		return instance;
	}

	public void Log(string text) { Debug.Log(text); }
	public void LogWarning(string text) { Debug.LogWarning(text); }
	public void LogError(string text) { Debug.LogError(text); }
}
