/*
 * Runs an orbit camera whose parent acts as the pivot: single drags spin the parent's pitch and
 * yaw, pinches and the scroll wheel change this object's local z distance, and multi-finger or
 * second-index mouse drags pan the parent in the ground plane. Gesture handlers only set speeds,
 * and Update applies those speeds every frame, then decays them to give inertia. When isSmoothMove
 * is set, through ChangeCamTarget or MoveHome, Update instead glides Camera.main and its parent
 * toward a target's head bone, or back to a fixed home view. CheckCamAngle snaps the yaw to a
 * quarter turn, which the smooth mode then uses as its goal.
 */
using UnityEngine;

public class CameraManager : SingletonMonoBehaviour<CameraManager>
{
	public Camera UICamera;

	public GameObject camTarget;

	public bool enableMoveCam;
	/// <summary>
	/// Local z offset of the camera from its pivot; negative, and nearer zero means closer.
	/// </summary>
	private float dist;
	
	public float rotXSpeedModifier = 0.25f;
	public float rotYSpeedModifier = 0.25f;
	/// <summary>
	/// Per-frame pitch and yaw deltas in degrees, set by drags and decayed in Update.
	/// </summary>
	public float orbitSpeedX = 0.0f;
	public float orbitSpeedY = 0.0f;
	public float zoomSpeedModifier = 5.0f;
	/// <summary>
	/// Change rate for dist, fed by pinch and scroll; Update scales it by 0.01 per second.
	/// </summary>
	private float zoomSpeed = 0.0f;
	public float minRotX = -20.0f;
	public float maxRotX = 70.0f;
	/// <summary>
	/// minDist is the nearest allowed offset and maxDist the farthest (more negative); Start
	/// replaces minDist.
	/// </summary>
	public float minDist = -3.0f;
	public float maxDist = -15.0f;
	
	/// <summary>
	/// Yaw goal chosen by CheckCamAngle for the smooth glide.
	/// </summary>
	private float camParentAngleY = 0f;
	
	public bool isSmoothMove = false;

	public float panSpeedModifier = 1f;

	//============================================================================================================

	// Use this for initialization
	void Start()
	{
		dist = transform.localPosition.z;
		enableMoveCam = true;

		// Nearest zoom scales with the pet size; for example myPockleScale 0.5 gives minDist -3.
		minDist = DataManager.Instance.myPockleScale * 6f * -1.0f;
	}
	
	void OnEnable()
	{
		// Handlers are attached here and detached in OnDisable, so a disabled camera ignores
		// gestures.
		IT_Gesture.onDraggingE += OnDragging;
		IT_Gesture.onMFDraggingE += OnMFDragging;
		IT_Gesture.onPinchE += OnPinch;

		// Zeroing on enable stops leftover inertia from moving the camera when it comes back.
		orbitSpeedX = 0.0f;
		orbitSpeedY = 0.0f;
		zoomSpeed = 0.0f;
	}
	
	void OnDisable()
	{
		IT_Gesture.onDraggingE -= OnDragging;
		IT_Gesture.onMFDraggingE -= OnMFDragging;
		IT_Gesture.onPinchE -= OnPinch;
	}

