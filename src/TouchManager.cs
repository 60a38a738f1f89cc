/*
 * Routes each frame's mouse or touch input to behaviour chosen by the tag of the object hit when
 * the button went down. Update closes open panels on a press, raycasts to set touchObj, then hands
 * off to a per-tag handler that reacts to the down, held and up states itself. LateUpdate clears
 * touchObj, isHold and the marks on release, after the handlers in Update have already seen that
 * release. Holding still for 0.6 seconds (CheckHolding) switches Pockle and Interior touches into
 * carry mode, where the object follows the floor raycast inside room bounds taken from the saved
 * room scale. Interiors dropped outside the area or overlapping another piece are destroyed,
 * removed from MainScript.myInterior, and the layout is saved half a second later.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

//タッチ系統
public class TouchManager : SingletonMonoBehaviour<TouchManager>
{
    [Header("フラグ")]
    [ReadOnly] public bool isTouchDown;

    [Header("一時的なオブジェクト")]
    [ReadOnly] public GameObject touchObj; //タッチ対象オブジェクト

    /// <summary>
    /// Screen position of the press; CheckHolding cancels the hold once the pointer is more than 10
    /// pixels from here.
    /// </summary>
    Vector3 touchDownPos;

    [Header("可変数値")]
    [ReadOnly] public int pettingDist; //撫でた回数
    /// <summary>
    /// Pointer position from the previous held frame, so each petting step measures movement per
    /// frame rather than distance from the press.
    /// </summary>
    Vector3 pettingPos;

    [ReadOnly] [Header("固定数値")]
    public float maxAreaX; //部屋の広さ
    [ReadOnly] public float maxAreaZ; //部屋の広さ

    [Header("パーティクル")]
    public GameObject particle_spray; //花のスプレー

    //キャッシュ
    public LayerMask floorlayer; //オブジェクトの移動制限に使用
    /// <summary>
    /// Shared cache: Update fills ray each frame and PickUpObj and PickUpInterior reuse it, while
    /// CarryInteriorMove rebuilds its own.
    /// </summary>
    RaycastHit hit;
    Ray ray;

    //ホールド検知用
    [Header("ホールド検知用")]
    [ReadOnly] public bool isHold; //部屋替えにて
    [ReadOnly] public bool isOutOfArea;
    /// <summary>
    /// Seconds the press has stayed still. It is reset on each press and stops growing once it
    /// reaches 0.6, because CheckHolding only adds time below that value.
    /// </summary>
    float holdTimer;
    /// <summary>
    /// Footprint copied from InteriorInfo when an interior carry starts; the two values are swapped
    /// when the piece is turned 90 or 270 degrees.
    /// </summary>
    float objScaleX, objScaleZ; //部屋か値からはみ出し、置いたロジックに使用

    //マテリアル
    public Material outOfAreaMat;

    //マーク表示
    public GameObject holdMark;
    public GameObject handMark;

    void Start()
    {
        // Example: a saved scale of 1.5 gives 9 on both axes. If the key was never saved, GetFloat
        // returns 0 and both bounds collapse to the origin.
        maxAreaX = 6 * PlayerPrefs.GetFloat("MY_ROOM_SCALE");
        maxAreaZ = 6 * PlayerPrefs.GetFloat("MY_ROOM_SCALE");
    }

    void Update()
    {
        //UIをタッチしている時リターン ただし、タッチオブジェクトが入ってる時は動かす
        if (SystemManager.IsHitUI()) //UIをタッチしている時はリターン
        {
            // While the pointer is over UI and nothing is held, camera dragging is turned off and
            // the frame is skipped. An object already being carried keeps following the finger
            // across UI.
            if (touchObj == null)
            {
                CameraManager.Instance.enableMoveCam = false;
                return;
            }
        }

        // Rebuilt every frame, not only on press, so carry handlers track the current pointer.
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Input.GetMouseButtonDown(0))
        {
            // A press anywhere first calls the Open method of each panel whose open flag is set,
            // before the touch itself is handled.
            if (UIManager.Instance.isOpenFoodPanel)
                UIManager.Instance.OpenFoodPanel();
            if (UIManager.Instance.isOpenItemPanel)
                UIManager.Instance.OpenItemPanel(false);
            if (UIManager.Instance.isOpenMenu)
                UIManager.Instance.OpenMenu();
            if (UIManager.Instance.isOpenLight)
                UIManager.Instance.OpenLight();

            //タッチ時の位置を記録
            touchDownPos = Input.mousePosition;
            // Restarts the 0.6 second hold window for this press.
            holdTimer = 0;

            // Hits colliders on any layer within 100 units. A miss leaves touchObj null, so no tag
            // handler runs until the next press.
            if (Physics.Raycast(ray, out hit, 100)) //呼吸にフラグを使用するため、MouseButtonDownにもつける
            {
                touchObj = hit.collider.gameObject;
            }
            else
            {
                touchObj = null;
            }
        }

        // Runs on every frame while touchObj is set, so each handler can tell press, hold and
        // release apart on its own.
        if (touchObj)
        {
            switch (touchObj.tag)
            {
                case "Pockle":
                    TouchTagPockle();
                    break;

                case "Food":
                    TouchTagFood();
                    break;

                case "Interior":
                    // Interior pieces respond only while the rearrange panel is shown.
                    if (UIManager.Instance.rearrangePanel.activeSelf)
                        TouchTagInterior();
                    break;

                case "Toy":
                    TouchTagToy();
                    break;

                case "Item":
                    TouchTagItem();
                    break;

                case "Flower":
                    TouchTagFlower();
                    break;

                case "Balloon":
                    // Balloons pop on release, not on press. Destroy takes effect at the end of
                    // the frame, and LateUpdate clears touchObj in this same frame.
                    if (Input.GetMouseButtonUp(0))
                    {
                        SoundManager.Instance.PlaySE(SoundManager.Instance.SE_breakBalloon);
                        Destroy(touchObj.gameObject);
                        //---風船取得---//
                        DataManager.Instance.GetAchievement(5);
                        //--------------//
                    }
                    break;

                default:
                    break;
            }
        }

        //ピンチ
        if (Input.touchCount == 2)
        {
            // A second finger while carrying food drops it: gravity and the collider come back on,
            // touchObj is cleared so no handler runs on it, and the camera may move again.
            if (touchObj)
            {
                switch (touchObj.tag)
                {
                    case "Food":
                        touchObj.GetComponent<Rigidbody>().useGravity = true;
                        touchObj.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = true;
                        touchObj = null;
                        CameraManager.Instance.enableMoveCam = true;
                        break;

                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Runs after every Update, so the release branches in the tag handlers still see touchObj and
    /// isHold before they are reset here.
    /// </summary>
    void LateUpdate()
    {
        if (Input.GetMouseButtonUp(0))
        {
            CameraManager.Instance.enableMoveCam = true;
            touchObj = null;
            isHold = false;

            //---マーク---//
            if (holdMark.activeSelf)
                holdMark.SetActive(false);
            if (handMark.activeSelf)
                handMark.SetActive(false);
        }
    }

    /// <summary>
    /// While the pointer stays within 10 screen pixels of the press and less than 0.6 seconds have
    /// passed, time builds up and a hold mark spins 3 units above the pointer in UI camera space.
    /// On the call that reaches 0.6 (about 36 frames at 60 fps), the mark hides, isHold is set and
    /// the enter method for a Pockle or Interior runs. Other tags get only isHold.
    /// </summary>
    void CheckHolding()
    {
        if (((Vector3.Distance(touchDownPos, Input.mousePosition)) <= 10) && (holdTimer < 0.6))
        {
            holdTimer += Time.deltaTime;
            holdMark.SetActive(true);
            Vector3 holdMarkPos = Input.mousePosition;
            holdMarkPos = CameraManager.Instance.UICamera.ScreenToWorldPoint(holdMarkPos);
            holdMarkPos.z = 0;
            holdMarkPos.y += 3;
            holdMark.transform.position = holdMarkPos;
            // Rotates -90 × 4 degrees per second about world Z, which is one full turn per second.
            holdMark.transform.Rotate((new Vector3(0, 0, -90)) * Time.deltaTime * 4, Space.World);
            if (holdTimer >= 0.6)
            {
                holdMark.SetActive(false);
                isHold = true;
                switch (touchObj.tag)
                {
                    case "Pockle":
                        CarryPockleEnter();
                        break;
                    case "Interior":
                        CarryInteriorEnter(touchObj);
                        break;
                }
            }
        }
        else
        {
            if (holdMark.activeSelf)
                holdMark.SetActive(false);
        }
    }

    /// <summary>
    /// Keeps the carried object floating at height 4 under the pointer. It steps back from the
    /// floor hit toward the camera by dist = 4 / sin(pitch), using the X angle of the camera's
    /// parent as the pitch. Example: a pitch of 30° gives sin 0.5, so the point moves 8 units back
    /// along the ray. The Lerp factor Time.deltaTime × 8 eases the object toward that point.
    /// </summary>
    void PickUpObj()
    {
        //---移動---//
        if (Physics.Raycast(ray, out hit, 100, floorlayer))
        {
            float rad = Camera.main.transform.parent.eulerAngles.x * Mathf.Deg2Rad;
            float dist = 4 / Mathf.Sin(rad);
            var mousePos = hit.point;
            mousePos -= Vector3.Normalize(hit.point - Camera.main.transform.position) * dist;
            mousePos.y = 4;
            touchObj.transform.position = Vector3.Lerp(touchObj.transform.position, mousePos, Time.deltaTime * 8);
        }

        // 移動限定エリアから出ないように補正する
        var setPos = touchObj.transform.position;
        setPos.x = Mathf.Clamp(setPos.x, -maxAreaX, maxAreaX);
        setPos.y = (touchObj.transform.position).y;
        // 部屋のZ値が限界値
        setPos.z = Mathf.Clamp(setPos.z, -maxAreaZ, maxAreaZ);
        touchObj.transform.position = setPos;
        //-------//	
    }

    /// <summary>
    /// Same projection as PickUpObj, but at height 3, followed by the out-of-area test used when
    /// interiors are dropped. If the floor raycast misses, mousePos stays at the origin for the
    /// bounds test below.
    /// </summary>
    void PickUpInterior()
    {
        var mousePos = new Vector3(0, 0, 0);
        if (Physics.Raycast(ray, out hit, 100, floorlayer))
        {
            float rad = Camera.main.transform.parent.eulerAngles.x * Mathf.Deg2Rad;
            float dist = 3 / Mathf.Sin(rad);
            mousePos = hit.point;
            mousePos -= Vector3.Normalize(hit.point - Camera.main.transform.position) * dist;
            mousePos.y = 3;
            touchObj.transform.position = Vector3.Lerp(touchObj.transform.position, mousePos, Time.deltaTime * 8);
        }

        // Interior bounds reach one unit past the room half-extent on each axis.
        float maxbaseX = maxAreaX + 1f;
        float maxbaseZ = maxAreaZ + 1f;
        float objSizeX;
        float objSizeZ;

        // Example: ScaleX 2 and ScaleZ 1 turned to 90 degrees gives objSizeX 1 and objSizeZ 2.
        int angleY = Mathf.RoundToInt(touchObj.transform.eulerAngles.y);
        if (angleY == 90 || angleY == 270) //部屋からはみ出したとき振り向かせるロジックに使用
        {
            objSizeX = objScaleZ;
            objSizeZ = objScaleX;
        }
        else
        {
            objSizeX = objScaleX;
            objSizeZ = objScaleZ;
        }

        // Outer edge of the piece: its centre pushed half its size away from the origin. Example:
        // centre x 6.5, objSizeX 2 and maxAreaX 6 give 7.5, which is beyond maxbaseX 7, so the
        // piece counts as outside.
        float objPosX = mousePos.x + (objSizeX / 2) * Mathf.Sign(mousePos.x);
        float objPosZ = mousePos.z + (objSizeZ / 2) * Mathf.Sign(mousePos.z);

        //部屋面外か他のオブジェに当たっていたら赤くなる
        if ((Mathf.Abs(objPosX) > maxbaseX) || (Mathf.Abs(objPosZ) > maxbaseZ))
        {
            // When one wall is crossed and the piece's other side would still fit along that wall,
            // it is turned to face the wall. The checks run in order +X→90, -Z→180, -X→270, +Z→0,
            // and the first match wins. The piece stays marked out of area either way.
            if ((Mathf.Abs(objPosX) > maxbaseX) && ((Mathf.Abs(objPosZ) + objSizeX / 2) <= maxbaseX)
                || (Mathf.Abs(objPosZ) > maxbaseZ) && ((Mathf.Abs(objPosX) + objSizeZ / 2) <= maxbaseZ))
            {
                var setRot = touchObj.transform.eulerAngles;
                if (objPosX > maxbaseX)
                    setRot.y = 90;
                else if (objPosZ < -maxbaseZ)
                    setRot.y = 180;
                else if (objPosX < -maxbaseX)
                    setRot.y = 270;
                else if (objPosZ > maxbaseZ)
                    setRot.y = 0;
                touchObj.transform.eulerAngles = setRot;
            }

            isOutOfArea = true;
        }
        else if (touchObj.GetComponent<InteriorInfo>().ishitOtherObj)
        {
            isOutOfArea = true;
        }
        else
        {
            isOutOfArea = false;
        }

        // The warning material replaces the normal one on every call, and InteriorInfo.originalMat
        // restores it once the piece is back in bounds.
        if (isOutOfArea)
            touchObj.GetComponent<Renderer>().material = outOfAreaMat;
        else
            touchObj.GetComponent<Renderer>().material = touchObj.GetComponent<InteriorInfo>().originalMat;
        //-------//
    }

    /// <summary>
    /// On press, with a camera target set, a sleeping Pockle only plays a sound. An awake one
    /// starts petting and shows the hand mark: fully opaque when hunger is below the maximum and
    /// lonelyPoint is above 0, otherwise at 0.4 alpha. Camera dragging is turned off in both cases.
    /// </summary>
    void TouchTagPockle()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (Camera.main.GetComponent<CameraManager>().camTarget) //カメラが動いてる間はリターン
            {
                if (touchObj.GetComponent<FollowObj>().isSleep)
                {
                    SoundManager.Instance.PlaySE(SoundManager.Instance.SE_duck[0]);
                }
                else
                {
                    isTouchDown = true;
                    pettingPos = Input.mousePosition;
                    //--------//
                    handMark.SetActive(true);
                    if ((MainScript.Instance.hungryTime < MainScript.MaxHungryTime))
                    {
                        if ((MainScript.Instance.lonelyPoint > 0))
                            handMark.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                        else
                            handMark.GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
                    }
                    else
                    {
                        handMark.GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
                    }
                }
                CameraManager.Instance.enableMoveCam = false;
            }
        }

        if (Input.GetMouseButton(0))
        {
            // After a hold the Pockle is carried and the hand mark hidden. Before that, each frame
            // checks for a hold and counts petting strokes.
            if (isHold)
            {
                CarryPockleMove();
                if (handMark.activeSelf)
                    handMark.SetActive(false);
            }
            else
            {
                CheckHolding();
                if (isTouchDown)
                {
                    var markPos = Input.mousePosition;
                    markPos = CameraManager.Instance.UICamera.ScreenToWorldPoint(markPos);
                    markPos.z = 0;
                    markPos.y += 3;
                    handMark.transform.position = markPos;

                    // A petting step counts only when hunger is below the maximum and the pointer
                    // moved at least 5 pixels since the last frame.
                    if ((MainScript.Instance.hungryTime < MainScript.MaxHungryTime) && (Vector3.Distance(pettingPos, Input.mousePosition) >= 5))
                    {
                        if ((touchObj.GetComponent<FollowObj>().isJoy == false))
                            touchObj.GetComponent<FollowObj>().isJoy = true;

                        pettingDist++;

                        // Steps needed per stroke: 8 when lonelyPoint is above 20, 10 when above
                        // 10, otherwise 12. Example: lonelyPoint 15 needs 10 moving frames for
                        // each heart.
                        int pettingAmount;
                        if (MainScript.Instance.lonelyPoint > 20)
                            pettingAmount = 8;
                        else if (MainScript.Instance.lonelyPoint > 10)
                            pettingAmount = 10;
                        else
                            pettingAmount = 12;

                        if (pettingDist >= pettingAmount)
                        {
                            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_petting);
                            // Each full stroke lowers lonelyPoint by one, adds 0.1 love and spawns
                            // one heart. When it reaches 0, a petting count kept in PlayerPrefs
                            // goes up and achievements are given at counts 1, 10, 100 and 300. If
                            // lonelyPoint was already 0, the hand mark only dims.
                            if (MainScript.Instance.lonelyPoint > 0)
                            {
                                MainScript.Instance.lonelyPoint--;

                                //---なでなで割合---//
                                DataManager.Instance.AddLovePoint(0.1f);

                                MainScript.Instance.CreateHeart(1, touchObj.transform, Color.white);
                                //------------------//

                                if (MainScript.Instance.lonelyPoint == 0)
                                {
                                    //------実績------//
                                    int getPettingCount = PlayerPrefs.GetInt("ACHIEVEMENT_PETTING_COUNT");
                                    getPettingCount++;
                                    PlayerPrefs.SetInt("ACHIEVEMENT_PETTING_COUNT", getPettingCount);

                                    switch (getPettingCount)
                                    {
                                        case 1:
                                            DataManager.Instance.GetAchievement(2);
                                            break;

                                        case 10:
                                            DataManager.Instance.GetAchievement(9);
                                            break;

                                        case 100:
                                            DataManager.Instance.GetAchievement(10);
                                            break;

                                        case 300:
                                            DataManager.Instance.GetAchievement(11);
                                            break;
                                    }
                                    //------ここまで------//
                                }
                            }
                            else
                            {
                                handMark.GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
                            }
                            // Reset after every completed stroke, whether or not a point was
                            // taken.
                            pettingDist = 0;
                        }
                    }
                    // Updated on every held frame, moving or not, so slow drags below 5 pixels per
                    // frame never count.
                    pettingPos = Input.mousePosition;
                }
            }
        }

        // Release: if the camera is not following this Pockle, the camera is moved to it.
        // Otherwise, if petting began, the lonely data is saved and refreshed. A stroke that set
        // isJoy just clears it, while a still tap calls Touched and clears relax and sit.
        if (Input.GetMouseButtonUp(0))
        {
            touchObj.GetComponent<FollowObj>().isPickUp = false;
            if (CameraManager.Instance.camTarget != touchObj)
            {
                CameraManager.Instance.ChangeCamTarget(touchObj);
            }
            else if (isTouchDown)
            {
                MainScript.Instance.SaveLonelyData();
                MainScript.Instance.UpdateLonelyData();

                if (touchObj.GetComponent<FollowObj>().isJoy == true)
                {
                    touchObj.GetComponent<FollowObj>().isJoy = false;
                }
                else
                {
                    touchObj.GetComponent<FollowObj>().Touched();
                    touchObj.GetComponent<FollowObj>().isRelax = false;
                    touchObj.GetComponent<FollowObj>().isSit = false;
                }
            }

            // Reset on every release, including releases of a sleeping Pockle or one that was
            // carried.
            isTouchDown = false;
            pettingDist = 0;
        }
    }

    /// <summary>
    /// Press detaches the camera from any target. Holding zeroes the Rigidbody velocities each
    /// frame so physics does not fight PickUpObj.
    /// </summary>
    void TouchTagFood()
    {
        if (Input.GetMouseButtonDown(0))
        {
            CameraManager.Instance.enableMoveCam = false;
            CameraManager.Instance.isSmoothMove = true;
            CameraManager.Instance.camTarget = null;
            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_liftUp);
        }

        if (Input.GetMouseButton(0))
        {
            CameraManager.Instance.MoveHome();
            //Rigidbodyの動きを停止
            touchObj.GetComponent<Rigidbody>().velocity = Vector3.zero;
            touchObj.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            PickUpObj();
        }

        if (Input.GetMouseButtonUp(0))
        {
            // After CheckFoodBoxChild runs, if currentFoodValue is 20 and every FoodBox child has
            // the first child's foodId, an achievement is chosen by that id: below 5, 5 to 9, or
            // 10 and above. Any mismatch returns at once.
            PockleManager.Instance.CheckFoodBoxChild();
            //食べ物が20個の場合は実績を取得する。
            if (MainScript.Instance.currentFoodValue == 20)
            {
                int firstFoodID = MainScript.Instance.FoodBox.transform.GetChild(0).GetComponent<FoodInfo>().foodId;
                for (int i = 1; i < MainScript.Instance.FoodBox.transform.childCount; i++)
                {
                    if (firstFoodID != MainScript.Instance.FoodBox.transform.GetChild(i).GetComponent<FoodInfo>().foodId)
                        return;
                }
                if (firstFoodID < 5)
                    DataManager.Instance.GetAchievement(12);
                else if (firstFoodID < 10)
                    DataManager.Instance.GetAchievement(13);
                else
                    DataManager.Instance.GetAchievement(14);
            }
        }
    }

    /// <summary>
    /// Before the hold completes only CheckHolding runs. After it, pieces marked isPick float
    /// through PickUpInterior and others slide on the floor through CarryInteriorMove. Releasing
    /// before the hold completes leaves the piece untouched.
    /// </summary>
    void TouchTagInterior()
    {
        if (Input.GetMouseButton(0))
        {
            if (isHold)
            {
                if (touchObj.GetComponent<InteriorInfo>().isPick)
                {
                    CameraManager.Instance.MoveHome();
                    //Rigidbodyの動きを停止
                    touchObj.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    touchObj.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                    PickUpInterior();
                }
                else
                {
                    CarryInteriorMove(touchObj);
                }
            }
            else
            {
                CheckHolding();
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (isHold)
                CarryInteriorExit(touchObj);
        }
    }

    /// <summary>
    /// Press detaches the camera and makes myPockle target this item at moveSpeed 1. Holding
    /// carries it and eases X and Z rotation toward 0 at rate Time.deltaTime × 5, so it levels out
    /// while keeping its Y heading.
    /// </summary>
    void TouchTagItem()
    {
        if (Input.GetMouseButtonDown(0))
        {
            CameraManager.Instance.enableMoveCam = false;
            CameraManager.Instance.isSmoothMove = true;
            CameraManager.Instance.camTarget = null;
            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_liftUp);

            MainScript.Instance.myPockle.GetComponent<FollowObj>().TargetObj = touchObj;
            MainScript.Instance.myPockle.GetComponent<FollowObj>().moveSpeed = 1;
        }

        if (Input.GetMouseButton(0))
        {
            CameraManager.Instance.MoveHome();
            //Rigidbodyの動きを停止
            touchObj.GetComponent<Rigidbody>().velocity = Vector3.zero;
            touchObj.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            PickUpObj();
            float rotX = Mathf.LerpAngle(touchObj.transform.eulerAngles.x, 0, Time.deltaTime * 5);
            float rotZ = Mathf.LerpAngle(touchObj.transform.eulerAngles.z, 0, Time.deltaTime * 5);
            touchObj.transform.eulerAngles = new Vector3(rotX, touchObj.transform.eulerAngles.y, rotZ);
        }
    }

    /// <summary>
    /// Same steps as TouchTagItem, run for toys.
    /// </summary>
    void TouchTagToy()
    {
        if (Input.GetMouseButtonDown(0))
        {
            CameraManager.Instance.enableMoveCam = false;
            CameraManager.Instance.isSmoothMove = true;
            CameraManager.Instance.camTarget = null;
            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_liftUp);

            MainScript.Instance.myPockle.GetComponent<FollowObj>().TargetObj = touchObj;
            MainScript.Instance.myPockle.GetComponent<FollowObj>().moveSpeed = 1;
        }

        if (Input.GetMouseButton(0))
        {
            CameraManager.Instance.MoveHome();
            //Rigidbodyの動きを停止
            touchObj.GetComponent<Rigidbody>().velocity = Vector3.zero;
            touchObj.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            PickUpObj();
            float rotX = Mathf.LerpAngle(touchObj.transform.eulerAngles.x, 0, Time.deltaTime * 5);
            float rotZ = Mathf.LerpAngle(touchObj.transform.eulerAngles.z, 0, Time.deltaTime * 5);
            touchObj.transform.eulerAngles = new Vector3(rotX, touchObj.transform.eulerAngles.y, rotZ);
        }
    }

    /// <summary>
    /// Each press advances the timer on the FlowerAnimation found in the parent chain and spawns a
    /// spray capped at 20 particles.
    /// </summary>
    void TouchTagFlower()
    {
        if (Input.GetMouseButtonDown(0))
        {
            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_spray);
            touchObj.GetComponentInParent<FlowerAnimation>().timer++;
            createParticle(particle_spray, touchObj, 20);
        }
    }

    /// <summary>
    /// Called by CheckHolding when the hold completes; the isPickUp set here is cleared by the
    /// release branch of TouchTagPockle.
    /// </summary>
    public void CarryPockleEnter()
    {
        CameraManager.Instance.enableMoveCam = false;
        CameraManager.Instance.isSmoothMove = true;
        CameraManager.Instance.camTarget = null;
        SoundManager.Instance.PlaySE(SoundManager.Instance.SE_liftUp);
        touchObj.GetComponent<FollowObj>().isPickUp = true;
    }

    public void CarryPockleMove()
    {
        CameraManager.Instance.MoveHome();
        PickUpObj();
    }

    /// <summary>
    /// Caches the footprint used by the move and bounds checks. It turns the collider into a
    /// trigger so the carried piece passes through others instead of pushing them;
    /// CarryInteriorExit turns this back off.
    /// </summary>
    public void CarryInteriorEnter(GameObject obj)
    {
        objScaleX = obj.GetComponent<InteriorInfo>().ScaleX;
        objScaleZ = obj.GetComponent<InteriorInfo>().ScaleZ;
        CameraManager.Instance.MoveHome();
        CameraManager.Instance.enableMoveCam = false;
        touchObj.GetComponent<Rigidbody>().GetComponent<Collider>().isTrigger = true;
    }

    /// <summary>
    /// Builds its own ray and places the piece straight onto the floor at y 0 with no easing, then
    /// runs the same out-of-area test as PickUpInterior.
    /// </summary>
    public void CarryInteriorMove(GameObject obj)
    {
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, 100, floorlayer))  //++指定のレイヤーのみ検知
        {
            float objSizeX;
            float objSizeZ;

            int angleY = Mathf.RoundToInt(obj.transform.eulerAngles.y);
            if (angleY == 90 || angleY == 270) //部屋からはみ出したとき振り向かせるロジックに使用
            {
                objSizeX = objScaleZ;
                objSizeZ = objScaleX;
            }
            else
            {
                objSizeX = objScaleX;
                objSizeZ = objScaleZ;
            }

            var mousePos = hit.point;
            mousePos.y = 0;
            //スワップ移動
            if (obj.GetComponent<InteriorInfo>().isGrid) //グリッド上の場合は指のタッチポジションを1単位に調整する
            {
                if ((Mathf.RoundToInt(objSizeX) % 2) == 1)
                    mousePos.x = Mathf.FloorToInt(hit.point.x) + .5f;
                else
                    mousePos.x = Mathf.RoundToInt(hit.point.x);

                if ((Mathf.RoundToInt(objSizeZ) % 2) == 1)
                    mousePos.z = Mathf.FloorToInt(hit.point.z) + .5f;
                else
                    mousePos.z = Mathf.RoundToInt(hit.point.z);
            }

            float maxbaseX = maxAreaX + 1f;
            float maxbaseZ = maxAreaZ + 1f;
            // The centre is clamped to within maxbase minus half the size plus one, so an edge can
            // overhang maxbase by one unit and still trigger out of area. Example: maxAreaX 6 and
            // sizeX 2 clamp the centre to ±7, which puts the edge at 8.
            mousePos.x = Mathf.Clamp(mousePos.x, 0 - maxbaseX + (objSizeX / 2 - 1), maxbaseX - (objSizeX / 2 - 1));
            mousePos.z = Mathf.Clamp(mousePos.z, 0 - maxbaseZ + (objSizeZ / 2 - 1), maxbaseZ - (objSizeZ / 2 - 1));
            obj.transform.position = mousePos;

            float objPosX = mousePos.x + (objSizeX / 2) * Mathf.Sign(mousePos.x);
            float objPosZ = mousePos.z + (objSizeZ / 2) * Mathf.Sign(mousePos.z);

            //部屋面外か他のオブジェに当たっていたら赤くなる
            if ((Mathf.Abs(objPosX) > maxbaseX) || (Mathf.Abs(objPosZ) > maxbaseZ))
            {
                if ((Mathf.Abs(objPosX) > maxbaseX) && ((Mathf.Abs(objPosZ) + objSizeX / 2) <= maxbaseX)
                    || (Mathf.Abs(objPosZ) > maxbaseZ) && ((Mathf.Abs(objPosX) + objSizeZ / 2) <= maxbaseZ))
                {
                    var objRotY = touchObj.transform.eulerAngles;
                    if (objPosX > maxbaseX)
                        objRotY.y = 90;
                    else if (objPosZ < -maxbaseZ)
                        objRotY.y = 180;
                    else if (objPosX < -maxbaseX)
                        objRotY.y = 270;
                    else if (objPosZ > maxbaseZ)
                        objRotY.y = 0;
                    touchObj.transform.eulerAngles = objRotY;
                }
                isOutOfArea = true;
            }
            else if (obj.GetComponent<InteriorInfo>().ishitOtherObj)
            {
                isOutOfArea = true;
            }
            else
            {
                isOutOfArea = false;
            }

            if (isOutOfArea)
                obj.GetComponent<Renderer>().material = outOfAreaMat;
            else
                obj.GetComponent<Renderer>().material = obj.GetComponent<InteriorInfo>().originalMat;
        }
    }

    /// <summary>
    /// Turns the trigger back off. If the drop was out of area, every myInterior slot holding the
    /// piece is cleared, its asset is marked unset, and it is destroyed with a sound; otherwise a
    /// placing sound plays.
    /// </summary>
    public void CarryInteriorExit(GameObject obj)
    {
        obj.GetComponent<Rigidbody>().GetComponent<Collider>().isTrigger = false;

        if (isOutOfArea)
        {
            isOutOfArea = false;

            for (int i = 0; i < MainScript.Instance.myInterior.Length; i++)
            {
                if (MainScript.Instance.myInterior[i] == obj)
                    MainScript.Instance.myInterior[i] = null;
            }
            MainScript.Instance.UpdateSetInteriorValue(obj.GetComponent<InteriorInfo>().myAssetName, false);

            Destroy(obj);
            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_pon);
        }
        else
        {
            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_put);
        }
        // The string name must match ReNewInteriorValurText exactly, so renaming that method
        // silently stops this call. After the delay, any Destroy from this call has taken effect
        // before the save and the count.
        Invoke("ReNewInteriorValurText", 0.5f);
    }

    void ReNewInteriorValurText()
    {
        // Saves the current myInterior array and shows InteriorBox's child count as the interior
        // total.
        PlayerPrefsEx.SetInteriorArray("ARRAY_INTERIOR_SETTING", MainScript.Instance.myInterior);
        MainScript.Instance.interiorValueText.text = MainScript.Instance.InteriorBox.transform.childCount + ""; //インテリア総数変更    
    }

    public void createParticle(GameObject particle_obj, GameObject parent_obj, int value)
    {
        // The copy is placed at the target's position without being parented to it, and nothing
        // here destroys it. Simulate(0) before Play starts it from an empty state, and
        // maxParticles caps it at value.
        GameObject particle = Instantiate(particle_obj);
        particle.transform.position = parent_obj.transform.position;
        particle.GetComponent<ParticleSystem>().Simulate(0f); // 非表示状態から開始
        particle.GetComponent<ParticleSystem>().Play();
        particle.GetComponent<ParticleSystem>().maxParticles = value;
    }

}
