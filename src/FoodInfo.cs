/*
 * Controls a food item the player can drag, eat or stack. While the item is held its gravity and
 * collider are off; once released they come back on, so it falls and collides. AddPoint eats it,
 * updating points, hunger and saved counts. Collisions and upward rays link each food to the one
 * resting on it. LateUpdate walks that chain up from a grounded food, and a column of equal foods
 * kept long enough earns an achievement.
 */
using UnityEngine;

public class FoodInfo : MonoBehaviour
{
	//食べ物ID
	public int foodId;

	//食べ物ポイント
	public int foodPoint;

	/// <summary>
	/// Passed to DataManager.AddFoodCategoryPoint when the food is eaten.
	/// </summary>
	public int foodCategory;

	//触れているかどうか
	bool isTouched;

	//リジッドボディ
	Rigidbody _Rigidbody;

	//床のレイヤー
	int floorLayer;

	//自分の上に積まれている食べ物のオブジェクト
	public GameObject upperFood;

	//レイ
	RaycastHit hit;

	//接地判定
	public bool isGround;

	//壁判定
	public bool isWall;

	/// <summary>
	/// Seconds a qualifying stack has been held; zeroed only when nothing is found above this food.
	/// </summary>
	float timer;

	// Use this for initialization
	void Start (){

		//リジッドボディ取得
		_Rigidbody = this.gameObject.GetComponent<Rigidbody>();

		//床レイヤー取得
		floorLayer = 1 << LayerMask.NameToLayer("Floor");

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


	}
	
	// Update is called once per frame
	void Update (){

		//もし自分がタッチしているオブジェクトなら
		if(TouchManager.Instance.touchObj == this.gameObject){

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
			
			//食べ物を破棄
			Destroy(this.gameObject);

			//ポイント生成
			MainScript.Instance.CreateHeart(foodPoint,transform,Color.white);

			// Destroy only takes effect after this frame, so transform and the remaining lines
			// still run on the live object.
			DataManager.Instance.AddFoodCategoryPoint(foodCategory);

			//満腹状態における追加ポイント加算と実績
			if(MainScript.Instance.hungryTime <= 0){
				// Reached when hungryTime is at or below zero. The clamp below only raises it to 0
				// before the reduction, so it can end below zero: 3 minus a reduction of 5 gives
				// -2, and the next meal then lands here.
				DataManager.Instance.AddLovePoint(-10);
				DataManager.Instance.GetAchievement(15);
			}

			//下限値を0に設定
			MainScript.Instance.hungryTime = Mathf.Clamp(MainScript.Instance.hungryTime, 0, MainScript.MaxHungryTime);

			//食べ物の数値を減算
			MainScript.Instance.hungryTime -= MainScript.Instance.CalcReduceHungryTime();

			//保存
			MainScript.Instance.SaveHungryData();

			//ゲージ更新
			MainScript.Instance.UpdateHungrySlot();

			//ポックルを大きくする
			float _pockleScale = DataManager.Instance.myPockleScale;
			MainScript.Instance.myPockle.transform.localScale = new Vector3(_pockleScale, _pockleScale, _pockleScale);

			//食べ物の数を減算
			string[] _num = PlayerPrefs.GetString("ARRAY_FOOD_VALUE").Split(","[0]);
			// Counts are a comma-separated list indexed by foodId: for "3,0,2" and foodId 2 the
			// new count is 1.
			int _count = int.Parse(_num[foodId]) - 1;
			PlayerPrefsEx.ExchangeIntArray("ARRAY_FOOD_VALUE",foodId,_count);

			// Keeps the in-memory count in step with the saved one.
			MainScript.Instance.currentFoodValue--;

			PockleManager.Instance.CheckFoodBoxChild();

		}

	}

	/// <summary>
	/// The ray has no layer mask, so whichever collider it hits first within 1 unit above is
	/// recorded.
	/// </summary>
	void OnCollisionEnter(Collision collision){

		//お菓子と衝突したとき
		if(collision.gameObject.tag == "Food"){

			//タッチしたものから上にレイを飛ばし自身以外の食べ物を見つける
			if(Physics.Raycast(transform.position, Vector3.up, out hit, 1)){

					//以下の処理を行った場合自分を参照するのでそれを阻止
					if(hit.collider.gameObject == this.gameObject){
					DebugManager.Log("自身を検知");
					return;
				}

				//自分の上にある食べ物を取得
				upperFood = hit.collider.gameObject;

				DebugManager.Log(transform.name + "→" + hit.collider.gameObject.name);

			}

		}

	}

	//食べ物が床に接地しているかどうか
	bool CheckGround(){

		//食べ物探知(onlyフロア)
		if(Physics.Raycast(transform.position, -Vector3.up, out hit, 1, floorLayer)){
			return true;
		}

		return false;

	}

