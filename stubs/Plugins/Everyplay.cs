// Stand-in for Everyplay, the gameplay video recorder: keeps the recording state and counts the
// playbacks asked for and whether its window was asked to show, each written to the log; nothing is
// recorded, played or shown.
public static class Everyplay
{
	static bool recording;
	public static int playCount;

	public static bool IsSupported() { return true; }
	public static bool IsRecordingSupported() { return true; }
	public static bool IsRecording() { return recording; }
	public static void StartRecording() { recording = true; }
	public static void StopRecording() { recording = false; }
	public static void PlayLastRecording() { playCount++; UnityEngine.Debug.Log("Everyplay.PlayLastRecording"); }
	public static bool shown;
	public static void Show() { shown = true; UnityEngine.Debug.Log("Everyplay.Show"); }
}
