/*
 * Drives a debug fly-through with the mouse. Each frame the main camera eases back to its parent's
 * origin, and a drag turns and moves the parent. LateUpdate then pitches the camera by the
 * parent's height times cameraAngle and levels the parent's own pitch and roll.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugMoveCamera : MonoBehaviour
{
	Vector3 touchDownPos;
	float swipeDistanceX;
	float swipeDistanceY;

	float holdCountTimer;
	float holdTime;

	public bool boolHold = false;
	public float cameraAngle;

	void Start (){
		holdTime = 0.2f;
	}

	void Update()
	{		
		Camera.main.transform.localPosition = Vector3.Slerp(Camera.main.transform.localPosition , new Vector3 (0, 0, 0), Time.deltaTime * 5);

		// タッチダウン初期化
		if( Input.GetMouseButtonDown( 0 ) )
		{
			touchDownPos = Input.mousePosition;
			holdCountTimer = 0;
		}

		// タッチ移動中
		if( Input.GetMouseButton( 0 ) )
		{
			// The timer only advances while the pointer stays within 10 pixels of the press point,
			// so holding still for holdTime (0.2 s) switches to hold mode until release.
			if (Vector3.Distance (touchDownPos, Input.mousePosition) <= 10 && holdCountTimer < holdTime) {
				holdCountTimer += Time.deltaTime;
				if (holdCountTimer >= holdTime) {
					boolHold = true;
				}
			}
		
			swipeDistanceX = Input.mousePosition.x - touchDownPos.x;
			swipeDistanceY = Input.mousePosition.y - touchDownPos.y;

			if(boolHold){
				HoldMove ();
			}else{
				SlideMove ();
			}
			// Yaw per frame is the horizontal drag over 200, e.g. a 400 px drag turns 2 degrees
			// every frame it is held.
			transform.parent.Rotate(0, swipeDistanceX / 200, 0);
		}

		// タップ終了
		if( Input.GetMouseButtonUp( 0 ) )
		{
			if (boolHold) {
				boolHold = false;
			}
		}
	}

	void HoldMove(){
		float moveY = swipeDistanceY / 5000;
		float moveZ = 1.5f * Time.deltaTime;
		transform.parent.Translate(0, moveY, moveZ);
	}

	void SlideMove(){
		transform.parent.Translate(0, 0, Time.deltaTime * swipeDistanceY / 100);
	}

	void LateUpdate (){
		Camera.main.transform.rotation = Quaternion.Slerp(
			Camera.main.transform.rotation,
			Quaternion.Euler (this.transform.parent.localPosition.y * cameraAngle, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z),
			Time.deltaTime * 2
		);

		transform.parent.rotation = Quaternion.Slerp(
			transform.parent.rotation,
			Quaternion.Euler (0, transform.parent.localEulerAngles.y, 0),
			Time.deltaTime * 2
		);
	}
}
