// Stand-in for Adfurikun, the ad network plugin (AdfurikunUtility component, AdfurikunBannerAd):
// no ad is ever shown or requested; calls only record what was asked to be shown.
using UnityEngine;

public class AdfurikunUtility : MonoBehaviour
{
	public enum AdSize { Default }

	public float androidDensity = 1f;
	public string customSizeAppId;
	public bool bannerShown, customSizeShown;

	public void addCustomSizeAd(string appId, float x, float y, AdSize size, AdfurikunBannerAd.AndroidTransition transition)
	{
		customSizeAppId = appId;
	}

	public void showBannerAd(int index) { bannerShown = true; }
	public void hideBannerAd(int index) { bannerShown = false; }
	public void showCustomSizeAd(int index) { customSizeShown = true; }
	public void hideCustomSizeAd(int index) { customSizeShown = false; }

	// No interstitial appears, so none closes and the caller's close callbacks are never sent.
	public void showIntersAd(GameObject callbackTarget, int index) { }
}

public class AdfurikunBannerAd
{
	public enum AndroidTransition { NORMAL }
}
