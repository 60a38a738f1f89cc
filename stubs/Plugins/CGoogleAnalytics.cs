// Stand-in for CGoogleAnalytics, the Google Analytics component: sends nothing, records each
// tracked session, app view and event in a list.
using System.Collections.Generic;
using UnityEngine;

public class CGoogleAnalytics : MonoBehaviour
{
	public static List<string> tracked = new List<string>();

	// The scripts track through GA.analytics; here that is the component itself.
	public CGoogleAnalytics analytics
	{
		get { return this; }
	}

	public void TrackSession(bool start)
	{
		tracked.Add(start ? "session start" : "session end");
	}

	public void TrackAppview(string screen)
	{
		tracked.Add("appview " + screen);
	}

	public void TrackEvent(string category, string label, string action, int value)
	{
		tracked.Add("event " + category + " " + label + " " + action + " " + value);
	}
}
