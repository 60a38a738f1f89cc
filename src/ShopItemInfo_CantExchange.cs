/*
 * Warms the download cache for a card the player cannot buy yet. Start checks the level gap, and
 * PreLoadAssetBundle fetches the card's bundle, unloads it at once and logs whether it arrived.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


/// <summary>
/// 交換できない家具のプリロード処理
/// </summary>
public class ShopItemInfo_CantExchange : MonoBehaviour {

	[ReadOnly]
	public int cardNo;
	[ReadOnly]
	public string myCategory;
	[ReadOnly]
	public string myAssetName;
	[ReadOnly]
	public int myLevel;
	[ReadOnly]
	public bool is3D;
	public Text infoText;

	//AssetBundleを使う
	AssetBundle myAssetbundle;

	void Start()
	{
		//開放に必要なレベルまであと5以内なら、プリロードしておく
		if (DataManager.Instance.myLevel +5 >= myLevel) {
			// Example: at player level 10, items up to level 15 preload and level 16 is skipped.
			// Items at or below the player's level also pass the test.
			StartCoroutine (PreLoadAssetBundle ());
		}
	}


	//ロードしておくだけ
	IEnumerator PreLoadAssetBundle()
	{
		//ロードしてきていた場合
		if (myAssetbundle != null) {
			yield break;
		} else {
			//Cashing.readyが準備完了すると、trueを返却
			while (!Caching.ready) {
				yield return null;
			}

			string myURL = string.Empty;
			if (is3D) {
				myURL = AssetBundleManager.Instance.AssetBundleURL + "gameobject/shop/" + myCategory + "/" + myAssetName + ".unity3d";
			} else {
				myURL = AssetBundleManager.Instance.AssetBundleURL + "image/shop/" + myCategory + "/" + myAssetName + ".unity3d";
			}
			using (WWW www = WWW.LoadFromCacheOrDownload (myURL, AssetBundleManager.Instance.version)) {
				yield return www;
				//WWWのダウンロード中にエラーがあった場合
				if (www.error != null) {
					DebugManager.LogWarning( "WWWダウンロードにエラーがありました:" + www.error);
				}
				else {
					//bundleにAssetBundlewを格納
					myAssetbundle = www.assetBundle;
				}
			}

			//ロードしてから
			if (myAssetbundle != null) {
				// Unloading right after the download keeps no bundle in memory; only the cached
				// download remains.
				myAssetbundle.Unload (false);
				myAssetbundle = null;

				// The logged gap is myLevel minus the player level, for example 15 − 10 = 5.
				DebugManager.LogWarning ("【" + myAssetName + "】プリロード成功 あと" + (myLevel - DataManager.Instance.myLevel) + "レベルで出現予定");
			} else {
				DebugManager.LogWarning ("【" + myAssetName + "】プリロード失敗");
			}
		}
	}
}
