/*
 * Drives one shop thumbnail for wall or floor textures, loading its image from an AssetBundle at
 * Start. Dragging it below the interior drop line, before any sideways move of over 100 pixels,
 * loads the bundle again, puts the texture on the wall or floor material chosen by myCategory and
 * saves the asset name in PlayerPrefs. Drag events are also handed to parent handlers, and the
 * item panel is closed while the choice loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class DragImage : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {

	Vector3 dropLinePos;

	/// <summary>
	/// Together with myAssetName, builds the bundle path
	/// image/shop/&lt;category&gt;/&lt;name&gt;.unity3d; only "wall" and "floor" change the room.
	/// </summary>
	public string myCategory;
	public string myAssetName;
	public RawImage rawImage;
	public bool withinCreateDist;
	private float beginPosX;
	/// <summary>
	/// Held during the thumbnail load so that OnDestroy can release it if the object is destroyed
	/// mid-load.
	/// </summary>
	private AssetBundle myAssetbundle;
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

	public void OnBeginDrag (PointerEventData eventData)
	{
		beginPosX = eventData.position.x;
		withinCreateDist = true;

		FindInterface.DoParentEventSystemHandler<IBeginDragHandler> (transform, parent => {
			parent.OnBeginDrag(eventData);
		});

		UIManager.Instance.isDragging = true;
		
		dropLinePos = CameraManager.Instance.UICamera.WorldToScreenPoint(UIManager.Instance.dropLine_Interior.GetComponent<RectTransform>().position);

	}

	public void OnDrag (PointerEventData eventData)
	{
		if(Mathf.Abs(beginPosX - eventData.position.x) > 100 && withinCreateDist){
			iTween.ScaleTo(gameObject,iTween.Hash("x",1,"y",1,"time",0.2f));
			withinCreateDist = false;
		}
		
		if(UIManager.Instance.isDragging){
			FindInterface.DoParentEventSystemHandler<IDragHandler> (transform, parent => {
				parent.OnDrag(eventData);
			});
		}
		

		if(UIManager.Instance.isDragging){
			// isDragging is cleared right after this, so one drag starts at most one apply
			// coroutine.
			if(eventData.position.y < dropLinePos.y && withinCreateDist){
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

		// Every drag end reopens the item panel, and the apply coroutine closes it again once it
		// finishes.
		UIManager.Instance.OpenItemPanel(true);
	}
	
	
	void Start ()
	{
		StartCoroutine(LoadAssetBundle());
	}
	
	void OnDestroy ()
	{
		if(myAssetbundle){
			myAssetbundle.Unload (false);
			myAssetbundle = null;
		}

		if(www != null){
			www.Dispose ();
			www = null;
		}
	}
	
	
	IEnumerator LoadAssetBundle ()
	{
		// LoadFromCacheOrDownload needs Unity's cache system ready, so the coroutine waits one
		// frame at a time.
		while (!Caching.ready){
			yield return null;
		}
		
		string myURL = AssetBundleManager.Instance.AssetBundleURL + "image/shop/" + myCategory + "/" + myAssetName + ".unity3d";
		
		// The version number decides whether a cached copy is reused or downloaded again.
		using (www = WWW.LoadFromCacheOrDownload (myURL, AssetBundleManager.Instance.version)) {
			yield return www;
			if(www.error != null)	DebugManager.LogWarning ("WWWダウンロードにエラーがありました:" + www.error);
			else	myAssetbundle = www.assetBundle;
		}
		
		if(myAssetbundle){
			// The texture is copied, then the bundle is unloaded with false, which frees the
			// bundle while keeping loaded objects.
			var tex = Instantiate(myAssetbundle.LoadAsset(myAssetName) as Texture) as Texture;
			rawImage.texture = tex;
			rawImage.gameObject.SetActive(true);
			
			// The thumbnail's parent pops in from 0.7 scale with an overshooting ease.
			iTween.ScaleFrom(rawImage.gameObject.transform.parent.gameObject,iTween.Hash("x",0.7,"y",0.7,"z",0.7,"easeType","easeOutBack","time",0.3f,"islocal",true));


			myAssetbundle.Unload (false);
			myAssetbundle = null;
			
			DebugManager.Log("【" + myAssetName + "】　を生成しました");
		}else{
			DebugManager.Log("【" + myAssetName + "】AssetBundleロード失敗");
		}
	}


	IEnumerator DragLoadAssetBundle ()
	{
		Texture tex = null;

		while (!Caching.ready){
			yield return null;
		}
		
		string myURL = AssetBundleManager.Instance.AssetBundleURL + "image/shop/" + myCategory + "/" + myAssetName + ".unity3d";
		
		// This load uses its own local www, separate from the field used by the thumbnail load.
		using (var www = WWW.LoadFromCacheOrDownload (myURL, AssetBundleManager.Instance.version)) {
			yield return www;

			if(www.error != null)	DebugManager.LogError ("WWWダウンロードにエラーがありました:" + www.error);
			else{
				var bundle = www.assetBundle;
				if(bundle){
					tex = Instantiate(bundle.LoadAsset(myAssetName) as Texture) as Texture;
					
					bundle.Unload (false);
					myAssetbundle = null;
				}
			}
		}


		if(tex){
			// Only the wall and floor categories have a material to receive the texture.
			switch(myCategory){
				case "wall":	MainScript.Instance.wallpaperMat.mainTexture = tex;		break;
				case "floor":	MainScript.Instance.floorpaperMat.mainTexture = tex;	break;
			}
		}else{
			DebugManager.LogError("texがありません");
		}

		// The asset name is saved under WALL_TEXTURE or FLOOR_TEXTURE for the matching category.
		switch(myCategory){
			case "wall":	PlayerPrefs.SetString("WALL_TEXTURE",myAssetName);		break;
			case "floor":	PlayerPrefs.SetString("FLOOR_TEXTURE",myAssetName);		break;
		}
		
		UIManager.Instance.OpenItemPanel(false);

	}

}
