/*
 * Spawns character instances (pockles) from a model prefab under a shared container, then names,
 * tags and dresses them with textures and optional part prefabs. The Resources paths for those are
 * built from the pockle name. CreatePockle and CreateEscapeGamePockle differ only in how they
 * choose a random local position, and both call SelectTexture, which uses SetParameter to attach
 * each part to a bone and copy the clone's layer. In the Main scene, attached parts are also
 * handed to the clone's FollowObj. The food-box check is deferred through Invoke and either steers
 * the player's pockle toward the nearest Food-tagged object or clears its target.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ポックル生成クラス
/// </summary>
public class PockleManager : SingletonMonoBehaviour<PockleManager>
{
  [Header("ゲームオブジェクト")]
  public GameObject pockleBox;

  /// <summary>
  /// メインシーンのポックル生成メソッド
  /// </summary>
  /// <param name="_pockleName">ポックル名</param>
  /// <param name="model">生成するポックル</param>
  /// <param name="_scale">ポックルの大きさ</param>
  public GameObject CreatePockle(string _pockleName, GameObject model, float _scale)
  {
    GameObject clone = Instantiate(model) as GameObject;

    // The clone is parented to pockleBox before it is positioned, so every localPosition assigned
    // below is relative to that container.
    clone.transform.parent = pockleBox.transform;
    clone.name = _pockleName;
    clone.tag = "Pockle";

    // Texturing runs before the random placement, so the default wing in SelectTexture reads the
    // clone's localPosition as it stands after reparenting, not the random value set below.
    SelectTexture(clone, _pockleName);

    if (Application.loadedLevelName == "Main")
    {
      // When myPockleAge is 0 the position is left as it is; otherwise X and Z are drawn one unit
      // inside the TouchManager area, so maxAreaX 10 gives X in the range -9 to 9.
      if (DataManager.Instance.myPockleAge != 0)
        clone.transform.localPosition = new Vector3(
          Random.Range(-(TouchManager.Instance.maxAreaX - 1), TouchManager.Instance.maxAreaX - 1),
          0,
          Random.Range(-(TouchManager.Instance.maxAreaZ - 1), TouchManager.Instance.maxAreaZ - 1));
    }
    else
    {
      // Outside the Main scene, a fixed 12-by-12 square centred on the container is used instead.
      clone.transform.localPosition = new Vector3(Random.Range(-6f, 6f), 0, Random.Range(-6f, 6f));
    }

    clone.transform.localEulerAngles = new Vector3(0, Random.Range(0f, 360f), 0);
    // The scale multiplies the prefab's own scale instead of replacing it, so a factor of 2 on a
    // prefab scaled 0.5 gives 1.
    clone.transform.localScale *= _scale;

    return clone;
  }

  /// <summary>
  /// ミニゲーム / ED
  /// </summary>
  /// <param name="_pockleName">ポックル名</param>
  /// <param name="model">モデル</param>
  /// <param name="_scale">ポックルのスケール</param>
  public GameObject CreateEscapeGamePockle(string _pockleName, GameObject model, float _scale)
  {
    GameObject clone = Instantiate(model) as GameObject;

    clone.transform.parent = pockleBox.transform;
    clone.name = _pockleName;
    clone.tag = "Pockle";

    SelectTexture(clone, _pockleName);

    // The player's own pockle, matched by the English name stored in DataManager, is kept nearer
    // the centre, within plus or minus 4.
    if (_pockleName == DataManager.Instance.myPockleName_En)
    {
      float x = Random.Range(-4f, 4f);
      float z = Random.Range(-4f, 4f);
      clone.transform.localPosition = new Vector3(x, 0.5f, z);
    }
    else
    {
      // The spread grows with scale but is clamped to 6: scale 0.5 gives plus or minus 3, while
      // scale 2 would give 12 and is clamped to 6.
      float x = Mathf.Clamp(Random.Range(-6f * _scale, 6f * _scale), -6f, 6f);
      float z = Mathf.Clamp(Random.Range(-6f * _scale, 6f * _scale), -6f, 6f);
      clone.transform.localPosition = new Vector3(x, 0.5f, z);
    }

    clone.transform.localEulerAngles = new Vector3(0, Random.Range(0f, 360f), 0);
    clone.transform.localScale *= _scale;

    return clone;
  }

  /// <summary>
  /// ポックルのテクスチャ選択メソッド
  /// </summary>
  /// <param name="_clone">クローン体</param>
  /// <param name="_pockleName">ポックル名</param>
  public void SelectTexture(GameObject _clone, string _pockleName)
  {
    // 体のテクスチャを当てはめる
    string pathStr;
    // Butterfly uses its night texture from hour 21 through hour 3 of device time, and the OR is
    // needed because that range wraps past midnight.
    if (_pockleName == "Butterfly" && (System.DateTime.Now.Hour >= 21 || System.DateTime.Now.Hour < 4))
    {
      pathStr = "Prefab/Pockle/" + _pockleName + "/tex_night";
    }
    else
    {
      pathStr = "Prefab/Pockle/" + _pockleName + "/tex";
    }
    // This body texture, which is null when nothing exists at the path, is also passed to every
    // part below, so all parts share it.
    Texture2D texPockleBody = Resources.Load(pathStr) as Texture2D;
    if (Resources.Load(pathStr))
    {
      // The model must have a direct child named BODY that carries a Renderer.
      _clone.transform.FindChild("BODY").GetComponent<Renderer>().material.mainTexture = texPockleBody;
    }
    else
    {
      DebugManager.LogError(pathStr + "という名前のファイルは存在しません");
    }

    // followObj stays null outside the Main scene, so part references are recorded only there.
    FollowObj followObj = null;
    if (Application.loadedLevelName == "Main")
    {
      // フォローオブジェクトを取得
      followObj = _clone.GetComponent<FollowObj>();
    }

    // Each part prefab is optional: the path is loaded as a check, and the part is skipped when
    // nothing exists there.
    pathStr = "Prefab/Pockle/" + _pockleName + "/head";
    if (Resources.Load(pathStr))
    {
      // 頭のテクスチャを当てはめる
      GameObject partHead = Instantiate(Resources.Load(pathStr)) as GameObject;
      SetParameter(partHead, _clone, "metarig/hips/spine/neck/head", texPockleBody, "head");
      if (followObj != null) followObj.headObj = partHead;
    }

    pathStr = "Prefab/Pockle/" + _pockleName + "/body";
    if (Resources.Load(pathStr))
    {
      // 胴体のテクスチャを当てはめる
      GameObject partBody = Instantiate(Resources.Load(pathStr)) as GameObject;
      SetParameter(partBody, _clone, "metarig/hips", texPockleBody, "body");
      if (followObj != null) followObj.bodyObj = partBody;
    }

    pathStr = "Prefab/Pockle/" + _pockleName + "/wing";
    if (Resources.Load(pathStr))
    {
      // 専用の羽のテクスチャを当てはめる
      GameObject partWing = Instantiate(Resources.Load(pathStr)) as GameObject;
      SetParameter(partWing, _clone, "metarig/hips/spine", texPockleBody, "wing");
      if (followObj != null) followObj.wingObj = partWing;
    }
    else
    {
      // Without a name-specific wing prefab, these names get no wing at all, and the return also
      // skips the hand step below.
      if (_pockleName == "Cicada" || _pockleName == "Turtle" || _pockleName == "Snail" ||
        _pockleName == "King" || _pockleName == "Momotaro")
        return;

      // 羽のテクスチャを当てはめる
      pathStr = "Prefab/Pockle/wing";
      // The shared default wing is attached directly instead of through SetParameter: its texture
      // goes to the first Renderer found in it or its children, and its world position is set from
      // the clone's localPosition.
      GameObject partWing = Instantiate(Resources.Load(pathStr)) as GameObject;
      partWing.GetComponentInChildren<Renderer>().material.mainTexture = texPockleBody;
      partWing.transform.parent = _clone.transform.Find("metarig/hips/spine").gameObject.transform;
      partWing.transform.localScale = new Vector3(1f, 1f, 1f);
      partWing.transform.position = _clone.transform.localPosition;
      partWing.transform.eulerAngles = partWing.transform.parent.transform.eulerAngles;
      partWing.layer = _clone.layer;

      // Only the direct children get the clone's layer; deeper descendants keep their own.
      foreach (Transform child in partWing.transform)
      {
        child.gameObject.layer = _clone.layer;
      }

      if (followObj != null) followObj.wingObj = partWing;
    }

    pathStr = "Prefab/Pockle/" + _pockleName + "/hand";

    if (Resources.Load(pathStr))
    {
      // 手のテクスチャを当てはめる
      GameObject partHand = Instantiate(Resources.Load(pathStr)) as GameObject;
      SetParameter(partHand, _clone, "metarig/hips/spine/shoulder.R/upper_arm.R/forearm.R", texPockleBody, "hand");
      if (followObj != null) followObj.handObj = partHand;
    }
  }

  /// <summary>
  /// ポックルのパーツの親を設定するメソッド
  /// </summary>
  /// <param name="_obj">パーツ</param>
  /// <param name="_clone">クローン</param>
  /// <param name="_path">親探索パス</param>
  /// <param name="_tex">テクスチャ</param>
  /// <param name="_name">パーツの名前</param>
  private void SetParameter(GameObject _obj, GameObject _clone, string _path, Texture2D _tex, string _name)
  {
    // Name-specific wing prefabs carry their renderer on a child named Wing, while every other
    // part needs a Renderer on its root.
    if (_name == "wing")
    {
      _obj.transform.FindChild("Wing").gameObject.GetComponent<Renderer>().material.mainTexture = _tex;
    }
    else
    {
      _obj.GetComponent<Renderer>().material.mainTexture = _tex;
    }

    // _path is a bone path under the clone's rig; if the bone is missing, Find returns null and
    // this line throws.
    _obj.transform.parent = _clone.transform.Find(_path).gameObject.transform;
    _obj.transform.localScale = new Vector3(1f, 1f, 1f);


    // 各位置情報 + LayerMask処理
    switch (_name)
    {
      // Offsets and rotations are fixed per part name relative to the parent bone, and any name
      // other than these four keeps the local transform that reparenting produced.
      case "head":
        _obj.transform.localPosition = new Vector3(0, -10.72415f, 0.3955768f);
        _obj.transform.localEulerAngles = new Vector3(0.3682024f, 0, 0);
        break;
      case "body":
        _obj.transform.localPosition = new Vector3(0, -0.7080064f, 3.859731f);
        _obj.transform.localEulerAngles = new Vector3(294.9143f, 0, 0);
        break;
      case "wing":
        _obj.transform.localPosition = new Vector3(0, -4, 0.25f);
        _obj.transform.localEulerAngles = new Vector3(0, 0, 0);
        break;
      case "hand":
        _obj.transform.localPosition = new Vector3(9.88678f, -3.713137f, -1.084838f);
        _obj.transform.localEulerAngles = new Vector3(2.370847f, 6.358281f, 102.4701f);
        break;
    }

    // The layer is copied so the part is included or excluded by layer-based culling and masks
    // exactly like the clone; only the direct children are updated.
    _obj.layer = _clone.layer;

    foreach (Transform child in _obj.transform)
    {
      child.gameObject.layer = _clone.layer;
    }
  }

  /// <summary>
  /// フードボックスの子要素を確認する
  /// </summary>
  public void CheckFoodBoxChild()
  {
    // A zero-delay Invoke defers the check to a later point in Unity's update loop instead of
    // running it inside this call.
    Invoke("_CheckFoodBoxChild", 0.0f);
  }

  /// <summary>
  /// フードボックスが空かどうかを判断するメソッド
  /// </summary>
  private void _CheckFoodBoxChild()
  {
    // フードボックスの子オブジェクトが残っていなかったらフォローオブジェクトを空にする
    if (MainScript.Instance.FoodBox.transform.childCount == 0 ||
      !MainScript.Instance.CheckCanEat())
    {
      // When no food is left or eating is not allowed, the follow target is cleared and TargetPos
      // is reset to the origin.
      MainScript.Instance.myPockle.GetComponent<FollowObj>().TargetObj = null;
      MainScript.Instance.myPockle.GetComponent<FollowObj>().TargetPos = new Vector3(0, 0, 0);
    }
    else
    {
      // 一番近いFoodタグのオブジェクトを取得する
      GameObject magnetObj = nearTagObj(MainScript.Instance.myPockle, "Food");
      MainScript.Instance.myPockle.GetComponent<FollowObj>().TargetObj = magnetObj;
      // Chasing food gets a random speed between 0.3 and 1.0 and ends any relaxed or sitting
      // state.
      MainScript.Instance.myPockle.GetComponent<FollowObj>().moveSpeed = Random.Range(0.3f, 1.0f);

      // 落ち着いている状態を解除
      MainScript.Instance.myPockle.GetComponent<FollowObj>().isRelax = false;
      // 座っている状況を中止
      MainScript.Instance.myPockle.GetComponent<FollowObj>().isSit = false;
    }
  }

  /// <summary>
  ///  指定したゲームオブジェクトから一番近いタグオブジェクトを返す
  /// </summary>
  /// <param name="pockle">ポックル本体</param>
  /// <param name="tagName">探すタグ名</param>
  GameObject nearTagObj(GameObject pockle, string tagName)
  {
    // A linear scan takes the first object unconditionally and then replaces it only with a
    // strictly closer one, so distances 5, 3, 3 pick the second object; with no tagged objects it
    // returns null.
    float dis = 0;
    float disBuf = 0;
    GameObject nearObj = null;
    foreach (GameObject obj in GameObject.FindGameObjectsWithTag(tagName))
    {
      dis = Vector3.Distance(obj.transform.position, pockle.transform.position);
      if (nearObj == null || disBuf > dis)
      {
        disBuf = dis;
        nearObj = obj;
      }
    }

    return nearObj;
  }
}
