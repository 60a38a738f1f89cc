/*
 * Shows a downloaded advert on this object's material. A coroutine first reads a switch page from
 * the asset-bundle server path and stops unless its text is exactly "on". Next it reads an advert
 * count and picks a random advert number from 1 to that count. It builds image and link paths in a
 * Japanese or English folder, downloads the image onto the renderer, and finally stores the link
 * text in URL. Each request is disposed by its using block after being read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class WebImageTexture : SingletonMonoBehaviour<WebImageTexture>
{
    [ReadOnly]
    public string img_path;
    [ReadOnly]
    public string url_path;

    public WWW tv_img;
    public WWW tv_url;
    public WWW switch_url;
    public WWW number_url;
    [ReadOnly]
    public string URL;
    [ReadOnly]
    public int adNo;

    IEnumerator Start()
    {
        using (switch_url = new WWW(AssetBundleManager.MivanixServerPath + "TVscreen/switch.html"))
        {
            yield return switch_url;
            if (switch_url.text != "on")
            {
                yield break;
            }
        }

        int number = 1;
        using (number_url = new WWW(AssetBundleManager.MivanixServerPath + "TVscreen/number.html"))
        {
            yield return number_url;
            // int.Parse throws on non-numeric text, which ends the coroutine here. On success the
            // starting value of 1 is always replaced.
            number = int.Parse(number_url.text);
        }

        // The integer Range excludes its maximum, so the +1 includes the count. For example, a
        // count of 5 gives a number from 1 to 5.
        adNo = UnityEngine.Random.Range(1, number + 1);
        
        // Only a Japanese system language uses the first folder; every other language uses the
        // English folder.
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            img_path = AssetBundleManager.MivanixServerPath + "TVscreen/tv_screen_android/img" + adNo + ".jpg";
            url_path = AssetBundleManager.MivanixServerPath + "TVscreen/tv_screen_android/url" + adNo + ".html";
        }
        else
        {
            img_path = AssetBundleManager.MivanixServerPath + "TVscreen/tv_screen_android_english/img" + adNo + ".jpg";
            url_path = AssetBundleManager.MivanixServerPath + "TVscreen/tv_screen_android_english/url" + adNo + ".html";
        }

        using (tv_img = new WWW(img_path))
        {
            yield return tv_img;
            // Each read of texture decodes a new copy, so the one read for the check is the one shown.
            Texture2D tex = tv_img.texture;
            // When the check flags the texture, it is destroyed and the material keeps its
            // previous texture.
            if (tex.isBogus())
            {
                DebugManager.Log("画像をダウンロードできませんでした");
                Destroy(tex);
            }
            else
            {

                GetComponent<Renderer>().material.mainTexture = tex;

            }
        }
        //ダウンロードしたい URL を設定
        using (tv_url = new WWW(url_path))
        {
            yield return tv_url;
            // URL is filled only after the image step, and only when the switch is on, so it stays
            // empty in every other case.
            URL = tv_url.text;
        }

    }
}
