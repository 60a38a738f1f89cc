/*
 * Controls one hunter that chases the player's pet in the chase round. Start places the hunter at
 * least 3 units from the pet and gives it a random wander point, and movement begins 3 seconds
 * later. Each frame it chases the pet while the pet is within 4 units and shows its danger marker,
 * and otherwise wanders between random points. Like the pet, it steers by feeding "Speed" and
 * "Direction" to its Animator. A touch on the pet ends the round through EscapeGame.FinishGame,
 * and the hunter stops once isPlayingGame is false.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class HunterScript : MonoBehaviour {
	
	protected Animator _Animator;

    [Header("ターゲット")]
	public GameObject TargetObj;
    public Vector3 TargetPos;

    [Header("スピード")]
	public float moveSpeed;

	private EscapeGame _EscapeGame;
	private Transform _Transform;
	private Transform _TargetObjTransform;

    //プレイヤー接近時にハンターの周りに付けるマーク
    public GameObject myMark;

    /// <summary>
    /// Seconds spent heading to the current wander point. ResetRandomPos clears it, and after 20
    /// seconds a new point is chosen even if the hunter never arrived.
    /// </summary>
    public float targetPosTimer;

    private float scale;

    private float SpeedDampTime = 0.25f;
    private float DirectionDampTime = 0.25f;

	void Start () {
        //ゲームオブジェクトを取得する
        _EscapeGame = Camera.main.GetComponent<EscapeGame>();
        _Animator = GetComponent<Animator>();
        _Transform = transform;
        TargetObj = _EscapeGame.myPockle;
        _TargetObjTransform = TargetObj.transform;

        scale = DataManager.Instance.myPockleScale;

        //ハンターの近くに置いてある「？」マークを非表示
        if (myMark) myMark.SetActive(false);

        //プレイヤーから離れるように一定間隔に離して復活
        do
        {
            // Positions are redrawn until the hunter is at least 3 units from the pet, so a round
            // cannot start with an immediate catch.
            _Transform.localPosition = new Vector3(Random.Range(-6 * scale, 6 * scale), 0, Random.Range(-6 * scale, 6 * scale));
        }
        while (Vector3.Distance(_Transform.position, _TargetObjTransform.position) < 3f);

        ResetRandomPos();
        // 8.0 is slightly faster than the pet's normal 7.8 but slower than its boosted 10.
        Invoke("StartRunning", 3.0f);
    }

    private void StartRunning()
    {
        moveSpeed = EscapeGame.speed_hunter;
    }
	
	// Update is called once per frame
	void Update (){

        //ターゲットがいなければ再取得
        if (!TargetObj && _EscapeGame.myPockle)
        {
            TargetObj = _EscapeGame.myPockle;
            _TargetObjTransform = TargetObj.transform;
        }

        //アニメーターとターゲットがいれば追跡する
        // Once a retire releases the pet, the last target's transform keeps a stopped hunter still.
	    if (_Animator && _TargetObjTransform)
        {
            //ハンターとプレイヤーの距離が4未満ならプレイヤー座標を更新し続ける。
            if (Vector3.Distance(_Transform.position, _TargetObjTransform.position) < 4f)
            {
                //「？」マークがなければ出現
                if (!myMark.activeSelf) myMark.SetActive(true);
                // While chasing, the target follows the pet's live position each frame.
                TargetPos = _TargetObjTransform.position;
            }
            else
            {
                //「？」マークが出ていれば消す
                if (myMark.activeSelf)
                {
                    myMark.SetActive(false);
                    // The frame the pet escapes the 4 unit range, the hunter drops its stale chase
                    // point and picks a fresh wander point.
                    ResetRandomPos();
                }


                targetPosTimer += Time.deltaTime;
                //ターゲット座標が近くなったらランダムに更新する
                if (Vector3.Distance(_Transform.position, TargetPos) < 1f || targetPosTimer >= 20f)
                {
                   // A new wander point is chosen on arrival, within 1 unit, or after 20 seconds.
                   ResetRandomPos();
                }
            }
            GoToTargetPos(TargetPos);
        }

        // When the round ends, this block drops the target and zeroes the speed. It runs once,
        // because moveSpeed stays 0 afterwards.
        if(_EscapeGame.isPlayingGame == false && moveSpeed != 0)
        {
            TargetObj = null;
            TargetPos = new Vector3(0, 0, 0);

            moveSpeed = 0;
            _Animator.SetFloat("Speed", moveSpeed, SpeedDampTime, Time.deltaTime);
        }
	}

    private void ResetRandomPos()
    {
        // Wander points use the same ±6·scale area as the spawn positions.
        TargetPos = new Vector3(Random.Range(-6 * scale, 6 * scale), 0, Random.Range(-6 * scale, 6 * scale));
        targetPosTimer = 0;
    }

    private void GoToTargetPos(Vector3 _pos)
    {
        _Animator.SetFloat("Speed", moveSpeed, SpeedDampTime, Time.deltaTime);

        // Steering matches EscaperScript.GoToTargetPos: proportional turning for targets ahead and
        // a full ±1 turn for targets behind.
        Vector3 r = _Animator.rootRotation * Vector3.forward;

        Vector3 _target = (_pos - _Animator.rootPosition).normalized;

        if (Vector3.Dot(r, _target) > 0)
        {
            _Animator.SetFloat ("Direction", Vector3.Cross (r, _target).y, DirectionDampTime, Time.deltaTime);
        } 
        else
        {
            _Animator.SetFloat ("Direction", Vector3.Cross (r, _target).y > 0 ? 1 : -1, DirectionDampTime, Time.deltaTime);
        }
    }

    //プレイヤーに当たるとゲームオーバー
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
     // Clearing isPlayingGame before calling FinishGame makes sure that several hunters touching
     // the pet at once finish the round only once.
     if(hit.gameObject == TargetObj)
        {
            //ゲーム終了
            if (_EscapeGame.isPlayingGame)
            {
                _EscapeGame.isPlayingGame = false;
                _EscapeGame.FinishGame();
            }
        }
    }

}
