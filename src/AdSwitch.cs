/*
 * Downloads a text value from the Android address field when the object starts and keeps it in
 * text_ad. It writes that value under the TEXT_AD preference key and logs it only when it differs
 * from the saved value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdSwitch : MonoBehaviour {

    [Header("iOS")]
    public string url_ad;
    [Header("Android")]
    public string url_android_ad;

    [Space(10)]
    public string text_ad;

    IEnumerator Start()
    {
        WWW www_ad = new WWW(url_android_ad);
        yield return www_ad;
        text_ad = www_ad.text;
        if (PlayerPrefs.GetString("TEXT_AD") != text_ad)
        {
            PlayerPrefs.SetString("TEXT_AD", text_ad);
            
            DebugManager.Log("広告番号は" + text_ad);
        }

    }
}
