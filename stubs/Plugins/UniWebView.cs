// Stand-in for UniWebView, the native web view: loads and shows nothing. It records the URL and
// whether it is shown, answers each Load with OnLoadComplete (success), asks for insets on Show,
// and passes a raw "uniwebview://" message handed to ReceivedMessage on to OnReceivedMessage.
// A Show of a hidden view writes the URL it would show to the log. The Android back key on the
// page (BackKey; the page has no history) asks OnWebViewShouldClose, and on true the view closes.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
	public delegate UniWebViewEdgeInsets InsetsForScreenOrientationDelegate(UniWebView webView, UniWebViewOrientation orientation);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

	public event LoadCompleteDelegate OnLoadComplete;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;
	public event InsetsForScreenOrientationDelegate InsetsForScreenOreitation;
	public event ReceivedMessageDelegate OnReceivedMessage;

	public string url;
	public bool isShowing;

	public void Load()
	{
		if (OnLoadComplete != null) OnLoadComplete(this, true, null);
	}

	public void Reload()
	{
		Load();
	}

	public void GoBack()
	{
	}

	public void Show()
	{
		if (!isShowing) Debug.Log("UniWebView.Show " + url);
		isShowing = true;
		if (InsetsForScreenOreitation != null)
			InsetsForScreenOreitation(this, Screen.width > Screen.height ? UniWebViewOrientation.LandScape : UniWebViewOrientation.Portrait);
	}

	public void Hide()
	{
		isShowing = false;
	}

	public void BackKey()
	{
		if (OnWebViewShouldClose == null || OnWebViewShouldClose(this))
		{
			Hide();
			Destroy(this);
		}
	}

	// What the page does when it opens a "uniwebview://path?key=value" URL.
	public void ReceivedMessage(string rawMessage)
	{
		if (OnReceivedMessage != null) OnReceivedMessage(this, new UniWebViewMessage(rawMessage));
	}
}

public class UniWebViewEdgeInsets
{
	public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
	{
	}
}
