/*
 * Shows in-game web pages in a panel above the scene through a UniWebView component, and sends the
 * store review link to the system browser instead. Each Open method passes through OpenURL.
 * OpenURL sets the title, hides the main UI when in the Main scene, creates the web view once and
 * wires its callbacks, then loads the page. The page is shown only after it loads successfully.
 * Pages steer the game by sending messages whose path picks an action. CloseWebView restores the
 * UI and destroys the component, so the next OpenURL builds and wires a fresh one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class WebViewManager : SingletonMonoBehaviour<WebViewManager> {
	
	public GameObject webPanel;

	/// <summary>
	/// Set only while a page is open and nulled on close, so OpenURL can tell when it must add a
	/// new component.
	/// </summary>
	private UniWebView _webView;

	public Text webViewTitle;


	/*------------------- パブリックメソッド -------------------*/

	public void OpenHelp(){
		OpenURL ("https://www.mivanix.example/ojipockle2/Webview/help", "ヘルプ");
	}

	public void OpenCredit(){
		OpenURL ("https://www.mivanix.example/ojipockle2/Webview/credit", "クレジット");
	}

	public void OpenNewInfo(){
		OpenURL ("https://www.mivanix.example/ojipockle2/Webview/newinfo", "新着情報");
	}

	public void OpenHelp_Room(){
		OpenURL ("https://www.mivanix.example/ojipockle2/Webview/help_room", "操作説明");
	}

	public void OpenReview(){
		MoveURL ("https://play.google.com/store/apps/details?id=net.mivanix.ojipockle2");
	}

	public void OpenPurchase(){
		OpenURL ("https://www.mivanix.example/ojipockle2/Webview/purchase", "コインを購入する");
		ShopScript.Instance.DisplayExchangeBox (false);
	}

	public void OpenMivanixSite(){
		OpenURL ("https://www.mivanix.example/", "Mivanix");
	}



	public void OpenURL(string _url, string _title) {
		webViewTitle.text = _title;
		// The main panel is hidden only in the Main scene while the settings panel is closed;
		// CloseWebView tests the same condition before restoring it.
		if (Application.loadedLevelName == "Main" && UIManager.Instance.SettingPanel.activeSelf == false) {
			UIManager.Instance.mainPanel.SetActive (false);
			// The top bar slides in from local y 412 to its placed position over 0.2 seconds.
			iTween.MoveFrom (webPanel.transform.FindChild ("TopBar").gameObject, iTween.Hash ("y", 412, "easeType", iTween.EaseType.linear, "Time", 0.2, "islocal", true));
		}

		webPanel.SetActive (true);

		// WebView
		_webView = GetComponent<UniWebView> ();
		// Adding and subscribing only when no component exists keeps each callback attached once
		// per component.
		if (_webView == null) {
			_webView = gameObject.AddComponent<UniWebView>();
			_webView.OnReceivedMessage += OnReceivedMessage;
			_webView.OnLoadComplete += OnLoadComplete;
			_webView.OnWebViewShouldClose += OnWebViewShouldClose;
			_webView.InsetsForScreenOreitation += InsetsForScreenOreitation;
		}


		_webView.url = _url;

		_webView.Load ();
		_webView.Reload ();

		// Being offline is only logged, and the load has already been started regardless.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log ("ネットワーク接続されていない");
		}

		// The ad banner is hidden in every scene except Title and Shop.
		if (Application.loadedLevelName != "Title" && Application.loadedLevelName != "Shop") {
			AdManager.Instance.HideBanner ();
		}
	}

	public void CloseWebView(){
		if (Application.loadedLevelName == "Main" && UIManager.Instance.SettingPanel.activeSelf == false) {
			UIManager.Instance.mainPanel.SetActive (true);
		}

		webPanel.SetActive(false);

		// Unity's bool conversion also treats a destroyed component as absent, so a second close
		// skips Hide and Destroy.
		if (_webView) {
			_webView.Hide();
			Destroy(_webView);
			_webView = null;
		}
	}

	public void MoveURL(string _url){
		Application.OpenURL(_url);
	}



	/// <summary>
	/// The view stays hidden until a load succeeds; on failure the error is only logged and the
	/// panel stays open without a page.
	/// </summary>
	void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
		if (success) {
			webView.Show();
		} else {
			Debug.Log("ウェブビューが表示できません: " + errorMessage);
		}
	}

	bool OnWebViewShouldClose(UniWebView webView) {
		// Only the current view may close. Clearing the field first leaves the view itself to the
		// plugin, which closes it on true; CloseWebView then closes the panel around it.
		if(webView == _webView) {
			_webView = null;
			CloseWebView ();
			return true;
		}
		return false;
	}

	/// <summary>
	/// The top inset is 74 on iPad and on non-iOS platforms and 37 on other iOS devices, which
	/// leaves that strip at the top uncovered by the page.
	/// </summary>
	UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation) {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			if (SystemInfo.deviceModel.Contains ("iPad")) {
				return new UniWebViewEdgeInsets (74, 0, 0, 0);
			} else {
				return new UniWebViewEdgeInsets (37, 0, 0, 0);
			}
		} else {
			return new UniWebViewEdgeInsets(74, 0, 0, 0);
		}
	}

	private static Dictionary<string, int> dc;

	void OnReceivedMessage(UniWebView webView, UniWebViewMessage message) {
		
		Debug.Log(message.rawMessage);

		// The message path chooses the action, and a path with no matching case is only logged.
		switch (message.path) {
			
		case "close":
			CloseWebView ();
			break;

		case "back":
			_webView.GoBack ();
			break;

		case "deletecache":
			DataManager.Instance.DeleteCache();
			break;
			
		case "reload":
			_webView.Reload ();
			break;

		case "resolutiondefault":
			SystemManager.Instance.ChangeResolutionOriginal();
			break;
			
		case "resolution750":
			// Called only when the screen is taller than 750 pixels; at 750 or less this message
			// does nothing.
			if(Screen.height > 750)
				SystemManager.Instance.ChangeResolution750();
			break;
			
		case "purchase5000coin":
			// Each purchase message starts the purchase, closes the view, and then shows the
			// shop's confirmation panel, in that order.
			PurchaseManager.Instance.PurchaseCoin5000();
			CloseWebView();
			ShopScript.Instance.DisplayPurchaseComfirmPanel(true);
			break;
			
		case "purchase28000coin":
			PurchaseManager.Instance.PurchaseCoin28000();
			CloseWebView();
			ShopScript.Instance.DisplayPurchaseComfirmPanel(true);
			break;
			
		case "purchase60000coin":
			PurchaseManager.Instance.PurchaseCoin60000();
			CloseWebView();
			ShopScript.Instance.DisplayPurchaseComfirmPanel(true);
			break;
	
		case "showeveryplay":
			Everyplay.Show ();
			break;

		}
	}

}
