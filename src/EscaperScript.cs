/*
 * Drives the player's pet in the chase round. The script never moves the transform itself; it
 * feeds "Speed" and "Direction" to the Animator, steering toward TargetPos, which EscapeGame sets
 * from taps. Start holds the pet for 2 seconds and then StartRunning starts the round. Update
 * counts down the speed-boost and size-boost timers. Collisions collect coins, drinks and other
 * pets: drinks add boost time, and other pets grow this one to their size for a while.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animator))]
public class EscaperScript : MonoBehaviour {

    public Animator _Animator;

    [Header("ターゲット")]
    //タップした場所
    public Vector3 TargetPos;

    [Header("スピード")]
    //移動スピード
    public float moveSpeed;

    [Header("Long Action")]
    public bool isTumble;
    public bool isSpeedUp;
    public bool isScaleUp;

    public GameObject sweatParticle;//汗パーティクル

    [ReadOnly]
    public float scale;
    /// <summary>
    /// Seconds of boost left. Drinks and the dash button add to it. Update starts the boost when it
    /// is positive, counts it down while boosted, and caps it at 30.
    /// </summary>
    [ReadOnly]
    public float SpeedUpTime;
    /// <summary>
    /// Seconds of growth left. It is counted down only while isScaleUp is true, and the pet shrinks
    /// back when it reaches 0.
    /// </summary>
    [ReadOnly]
    public float ScaleUpTime;

    //ジェイを動かすトランジション
    private float SpeedDampTime = 0.25f;
    private float DirectionDampTime = 0.25f;


    //最初の状態
    private void Start()
    {
        _Animator = GetComponent<Animator>();

        scale = DataManager.Instance.myPockleScale;
        //ターゲットにランダム位置を入れる
        TargetPos = new Vector3(Random.Range(-6f, 6f), 0, Random.Range(-6f, 6f));
        //ゲーム開始
        RoomScript.Instance.escapePanel.SetActive(false);
        // The escape panel stays hidden during the 2 second countdown. StartRunning then shows it
        // and enables taps.
        Invoke("StartRunning", 2.0f);
    }


    private void StartRunning()
    {
        // Setting isPlayingGame here ends the countdown for EscapeGame's tap handling. The hunters
        // start moving a second later, from their own 3 second Invoke.
        moveSpeed = EscapeGame.speed_escaper;
        Camera.main.GetComponent<EscapeGame>().isPlayingGame = true;
        SoundManager.Instance.PlayBGM(SoundManager.Instance.BGM_run);
        RoomScript.Instance.escapePanel.SetActive(true);
    }

    void Update()
    {
        //動き
        _Animator.SetFloat("Speed", moveSpeed, SpeedDampTime, Time.deltaTime);

        if (_Animator)
        {
            TouchControll();
        }
        //汗パーティクル表示
        if (isSpeedUp && !sweatParticle.activeSelf)
        {
            sweatParticle.SetActive(true);
        }
        else if (!isSpeedUp && sweatParticle.activeSelf)
        {
            sweatParticle.SetActive(false);
        }
        _Animator.SetBool("Tumble", isTumble);


        #region パワーアップアイテム
        // The boost is switched by the timer, not by the pickup. Any positive SpeedUpTime turns it
        // on on the next frame, and it turns off when the timer reaches 0. For example, a drink
        // taken with 3 seconds left gives 8 more seconds.
        if (isSpeedUp)
        {
            SpeedUpTime -= Time.deltaTime;
            SpeedUpTime = Mathf.Clamp(SpeedUpTime, 0, 30f);
            if (SpeedUpTime <= 0)
            {
                SpeedDown();
            }
        }
        else
        {
            if (SpeedUpTime > 0)
            {
                SpeedUp();
            }
        }
        if (isScaleUp)
        {
            ScaleUpTime -= Time.deltaTime;
            ScaleUpTime = Mathf.Clamp(ScaleUpTime, 0, 30f);
            if (ScaleUpTime <= 0)
            {
                isScaleUp = false;
                float fromScale = transform.localScale.x;
                // The shrink target is the stored scale × 0.1, not the size the pet had before
                // growing.
                float toScale = DataManager.Instance.myPockleScale * 0.1f;
                StartCoroutine(ScaleTo(fromScale, toScale));
            }
        }
        #endregion
    }

    //自分が動く処理
    private void TouchControll()
    {

        // An exact (0,0,0) target means "no destination": the turn input eases to 0, and the pet
        // keeps whatever Speed the animator has.
        if (TargetPos == new Vector3(0, 0, 0))
        {
            _Animator.SetFloat("Direction", 0, SpeedDampTime, Time.deltaTime);
        }

        else
        {
            //目的地に着いたら
            if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), TargetPos) <= 0.1f)
            {
                //ターゲットのベクトル値を初期化
                TargetPos = new Vector3(0, 0, 0);
                //認識ポインターを非表示
                Camera.main.GetComponent<EscapeGame>().pointer.SetActive(false);
            }
            //それ以外なら指定の場所へ
            GoToTargetPos(TargetPos);
        }
    }
    //移動中
    private void GoToTargetPos(Vector3 _pos)
    {
        Vector3 r = _Animator.rootRotation * Vector3.forward;

        Vector3 _target = (_pos - _Animator.rootPosition).normalized;

        // Worked example: facing (0,0,1) with the target 30° to the right at (0.5,0,0.866), the
        // dot product is positive and the cross product's y is 0.5, so Direction is 0.5. For a
        // target at or past 90°, Direction is a full ±1 turn, and a target directly behind gives
        // -1.
        if (Vector3.Dot(r, _target) > 0)
        {
            _Animator.SetFloat("Direction", Vector3.Cross(r, _target).y, DirectionDampTime, Time.deltaTime);
        }
        else
        {
            _Animator.SetFloat("Direction", Vector3.Cross(r, _target).y > 0 ? 1 : -1, DirectionDampTime, Time.deltaTime);
        }
    }


    //速さアップメソッド
    public void SpeedUp()
    {
        DebugManager.Log("スピードアップ！");

        isSpeedUp = true;
        // 10 is the boosted speed. EscapeGame's tap handler sets the same value while isSpeedUp is
        // true.
        moveSpeed = 10;
        _Animator.SetFloat("Speed", 10, SpeedDampTime, Time.deltaTime);
    }
    //速さ戻すメソッド
    private void SpeedDown()
    {
        DebugManager.Log("スピードダウン");

        isSpeedUp = false;
        moveSpeed = EscapeGame.speed_escaper;
        _Animator.SetFloat("Speed", moveSpeed, SpeedDampTime, Time.deltaTime);
    }

    //当たり判定
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        switch (hit.gameObject.tag)
        {
            case "Coin": 
                // Coin pickup is handed to the coin's own script.
                hit.gameObject.GetComponent<CoinScript>().AddCoin();
                break;
            
            case "Drink":
                SoundManager.Instance.PlaySE(SoundManager.Instance.SE_throw);
                Destroy(hit.gameObject);
                // A drink is destroyed at once and adds 5 seconds of boost, so boosts stack up to
                // the cap of 30.
                SpeedUpTime += 5.0f;
                break;
            case "Pockle":
                // A second pet is absorbed only when no growth is running, so growth never stacks.
                // The pet grows to the other pet's x scale for 5 seconds.
                if (hit.gameObject.layer != 13 && !isScaleUp)
                {
                    Destroy(hit.gameObject);
                    ScaleUpTime += 5.0f;
                    float fromScale = transform.localScale.x;
                    float toScale = hit.gameObject.transform.localScale.x;
                    StartCoroutine(ScaleTo(fromScale, toScale));
                    isScaleUp = true;
                }
                break;
        }
    }

    //大きくなるメソッド
    private IEnumerator ScaleTo(float _fromScale, float _toScale)
    {
        float time = 0;
        while(time <= 1)
        {
            // Eases linearly over about one second. For example, from 0.1 to 0.3 the scale is 0.2
            // at half time, and the last step snaps to the exact target.
            float scale = Mathf.Lerp(_fromScale, _toScale, time / 1);
            transform.localScale = new Vector3(scale, scale, scale);
            time += Time.deltaTime;
            if(time > 1)
            {
                transform.localScale = new Vector3(_toScale, _toScale, _toScale);
            }
            yield return null;
        }
    }
}
