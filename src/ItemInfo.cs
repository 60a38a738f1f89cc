/*
 * An item the player can drag and use. Gravity and the collider are off only while it is held, and
 * AddPoint consumes it for points.
 */
using UnityEngine;

public class ItemInfo : MonoBehaviour
{
	//アイテムID
	public int itemId;

	//リジッドボディ
	Rigidbody _Rigidbody;

	//触れているかどうか
	bool isTouched;

	// Use this for initialization
	void Start ()
	{
		//リジッドボディ取得
		_Rigidbody = GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		//もし自分がタッチしているオブジェクトなら
		if(TouchManager.Instance.touchObj == gameObject){
			//もし重力が生きてるなら
			if(_Rigidbody.useGravity){
				//重力の影響を止める
				_Rigidbody.useGravity = false;
			}
			
			//もしコライダーが生きてるなら
			if(_Rigidbody.gameObject.GetComponent<Collider>().enabled){
				//コライダーを止める
				_Rigidbody.gameObject.GetComponent<Collider>().enabled = false;
			}
			
		}else{
			
			//もし重力が止まってるなら
			if(!_Rigidbody.useGravity){
				//重力の影響を受ける
				_Rigidbody.useGravity = true;
			}
			
			//もしコライダーが止まってるなら
			if(!_Rigidbody.gameObject.GetComponent<Collider>().enabled){
				//コライダーを起動する
				_Rigidbody.gameObject.GetComponent<Collider>().enabled = true;
			}
		}
	}


	//ポイント加算（オンクリックで判定）
	public void AddPoint(){
		
		//touchedフラグを確認
		if(!isTouched){
			
			//フラグを立てる
			isTouched = true;
			
			//アイテムを破棄
			Destroy(gameObject);

			// itemId 0 gives 500 points, 1 gives 150, and any other ID gives 0.
			int _addPoint = 0;

			switch(itemId){

			case 0:
				_addPoint = 500;
				break;

			case 1:
				_addPoint = 150;
				break;
			}

			//アイテムの数を減算
			DataManager.Instance.itemValue[itemId]--;
			// The whole in-memory array is saved after the decrement, so the saved and live counts
			// stay equal.
			PlayerPrefsEx.SetIntArray("ARRAY_ITEM_VALUE",DataManager.Instance.itemValue);

			//ポイント生成
			MainScript.Instance.CreateHeart(_addPoint,transform,Color.white);

		}
	}
}
