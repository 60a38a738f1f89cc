// Stand-in for SocialConnector, the native share sheet: records what was shared and writes it to the
// log, shows nothing.
public static class SocialConnector
{
	public static int shareCount;
	public static string sharedText, sharedUrl, sharedImagePath;

	public static void Share(string text, string url, string imagePath)
	{
		shareCount++;
		sharedText = text;
		sharedUrl = url;
		sharedImagePath = imagePath;
		UnityEngine.Debug.Log("SocialConnector.Share " + text + " " + url + " " + imagePath);
	}
}
