/*
 * Orbits, zooms and pans a camera that is a child of a pivot object, driven by IT_Gesture drag and
 * pinch events and the mouse scroll wheel. Drag and pinch handlers only set orbit and zoom speeds,
 * while multi-finger drags move the pivot directly. Update applies those speeds to the pivot's
 * rotation and the camera's local z each frame, then damps them. Gesture handlers are attached in
 * OnEnable and detached in OnDisable.
 */
using UnityEngine;

public class FarmCameraManager : SingletonMonoBehaviour<FarmCameraManager> {
  public GameObject camTarget;
  public bool enableMoveCam;
  private float dist;
  public float rotXSpeedModifier = 0.25f;
  public float rotYSpeedModifier = 0.25f;
  public float zoomSpeedModifier = 5f;
  public float minRotX = -20;
  public float maxRotX = 70;
  /// <summary>
  /// Distances are negative local z, so minDist is the nearest and maxDist the farthest; Update
  /// clamps with maxDist as the lower bound.
  /// </summary>
  public float minDist = -3;
  public float maxDist = -15;
  public float panSpeedModifier = 1f;
  public float orbitSpeedX;
  public float orbitSpeedY;
  private float zoomSpeed;
  private float camParentAngleY;
  public bool isSmoothMove = false;

  void Start()
  {
    dist = transform.localPosition.z;
    enableMoveCam = true;
  }

  void OnEnable()
  {
    IT_Gesture.onDraggingE += OnDragging;
    IT_Gesture.onMFDraggingE += OnMFDragging;
    IT_Gesture.onPinchE += OnPinch;

    orbitSpeedX = 0f;
    orbitSpeedY = 0f;
    zoomSpeed = 0f;
  }

  void OnDisable()
  {
    IT_Gesture.onDraggingE -= OnDragging;
    IT_Gesture.onMFDraggingE -= OnMFDragging;
    IT_Gesture.onPinchE -= OnPinch;
  }

  void Update()
  {
    float camAngleX = transform.parent.rotation.eulerAngles.x;
    float camAngleY = transform.parent.rotation.eulerAngles.y;

    // eulerAngles gives 0 to 360, so a pitch of 350 becomes -10 before clamping to
    // minRotX..maxRotX.
    if (camAngleX > 180)
    {
      camAngleX -= 360;
    }

    Quaternion newRotX = Quaternion.Euler(Mathf.Clamp(camAngleX + orbitSpeedX, minRotX, maxRotX), 0, 0);
    // Yaw is not clamped.
    Quaternion newRotY = Quaternion.Euler(0, camAngleY, 0) * Quaternion.Euler(0, orbitSpeedY, 0);

    transform.parent.rotation = newRotY * newRotX;
    dist += Time.deltaTime * zoomSpeed * .01f;
    dist = Mathf.Clamp(dist, maxDist, minDist);
    transform.localPosition = new Vector3(0, 0, dist);


    // Per-frame damping eases motion out; a long frame stops it at 0 instead of flipping its sign.
    orbitSpeedX *= Mathf.Max(0, 1 - Time.deltaTime * 12f);
    orbitSpeedY *= Mathf.Max(0, 1 - Time.deltaTime * 3f);
    zoomSpeed *= Mathf.Max(0, 1 - Time.deltaTime * 4f);
    zoomSpeed += Input.GetAxis("Mouse ScrollWheel") * 500.0f * zoomSpeedModifier;
  }

  void OnDragging(DragInfo dragInfo)
  {
    // Farm_TouchManager turns this off while a flower is held, so pulling it does not also move
    // the camera.
    if (!enableMoveCam)
    {
      return;
    }
    // A mouse drag with index 1 pans instead of orbiting.
    if (dragInfo.isMouse && dragInfo.index == 1)
    {
      OnMFDragging(dragInfo);
    }
    else
    {
      dragInfo.delta /= IT_Gesture.GetDPIFactor();
      // Speeds are replaced, not added, so each drag event sets the orbit velocity anew.
      orbitSpeedX = -dragInfo.delta.y * rotXSpeedModifier;
      orbitSpeedY = dragInfo.delta.x * rotYSpeedModifier;
    }
  }

  void OnPinch(PinchInfo pinfo)
  {
    zoomSpeed -= pinfo.magnitude * zoomSpeedModifier / IT_Gesture.GetDPIFactor();
  }

  void OnMFDragging(DragInfo dragInfo)
  {
    dragInfo.delta /= IT_Gesture.GetDPIFactor();

    // Only the pivot's yaw is used, so pitch does not tilt the pan direction.
    Quaternion camAngleY = Quaternion.Euler(0, transform.parent.rotation.eulerAngles.y, 0);

    // Translate works in local space by default, so world directions are converted to parent-local
    // first.
    Vector3 localForwardMovement = transform.parent.InverseTransformDirection(camAngleY * Vector3.forward * -dragInfo.delta.y);
    Vector3 localRightMovement = transform.parent.InverseTransformDirection(camAngleY * Vector3.right * -dragInfo.delta.x);

    transform.parent.Translate(localForwardMovement * panSpeedModifier * Time.deltaTime);
    transform.parent.Translate(localRightMovement * panSpeedModifier * Time.deltaTime);

    Vector3 clampedPos = new Vector3();

    // The pivot stays within -7..7 on x and z and at y 0.
    clampedPos.x = Mathf.Clamp(transform.parent.position.x, -7, 7);
    clampedPos.y = 0;
    clampedPos.z = Mathf.Clamp(transform.parent.position.z, -7, 7);

    transform.parent.position = clampedPos;
  }
}
