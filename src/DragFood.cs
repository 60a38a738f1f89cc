/*
 * Drives one food card in the food panel: UpdateItem fills it from the Food and Character sheets,
 * and dragging it down past the drop line spawns that food in the 3D room. Stock lives in
 * DataManager.foodValue and the number of placed food in MainScript.currentFoodValue. A spawn
 * needs stock above zero and fewer than 20 placed. Drag events are also handed to parent handlers,
 * and a sideways move of over 100 pixels stops the drag from spawning anything. UpdateItem must
 * run before a drag, since CreateFood builds its prefab path from the English name that UpdateItem
 * reads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class DragFood : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {

	/// <summary>
	/// Index into the Food sheet, foodValue and foodSprite, set by UpdateItem to a value from 0 to
	/// 14.
	/// </summary>
	public int myFoodID;
	/// <summary>
	/// Base points by ID with the like or dislike adjustment; shown on the card and copied into the
	/// spawned FoodInfo.
	/// </summary>
	public int myFoodPoint;
	string myFoodName_Ja;
	/// <summary>
	/// Used as the prefab name under Prefab/Food and to pick the per-food styling in CreateFood.
	/// </summary>
	string myFoodName_En;

	/// <summary>
	/// Screen-space positions of the UI drop and close lines, captured again at each drag start.
	/// </summary>
	Vector3 dropLinePos;
	Vector3 closeLinePos;

	/// <summary>
	/// True from drag start until the pointer moves more than 100 px sideways or the drag ends; a
	/// drag can spawn food only while it is true.
	/// </summary>
	public bool withinCreateDist;
	private float beginPosX;

	public Text uiName;
	public Text uiValue;
	public Text uiPoint;
	public Image uiCardFrame;
	public Image uiCardColor;
	public Image uiValueColor;
	public Image uiImage;

	public void UpdateItem (int count)
	{
		// Shifts the slot index by startFoodID and wraps it once into 0..14, e.g. slot 3 with a
		// start of 14 gives 17, then 2.
		count += MainScript.Instance.startFoodID;
		if(count >= 15){
			count -= 15;
		}

		myFoodID = count;

		RenewFoodValue ();

		// Base points follow the ID modulo 5: IDs 0, 5 and 10 give 20, and each step adds 5, up to
		// 40 for IDs 4, 9 and 14.
		switch(myFoodID){
			case 0: case 5: case 10:	myFoodPoint = 20;	break;
			case 1: case 6: case 11:	myFoodPoint = 25;	break;
			case 2: case 7: case 12:	myFoodPoint = 30;	break;
			case 3: case 8: case 13:	myFoodPoint = 35;	break;
			case 4: case 9: case 14:	myFoodPoint = 40;	break;
		}

		//★好き嫌い★ポケルに食事を与えた時にそれが好き嫌いであるか
		int myPockleNo = DataManager.Instance.myPockleNo;
		int myLikeFood = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[myPockleNo].LikeFood;
		int myDisLikeFood = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[myPockleNo].DisLikeFood;

		// An ID that is both liked and disliked counts as liked; the int casts truncate, so 25
		// becomes 37 when liked and 12 when disliked.
		if(myFoodID == myLikeFood){
			myFoodPoint = (int)(myFoodPoint * 1.5f);
		}
		else if(myFoodID == myDisLikeFood){
			myFoodPoint = (int)(myFoodPoint / 2f);
		}

		//★データ抽出★
		myFoodName_Ja = DataManager.Instance.foodSheet.sheets.Find(s => s.name.Equals("Food")).list[myFoodID].Name_Ja;
		myFoodName_En = DataManager.Instance.foodSheet.sheets.Find(s => s.name.Equals("Food")).list[myFoodID].Name_En;
		uiName.text = myFoodName_Ja;

		uiPoint.text = myFoodPoint + "pt";

		//★テキストカラー★
		int category = DataManager.Instance.foodSheet.sheets.Find(s => s.name.Equals("Food")).list[myFoodID].Category;
		Color _col = Color.white;
		// Categories 1 to 3 get a colour parsed from a hex string into _col; any other category
		// keeps white.
		switch(category){
			case 1: Color.TryParseHexString("#ffaf22",out _col);	break;
			case 2: Color.TryParseHexString("#84c530",out _col);	break;
			case 3: Color.TryParseHexString("#ff7d86",out _col);	break;
		}
		uiValueColor.color = _col;
		uiCardColor.color = _col;

		uiName.color = _col;
		uiPoint.color = _col;

		//★アイコン画像★
		uiImage.sprite = UIManager.Instance.foodSprite[myFoodID];
	}

	int GetMyAmount ()
	{
		int amount = DataManager.Instance.foodValue[myFoodID];
		return amount;
	}
	
	/// <summary>
	/// Shows the stock count and dims the frame to translucent black when the stock is zero or
	/// less.
	/// </summary>
	void RenewFoodValue ()
	{
		int amount = GetMyAmount ();
		uiValue.text = string.Empty + amount;

		if(amount > 0){
			uiCardFrame.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		}else{
			uiCardFrame.color = new Color (0f, 0f, 0f, 120f/255f);
		}
	}
	
	void RemoveFoodValue ()
	{
		// Called only after a successful spawn, so the stock drops by one for each placed food.
		DataManager.Instance.foodValue[myFoodID]--;
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		// Pressing shrinks the card to 0.8 over 0.4 s; OnPointerUp restores full size over 0.2 s.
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
		// The starting x lets OnDrag tell a sideways swipe from a pull toward the drop line.
		beginPosX = eventData.position.x;
		withinCreateDist = true;

		// The lambda receives each parent begin-drag handler and forwards the same event to it.
		FindInterface.DoParentEventSystemHandler<IBeginDragHandler> (transform, parent => {
			parent.OnBeginDrag(eventData);
		});

		UIManager.Instance.isDragging = true;

		// Both lines are converted through the UI camera once per drag so they can be compared
		// with pointer coordinates.
		dropLinePos = CameraManager.Instance.UICamera.WorldToScreenPoint(UIManager.Instance.dropLine.GetComponent<RectTransform>().position);
		closeLinePos = CameraManager.Instance.UICamera.WorldToScreenPoint(UIManager.Instance.closeLine.GetComponent<RectTransform>().position);

		// When no spawn is possible (20 placed or no stock), the pressed card springs straight
		// back to full size.
		if(MainScript.Instance.currentFoodValue >= 20 || GetMyAmount() <= 0){
			iTween.ScaleTo(gameObject,iTween.Hash("x",1,"y",1,"easeType","easeOutElastic","time",1.0f));
		}
	}

	public void OnDrag (PointerEventData eventData)
	{
		// More than 100 px of horizontal travel ends the chance to spawn during this drag and
		// restores the card's scale.
		if(Mathf.Abs(beginPosX - eventData.position.x) > 100 && withinCreateDist){
			iTween.ScaleTo(gameObject,iTween.Hash("x",1,"y",1,"time",0.2f));
			withinCreateDist = false;
		}

		// isDragging is cleared after a spawn attempt, so from then on the parents get no more
		// drag events in this drag.
		if(UIManager.Instance.isDragging){
			FindInterface.DoParentEventSystemHandler<IDragHandler> (transform, parent => {
				parent.OnDrag(eventData);
			});
		}


		// A spawn needs stock, fewer than 20 placed, no sideways swipe yet, and the pointer below
		// the drop line; isDragging is cleared even when CreateFood fails, so each drag makes at
		// most one attempt.
		if(GetMyAmount() > 0 && MainScript.Instance.currentFoodValue < 20 && withinCreateDist && UIManager.Instance.isDragging){
			if(eventData.position.y < dropLinePos.y){
				// A food whose prefab is missing is not placed, so it is not taken from stock.
				if(CreateFood()){
					SoundManager.Instance.PlaySE(SoundManager.Instance.SE_pon);
					RemoveFoodValue();
					RenewFoodValue();
				}
				UIManager.Instance.isDragging = false;
			}
		}

		// CreateFood sets touchObj; while one is held and the panel is flagged open, dragging
		// below the close line calls OpenFoodPanel.
		if(TouchManager.Instance.touchObj){
			if(eventData.position.y < closeLinePos.y && UIManager.Instance.isOpenFoodPanel){
				UIManager.Instance.OpenFoodPanel();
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

		// After any drag, OpenFoodPanel is called if the panel is not flagged open.
		if(!UIManager.Instance.isOpenFoodPanel){
			UIManager.Instance.OpenFoodPanel();
		}
	}

	public bool CreateFood ()
	{
		RaycastHit hit;
		// The ray uses Input.mousePosition from the main camera, not the event position.
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		string destinationName = "Prefab/Food/" + myFoodName_En;

		// Resources.Load runs twice, once here as a presence test and again below for the object
		// to instantiate.
		if(Resources.Load(destinationName)) {
			iTween.ScaleTo(gameObject,iTween.Hash("x",1,"y",1,"time",0.2f));
			MainScript.Instance.currentFoodValue++;

			GameObject instObj = Instantiate(Resources.Load(destinationName)) as GameObject;
			instObj.transform.parent = MainScript.Instance.FoodBox.transform;
			// Integer Random.Range excludes its max, so the x and z tilt lie in -40..39 and the y
			// turn in 0..359 degrees.
			instObj.transform.eulerAngles = new Vector3 (UnityEngine.Random.Range(-40,40),UnityEngine.Random.Range(0,360),UnityEngine.Random.Range(-40,40));

			// AddComponent attaches the FoodInfo that the next two lines fill in through
			// GetComponent.
			instObj.AddComponent<FoodInfo> ().foodId = myFoodID;
			instObj.GetComponent<FoodInfo> ().foodPoint = myFoodPoint;
			instObj.GetComponent<FoodInfo> ().foodCategory = DataManager.Instance.foodSheet.sheets.Find(s => s.name.Equals("Food")).list[myFoodID].Category;

			// Without a hit within 100 units the food starts at (0, 3, 0); a hit is clamped to
			// ±maxAreaX and ±maxAreaZ and raised by 3, and the result is applied as a position
			// local to FoodBox.
			Vector3 _pos = new Vector3 (0, 3, 0);
			if(Physics.Raycast(ray, out hit, 100f)){
				Vector3 _hit = hit.point;
				_hit.x = Mathf.Clamp (hit.point.x, -TouchManager.Instance.maxAreaX, TouchManager.Instance.maxAreaX);
				_hit.y = hit.point.y + 3;
				_hit.z = Mathf.Clamp (hit.point.z, -TouchManager.Instance.maxAreaZ, TouchManager.Instance.maxAreaZ);
				_pos = _hit;
			}
			instObj.transform.localPosition = _pos;
			instObj.tag = "Food";

			//★色変え★
			switch(myFoodName_En){
				case "frenchfries": //フライドポテトの太さ調整
				float randomScaleX = UnityEngine.Random.Range(0.5f,1.5f);
				instObj.transform.localScale = new Vector3(randomScaleX,1,1);
				break;

				case "jelly":		//ジェリーの色調整
				Color setColor_Jelly = new Color (1,1,34f/255f, 100f/255);
				Color setEmiColor_Jelly = new Color (1,1,34f/255f, 100f/255);

				// Integer Range(1, 6) yields 1..5, so one case always runs and replaces the
				// defaults unless parsing fails.
				switch(UnityEngine.Random.Range(1,6)){
					case 1: Color.TryParseHexString("#7CE52264",out setColor_Jelly);
							Color.TryParseHexString("#345000",out setEmiColor_Jelly);	break;
					case 2: Color.TryParseHexString("#FF780064",out setColor_Jelly);
							Color.TryParseHexString("#563700",out setEmiColor_Jelly);	break;
					case 3: Color.TryParseHexString("#FFE60064",out setColor_Jelly);
							Color.TryParseHexString("#4F5000",out setEmiColor_Jelly);	break;
					case 4: Color.TryParseHexString("#FF111164",out setColor_Jelly);
							Color.TryParseHexString("#3D1414",out setEmiColor_Jelly);	break;
					case 5: Color.TryParseHexString("#7F0DB664",out setColor_Jelly);
							Color.TryParseHexString("#382150",out setEmiColor_Jelly);	break;
				}

				instObj.GetComponent<Renderer> ().material.SetColor ("_Color", setColor_Jelly);
				instObj.GetComponent<Renderer> ().material.SetColor("_EmissionColor", setEmiColor_Jelly);
				break;

				case "candy":		//キャンディの色調整
				Color setColor_Candy = new Color (1,1,34f/255f, 100f/255);
				Color setEmiColor_Candy = new Color (1,1,34f/255f, 100f/255);

				switch(UnityEngine.Random.Range(1,6)){
					case 1: Color.TryParseHexString("#16FF0064",out setColor_Candy);
							Color.TryParseHexString("#0D3000",out setEmiColor_Candy);	break;
					case 2: Color.TryParseHexString("#FF780064",out setColor_Candy);
							Color.TryParseHexString("#632200",out setEmiColor_Candy);	break;
					case 3: Color.TryParseHexString("#FFF00064",out setColor_Candy);
							Color.TryParseHexString("#493E00",out setEmiColor_Candy);	break;
					case 4: Color.TryParseHexString("#FF38C8FF",out setColor_Candy);
							Color.TryParseHexString("#270625",out setEmiColor_Candy);	break;
					case 5: Color.TryParseHexString("#00DDFD64",out setColor_Candy);
							Color.TryParseHexString("#00424F",out setEmiColor_Candy);	break;
				}

				// Candy colours go on the renderer of the child named "child", not on the root.
				instObj.transform.FindChild("child").GetComponent<Renderer> ().material.SetColor ("_Color", setColor_Candy);
				instObj.transform.FindChild("child").GetComponent<Renderer> ().material.SetColor ("_EmissionColor", setEmiColor_Candy);
				break;

				case "macaron":		//マカロンの色調整
				Color setColor_Macaron = new Color (1,1,34f/255f, 100f/255);

				// Range(1, 7) yields 1..6, one value per case.
				switch(UnityEngine.Random.Range(1,7)){
					case 1: Color.TryParseHexString("#FF7B7BFF",out setColor_Macaron);	break;
					case 2: Color.TryParseHexString("#E7B9FFFF",out setColor_Macaron);	break;
					case 3: Color.TryParseHexString("#FF8E00FF",out setColor_Macaron);	break;
					case 4: Color.TryParseHexString("#B2FF99FF",out setColor_Macaron);	break;
					case 5: Color.TryParseHexString("#A4F5E2FF",out setColor_Macaron);	break;
					case 6: Color.TryParseHexString("#7B4F32FF",out setColor_Macaron);	break;
				}

				instObj.GetComponent<Renderer> ().material.SetColor ("_Color", setColor_Macaron);
				break;
			}

			// The new object becomes the touched object, which also enables the close-line check
			// in OnDrag; camera movement is then turned off and the camera sent home.
			PockleManager.Instance.CheckFoodBoxChild ();
			TouchManager.Instance.touchObj = instObj;
			CameraManager.Instance.enableMoveCam = false;
			CameraManager.Instance.MoveHome();
			return true;
		}else{
			DebugManager.LogError("リソースフォルダにファイルがありません");
			return false;
		}
	}
}