	// Update is called once per frame
	void Update()
	{
		// A click ends a smooth glide, except in the Main scene while isEvolutionTime is set.
		if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
		{
			if(Application.loadedLevelName == "Main")
			{
				if (!MainScript.Instance.isEvolutionTime)
				{
					isSmoothMove = false;
				}
			}
		}
		
		if (isSmoothMove)
		{
			orbitSpeedX = 0;
			orbitSpeedY = 0;

			// ポックルにロックオン
			if (camTarget)
			{
				CheckCamAngle();
				
				// The target must have the bone path metarig/hips/spine/neck/head; lerp factor
				// deltaTime*5 closes about 8% of the gap per frame at 60 fps.
				Camera.main.transform.parent.position = Vector3.Lerp(Camera.main.transform.parent.position, camTarget.transform.FindChild("metarig/hips/spine/neck/head").gameObject.transform.position, Time.deltaTime * 5f);
				Camera.main.transform.localPosition = Vector3.Lerp(Camera.main.transform.localPosition, new Vector3(0, 0, -8), Time.deltaTime * 5f);

				// MainSceneの自宅の場合の調整
				if(Application.loadedLevelName == "Main")
				{
					// イベント中
					if (MainScript.Instance.isEvolutionTime)
					{
						MoveToPockleFront();
						Camera.main.transform.localPosition = Vector3.Lerp(Camera.main.transform.localPosition, new Vector3(0, 0, -4), Time.deltaTime * 5f);
					}
					// スタンバイ中
					else
					{
						Camera.main.transform.parent.eulerAngles = Vector3.Lerp(Camera.main.transform.parent.eulerAngles, new Vector3(15 , camParentAngleY, 0), Time.deltaTime * 5f);
					}
				}

				// dist is refreshed so manual zoom carries on from where the glide left the
				// camera.
				dist = transform.localPosition.z;
			}
			//カメラ移動
			else
			{
				Camera.main.transform.parent.position = Vector3.Lerp(Camera.main.transform.parent.position, new Vector3(0, 0, 0), Time.deltaTime * 5f);
				Camera.main.transform.parent.eulerAngles = Vector3.Lerp(Camera.main.transform.parent.eulerAngles, new Vector3(40 , camParentAngleY, 0), Time.deltaTime * 5f);
				Camera.main.transform.localPosition = Vector3.Lerp(Camera.main.transform.localPosition, new Vector3(0, 0, -24), Time.deltaTime * 5f);
				dist = transform.localPosition.z;
				
				// The lerp only approaches the origin, so within 0.01 the position snaps exactly
				// to zero.
				if (Vector3.Distance(Camera.main.transform.parent.position, new Vector3(0, 0, 0)) < 0.01f)
				{
					Camera.main.transform.parent.position = new Vector3(0, 0, 0);
				}
			}
		}
		else
		{
			// ポックルにロックオン
			if (camTarget)
			{
				Camera.main.transform.parent.position = Vector3.Lerp(Camera.main.transform.parent.position, camTarget.transform.FindChild("metarig/hips/spine/neck/head").gameObject.transform.position, Time.deltaTime * 5f);

				// ポップルタップで移動
				if (TouchManager.Instance.isTouchDown)
				{
					MoveToPockleFront();
				}
			}

			// eulerAngles.x is read in 0–360; for example 350° becomes -10° below, which lets the
			// clamp to minRotX..maxRotX work.
			float CameraPitch = transform.parent.rotation.eulerAngles.x;
			float CameraYaw = transform.parent.rotation.eulerAngles.y;

			// Keep pitch within (-180, 180) range for clamping.
			if (CameraPitch > 180.0f)
			{
				CameraPitch -= 360.0f;
			}

			Quaternion pitch = Quaternion.Euler(Mathf.Clamp(CameraPitch + orbitSpeedX, minRotX, maxRotX), 0, 0);
			// Yaw is not clamped; orbitSpeedY is added on top of the current yaw each frame.
			Quaternion yaw = Quaternion.Euler(0, CameraYaw, 0) * Quaternion.Euler(0 , orbitSpeedY, 0);
			// Combine rotations and apply.
			transform.parent.rotation = yaw * pitch;


			//ズーム
			dist += Time.deltaTime * zoomSpeed * 0.01f;
			// Arguments are ordered (maxDist, minDist) because the offsets are negative; for
			// example -3 and -15 keep dist in [-15, -3].
			dist = Mathf.Clamp(dist, maxDist, minDist);
			transform.localPosition = new Vector3(0, 0, dist);
			 
			//入力による慣性
			orbitSpeedX *= (1.0f - (Time.deltaTime * 12.0f));
			// At 60 fps these factors are about 0.8, 0.95 and 0.93 per frame, so pitch settles
			// fastest and yaw drifts longest.
			orbitSpeedY *= (1.0f - (Time.deltaTime * 3f));
			zoomSpeed *= (1.0f - (Time.deltaTime * 4.0f));
			// One 0.1 scroll notch at the default modifier adds 250 to zoomSpeed.
			zoomSpeed += Input.GetAxis("Mouse ScrollWheel") * 500 * zoomSpeedModifier;
		}
	}
	
