/*
 * Drives one buy card in the shop with a visibility-driven cycle. A draw by the main camera marks
 * it visible. Update then loads the preview, from an AssetBundle or, for the debug category in
 * debug mode, from Resources. When the card goes off screen, Update destroys the preview and
 * clears the flags. Selecting a loaded card sends its stored name and price to
 * ShopScript.SelectItem. Start shows the NewInfo marker when the player's level equals the card's
 * level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ホップで販売する家具の情報を表すクラス
/// 購入時に参照する
/// </summary>
public class ShopItemInfo : MonoBehaviour {

	//0.まず、表示に当たったら、isRenderedをtrueにして、そして
	//1.未ロードかつロード済みでない場合、ロード開始
	//2.サムネロードが終わるまで待機
	//3.プレハブロードスタート
	//5.ロード中フラグをオフにする
	//4.プレハブロード終わるまで待機
	//6.ロード終わったらロード済みフラグをオンにして終了
	public bool isRendered;
	public int loadTryCount;//ロードの試行回数
	public bool isLoadedAssetBundle;//AssetBundleのロードが終わっているか
	public bool isLoadingNow;//現在ロード処理中かどうか

	private const string CAMERA_TAG_NAME = "MainCamera";

	public int cardNo;


	public GameObject Image;
	public GameObject myItem3D;
	public Texture myItemTex;

	/// <summary>
	/// Start turns this marker on only for an exact level match.
	/// </summary>
	public GameObject NewInfo;

	[Header("アイテム情報")]
	public string myCategory;
	public string myAssetName;
	public string myName_Ja;
	public int myPrice;
	public int myMaxStock;
	/// <summary>
	/// Compared with DataManager's level in Start. For example, player level 7 with myLevel 7 shows
	/// NewInfo, and player level 8 hides it.
	/// </summary>
	public int myLevel;



	[ReadOnly]
	public int exchangedValue;//ひと月あたりに変わる数値
	[ReadOnly]
	public bool is3D;

	[Header("UI")]
	public Text priceText;
	public GameObject loadingImage;
	public GameObject loadingText;

	AssetBundle myAssetbundle;
	WWW www;


	public void SelectThisItem()
	{
		
		if (isLoadedAssetBundle) {
			// Name and price go out as stored on the card, with no CSV lookup or division.
			ShopScript.Instance.SelectItem (myName_Ja, myPrice, gameObject);
		} else if (loadingText.activeSelf) {
			StartCoroutine (LoadAssetBundle ());
		}
	}

	void OnWillRenderObject() {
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

		//見えてるとき
		if (isRendered) {
			if (isLoadingNow) {
				if (loadingImage.activeSelf) {
					// Turns at 45 × 8 = 360 degrees per second around world z. This happens only
					// while the spinner is active, which is from the second try on.
					loadingImage.transform.Rotate (new Vector3 (0, 0, -45) * Time.deltaTime * 8, Space.World);
				}
			} else if (!isLoadedAssetBundle) {

				// The debug category never goes through LoadAssetBundle. Outside debug mode such a
				// card starts no load and stays empty.
				if (myCategory == "debug") {
					if (DataManager.Instance.isDebug) {
						LoadResource ();
					}
				} else {
					
					StartCoroutine (LoadAssetBundle ());
				}
			} 
		} else {
			//見えなくなったら
			loadTryCount = 0;
			//読み込まれていたら
			if (isLoadedAssetBundle) {
				// The loaded 3D preview or texture copy is destroyed, and the flags are cleared so
				// the card loads again when it returns to view.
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

				isLoadedAssetBundle = false;
				isLoadingNow = false;
			}
		}

		// Cleared every frame so that the next Update sees only the last frame's draw. While it
		// stays false, loadTryCount is zeroed on every frame.
		isRendered = false;
	}








	void Start()
	{
		if (DataManager.Instance.myLevel == myLevel) {
			NewInfo.SetActive (true);
		} else {
			NewInfo.SetActive (false);
		}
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
		// Values of 2 and above bring up the spinner and the one-second pause. A failure at 4 or
		// above ends automatic retries.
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
				// For a 2D card in category sofa with asset red, the URL ends in
				// image/shop/sofa/red.unity3d. 3D cards use gameobject/shop instead.
				myURL = AssetBundleManager.Instance.AssetBundleURL + "gameobject/shop/" + myCategory + "/" + myAssetName + ".unity3d";
			} else {
				myURL = AssetBundleManager.Instance.AssetBundleURL + "image/shop/" + myCategory + "/" + myAssetName + ".unity3d";
			}

			// LoadFromCacheOrDownload uses a cached copy of this bundle at AssetBundleManager's
			// version when one exists and downloads otherwise.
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
					// Unload(false) leaves the instantiated preview intact.
					myAssetbundle.Unload (false);
					myAssetbundle = null;
					myItem3D.transform.parent = this.transform;
					myItem3D.layer = 5;
					foreach (Transform n in myItem3D.transform) {
						n.gameObject.layer = 5;
					}
					Destroy (myItem3D.GetComponent<Rigidbody> ());
					Destroy (myItem3D.GetComponent<Collider> ());
					InteriorInfo myInteriorInfo = myItem3D.GetComponent<InteriorInfo> ();
					// Dividing by the largest InteriorInfo extent and multiplying by 1.5 brings
					// every model to the same largest size. Extents 3, 3, 6 give 0.25 of the
					// prefab scale and lower y by 3 / 6 / 2 = 0.25.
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
					// The texture copy made here is the object destroyed when the card leaves view
					// or is disabled.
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

				// Failures on tries 1 to 3 hand control back to Update. From try 4 on, the loading
				// text appears and only a tap restarts the load.
				if (loadTryCount <= 3) {
					isLoadingNow = false;
				} else {
					loadingImage.SetActive (false);
					loadingText.SetActive (true);
				}
			}
		}
	}

	void LoadResource()
	{
		if (DataManager.Instance.isDebug) {
			// Loads from Resources under Prefab/Debug by asset name. Placement, scale and layer
			// follow the bundle path, with no download, retry or bundle to unload.
			myItem3D = Instantiate (Resources.Load ("Prefab/Debug/" + myAssetName)) as GameObject;
			myItem3D.transform.parent = this.transform;
			myItem3D.layer = 5;
			foreach (Transform n in myItem3D.transform) {
				n.gameObject.layer = 5;
			}
			Destroy (myItem3D.GetComponent<Rigidbody> ());
			Destroy (myItem3D.GetComponent<Collider> ());
			InteriorInfo myInteriorInfo = myItem3D.GetComponent<InteriorInfo> ();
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

			loadingImage.SetActive (false);
			loadingText.SetActive (false);
			// Marking the card as loaded lets the off-screen branch of Update destroy this preview
			// too.
			isLoadedAssetBundle = true;
			isLoadingNow = false;


		}
	}



}
