// Stand-in for Unity Ads (UnityEngine.Advertisements): reaches no network; once initialized an ad
// is ready, and a Show shows nothing, records its zone and writes it to the log. The video asked
// for stays "open", as an object of the scene, until the player ends it (AdvertisementView.End)
// with Finished, Skipped or Failed, which is sent to the caller's resultCallback.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool initialized;
		// the zone of every Show, in order
		public static readonly List<string> shown = new List<string>();

		public static void Initialize(string appId, bool testMode)
		{
			initialized = true;
		}

		public static bool isReady()
		{
			return initialized;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			shown.Add(zoneId);
			Debug.Log("Advertisement.Show " + zoneId);
			new GameObject("Advertisement").AddComponent<AdvertisementView>().options = options;
		}
	}

	// The open video: the player ends it
	public class AdvertisementView : MonoBehaviour
	{
		public ShowOptions options;

		public void End(ShowResult result)
		{
			Destroy(gameObject);
			if (options != null && options.resultCallback != null) options.resultCallback(result);
		}
	}
}
