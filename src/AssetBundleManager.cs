/*
 * Downloads asset bundles from one of two servers and turns them into scene objects or textures.
 * GetInteriorArray parses saved interior placements and starts one coroutine per record. Those
 * coroutines share the wwwObj field, so they download one at a time, and each fills its slot of
 * the returned array when its bundle arrives. ChangeMaterialFromAssetBundle is a separate
 * coroutine that callers start to swap a material's texture. Every download is cached by URL and
 * the version field.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class AssetBundleManager : SingletonMonoBehaviour<AssetBundleManager>
{

	public static string MivanixServerPath = "https://assets.example/app2/";
	public static string AmazonServerPath = "https://s3-ap-northeast-1.amazonaws.com/sample-assets/";

	/// <summary>
	/// Default base URL; Awake switches it to the other server when CSVManager says so, so
	/// CSVManager's instance must be available by then.
	/// </summary>
	[ReadOnly] public string AssetBundleURL = MivanixServerPath+"AssetBundle/Android/";
	/// <summary>
	/// Passed to every cache lookup; raising it makes cached bundles stale and forces a fresh
	/// download.
	/// </summary>
	[ReadOnly] public int version = 1;

	/// <summary>
	/// Non-null while a placement download is in flight; it acts as a lock between
	/// InitialSetInteriorFromAssetBundle coroutines.
	/// </summary>
	WWW wwwObj;
	public GameObject[] gameObjectArray;

	void Awake(){

		if(CSVManager.Instance.isAmazonServer){
			AssetBundleURL = AmazonServerPath+"AssetBundle/Android/";
		}
	}

	/// <summary>
	/// Returns at once with every slot still empty. Each slot is set later when its coroutine
	/// finishes, and stays null if its record is empty or the download fails. A stored
	/// "a,b,90,1,0,2|" splits into two records, so the array has length 2 and slot 1 stays null.
	/// With no saved key the result is an empty array.
	/// </summary>
	public GameObject[] GetInteriorArray(string key, GameObject box){
		if(PlayerPrefs.HasKey(key)){
			string[] strArray = PlayerPrefs.GetString(key).Split("|"[0]);
			
			gameObjectArray = new GameObject[strArray.Length];
			
			for(int i=0;i<strArray.Length;i++){
				
				if(strArray[i] == string.Empty){
					gameObjectArray[i] = null;
				}else{
					
					string[] _data = strArray[i].Split(","[0]);
					
					string _category = _data[0];
					string _assetName = _data[1];
					
					// The record is category,name,yaw,x,y,z (PlayerPrefsEx.SetInteriorArray): y holds the yaw and
					// ax, ay, az the position, and the coroutine takes the angle before the position.
					float y = float.Parse(_data[2], CultureInfo.InvariantCulture);
					
					float ax = float.Parse(_data[3], CultureInfo.InvariantCulture);
					float ay = float.Parse(_data[4], CultureInfo.InvariantCulture);
					float az = float.Parse(_data[5], CultureInfo.InvariantCulture);

					Vector3 _angle = new Vector3(0,y,0);
					Vector3 _pos = new Vector3(ax,ay,az);
					
					// The array reference is handed to the coroutine, so a later call that
					// replaces gameObjectArray does not redirect this coroutine's slot.
					StartCoroutine(InitialSetInteriorFromAssetBundle(i, _category, _assetName, box, _angle, _pos, gameObjectArray));
				}
				
			}

			return gameObjectArray;
		}

		return new GameObject[0];
	}

	IEnumerator InitialSetInteriorFromAssetBundle(int _no,
	                                              string _category,
	                                              string _assetName,
	                                              GameObject ParentObj,
	                                              Vector3 _angle,
	                                              Vector3 _pos, 
	                                              GameObject[] _gameObjectArray)
	{

		GameObject item3d = null;
		
		// Waits for any other placement download to release wwwObj; both branches below clear the
		// field, because while it stays set every later placement keeps waiting.
		while(wwwObj != null){
			yield return null;
		}
		
		while(!Caching.ready){
			yield return null;
		}

		string myURL = AssetBundleURL+"gameobject/shop/"+_category+"/"+_assetName+".unity3d";

		using(wwwObj = WWW.LoadFromCacheOrDownload(myURL, version))
		{
			
			yield return wwwObj;
			
			if(wwwObj.error != null){
				
				DebugManager.LogError("WWWダウンロードにエラーがありました:" + myURL + "→" + wwwObj.error);

				wwwObj = null;

			}else{
				
				AssetBundle bundle = wwwObj.assetBundle;
				
				item3d = Instantiate(bundle.LoadAsset(_assetName)) as GameObject;
				
				// false keeps the instantiated object and its assets alive while the bundle itself
				// is freed.
				bundle.Unload(false);
				bundle = null;
				
				wwwObj = null;
			}
		}
		
		if(item3d){

			// eulerAngles and position are world-space, so the saved values place the object
			// regardless of ParentObj's transform.
			item3d.transform.parent = ParentObj.transform;
			
			item3d.transform.eulerAngles = _angle;
			item3d.transform.position = _pos;
			
			item3d.tag = "Interior";

			item3d.name = _assetName;
			
			_gameObjectArray[_no] = item3d;

			if(Application.loadedLevelName == "Main") {
				//現在置かれているインテリア要素を更新
				MainScript.Instance.UpdateSetInteriorValue(_assetName, true);
			}

			// The prefab must carry InteriorInfo; these fields record where the object came from.
			item3d.GetComponent<InteriorInfo>().myCategory = _category;
			item3d.GetComponent<InteriorInfo>().myAssetName = _assetName;

			DebugManager.Log("【" + _assetName + "】　を生成しました" + myURL);
			
		}else{
			
			DebugManager.LogError("【" + _assetName + "】　を取得できませんでした");
			
		}
	}

	/// <summary>
	/// Callers must run this with StartCoroutine. It does not use wwwObj, so it can overlap
	/// placement downloads. On a failed download the material keeps its current texture.
	/// </summary>
	public IEnumerator ChangeMaterialFromAssetBundle(string _category, string _name_En, Material _material){

		Texture tex = null;
		
		while(!Caching.ready){
			yield return null;
		}
		
		string myURL = AssetBundleURL+"image/shop/"+_category+"/"+_name_En+".unity3d";

		using(WWW www = WWW.LoadFromCacheOrDownload(myURL, version))
		{
					
			yield return www;
			
			if(www.error != null)
			{
				DebugManager.LogError("WWWダウンロードにエラーがありました:" + www.error);
			}
			else
			{
						
				AssetBundle bundle = www.assetBundle;
						
				// The loaded texture is instantiated, so the material gets a copy rather than the
				// bundle's asset.
				tex = Instantiate(bundle.LoadAsset(_name_En)) as Texture;
						
				bundle.Unload(false);
				bundle = null;

			}		
		}
	
		if(tex){

			_material.mainTexture = tex;
			
		}else{
			
			DebugManager.LogError("texがありません");

		}
	}

	/// <summary>
	/// The result is instantiated at the prefab's own transform, and no reference to it is kept.
	/// </summary>
	IEnumerator RoomInteriorFromAssetBundle(string _assetName){
		
		while(!Caching.ready){
			yield return null;
		}
		
		string myURL = AssetBundleURL+"gameobject/interior/other/" + _assetName + ".unity3d";
		
		using(WWW www = WWW.LoadFromCacheOrDownload(myURL, AssetBundleManager.Instance.version))
		{
			
			yield return www;
			
			if(www.error != null)
			{
				DebugManager.LogError("WWWダウンロードにエラーがありました:" + myURL + "→" + www.error);
			}
			else
			{

				AssetBundle bundle = www.assetBundle;
				
				Instantiate(bundle.LoadAsset(_assetName));
				
				bundle.Unload(false);
				bundle = null;
				
			}
		}
	}

}
