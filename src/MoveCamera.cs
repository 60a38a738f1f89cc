/*
 * Turns pointer input into camera movement and tap reactions in the room scene. On press, a ray
 * from the main camera picks the object under the pointer, and its tag selects an immediate
 * reaction. While the button is held, the drag offset from the press point moves and turns the
 * camera's parent. On release, the code stops the Rigidbody, clears the press point and can open a
 * TV screen's URL. LateUpdate then eases the rotation toward camTarget or a level pose. touchObj
 * and touchDownPos carry state from press through hold to release.
 */
using UnityEngine;
using System;

public class MoveCamera : MonoBehaviour {
	public GameObject touchObj;
	private Vector3 touchDownPos;
	private float swipeDistanceX;
	private float swipeDistanceY;
	private float holdCountTimer;
	private float holdTime;
	[ReadOnly]
	public bool boolHold = false;
	public float cameraAngle;
	[ReadOnly]
	public GameObject camTarget;

	// ----- [ Reference ] ----- //
	private Transform _Transform;
	private Rigidbody _Rigidbody;

	private RaycastHit hit = new RaycastHit();
	private Ray ray;

    void Start()
    {
    	// ----- [ Reference ] ----- //
    	_Transform = GetComponent<Transform>();
    	_Rigidbody = GetComponentInParent<Rigidbody>();

    	// Hold becomes true only after this many seconds of the pointer staying within 10 pixels
    	// of the press point.
    	holdTime = 0.2f; // タッチ長押しでホールド判定にする

    }

