/*
 * Downloads one interior asset bundle into Unity's cache at start so later loads of the same URL
 * and version can come from the cache. The URL is built from the manager's base URL, the shop
 * path, myCategory and myAssetName, and the result is only logged.
 */
using UnityEngine;
using System.Collections;

public class TitlePreLoadInterior : MonoBehaviour {
    public string myCategory;
    public string myAssetName;

    void Start () 
	{
        StartCoroutine(LoadAssetBundle());
    }

    // Assetをダウンロードするコルーチン
    private IEnumerator LoadAssetBundle()
    {
        // Cachingの初期化を待つ
        while (!Caching.ready)
        {
            yield return null;
        }

        // Example: category "chair" and name "a" give the base URL followed by
        // "gameobject/shop/chair/a.unity3d".
        string myURL = AssetBundleManager.Instance.AssetBundleURL + @"gameobject/shop/" + myCategory + "/" + myAssetName + ".unity3d";

        // The version number keys the cache entry, so a different version downloads again.
        using (WWW www = WWW.LoadFromCacheOrDownload(myURL, AssetBundleManager.Instance.version))
        {
            yield return www;

            if (www.error != null)
            {
                DebugManager.LogWarning("WWWダウンロードにエラーがありました:" + www.error);
            }
            else
            {
                DebugManager.Log("【" + myAssetName + "】　をプリロードしました");
            }
        }
    }
}
