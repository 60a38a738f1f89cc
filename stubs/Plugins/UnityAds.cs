// Stand-in for Unity Ads (UnityEngine.Advertisements): reaches no network; once initialized an ad
// is ready, and a Show shows nothing, records its zone and answers with result (Failed unless a
// test's own call sets it).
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
		// what every Show answers
		public static ShowResult result = ShowResult.Failed;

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
			if (options != null && options.resultCallback != null) options.resultCallback(result);
		}
	}
}