    void Update()
    {
    	// タッチ座標からスクリーン座標へ変換
    	ray = Camera.main.ScreenPointToRay(Input.mousePosition);

		// クリックしたら発動
		if (Input.GetMouseButtonDown(0))
		{
			// ----- [ UIのタッチ判定 ] ----- //
			if(SystemManager.IsHitUI())
			{
				// Returning here skips the rest of this frame's Update. touchDownPos keeps its old
				// value, which is zero after a release, so later held frames also stop at the zero
				// check and a drag that starts on UI never moves the camera.
				return;
			}

			// Touch camera
			touchDownPos = Input.mousePosition;
			holdCountTimer = 0; // クリックしたらカウント初期化

			// ----- [ レイが当たったオブジェクトへの処理 ] ----- //
			// ----- [ オブジェクトタグへの処理 ] ----- //
			if(Physics.Raycast(ray, out hit, 100))
			{
				// touchObj stays set until the button is released, where it is compared with the
				// object hit at release.
				touchObj = hit.collider.gameObject;
				if (touchObj)
				{
					switch(touchObj.tag)
					{
						// 花
						case "Flower":
							SoundManager.Instance.PlaySE(SoundManager.Instance.SE_spray);
							touchObj.GetComponentInParent<FlowerAnimation>().timer++;
							GameObject particle = Instantiate(RoomScript.Instance.particle_spray);
							particle.transform.position = touchObj.transform.position;
							particle.GetComponent<ParticleSystem>().Simulate(0);
							particle.GetComponent<ParticleSystem>().Play();
							particle.GetComponent<ParticleSystem>().maxParticles = 20;

							// 汚れ洗う
							Color mudcolor = RoomScript.Instance.mudMat.color;
					        // Each tap lightens the mud material one channel at a time. A channel
					        // is reduced only while it is above 75/255 for red or 50/255 for green
					        // and blue, so the last step can take it slightly below that floor.
					        if (mudcolor.r > 75/255f) {
					            mudcolor.r -= 0.054298642533935999f;
					        }
					        if (mudcolor.g > 50/255f) {
					            mudcolor.g -= 0.06184012f;
					        }
					        if (mudcolor.b > 50/255f) {
					            mudcolor.b -= 0.06184012f;
					        }
					        RoomScript.Instance.mudMat.color = mudcolor;
					        if (RoomScript.Instance.tapMark.activeSelf)
					        {
						        StartCoroutine(SystemManager.FadeImage(
							        RoomScript.Instance.tapMark,
							        0.4f,
							        0f,
							        false));					        	
					        }
						break;
						// ポックル
						case "Pockle":
							SoundManager.Instance.PlaySE(SoundManager.Instance.SE_duck[0]);
							touchObj.GetComponent<freewalk>().Touched();
							touchObj.GetComponent<freewalk>().isRelax = false;
							touchObj.GetComponent<freewalk>().isSit = false;
						break;
						// スペシャルポックル
						case "SpecialPockle":
							SoundManager.Instance.PlaySE(SoundManager.Instance.SE_duck[UnityEngine.Random.Range(0, 4)]);
						break;
						// モニター
						case "TVScreen":
							touchObj.GetComponent<Renderer>().material.color = Color.gray;
						break;
						// DropItem
						case "DropItem":
							//  Get Item
							SoundManager.Instance.PlaySE(SoundManager.Instance.SE_coin);
							Vector3 pos = Camera.main.WorldToScreenPoint(touchObj.transform.position);
							pos = RoomScript.Instance.UICamera.ScreenToWorldPoint(pos);
							// The position is written to the prefab before Instantiate, so the new
							// text starts there. The item's screen point is mapped into the UI
							// camera's world space first.
							RoomScript.Instance.DropItemText_prefab.transform.localPosition = pos;
							GameObject getItem = Instantiate(RoomScript.Instance.DropItemText_prefab);
							string itemName = string.Empty;
							switch (touchObj.GetComponent<DropItemInfo>().itemName)
							{
								case "coin":
									DataManager.Instance.AddCoin(1);
									RoomScript.Instance.myCoinText.text = DataManager.Instance.myCoin + "";
									itemName = "コイン1枚";
									break;
								case "10coin":
									DataManager.Instance.AddCoin(10);
									RoomScript.Instance.myCoinText.text = DataManager.Instance.myCoin + "";
									itemName = "コイン10枚";

									// Gacha 用　実はdropItemGameGet
									PlayerPrefs.SetInt("GET_DROP_ITEM_VALUE", PlayerPrefs.GetInt("GET_DROP_ITEM_VALUE") + 1);
									break;
								case "food":
									// The same id indexes both the sheet list and foodValue, so it
									// must be in range for both.
									itemName = DataManager.Instance.foodSheet.sheets[0].list[touchObj.GetComponent<DropItemInfo>().id].Name_Ja;
									// Food 持ってる数加算
									DataManager.Instance.foodValue[touchObj.GetComponent<DropItemInfo>().id]++;
									// 保存
									PlayerPrefsEx.SetIntArray("ARRAY_FOOD_VALUE", DataManager.Instance.foodValue);

									// 達成Fを更新
									int tmpTtl = 0;
									for (int i=0; i<DataManager.Instance.foodValue.Length; i++)
									{
										tmpTtl += DataManager.Instance.foodValue[i];
									}
									DebugManager.Log(tmpTtl + "個のフードを持ってます");
									
									// An achievement is granted only when the total lands exactly
									// on 20, 50, 100 or 300. For example, going from 19 to 20
									// grants 23, while a jump from 49 to 51 cannot happen here
									// because each pickup adds one.
									switch (tmpTtl)
									{
										case 20:
											DataManager.Instance.GetAchievement(23);
											break;
										case 50:
											DataManager.Instance.GetAchievement(24);
											break;
										case 100:
											DataManager.Instance.GetAchievement(25);
											break;
										case 300:
											DataManager.Instance.GetAchievement(26);
											break;
									}

									// Gacha 用　実はdropItemGameGet
									PlayerPrefs.SetInt("GET_DROP_ITEM_VALUE", PlayerPrefs.GetInt("GET_DROP_ITEM_VALUE") + 1);
									break;
							}
							// 現在表示中は更新
							if (RoomScript.Instance.presentText.gameObject.activeSelf)
							{
								RoomScript.Instance.UpdatePresentValueText();
							}
							// Disappear
							Destroy(touchObj);
							// Text
							getItem.GetComponent<UnityEngine.UI.Text>().text = "<color=#FFB83AFF>「 " + itemName + " 」</color><size=30>発見！</size>";

							// ----- [ Config ] ----- //
							getItem.transform.SetParent(RoomScript.Instance.roomPanel.transform);
							getItem.transform.localScale = new Vector3(0f,0f,0f);
							iTweenExtention.SerialPlay(getItem,
									new iTweenAction(iTween.ScaleTo),
									iTween.Hash(
										"x", 1,
										"y", 1,
										"z", 1,
										"time", 0.8,
										"easeType", iTween.EaseType.easeOutBack
										),
									new iTweenAction(iTween.ScaleTo),
									iTween.Hash(
										"x", 0,
										"y", 0,
										"z", 0,
										"time", 0.8,
										"easeType", iTween.EaseType.easeInExpo
										)
								);
							// Two minutes is not meant here: 2 seconds leaves time for the two 0.8
							// s scale tweens (1.6 s) to finish before the text is removed.
							Destroy(getItem, 2f);
							break;
					}
				}
			}
		}
		// When the camera is stopped, tap reactions on press above still run, but hold, drag and
		// release handling are all skipped.
		if (RoomScript.Instance.isStopCam)
		{
			return;
		}

    	if(Input.GetMouseButton(0))
    	{
	 		// A zero press point means there is no active press: either the button was released,
	 		// or the press started on UI.
	 		if(touchDownPos == new Vector3(0,0,0))
	 		{
	 			return;
	 		}

			// ホールド判定
			if(Vector3.Distance(touchDownPos, Input.mousePosition) <= 10) // 少し誤差を認める
			{
				if(holdCountTimer < holdTime)
				{
					holdCountTimer += Time.deltaTime; // ホールド判定開始

					if(holdCountTimer >= holdTime)
					{
						boolHold = true;
					}
				}
			}

	 		// Distances are measured from the press point, not from the previous frame, so holding
	 		// a drag still keeps moving the camera at a constant rate.
	 		swipeDistanceX = Input.mousePosition.x - touchDownPos.x;
	 		swipeDistanceY = Input.mousePosition.y - touchDownPos.y;

	 		if(boolHold)
	 		{
	 			HoldMove();
	 		}else{
	 			SlideMove();
	 		}

			// The yaw step is applied per frame and is not scaled by time. For example, a drag 200
			// px to the right turns the parent 1° every frame.
			transform.parent.Rotate(0, swipeDistanceX/200, 0);

			Vector3 setPoint = _Transform.parent.position;
			// Keeps the parent inside a fixed box after every move, so neither drag mode can push
			// the camera out of the room.
			setPoint.y = Mathf.Clamp(_Transform.parent.position.y, 0.2f, 8f);
			setPoint.x = Mathf.Clamp(_Transform.parent.position.x, -10.5f, 10.5f);
			setPoint.z = Mathf.Clamp(_Transform.parent.position.z, -10.4f, 10.5f);
			_Transform.parent.position = setPoint;
    	}

    	// クリック外したら発動
    	if(Input.GetMouseButtonUp(0))
    	{
	    	if(boolHold)
	    	{
	    		boolHold = false;
	    	}

			// Clearing the velocity stops any physics drift once the finger lifts.
			_Rigidbody.velocity = Vector3.zero;
			touchDownPos = new Vector3(0,0,0);

			if(touchObj != null && touchObj.tag == "TVScreen")
			{
				touchObj.GetComponent<Renderer>().material.color = Color.white;
			}

			// ----- [ レイが当たったオブジェクトへの処理 ] ----- //
			if(Physics.Raycast(ray, out hit, 100) && hit.collider.gameObject == touchObj)
			{
				switch(touchObj.tag)
				{
					// モニターへの移行
					case "TVScreen":
						if (touchObj.GetComponent<WebImageTexture>().URL != string.Empty)
						{
							WebViewManager.Instance.OpenURL(touchObj.GetComponent<WebImageTexture>().URL, "CM");
						}
						break;
					case "Item":
					break;
				}
			}

			touchObj = null;

    	}

    }

