/*
 * Sends Google Analytics hits through the assigned GA component: a session start, a scene view and
 * a session end at startup, and events on request.
 */
using UnityEngine;

public class AnalyticsManager : SingletonMonoBehaviour<AnalyticsManager>
{
	public CGoogleAnalytics GA;

	void Start()
	{
		GA.analytics.TrackSession(true);//セッション開始の通知
		GA.analytics.TrackAppview(Application.loadedLevelName);//シーンが開始された通知
		GA.analytics.TrackSession(false);//セッション終了の通知
	}

	public void SendEvent(string eventCategory, string eventLabel, string eventAction, int value){
		GA.analytics.TrackEvent(eventCategory,eventLabel,eventAction,value);
	}
}
