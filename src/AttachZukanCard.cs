/*
 * Fills one picture-book card for the character whose row index is myNo. On start it reads that
 * row of the "Character" sheet to get the Japanese name, English name and Japanese caption. It
 * uses the English name to texture the shown model and attach its part prefabs from Resources,
 * then writes the number, name and caption into the card's texts. myNo must be set before Start
 * runs, as ZukanManager does right after instantiating each card. After that, Update shows the
 * model only while the card is inside a fixed box on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

//図鑑カードにポケットモンをアタッチ
public class AttachZukanCard : MonoBehaviour
{
    string pockleName_Ja;　//ポケットモンの名前
    string pockleName_En;　//ポケットモンの名前

    /// <summary>
    /// Zero-based index into the sheet's list, so card 0 reads the first row; an index past the
    /// list's end throws in Start.
    /// </summary>
    public int myNo;　//自身の図鑑番号
    public GameObject pockleModel;　//シーンビューに出現するポケットモンの姿
    public Text pockleNameText;　//図鑑カードの名前
    public Text pockleCaptionText; //図鑑の説明文

    private Transform _Transform;  //自身のトランスフォーム

    void Start()
    {
        // Cached once so the per-frame bounds check in Update does not call GetComponent every
        // frame.
        _Transform = GetComponent<Transform>();

        //自身の図鑑番号から名前を割り出す
        pockleName_Ja = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[myNo].Name_Ja + string.Empty;
        // Appending string.Empty turns a null cell into an empty string, so the names used in
        // resource paths and labels are never null.
        pockleName_En = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[myNo].Name_En + string.Empty;
        //ポケットモンの全体、各パーツに名前を張り付ける（安全装置）
        SelectTexture(pockleModel, pockleName_En);
        //図鑑カードに名前を表示
        pockleNameText.text = "No." + myNo + " " + pockleName_Ja;
        //図鑑カードに説明文を表示
        pockleCaptionText.text = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[myNo].Caption_Ja + string.Empty;
    }

    /// <summary>
    /// The bounds are strict, so the model shows only for -12 &lt; x &lt; 12 and -8 &lt; y &lt; 8.
    /// For example, a card at x = 12 or y = -8 hides it. SetActive is called only when the state
    /// actually changes.
    /// </summary>
    void Update()
    {
        //一定範囲内にいたら
        if (_Transform.position.x > -12)
        {
            if (_Transform.position.x < 12)
            {
                if (_Transform.position.y > -8)
                {
                    if (_Transform.position.y < 8)
                    {
                        //存在させる
                        if (!pockleModel.activeSelf)
                        {
                            pockleModel.SetActive(true);
                        }
                        // Returning here skips the hide branch below, which runs for every
                        // position outside the box.
                        return;
                    }
                }
            }
        }
        //非表示にする
        if (pockleModel.activeSelf)
        {
            pockleModel.SetActive(false);
        }
    }

    /// <summary>
    /// Builds every resource path as "Prefab/Pockle/&lt;name&gt;/&lt;part&gt;". A missing body
    /// texture is logged but does not stop the part loading. Each optional part prefab (head, body,
    /// wing, hand) is instantiated only when present, and each is given the same texture loaded
    /// first. A missing part is skipped silently.
    /// </summary>
    public void SelectTexture(GameObject _clone, string _pockleName)
    {
        //ポケットモンの全身のテクスチャを選択
        string path = "Prefab/Pockle/" + _pockleName + "/tex"; //設定
        var textureObj = Resources.Load(path) as Texture2D;
        // Resources.Load returns null for a missing asset, and Unity objects convert to false in a
        // condition, so this branch runs only when the file exists.
        if (Resources.Load(path))
        {
            _clone.transform.FindChild("BODY").GetComponent<Renderer>().material.mainTexture = textureObj;
        }
        //エラー処理
        else
        {
            DebugManager.LogError(path + "という名前のファイルは存在しません");
        }

        //ポケットモンの各パーツのテクスチャを選択

        path = "Prefab/Pockle/" + _pockleName + "/head"; //設定
        if (Resources.Load(path))
        {
            GameObject instansiateObject = Instantiate(Resources.Load(path)) as GameObject;
            instansiateObject.GetComponent<Renderer>().material.mainTexture = textureObj;
            // Parenting to the head bone makes the part follow that bone's animation. The position
            // and scale set on the next lines are applied after parenting.
            instansiateObject.transform.parent = _clone.transform.Find("metarig/hips/spine/neck/head").gameObject.transform;
            // Places the part at the model root's world position. The part's own mesh offset then
            // decides where it sits on the bone.
            instansiateObject.transform.position = _clone.transform.position;
            // Set after parenting, so the scale of 1 is relative to the bone rather than to the
            // world.
            instansiateObject.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        path = "Prefab/Pockle/" + _pockleName + "/body"; //設定
        if (Resources.Load(path))
        {
            GameObject instansiateObject = Instantiate(Resources.Load(path)) as GameObject;
            instansiateObject.GetComponent<Renderer>().material.mainTexture = textureObj;
            // Both the body and wing parts hang from the hips bone, so they move with the whole
            // torso.
            instansiateObject.transform.parent = _clone.transform.Find("metarig/hips").gameObject.transform;
            instansiateObject.transform.position = _clone.transform.position;
            instansiateObject.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        path = "Prefab/Pockle/" + _pockleName + "/wing"; //設定
        if (Resources.Load(path))
        {
            GameObject instansiateObject = Instantiate(Resources.Load(path)) as GameObject;
            instansiateObject.GetComponent<Renderer>().material.mainTexture = textureObj;
            instansiateObject.transform.parent = _clone.transform.Find("metarig/hips").gameObject.transform;
            instansiateObject.transform.position = _clone.transform.position;
            instansiateObject.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        path = "Prefab/Pockle/" + _pockleName + "/hand"; //設定
        if (Resources.Load(path))
        {
            GameObject instansiateObject = Instantiate(Resources.Load(path)) as GameObject;
            instansiateObject.GetComponent<Renderer>().material.mainTexture = textureObj;
            // The hand part is attached only to the right forearm, so only one side gets it.
            instansiateObject.transform.parent = _clone.transform.Find("metarig/hips/spine/shoulder.R/upper_arm.R/forearm.R").gameObject.transform;
            instansiateObject.transform.position = _clone.transform.position;
            instansiateObject.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }
}