    void HoldMove(){
 		_Rigidbody.velocity = Vector3.zero;
		// Moves forward at 1.5 units/s while the vertical drag raises or lowers the camera. For
		// example, 100 px up lifts it 0.02 units per frame.
		float moveY = swipeDistanceY/5000f;
		float moveZ = 1.5f*Time.deltaTime;
		transform.parent.Translate(0, moveY, moveZ);
    }

    void SlideMove(){
 		_Rigidbody.velocity = Vector3.zero;
		// The vertical drag sets the forward speed: 100 px up moves 1 unit/s forward, and a drag
		// downward moves the camera back.
		transform.parent.Translate(0, 0, Time.deltaTime*swipeDistanceY/100);
    }

    void LateUpdate()
    {
    	if(camTarget)
    	{
        	// Turns gradually to face the target, with a per-frame slerp fraction of deltaTime*3.
        	transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(camTarget.transform.position - transform.position), Time.deltaTime*3);
        }else{
        	// Pitch follows the parent's local height times cameraAngle; for example, a height of
        	// 2 with cameraAngle 10 aims for 20°. The parent's pitch and roll are eased back to
        	// zero while its yaw is kept.
        	Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, Quaternion.Euler(transform.parent.localPosition.y*cameraAngle, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z), Time.deltaTime*2); // 落ち着きが出るのでSlarpを使用
			transform.parent.rotation = Quaternion.Slerp(transform.parent.rotation, Quaternion.Euler(0,transform.parent.localEulerAngles.y,0), Time.deltaTime*2);
        }
    }
}
