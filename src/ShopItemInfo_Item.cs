/*
 * Shows one fixed shop item. Start builds a spinning preview from the Resources prefab Prefab/Item
 * plus the asset name, on layer 5 and without Rigidbody or Collider. SelectThisItem sends the
 * stored name and price to ShopScript.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バルブ表示
/// funの表示もする
/// </summary>
public class ShopItemInfo_Item : MonoBehaviour {
	
	public int myID;
	public GameObject myItem3D;
	public string myAssetName;
	public string myName_Ja;
	public int myPrice;
	public int myValue;
	public Text priceText;


	//表示の処理
	void Start()
	{
		myItem3D = Instantiate(Resources.Load("Prefab/Item/" + myAssetName)) as GameObject;
		myItem3D.transform.parent = transform;
		myItem3D.layer = 5;
		foreach (Transform n in myItem3D.transform) {
			n.gameObject.layer = 5;
		}
		Destroy (myItem3D.GetComponent<Rigidbody> ());
		Destroy (myItem3D.GetComponent<Collider> ());
		Vector3 myPos2 = transform.position;
		float scale = 1f;
		// IDs 0 and 1 get scale 0.4 at y 0, and ID 4 gets 0.7 at y 0.5. Any other ID keeps scale 1
		// and the card's own y.
		switch (myID) {
		case 0:
		case 1:
			scale = 0.4f;
			myPos2.y = 0;
			break;
		case 4:
			scale = 0.7f;
			myPos2.y = 0.5f;
			break;
		default:
			break;
		}
		myItem3D.transform.localScale *= scale;

		myPos2.z -= 3f;
		myItem3D.transform.position = myPos2;
		myItem3D.transform.eulerAngles =  new Vector3(-20, 30, -10);
		//y軸にくるくるまわる
		myItem3D.AddComponent<RotateItem> ();
	}

	public void SelectThisItem()
	{
		ShopScript.Instance.SelectItem(myName_Ja, myPrice, gameObject);
	}
}
