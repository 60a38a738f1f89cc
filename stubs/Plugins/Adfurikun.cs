// Stand-in for Adfurikun, the ad network plugin (AdfurikunUtility component, AdfurikunBannerAd):
// no ad is ever shown or requested; the custom-size ad and the interstitial record that they were
// asked for. An interstitial asked for stays "open" until the player's close (CloseIntersAd) sends
// its callback to the caller.
using UnityEngine;

public class AdfurikunUtility : MonoBehaviour
{
	public enum AdSize { Default }

	public float androidDensity = 1f;
	public string customSizeAppId;
	public float customSizeX;
	public bool customSizeShown;
	// the interstitial open (-1: none) and whom its close is sent to
	public int intersShown = -1;
	GameObject intersTarget;

	public void addCustomSizeAd(string appId, float x, float y, AdSize size, AdfurikunBannerAd.AndroidTransition transition)
	{
		customSizeAppId = appId;
		customSizeX = x;
	}

	public void showBannerAd(int index) { }
	public void hideBannerAd(int index) { }
	public void showCustomSizeAd(int index) { customSizeShown = true; }
	public void hideCustomSizeAd(int index) { customSizeShown = false; }

	public void showIntersAd(GameObject callbackTarget, int index)
	{
		intersShown = index;
		intersTarget = callbackTarget;
	}

	// The player closes the open interstitial: with its close button (AdfurikunIntersAdClose) or with
	// its custom button (AdfurikunIntersAdCustomClose), the index as argument
	public void CloseIntersAd(bool custom)
	{
		if (intersShown < 0) return;
		int index = intersShown;
		intersShown = -1;
		if (intersTarget != null) intersTarget.SendMessage(custom ? "AdfurikunIntersAdCustomClose" : "AdfurikunIntersAdClose", index);
	}
}

public class AdfurikunBannerAd
{
	public enum AndroidTransition { NORMAL }
}