	/// <summary>
	/// ポックルの正面に移動する
	/// </summary>
	private void MoveToPockleFront()
	{
		// Callers only reach this when camTarget is set, and the target must carry FollowObj; once
		// isFront is true the view is left alone.
		if (!camTarget.GetComponent<FollowObj>().isFront)
		{
			Vector3 targetAngle = Camera.main.transform.parent.eulerAngles;
							
			// ポックルの向きが180度違う時は正面
			// YAngleが同じ場合はした
			targetAngle.x = 5;

			// The goal yaw is the target's yaw plus or minus 180°, so the camera faces the pet;
			// pitch goes to 5°, and the lerp uses plain deltaTime, so it turns slower than the
			// other glides.
			if (targetAngle.y - camTarget.transform.eulerAngles.y >= 0)
			{
				targetAngle.y = camTarget.transform.localEulerAngles.y + 180;
			}
			else
			{
				targetAngle.y = camTarget.transform.localEulerAngles.y - 180;
			}
				
			Camera.main.transform.parent.eulerAngles = Vector3.Lerp(Camera.main.transform.parent.eulerAngles, targetAngle, Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Snapping the yaw before clearing the target gives the home glide a quarter-turn yaw at 40°
	/// pitch and 24 units out.
	/// </summary>
	public void MoveHome()
	{
		CheckCamAngle();
		isSmoothMove = true;
		camTarget = null;
	}
	
	public void CheckCamAngle()
	{
		float _targetAngleY = Camera.main.transform.parent.eulerAngles.y;
		
		// Yaw snaps to the nearest quarter turn, for example 100° gives 90°; above 315° it uses
		// 359.9 rather than 0, so Vector3.Lerp from, say, 350° does not sweep back through 180°.
		if (_targetAngleY < 45f)
		{
			_targetAngleY = 0f;
		}
		else if (_targetAngleY >= 45f && _targetAngleY < 135)
		{
			_targetAngleY = 90f;
		}
		else if (_targetAngleY >= 135 && _targetAngleY < 225)
		{
			_targetAngleY = 180f;
		}
		else if (_targetAngleY >= 225 && _targetAngleY < 315)
		{
			_targetAngleY = 270f;
		}
		else
		{
			_targetAngleY = 359.9f;
		}
	
		camParentAngleY = _targetAngleY;
	}
	
	public void ChangeCamTarget(GameObject pockle)
	{
		// Choosing the current target again does nothing, so it does not restart the glide.
		if (camTarget != pockle)
		{
			isSmoothMove = true;
			camTarget = pockle;
		}
	}

	void OnDragging(DragInfo dragInfo)
	{
		// TouchManager turns this off while the UI, a pet or a food is held, so dragging them does
		// not also move the camera.
		if (!enableMoveCam)
		{
			return;
		}
		if (dragInfo.isMouse && dragInfo.index == 1)
		{
			OnMFDragging(dragInfo);
			return;
		}

		// Dividing by the DPI factor keeps the rotation per physical distance similar across
		// screens.
		dragInfo.delta /= IT_Gesture.GetDPIFactor();

		orbitSpeedX = -dragInfo.delta.y * rotXSpeedModifier;
		orbitSpeedY = dragInfo.delta.x * rotYSpeedModifier;
	}
	
	void OnPinch(PinchInfo pinfo)
	{
		zoomSpeed -= (pinfo.magnitude * zoomSpeedModifier) / IT_Gesture.GetDPIFactor();
	}

	/// <summary>
	/// Panning takes its direction from the parent's yaw only, so the pitch does not tilt the
	/// movement; the result is then clamped to ±7 on x and z, with y forced to 0.
	/// </summary>
	void OnMFDragging(DragInfo dragInfo)
	{
		dragInfo.delta /= IT_Gesture.GetDPIFactor();

		Quaternion rotation = Quaternion.Euler(0, transform.parent.rotation.eulerAngles.y, 0);
		Vector3 forward = transform.parent.InverseTransformDirection((rotation * Vector3.forward) * -dragInfo.delta.y);
		Vector3 right = transform.parent.InverseTransformDirection((rotation * Vector3.right) * -dragInfo.delta.x);

		transform.parent.Translate(forward * panSpeedModifier * Time.deltaTime);
		transform.parent.Translate(right * panSpeedModifier * Time.deltaTime);

		Vector3 nextPos;
		nextPos.x = Mathf.Clamp(transform.parent.position.x, -7, 7);
		nextPos.y = 0;
		nextPos.z = Mathf.Clamp(transform.parent.position.z, -7, 7);
		transform.parent.position = nextPos;
	}
}
