/*
 * A furniture card in the redecorating list that shows a spinning preview of its piece and, when
 * dragged down past the drop line, creates that piece in the room. Start loads the preview, either
 * from Resources for the debug category or from a cached asset bundle. Every drag event is also
 * passed to parent handlers, so the list underneath keeps scrolling. OnBeginDrag records the start
 * x and the drop line before OnDrag tests them. OnDrag then starts DragLoadAssetBundle, which
 * builds a second copy, adds it to MainScript's interior array and hands it to TouchManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

/// <summary>
/// 模様替えの家具カード
/// </summary>
public class DragInterior : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {

	/// <summary>
	/// Screen position of the interior drop line, found through the UI camera at drag start; only
	/// its y is compared in OnDrag.
	/// </summary>
	Vector3 dropLinePos;

	public string myCategory;
	public string myAssetName;
	/// <summary>
	/// How many of this piece were bought; OnDrag places another only while the count already
	/// placed is below it.
	/// </summary>
	public int purchasedValue;
	public bool withinCreateDist;
	private float beginPosX;
	private GameObject myItem3D;
	private AssetBundle myAssetbundle;
	/// <summary>
	/// Held in a field so OnDestroy can dispose a preview download still in flight.
	/// </summary>
	private WWW www;

	public void OnPointerDown (PointerEventData eventData)
	{
		iTween.ScaleTo(gameObject,iTween.Hash("x",0.8,"y",0.8,"time",0.4f));
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		iTween.ScaleTo(gameObject,iTween.Hash("x",1,"y",1,"time",0.2f));
	}

	public void OnPointerExit (PointerEventData eventData) {

	}

	//置かれている数
	int GetSetValue ()
	{
		int value = 0;
		// TryGetValue leaves value at 0 when nothing of this asset is placed yet.
		MainScript.Instance.DictSetInterior.TryGetValue(myAssetName, out value);
		return value;
	}

	public void OnBeginDrag (PointerEventData eventData)
	{
		// Horizontal start position, compared against x in OnDrag to detect sideways scrolling.
		beginPosX = eventData.position.x;
		withinCreateDist = true;

		FindInterface.DoParentEventSystemHandler<IBeginDragHandler> (transform, parent => {
			parent.OnBeginDrag(eventData);
		});

		UIManager.Instance.isDragging = true;

		// Read once per drag, so a drop line moving mid-drag is not followed.
		dropLinePos = CameraManager.Instance.UICamera.WorldToScreenPoint(UIManager.Instance.dropLine_Interior.GetComponent<RectTransform>().position);
	}

	public void OnDrag (PointerEventData eventData)
	{
		// Sideways movement beyond 100 pixels means the list is being scrolled, so this drag can
		// no longer place furniture.
		if(Mathf.Abs(beginPosX - eventData.position.x) > 100 && withinCreateDist){
			iTween.ScaleTo(gameObject,iTween.Hash("x",1,"y",1,"time",0.2f));
			withinCreateDist = false;
		}

		if(UIManager.Instance.isDragging){
			FindInterface.DoParentEventSystemHandler<IDragHandler> (transform, parent => {
				parent.OnDrag(eventData);
			});
		}

		// No more pieces than were purchased can be placed. Clearing isDragging makes one drag
		// place only one piece.
		if(GetSetValue() < purchasedValue && withinCreateDist && UIManager.Instance.isDragging){
			// Screen y grows upward, so this fires once the finger goes below the line; with the
			// line at y 300, a pointer at 280 places the piece.
			if(eventData.position.y < dropLinePos.y){
				StartCoroutine(DragLoadAssetBundle());
				SoundManager.Instance.PlaySE(SoundManager.Instance.SE_pon);
				UIManager.Instance.OpenItemPanel(false);
				UIManager.Instance.isDragging = false;
			}
		}
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		FindInterface.DoParentEventSystemHandler<IEndDragHandler> (transform, parent => {
			parent.OnEndDrag(eventData);
		});

		withinCreateDist = false;
		UIManager.Instance.isDragging = false;

		// Reopens the item panel, which OnDrag closes when a piece is placed.
		UIManager.Instance.OpenItemPanel(true);
	}


	void Start ()
	{
		StartCoroutine(LoadAssetBundle());
	}

	void OnDestroy ()
	{
		// Unload(false) frees the bundle but leaves objects already instantiated from it.
		if(myAssetbundle){
			myAssetbundle.Unload (false);
			myAssetbundle = null;
		}

		if(www != null){
			www.Dispose ();
			www = null;
		}
	}


	//カードに表示する家具
	IEnumerator LoadAssetBundle ()
	{
		if(myCategory == "debug"){
			myItem3D = Instantiate (Resources.Load ("Prefab/Debug/" + myAssetName)) as GameObject;
		}else{
			while (!Caching.ready){
				yield return null;
			}

			string myURL = AssetBundleManager.Instance.AssetBundleURL + "gameobject/shop/" + myCategory + "/" + myAssetName + ".unity3d";

			// LoadFromCacheOrDownload reuses the cached bundle only while the version number
			// matches, otherwise it downloads again.
			using (www = WWW.LoadFromCacheOrDownload (myURL, AssetBundleManager.Instance.version)) {
				yield return www;
				if(www.error != null)	DebugManager.LogWarning ("WWWダウンロードにエラーがありました:" + www.error);
				else	myAssetbundle = www.assetBundle;
			}

			if(myAssetbundle){
				myItem3D = Instantiate (myAssetbundle.LoadAsset (myAssetName)) as GameObject;
				// Unloaded straight after instantiating; the preview copy survives because false
				// keeps loaded objects.
				myAssetbundle.Unload (false);
				myAssetbundle = null;
			}
		}

		if(myItem3D){
			// The preview is a UI-layer model without physics, so it is never touched or hit in the room.
			myItem3D.transform.SetParent (transform, false);
			// Layer 5 is Unity's built-in UI layer; only the root and its direct children are
			// switched.
			myItem3D.layer = 5;
			foreach (Transform n in myItem3D.transform) {
				n.gameObject.layer = 5;
			}
			Destroy (myItem3D.GetComponent<Rigidbody> ());
			Destroy (myItem3D.GetComponent<Collider> ());
			InteriorInfo myInteriorInfo = myItem3D.GetComponent<InteriorInfo> ();
			// With ScaleX 2, ScaleZ 4 and ScaleY 1, maxScale is 4, so a local scale of 1 becomes
			// 0.25.
			float maxScale = Mathf.Max (myInteriorInfo.ScaleX, myInteriorInfo.ScaleZ, myInteriorInfo.ScaleY);
			myItem3D.transform.localScale /= maxScale;
			myItem3D.transform.eulerAngles = new Vector3 (-20, 30, -10);
			//y軸にくるくるまわる
			myItem3D.AddComponent<RotateItem> ();

			DebugManager.Log("【" + myAssetName + "】　を生成しました");
		}else{
			DebugManager.Log("【" + myAssetName + "】AssetBundleロード失敗");
		}
	}


	//部屋に置く家具
	IEnumerator DragLoadAssetBundle ()
	{
		GameObject item3d = null;

		if(myCategory == "debug"){
			item3d = Instantiate (Resources.Load ("Prefab/Debug/" + myAssetName)) as GameObject;
		}else{
			while (!Caching.ready){
				yield return null;
			}

			string myURL = AssetBundleManager.Instance.AssetBundleURL + "gameobject/shop/" + myCategory + "/" + myAssetName + ".unity3d";

			using (var www = WWW.LoadFromCacheOrDownload (myURL, AssetBundleManager.Instance.version)) {
				yield return www;

				if(www.error != null)	DebugManager.LogError ("WWWダウンロードにエラーがありました:" + www.error);
				else{
					var bundle = www.assetBundle;
					if(bundle){
						item3d = Instantiate(bundle.LoadAsset(myAssetName)) as GameObject;

						bundle.Unload (false);
					}
				}
			}
		}

		if(item3d){
			MainScript main = MainScript.Instance;
			// Children of InteriorBox are counted for the placed-items text further down.
			item3d.transform.parent = main.InteriorBox.transform;
			item3d.tag = "Interior";
			item3d.name = myAssetName;
			item3d.GetComponent<InteriorInfo>().myCategory = myCategory;
			item3d.GetComponent<InteriorInfo>().myAssetName = myAssetName;

			// Added as a new slot of the layout; TouchManager saves the layout when it is put down.
			System.Array.Resize (ref main.myInterior, main.myInterior.Length + 1);
			main.myInterior[main.myInterior.Length - 1] = item3d;
			main.UpdateSetInteriorValue(myAssetName, true);

			// The finger that dragged the card carries the new piece, as a long press does.
			TouchManager touch = TouchManager.Instance;
			// Checks whether the primary button or touch is still down when loading finishes,
			// which may be several frames after the drag began.
			if(Input.GetMouseButton(0)){
				touch.touchObj = item3d;
				touch.isHold = true;
				touch.CarryInteriorEnter(item3d);
			}else{
				// Released while loading: the piece stays where it was made and is saved now.
				PlayerPrefsEx.SetInteriorArray(DataManager.ARRAY_INTERIOR_SETTING, main.myInterior);
				main.interiorValueText.text = main.InteriorBox.transform.childCount + "";
			}
		}else{
			DebugManager.LogError("【" + myAssetName + "】　を取得できませんでした");
		}
	}

}
