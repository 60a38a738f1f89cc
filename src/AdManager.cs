using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : SingletonMonoBehaviour<AdManager>
{
	public const string UNITYADS_IOS = "YOUR_UNITYADS_IOS_GAME_ID";
	public const string UNITUADS_ANDROID = "YOUR_UNITYADS_ANDROID_GAME_ID";

	bool initializedAdfuriCustum;
	[ReadOnly] public bool isDisplayBanner;

	void Update(){

		if (Application.loadedLevelName == "Main"){

			string _id = "YOUR_ADFURIKUN_APP_ID";

			if(!initializedAdfuriCustum){

				initializedAdfuriCustum = true;
				
				GameObject _utility = GameObject.Find("AdfurikunUtility");
				
				if(_utility != null){
					AdfurikunUtility _script = _utility.GetComponent<AdfurikunUtility>();
					
					if(_script != null){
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

		switch(SingletonMonoBehaviour<DataManager>.Instance.ad_banner)
		{
			case "admob":
				ShowBannerAdMob();
				break;

			case "adfuri":
				ShowBannerAdfuri();
				break;

			case "rand":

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
		
		switch(SingletonMonoBehaviour<DataManager>.Instance.ad_smartbanner)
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

	public void HideBanner(){

		HideBannerAdfuri();
		HideBannerAdMob();
		HideSmartBannerAdMob();

	}

	public void ShowInters(){

		switch(SingletonMonoBehaviour<DataManager>.Instance.ad_inters)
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
		Advertisement.Initialize (UNITUADS_ANDROID, false);
	}

	public void ShowUnityAds(){

		if (Advertisement.isReady())
		{
			
			ShowOptions options = new ShowOptions();
			options.pause = true;
			
			options.resultCallback = result => {
				
				switch(result.ToString()){
					
				case "Failed":
					DebugManager.Log ("視聴失敗");
					break;
					
				case "Skipped":
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SingletonMonoBehaviour<SoundManager>.Instance.SE_twinkle);
					DebugManager.Log ("視聴スキップ");
					break;
					
				case "Finished":
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SingletonMonoBehaviour<SoundManager>.Instance.SE_twinkle);
					DebugManager.Log ("視聴完了");
					break;
				}
			};

			Advertisement.Show(null,options);
			
		}
	}

	public void ShowBannerAdMob(){

	}

	public void HideBannerAdMob(){

	}

	public void ShowSmartBannerAdMob(){

	}
	
	public void HideSmartBannerAdMob(){
	}
	
	public void ShowIntersAdMob(){
	}

	public void ShowBannerAdfuri(){
		
		if(!isDisplayBanner){
			
			ShowAdfurikunCustomAd(0,true);
			isDisplayBanner = true;
			
		}else{
			
			return;
			
		}
	}
	
	public void HideBannerAdfuri(){
		
		ShowAdfurikunCustomAd(0,false);
		isDisplayBanner = false;
	}
	
	public void ShowIntersAdfuri(){
		
		ShowAdfurikunIntersAd(0);

	}

	public void ShowIntersFinishAdfuri(){
		
		ShowAdfurikunIntersAd(1);
		
	}
	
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
				_script.showIntersAd(this.gameObject,index);
			}
		}
	}
	
	void AdfurikunIntersAdClose(int index) {

	}

	void AdfurikunIntersAdCustomClose(int index){
		Application.Quit();
	}

}
