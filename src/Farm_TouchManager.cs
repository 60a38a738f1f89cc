/*
 * Handles dragging flowers on the farm. A press on an object named Flower records its depth and
 * grab offset, and dragging moves it with the pointer. Pulling it one unit away calls HarvestFood,
 * which banks the food, reseeds the slot and resets its FlowerScript. LateUpdate re-enables the
 * camera and clears the touched object after release.
 */
using UnityEngine;

public class Farm_TouchManager : SingletonMonoBehaviour<Farm_TouchManager> 
{
	public bool isTouchUI;

	//z座標を整理するための数値
	//この座標を用いて、マウスの位置からz座標を逆算
	private Vector3 screenPoint;
	private Vector3 offset;

	//取得情報格納用
	private RaycastHit hit;
	private Ray ray;

	//取得するオブジェクトが何かを判定用
	public GameObject touchObj;	//タッチされたオブジェクト
	public GameObject plant;	//タッチされた花植物

	int tutorialHarvestCount = 0;


	void Update ()
	{
		//UIに干渉した場合はスルー
		if(isTouchUI){
			// The flag is cleared on the spot, so input is ignored only for the one frame it was
			// set.
			isTouchUI = false;
			return;
		}
			
		ray = Camera.main.ScreenPointToRay(Input.mousePosition);


		if (Input.GetMouseButtonDown (0)) {
			if (Physics.Raycast (ray, out hit, 100)) {
				//マウスをクリックしたとき、Rayが何かに当たったら、
				//tObjに当たったオブジェクトのゲームオブジェクトを入れる
				touchObj = hit.collider.gameObject;
				switch (touchObj.name) {
				case "Flower":
					//親は考慮しない！プレハブ自体を動かすこととなる
					FarmCameraManager.Instance.enableMoveCam = false;
					//やりたいのは、今のマウス座標のz情報をスクリーンポーズに保存する
					screenPoint = Camera.main.WorldToScreenPoint (touchObj.transform.position);
					// offset keeps the grab point, so the object does not snap its centre to the
					// pointer when dragging starts.
					offset = touchObj.transform.position - Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x,Input.mousePosition.y,screenPoint.z));
					break;
				}
			}
		}


		//ドラッグしている場合
		if (Input.GetMouseButton (0)) {
			//空じゃなかったら
			if (touchObj) {
				//タッチされたオブジェクトがFlowerだったら
				if (touchObj.name == "Flower") {
					//ここから、どれだけマウスがドラッグされてるか反映する
					Vector3 currentScreenPoint = new Vector3 (Input.mousePosition.x , Input.mousePosition.y, screenPoint.z);
					Vector3 currentWorldPoint =  Camera.main.ScreenToWorldPoint (currentScreenPoint) + offset;

					touchObj.transform.position = currentWorldPoint;
				
					// ScreenToWorldPoint(screenPoint) is the object's position at press time, so
					// this measures how far it has been pulled; at 1 unit or more it is harvested.
					float Dist = Vector3.Distance (Camera.main.ScreenToWorldPoint (screenPoint), currentWorldPoint);
					if (Dist >= 1.0f) {
						HarvestFood ();
					}
				}
			}
		}
		


		if( Input.GetMouseButtonUp( 0 ) )
		{
			// touchObj is still set here only if no harvest happened, because HarvestFood clears
			// it, so a harvested flower is not flung.
			if (touchObj) {
				switch (touchObj.tag) {
				case "Flower":
					//花を散らす
					touchObj.GetComponent<Rigidbody>().AddForce(Camera.main.transform.rotation * Vector3.forward * 10, ForceMode.VelocityChange);
					SoundManager.Instance.PlaySE (touchObj.GetComponent<AudioSource>().clip);
					break;
				}
			}
		}
	}


	void LateUpdate(){
		if( Input.GetMouseButtonUp( 0 ) ){
			// Runs after Update, so the release handling above still sees touchObj before it is
			// cleared here.
			FarmCameraManager.Instance.enableMoveCam = true;

			touchObj = null;	//タッチしていないので
		}
	}

    void HarvestFood()
    {
        //花の中から現在の数値を取得
        FlowerScript FlowerCS = touchObj.transform.parent.gameObject.GetComponent<FlowerScript>();

        // FlowerScript sits on the parent of the touched Flower object, which FlowerScript only
        // activates once the flower has bloomed.
        int _foodID = FlowerCS.myFoodID;
        DataManager.Instance.foodValue[_foodID]++;

		PlayerPrefsEx.SetIntArray ("ARRAY_FOOD_VALUE", DataManager.Instance.foodValue);

		int _slotNo = FlowerCS.mySlotNo;

        //引っこ抜いたあと新しい花を挿げるため、挿げた時間を現在時間に設定
		DataManager.Instance.plantTime [_slotNo] = System.DateTime.UtcNow.Ticks;
		PlayerPrefsEx.ExchangeLongArray ("ARRAY_PLANT_TIME", _slotNo, DataManager.Instance.plantTime[_slotNo]);

        //新たな花の種類（一次元配列のID）を決める
		FarmScript.Instance.foodID[_slotNo] = FarmScript.Instance.IntGetFoodID( _slotNo );

        //一応一次元配列のIDを更新
		PlayerPrefsEx.ExchangeIntArray ("ARRAY_FOOD_ID", _slotNo, FarmScript.Instance.foodID[_slotNo]);

        //花の初期化か～
        FlowerCS.InitFlower();

        touchObj = null;    //連続でとれないよう、値を初期化

		SoundManager.Instance.PlaySE (SoundManager.Instance.SE_pon);

		int foodTotal = 0;
		for (int i = 0; i < DataManager.Instance.foodValue.Length; i++) {
			foodTotal += DataManager.Instance.foodValue [i];
		}
		DebugManager.Log (foodTotal + "個のフードを持ってます");

		// Achievements fire only when this harvest makes the total exactly 20, 50, 100 or 300.
		switch (foodTotal) {
		case 20:
			DataManager.Instance.GetAchievement (23);
			break;
		case 50:
			DataManager.Instance.GetAchievement (24);
			break;
		case 100:
			DataManager.Instance.GetAchievement (25);
			break;
		case 300:
			DataManager.Instance.GetAchievement (26);
			break;
		}

		if (PlayerPrefs.GetInt ("COMPLETE_TUTORIAL_NUMBER") < 3) {
			tutorialHarvestCount ++;
			// From the fifth harvest during the tutorial, the next tutorial text is shown and the
			// pointing hand is hidden.
			if (tutorialHarvestCount >= 5) {
				TextManager.Instance.DisplayText(81);
				FarmScript.Instance.hand_point.SetActive (false);
			}
		}
    }
}