	/// <summary>
	/// isWall ends true while touching an object tagged Floor and false after any other contact;
	/// with several contacts, the last callback decides.
	/// </summary>
	void OnCollisionStay(Collision col){

		if(col.gameObject.tag == "Floor"){
			isWall = true;
		}


		else{
			isWall = false;
		}

	}

	/// <summary>
	/// Runs after physics each frame. Every failed check below returns without touching timer, so a
	/// broken stack pauses the count instead of restarting it.
	/// </summary>
	void LateUpdate(){
		//接地判定を常に監視
		isGround = CheckGround();

		//上に食べ物がない場合はブロック
		if(upperFood == null){
			return;
		}

		//上に食べ物を探知できないならブロック
		if(!Physics.Raycast(transform.position, Vector3.up, out hit, 1)){
			//基点更新
			upperFood = null;
			// Zeroed only here, so progress survives frames where the other checks fail.
			timer = 0;
			return;
		}

		//自分が接地していないならブロック
		if(!isGround){
			return;
		}

		//自身 →1つ上が現在のタッチ対象
		//もし自身と現在のタッチ対象の食べ物IDが異なればブロック
		if(foodId != upperFood.GetComponent<FoodInfo>().foodId){
			return;
		}

		//もし壁に接していればブロック
		if(upperFood.GetComponent<FoodInfo>().isWall){
			return;
		}

		//タッチ対象IDの上に食べ物があれば処理を記述
		GameObject _upperObj = upperFood.GetComponent<FoodInfo>().upperFood;

		//もし食べ物がないならブロック
		if(_upperObj == null){
			return;
		}

		//自身 →1つ上がタッチ対象 →2つ上がそれと同じならtrue
		//もし自身と現在のタッチ対象の食べ物IDが異なればブロック
		if(foodId != _upperObj.GetComponent<FoodInfo>().foodId){
			return;
		}

		//もし壁に接していればブロック
		if(_upperObj.GetComponent<FoodInfo>().isWall){
			return;
		}

		// For ID 9, three in a column qualify: this food plus two above it.
		if(foodId == 9){
			JudgeStack();
		}


		//タッチ対象の上の上の食べ物を取得
		GameObject _upperObj2 = _upperObj.GetComponent<FoodInfo>().upperFood;

		//もし食べ物がないならブロック
		if(_upperObj2 == null){
			return;
		}
		
		//自身 →1つ上がタッチ対象 →2つ上がそれと同じならtrue
		//もし自身と現在のタッチ対象の食べ物IDが異なればブロック
		if(foodId != _upperObj2.GetComponent<FoodInfo>().foodId){
			return;
		}
		
		//もし壁に接していればブロック
		if(_upperObj2.GetComponent<FoodInfo>().isWall){
			return;
		}

		// IDs 4 and 12 need four in a column.
		if(foodId == 4 || foodId == 12){


			JudgeStack();

		}

		//---------
		//さらにもう一回
		
		//タッチ対象の上の上の上の食べ物を取得
		GameObject _upperObj3 = _upperObj2.GetComponent<FoodInfo>().upperFood;
		
		//もし食べ物がないならブロック
		if(_upperObj3 == null){
			return;
		}
		
		//自身 →1つ上がタッチ対象 →2つ上がそれと同じならtrue
		//もし自身と現在のタッチ対象の食べ物IDが異なればブロック
		if(foodId != _upperObj3.GetComponent<FoodInfo>().foodId){
			return;
		}
		
		//もし壁に接していればブロック
		if(_upperObj3.GetComponent<FoodInfo>().isWall){
			return;
		}

		// IDs 1, 5, 8 and 13 need five in a column.
		if(foodId == 1 || foodId == 5 || foodId == 8 || foodId == 13){

			JudgeStack();


		}


	}

	/// <summary>
	/// Called once per qualifying frame, so timer sums frame times. Past 5 seconds the ID maps to
	/// achievements 31 to 37. Clearing upperFood stops the chain until a new collision relinks it.
	/// </summary>
	void JudgeStack(){
		
		timer += Time.deltaTime;
		
		if(timer > 5){

			DebugManager.Log("ツムツム成功！！" + foodId);

			int _index = 0;

			switch(foodId){

			case 1:
				_index = 31;
				break;

			case 4:
				_index = 32;
				break;

			case 5:
				_index = 33;
				break;

			case 8:
				_index = 34;
				break;

			case 9:
				_index = 35;
				break;

			case 12:
				_index = 36;
				break;

			case 13:
				_index = 37;
				break;
			}

			DataManager.Instance.GetAchievement(_index);

			upperFood = null;

		}else{
			
			DebugManager.Log(timer + "");
			
			return;
			
		}

	}
}
