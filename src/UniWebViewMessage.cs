using System;
using System.Collections.Generic;

/// <summary>
/// This struct models a message passed by the `uniwebview://` scheme url from 
/// JavaScript to Unity. A UniWebViewMessage contains all informations you need for 
/// cooperating UniWebView with JavaScript code.
/// </summary>
public struct UniWebViewMessage {
	/// <summary>
	/// Initializes a message with a given raw message.
	/// </summary>
	/// <param name="rawMessage">Raw message. Usually passed in by a WebViewReceivedMessage event related handler.</param>
	public UniWebViewMessage(string rawMessage) : this() {
		this.rawMessage = rawMessage;
		// A null rawMessage throws here. Without "://", scheme, path and args all stay null.
		string[] segments = rawMessage.Split(new string[]{"://"}, StringSplitOptions.None);
		if (segments.Length >= 2){
			scheme = segments[0];
			string schemeLess = string.Empty;
			for (int i = 1; i < segments.Length; i++){
				schemeLess += (i > 1 ? "://" : "") + segments[i];
			}
			
			// Only text between the first and second '?' becomes arguments.
			string[] argumentSegments = schemeLess.Split('?');
			path = argumentSegments[0].TrimEnd('/');
			args = new Dictionary<string, string>();
			if (argumentSegments.Length > 1) {
				string[] pairs = argumentSegments[1].Split('&');
				foreach (string pair in pairs) {
					string[] keyAndValue = pair.Split('=');
					// Pairs without '=' are skipped. Only the value is unescaped, text after a
					// second '=' is ignored, and a repeated key keeps its last value.
					if (keyAndValue.Length > 1) {
						args[keyAndValue[0]] = UnityEngine.WWW.UnEscapeURL(keyAndValue[1]);
					}
				}
			}
		} else {
			DebugManager.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
	}

	/// <summary>
	/// Raw message passed by uniwebview scheme url from JavaScript to Unity.
	/// </summary>
	/// <value>The raw message.</value>
	public string rawMessage{
		get;
		private set;
	}

	/// <summary>
	/// The scheme of the raw message.
	/// </summary>
	/// <value>The scheme.</value>
	public string scheme{
		get;
		private set;
	}

	/// <summary>
	/// Gets the path of the raw message.
	/// </summary>
	/// <value>The path.</value>
	public string path{
		get;
		private set;
	}

	/// <summary>
	/// Gets the arguments in a dictionary form. If no arguments are given, this property's value will not be `null`. 
	/// An empty dictionary will be presented instead.
	/// </summary>
	/// <value>The arguments of the message.</value>
	public Dictionary<string, string> args{
		get;
		private set;
	}


}
