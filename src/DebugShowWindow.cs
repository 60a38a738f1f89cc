/*
 * Builds a display grid of character models. Start reads 56 names from the Character sheet, and
 * CreatePockle clones a base model per name, disables its movement components and places it.
 * SelectTexture then loads the character's texture and optional head, body, wing and hand prefabs
 * from Resources. SetParameter attaches each of those parts to a bone.
 */
using UnityEngine;

public class DebugShowWindow : MonoBehaviour
{
	public GameObject pockleModel;
	public GameObject pockleBox;


	// Use this for initialization
	void Start ()
	{

		// Fourteen columns of four: index j*4+i lands at x = j*1.5 and y = -i*2.5, e.g. index 9 (j
		// 2, i 1) sits at (3, -2.5, 0).
		for (int j = 0; j < 14; j++) {
			for (int i = 0; i < 4; i++) {
				string pocName = DataManager.Instance.characterSheet.sheets.Find (s => s.name.Equals ("Character")).list [j * 4 + i].Name_En;
				CreatePockle (pocName, j, -i);
				Debug.Log (j * 4 + i);
			}
		}		
	}

	//ポケを生成する
	public void CreatePockle(string _pockleName, int xpos, int ypos){
		GameObject pockle = Instantiate (pockleModel);
		// Disabled on every display clone, so only the layout below positions it.
		pockle.GetComponent<CharacterController>().enabled = false;
		pockle.GetComponent<FollowObj>().enabled = false;
		pockle.transform.parent = pockleBox.transform;
		pockle.name = _pockleName;
		pockle.tag = "Pockle";
		pockle.layer = 9;

		SelectTexture (pockle, _pockleName);
		//全座標
		pockle.transform.localPosition = new Vector3(xpos*1.5f, ypos*2.5f, 0);
	}

	//テクスチャをnull以外にする
	public void SelectTexture(GameObject _clone, string _pockleName){
		string texPath;

		if (_pockleName == "Butterfly") {
			// Uses the local clock: from 21:00 up to 03:59 the butterfly gets its night texture.
			if (System.DateTime.Now.Hour >= 21 || System.DateTime.Now.Hour < 4) {
				texPath = "Prefab/Pockle/" + _pockleName + "/tex_night";
			} else {
				texPath = "Prefab/Pockle/" + _pockleName + "/tex";
			}
		} else {
			texPath = "Prefab/Pockle/" + _pockleName + "/tex";
		}

		Texture2D texture = Resources.Load (texPath) as Texture2D;

		//健全なポケは普通に次へ続く
		if (Resources.Load (texPath)) {
			// The texture goes on the clone's BODY child, and the same texture is passed to every
			// part attached below.
			_clone.transform.FindChild ("BODY").GetComponent<Renderer> ().material.mainTexture = texture;
		} else {
			Debug.LogError (texPath + "という名前のファイルは存在しません");
		}

		FollowObj FO = null;

		// FollowObj is only looked up in the scene named Main, so only there are the attached
		// parts registered on it.
		if (Application.loadedLevelName == "Main") {
			FO = _clone.GetComponent<FollowObj>();
		}



		//頭をつける
		texPath = "Prefab/Pockle/" + _pockleName + "/head";
		if (Resources.Load (texPath)) {
			GameObject headObj = Instantiate (Resources.Load (texPath)) as GameObject;
			SetParameter (headObj, _clone, "metarig/hips/spine/neck/head", texture, "head");
			if (FO != null) {
				FO.headObj = headObj;
			}
		}


		//身体をつける
		texPath = "Prefab/Pockle/" + _pockleName + "/body";
		if (Resources.Load (texPath)) {
			GameObject bodyObj = Instantiate (Resources.Load (texPath)) as GameObject;
			SetParameter (bodyObj, _clone, "metarig/hips", texture, "body");
			if (FO != null) {
				FO.bodyObj = bodyObj;
			}
		}

		//羽をつける
		texPath = "Prefab/Pockle/" + _pockleName + "/wing";
		if (Resources.Load (texPath)) {
			GameObject wingObj = Instantiate (Resources.Load (texPath)) as GameObject;
			SetParameter (wingObj, _clone, "metarig/hips/spine", texture, "wing");
			if (FO != null) {
				FO.wingObj = wingObj;
			}
		} else {
			//蝉はスルー
			if (_pockleName != "Cicada") {
				// Without its own wing prefab, every character except Cicada gets the shared wing
				// prefab, tinted with its texture and hung on the spine bone.
				texPath = "Prefab/Pockle/wing";

				GameObject wingObj = Instantiate (Resources.Load (texPath)) as GameObject;
				wingObj.GetComponentInChildren<Renderer> ().material.mainTexture = texture;
				wingObj.transform.parent = _clone.transform.Find ("metarig/hips/spine").gameObject.transform;
				wingObj.transform.localScale = new Vector3(1, 1, 1);
				// Placed in world space at the clone's local position and aligned to the spine's
				// world rotation, instead of using the fixed offsets that SetParameter applies.
				wingObj.transform.position = _clone.transform.localPosition;
				wingObj.transform.eulerAngles = wingObj.transform.parent.transform.eulerAngles;
				wingObj.layer = _clone.layer;
				if (FO != null) {
					FO.wingObj = wingObj;
				}
			}
		}

		//ツールをつける
		texPath = "Prefab/Pockle/" + _pockleName + "/hand";
		if (Resources.Load (texPath)) {
			GameObject handObj = Instantiate (Resources.Load (texPath)) as GameObject;
			SetParameter (handObj, _clone, "metarig/hips/spine/shoulder.R/upper_arm.R/forearm.R", texture, "hand");
			if (FO != null) {
				FO.handObj = handObj;
			}
		}
	}

	/// <summary>
	/// Attaches part _obj to the bone at _path under _clone. It applies the texture (to the Wing
	/// child for wings), resets scale, sets the fixed local offset and rotation for part _name, and
	/// copies the clone's layer.
	/// </summary>
	void SetParameter(GameObject _obj, GameObject _clone, string _path, Texture2D _tex, string _name){
		//親子関係をつける
		if (_name == "wing") {
			_obj.transform.FindChild ("Wing").gameObject.GetComponent<Renderer> ().material.mainTexture = _tex;
		} else {
			_obj.GetComponent<Renderer> ().material.mainTexture = _tex;
		}
		_obj.transform.parent = _clone.transform.Find (_path).gameObject.transform;
		_obj.transform.localScale = new Vector3(1, 1, 1);

		switch (_name) {
		case "head":
			_obj.transform.localPosition = new Vector3 (0f, -10.72415f, 0.3955768f);
			_obj.transform.localEulerAngles = new Vector3 (0.3682024f, 0f, 0f);
			break;
		case "body":
			_obj.transform.localPosition = new Vector3 (0f, -0.7080064f, 3.859731f);
			_obj.transform.localEulerAngles = new Vector3 (294.9143f, 0f, 0f);
			break;
		case "wing":
			_obj.transform.localPosition = new Vector3 (0f, -4f, 0.25f);
			_obj.transform.localEulerAngles = new Vector3 (0f, 0f, 0f);
			break;
		case "hand":
			_obj.transform.localPosition = new Vector3 (9.88678f, -3.713137f, -1.084838f);
			_obj.transform.localEulerAngles = new Vector3 (2.370847f, 6.358281f, 102.4701f);
			break;
		}


		_obj.layer = _clone.layer;

		// Only direct children get the layer; deeper descendants keep their own.
		foreach (Transform child in _obj.transform) {
			child.gameObject.layer = _clone.layer;
		}
	}
}
