/*
 * Drives one sell card in the shop list. A draw by the main camera marks the card visible, and the
 * next Update does one of three things: it starts LoadAssetBundle, spins the loading icon while a
 * load runs, or, once the card is off screen, destroys the loaded preview and clears the flags.
 * LoadAssetBundle downloads the card's bundle and builds either a rotating 3D preview or a texture
 * copy, then unloads the bundle at once. Selecting a loaded card looks up its name, price and
 * stock through CSVManager and hands them to ShopScript.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// ショップで売るアイテム情報を表すクラス
/// </summary>
public class SellItemInfo : MonoBehaviour {

	private const string CAMERA_TAG_NAME = "MainCamera";

	//0.まず、表示に当たったら、isRenderedをtrueにして、そして
	//1.未ロードかつロード済みでない場合、ロード開始
	//2.サムネロードが終わるまで待機
	//3.プレハブロードスタート
	//5.ロード中フラグをオフにする
	//4.プレハブロード終わるまで待機
	//6.ロード終わったらロード済みフラグをオンにして終了
	public bool isRendered;
	/// <summary>
	/// Counts attempts since the last unload. LoadAssetBundle reads it to decide on the spinner,
	/// the one-second pause and when automatic retries stop.
	/// </summary>
	public int loadTryCount;//ロードの試行回数
	public bool isLoadedAssetBundle;//AssetBundleのロードが終わっているか
	public bool isLoadingNow;//現在ロード処理中かどうか

	/// <summary>
	/// Order of this card in the list. OnWillRenderObject raises ShopScript.displayedNo to the
	/// largest cardNo drawn so far.
	/// </summary>
	public int cardNo;

	public GameObject Image;
	public GameObject myItem3D;
	public Texture myItemTex;

	[Header("アイテム情報")]
	public string myCategory;
	public string myAssetName;
	public int exchangedValue;
	[ReadOnly]
	public string myName_Ja;
	[ReadOnly]
	public int myPrice;
	[ReadOnly]
	public int myMaxStock;
	[ReadOnly]
	public bool is3D;

	[Header("UI")]
	public Text valueText;
	public GameObject loadingImage;
	public GameObject loadingText;
		
	AssetBundle myAssetbundle;
	WWW www;



	//選択された(売却だから、持ってるものを対象選択)
	public void SelectThisItem()
	{
		if (isLoadedAssetBundle) {
			// Column 0 is used as the name, 1 as the price and 2 as the max stock. The sale price
			// is a quarter of the listed price with integer division, so 1003 gives 250.
			string [] itemInfo = CSVManager.Instance.FindNamePriceFromAssetName (myCategory, myAssetName);
			myName_Ja = itemInfo [0];
			myPrice = int.Parse (itemInfo [1]) / 4;
			myMaxStock = int.Parse (itemInfo [2]);
			ShopScript.Instance.SelectItem_Sell (myName_Ja, myPrice, gameObject);
		} else if (loadingText.activeSelf) {
			// The loading text comes on after the fourth failed attempt, and from then on only
			// this tap restarts the load.
			StartCoroutine (LoadAssetBundle ());
		}
	}
		

	//カメラに（作成したカメラのみ)
	void OnWillRenderObject() {
		// Unity calls this for each camera about to draw the object, so the tag check ignores
		// every camera but the one tagged MainCamera.
		if (Camera.current.tag == CAMERA_TAG_NAME) {

			isRendered = true;

			//一番表示順の大きいものを記録しておく
			if (ShopScript.Instance.displayedNo < cardNo) {
				ShopScript.Instance.displayedNo = cardNo;
			}
		}
	}



	// Update is called once per frame
	void Update () {
		// isRendered was set while the previous frame rendered and is cleared at the end of this
		// Update, so it means the card was drawn last frame.
		if (isRendered) {
			if (isLoadingNow) {
				if (loadingImage.activeSelf) {
					loadingImage.transform.Rotate (new Vector3 (0, 0, -45) * Time.deltaTime * 8, Space.World);
				}
			} else if (!isLoadedAssetBundle) {
					// isLoadingNow is set before the coroutine's first yield, so the next frame
					// does not start a second load.
					StartCoroutine(LoadAssetBundle ());
			}
		} else {
			// Only a loaded card is torn down. An unloaded card off screen keeps its flags and try
			// count.
			if (isLoadedAssetBundle) {
				if (myItem3D != null) {
					DebugManager.Log ("オブジェクト削除 Out");
					Destroy (myItem3D);
					myItem3D = null;
				}
				if (myItemTex != null) {
					DebugManager.Log ("テクスチャ削除 Out");
					Destroy (myItemTex);
					myItemTex = null;
				}

				// Resetting both flags and the try count lets the card load again, afresh, when it
				// scrolls back into view.
				isLoadedAssetBundle = false;
				isLoadingNow = false;
				loadTryCount = 0;
			}
		}
		isRendered = false;
	}


	//必ずシーン遷移する前に非表示にしているから、それ利用する
	void OnDisable()
	{
		if (myItem3D != null) {
			DebugManager.Log ("オブジェクト削除 OnDisable");
			Destroy (myItem3D);
			myItem3D = null;
		}
		if (myItemTex != null) {
			DebugManager.Log ("テクスチャ削除 OnDisable");
			Destroy (myItemTex);
			myItemTex = null;
		}
	}



	//ゲーム終了時に2D3Dたちは消している
	void OnDestroy()
	{
		// Runs when the card is destroyed while it still holds a bundle or a request.
		if (myAssetbundle != null) {
			myAssetbundle.Unload (false);
			myAssetbundle = null;
		}
		if (www != null) {
			www.Dispose ();
			www = null;
		}
	}
		

	IEnumerator LoadAssetBundle()
	{
		DebugManager.Log ("ロード開始");
		// Trace of a bundle that never loads: try 1 fails and retries on the next visible frame.
		// Tries 2 and 3 show the spinner and wait a second before retrying. Try 4 waits, shows the
		// loading text and leaves isLoadingNow true, so Update stops retrying.
		loadTryCount++;

		isLoadingNow = true;

		//ローディングの表示の調整
		if (loadTryCount >= 2) {
			loadingImage.SetActive (true);
			loadingText.SetActive (false);
		}
		Image.gameObject.SetActive (false);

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

			using(www = WWW.LoadFromCacheOrDownload(myURL, AssetBundleManager.Instance.version)) {
				yield return www;
				//WWWのダウンロード中にエラーがあった場合
				if (www.error != null) {
					DebugManager.LogWarning( "WWWダウンロードにエラーがありました:" + www.error);
				}
				else {
					//bundleにAssetBundleを格納
					myAssetbundle = www.assetBundle;
				}
			}


			//ロードしてから
			if (myAssetbundle != null) {
				if (is3D) {
					myItem3D = Instantiate (myAssetbundle.LoadAsset (myAssetName)) as GameObject;
					// Unload(false) frees the bundle but keeps the instantiated object, so the
					// preview outlives myAssetbundle.
					myAssetbundle.Unload (false);
					myAssetbundle = null;
					myItem3D.transform.parent = this.transform;
					// The foreach walks only direct children, so deeper descendants keep their own
					// layers.
					myItem3D.layer = 5;
					foreach (Transform n in myItem3D.transform) {
						n.gameObject.layer = 5;
					}
					Destroy (myItem3D.GetComponent<Rigidbody> ());
					Destroy (myItem3D.GetComponent<Collider> ());
					InteriorInfo myInteriorInfo = myItem3D.GetComponent<InteriorInfo> ();
					// Example: ScaleX 2, ScaleY 1, ScaleZ 4 give maxScale 4. The model shrinks to
					// 1.5 / 4 = 0.375 of its scale, and its position drops by 1 / 4 / 2 = 0.125 on
					// y.
					float maxScale = Mathf.Max (myInteriorInfo.ScaleX, myInteriorInfo.ScaleZ, myInteriorInfo.ScaleY);
					myItem3D.transform.localScale /= maxScale;
					myItem3D.transform.localScale *= 1.5f;
					Vector3 myPos2 = transform.position;
					myPos2.y -= myInteriorInfo.ScaleY / maxScale / 2;
					myPos2.z -= 2f;
					myItem3D.transform.eulerAngles = new Vector3 (-20, 30, -10);
					myItem3D.transform.position = myPos2;
					//y軸にくるくるまわる
					myItem3D.AddComponent<RotateItem> ();
				} else {
					Image.gameObject.SetActive (true);
					// Instantiate makes a copy of the texture; this copy is what Update and
					// OnDisable destroy.
					myItemTex = Instantiate (myAssetbundle.LoadAsset (myAssetName)) as Texture;
					Image.GetComponent<RawImage> ().texture = myItemTex;
					myAssetbundle.Unload (false);
					myAssetbundle = null;
				}
				loadingImage.SetActive (false);
				loadingText.SetActive (false);

				isLoadedAssetBundle = true;
				isLoadingNow = false;
			} else {
				DebugManager.LogWarning ("【" + myAssetName + "】AssetBundleロード失敗 URLは" + myURL);
				isLoadedAssetBundle = false;

				if (loadTryCount >= 2) {
					yield return new WaitForSeconds(1);
				}

				// Tries 1 to 3 clear isLoadingNow so that Update starts the next attempt.
				if (loadTryCount <= 3) {
					isLoadingNow = false;
				} else {
					loadingImage.SetActive (false);
					loadingText.SetActive (true);
				}
			}
		}
	}
}
