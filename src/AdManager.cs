/*
 * Shows ads from several networks: AdMob banners and interstitials, Adfurikun custom-size banners
 * and interstitials, and Unity Ads videos. Which network serves each slot comes from setting
 * strings in DataManager. The public ShowBanner, ShowSmartBanner and ShowInters methods dispatch
 * on those strings to the network-specific helpers below, and HideBanner hides every banner
 * network at once. AdMob views are kept in fields and reused. Each Adfurikun call looks up the
 * AdfurikunUtility object by name and does nothing if the object or its component is absent.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class AdManager : SingletonMonoBehaviour<AdManager>
{
	public const string UNITYADS_IOS = "YOUR_UNITYADS_IOS_GAME_ID";
	public const string UNITUADS_ANDROID = "YOUR_UNITYADS_ANDROID_GAME_ID";
	public const string ADMOB_BANNER_ANDROID = "YOUR_ADMOB_BANNER_ANDROID_UNIT_ID";
	public const string ADMOB_INTERS_ANDROID = "YOUR_ADMOB_INTERS_ANDROID_UNIT_ID";

	/// <summary>
	/// Set on the first frame the Main scene is running, so the Adfurikun custom ad is registered
	/// only once for the life of this object.
	/// </summary>
	bool initializedAdfuriCustum;
	BannerView bannerView;
	BannerView smartBannerView;
	InterstitialAd interstitial;
	/// <summary>
	/// True while the Adfurikun banner is meant to be up; it keeps ShowBannerAdfuri from showing it
	/// twice, and HideBannerAdfuri clears it.
	/// </summary>
	[ReadOnly] public bool isDisplayBanner;

	/// <summary>
	/// Polls the scene name every frame rather than reacting to a scene load; after registration,
	/// later frames do nothing beyond the name check.
	/// </summary>
	void Update(){

		if (Application.loadedLevelName == "Main"){

			string _id = "YOUR_ADFURIKUN_APP_ID";

			if(!initializedAdfuriCustum){

				initializedAdfuriCustum = true;
				
				GameObject _utility = GameObject.Find("AdfurikunUtility");
				
				if(_utility != null){
					AdfurikunUtility _script = _utility.GetComponent<AdfurikunUtility>();
					
					if(_script != null){
						// The x offset is the screen width minus 320 scaled by density: with a
						// screen 1080 wide and density 3 it is 1080 - 960 + 0.5 = 120.5.
						_script.addCustomSizeAd(_id,
						                        Screen.width - 320 * _script.androidDensity + 0.5f,
						                        0,
						                        AdfurikunUtility.AdSize.Default,
						                        AdfurikunBannerAd.AndroidTransition.NORMAL);
					}
				}
			}

		}

	}

	public void ShowBanner(){

		// Unrecognised values fall to the default and show the Adfurikun banner; only "none" shows
		// nothing.
		switch(DataManager.Instance.ad_banner)
		{
			case "admob":
				ShowBannerAdMob();
				break;

			case "adfuri":
				ShowBannerAdfuri();
				break;

			case "rand":

				// Range with int bounds excludes the upper bound, so this yields 0 or 1 with equal
				// odds.
				switch(UnityEngine.Random.Range(0, 2)){
					case 0:
						ShowBannerAdMob();
						break;
					
					case 1:
						ShowBannerAdfuri();
						break;
				}
				
				break;


			case "none":
				break;
			
			default:
				ShowBannerAdfuri();
				break;
		}

	}

	public void ShowSmartBanner(){
		
		// Every value other than "none", including "iad" and both "rand" outcomes, ends in the
		// AdMob smart banner.
		switch(DataManager.Instance.ad_smartbanner)
		{
			case "admob":
				ShowSmartBannerAdMob();
				break;

			case "iad":
				ShowSmartBannerAdMob();
				break;

			case "rand":

				switch(UnityEngine.Random.Range(0, 2)){
					case 0:
						ShowSmartBannerAdMob();
						break;

					case 1:
						ShowSmartBannerAdMob();
						break;
				}
				
				break;

				
			case "none":
				break;
			
			default:
				ShowSmartBannerAdMob();
				break;
		}
		
	}

	/// <summary>
	/// Hides all three banners whichever one the settings chose, and resets isDisplayBanner through
	/// HideBannerAdfuri.
	/// </summary>
	public void HideBanner(){

		HideBannerAdfuri();
		HideBannerAdMob();
		HideSmartBannerAdMob();

	}

	public void ShowInters(){

		switch(DataManager.Instance.ad_inters)
		{
			case "admob":
				ShowIntersAdMob();
				break;

			case "adfuri":
				ShowIntersAdfuri();
				break;

			case "rand":

				switch(UnityEngine.Random.Range(0, 2)){
					case 0:
						ShowIntersAdMob();
						break;

					case 1:
						ShowIntersAdfuri();
						break;
				}
				
				break;

				
			case "none":
				break;
			
			default:
				ShowIntersAdfuri();
				break;
		}	
		
	}

	public void SetUnityAdsID(){
		DebugManager.Log("UnityAdsIDセット");
		// Initialized with the Android ID on every platform; the second argument is the test-mode
		// flag, here off.
		Advertisement.Initialize (UNITUADS_ANDROID, false);
	}

	public void ShowUnityAds(){

		// If no ad is ready the call does nothing and no callback is set up.
		if (Advertisement.isReady())
		{
			
			ShowOptions options = new ShowOptions();
			options.pause = true;
			
			options.resultCallback = result => {
				
				// The result is matched by its name as text; skipped and finished views both play
				// the same sound.
				switch(result.ToString()){
					
				case "Failed":
					DebugManager.Log ("視聴失敗");
					break;
					
				case "Skipped":
					SoundManager.Instance.PlaySE(SoundManager.Instance.SE_twinkle);
					DebugManager.Log ("視聴スキップ");
					break;
					
				case "Finished":
					SoundManager.Instance.PlaySE(SoundManager.Instance.SE_twinkle);
					DebugManager.Log ("視聴完了");
					break;
				}
			};

			Advertisement.Show(null,options);
			
		}
	}

	public void ShowBannerAdMob(){

		// The banner is made and loaded once; later calls show it again.
		if(bannerView == null){
			// Placed at the top; the smart banner below uses the same unit ID but sits at the
			// bottom.
			bannerView = new BannerView(ADMOB_BANNER_ANDROID, AdSize.Banner, AdPosition.Top);
			bannerView.LoadAd(new AdRequest.Builder().Build());
		}
		bannerView.Show();
	}

	public void HideBannerAdMob(){

		if(bannerView != null){
			bannerView.Hide();
		}
	}

	public void ShowSmartBannerAdMob(){

		if(smartBannerView == null){
			smartBannerView = new BannerView(ADMOB_BANNER_ANDROID, AdSize.SmartBanner, AdPosition.Bottom);
			smartBannerView.LoadAd(new AdRequest.Builder().Build());
		}
		smartBannerView.Show();
	}
	
	public void HideSmartBannerAdMob(){

		if(smartBannerView != null){
			smartBannerView.Hide();
		}
	}
	
	public void ShowIntersAdMob(){

		// Each call loads a fresh interstitial and shows it once it has loaded.
		if(interstitial != null){
			// The previous ad is destroyed before the field is replaced, so only one interstitial
			// and its AdLoaded handler stay alive.
			interstitial.Destroy();
		}
		interstitial = new InterstitialAd(ADMOB_INTERS_ANDROID);
		interstitial.AdLoaded += HandleIntersAdMobLoaded;
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}

	/// <summary>
	/// Shows whatever the field holds when the event fires: the ad that raised it, unless a later
	/// ShowIntersAdMob has replaced it first.
	/// </summary>
	void HandleIntersAdMobLoaded(object sender, System.EventArgs args){
		interstitial.Show();
	}

	public void ShowBannerAdfuri(){
		
		// Repeated calls while the flag is set return at once without touching Adfurikun.
		if(!isDisplayBanner){
			
			ShowAdfurikunCustomAd(0,true);
			isDisplayBanner = true;
			
		}else{
			
			return;
			
		}
	}
	
	public void HideBannerAdfuri(){
		
		// Hides index 0 and clears the flag even if the banner was never shown.
		ShowAdfurikunCustomAd(0,false);
		isDisplayBanner = false;
	}
	
	public void ShowIntersAdfuri(){
		
		ShowAdfurikunIntersAd(0);

	}

	public void ShowIntersFinishAdfuri(){
		
		// Uses interstitial index 1, where ShowIntersAdfuri uses index 0.
		ShowAdfurikunIntersAd(1);
		
	}
	
	/// <summary>
	/// Nothing in this class calls this; the class's banner goes through ShowAdfurikunCustomAd
	/// instead.
	/// </summary>
	public void ShowAdfurikunBannerAd(int index , bool show)
	{
		GameObject _utility = GameObject.Find("AdfurikunUtility");
		
		if(_utility != null)
		{
			AdfurikunUtility _script = _utility.GetComponent<AdfurikunUtility>();
			if(_script != null)
			{
				if(show)
				{
					_script.showBannerAd(index);	
				}
				else
				{
					_script.hideBannerAd(index);
				}
			}
		}
	}
	
	public void ShowAdfurikunCustomAd( int index , bool show)
	{
		GameObject _utility = GameObject.Find("AdfurikunUtility");
		
		if(_utility != null)
		{
			AdfurikunUtility _script = _utility.GetComponent<AdfurikunUtility>();
			if(_script != null)
			{
				if(show)
				{
					_script.showCustomSizeAd(index);
				}
				else
				{
					_script.hideCustomSizeAd(index);
				}
			}
		}
	}
	
	public void ShowAdfurikunIntersAd(int index)
	{
		GameObject _utility = GameObject.Find("AdfurikunUtility");
		
		if(_utility != null)
		{
			AdfurikunUtility _script = _utility.GetComponent<AdfurikunUtility>();
			if(_script != null)
			{
				// This GameObject is passed along with the index.
				_script.showIntersAd(this.gameObject,index);
			}
		}
	}
	
	void AdfurikunIntersAdClose(int index) {

	}

	/// <summary>
	/// Ends the application; nothing in this class calls this handler or the empty one above it.
	/// </summary>
	void AdfurikunIntersAdCustomClose(int index){
		Application.Quit();
	}

}
