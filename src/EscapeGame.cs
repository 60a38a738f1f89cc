/*
 * Runs one round of a chase mini-game: a tap on the floor sends the player's pet toward that spot
 * while five hunters chase it and coins and drinks lie scattered around. StartGame builds the
 * round, with the pet, the hunters, 120 coins and 8 drinks, and leaves isPlayingGame false.
 * EscaperScript sets it true after a 2 second countdown, and HunterScript sets it back to false
 * and calls FinishGame when a hunter touches the pet. FinishGame settles tickets or stars, records
 * the best score, stops the pet and slides in the result popup. LateUpdate makes the camera follow
 * the pet every frame, and FinishGame changes the camera offsets to show the result.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class EscapeGame : MonoBehaviour {

    [Header("バランス調整用変数")]
    //逃げるジェイの移動速度
    public const float speed_escaper = 7.8f;
    //ハンターの移動速度
    public const float speed_hunter = 8.0f;
    //用途カウント
    [Header("可変データ")]
    [ReadOnly]//取得コイン
    public int getCoin;
    /// <summary>
    /// StartGame sets this to 1 and UseDashItem spends it, so each round allows one dash. The
    /// button is hidden as soon as it is used.
    /// </summary>
    [ReadOnly]//ダッシュアイテムを使えるか
    public int dashCount;
    /// <summary>
    /// Copied from DataManager in StartGame before anything is spawned. Coins and drinks are placed
    /// within ±6·scale of coinBox, and the starting camera offsets come from this value.
    /// </summary>
    [ReadOnly]//自分のジェイのスケール
    public float scale;

    //モデル
    [Header("モデル")]
    public GameObject hunterModel;
    public GameObject escaperModel;
    public GameObject coin_model;
    public GameObject drink_model;
    //ゲームオブジェクト
    [Header("ゲームオブジェクト")]
    public GameObject coinBox;
    public GameObject pointer;
    public GameObject myPockle;
    public GameObject btnDash;
    public GameObject[] dangerMark;
    public GameObject explainPanel;
    //フラグ
    [Header("フラグ")]
    [ReadOnly]
    public bool isPlayingGame;
    //カメラの場所
    private Transform _Transform;
    //移動できるレイヤー
    public LayerMask touchableLayer;
    //カメラのポジション
    [Header("カメラポジション")]
    public float camHeight;
    /// <summary>
    /// camDist is how far behind the pet, along the pet's forward axis, the camera aims to sit, and
    /// camHeight is its fixed y. StartGame derives both from scale, and FinishGame overrides them
    /// for the result view.
    /// </summary>
    public float camDist;
    public LayerMask camAvoidLayer;
    private Vector3 nextLoc;
    /// <summary>
    /// The largest distance from the pet that a tap target may be. Taps farther away are pulled
    /// back onto this radius.
    /// </summary>
    public float pointerRange;
    private RaycastHit hit;
    private Ray ray;

    void Start()
    {
        // Frame rate is capped at 30, so the per-frame camera easing in CamFollowMove moves by
        // about 1/30 of the remaining gap each frame.
        Application.targetFrameRate = 30;
        _Transform = GetComponent<Transform>();

        //ハンターとコインがぶつからないようにする
        int layerA = LayerMask.NameToLayer("Hunter");
        int layerB=LayerMask.NameToLayer("Coin");
        // With the Hunter and Coin layers set to ignore each other, hunters pass through coins
        // instead of colliding with them.
        Physics.IgnoreLayerCollision(layerA,layerB);

        //ポーズ画面非表示
        RoomScript.Instance.pausePopUp.SetActive(false);
    
    }   

    void Update(){

        //タッチしたらキャラを動かす
        if (Input.GetMouseButtonDown(0))
        {
            // Taps are ignored during the countdown and after the round ends, because
            // isPlayingGame is false in both phases.
            if (!isPlayingGame)
                return;

            // A tap on a UI element, such as the dash button, must not also move the pet.
            if (SystemManager.IsHitUI())
                return;

            ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // Rays reach 100 units and test only touchableLayer. A tap that hits nothing there, or
            // hits an object not tagged "Floor", does nothing.
            if (Physics.Raycast(ray, out hit, 100.0f, touchableLayer))
            {
                switch (hit.collider.tag)
                {
                    case "Floor":

                        // Worked example: pet at (0,0,0), pointerRange 3, tap hits (6,0,8). The
                        // distance is 10, which is more than 3, so the target becomes
                        // (0.6,0,0.8)·3 = (1.8,0,2.4). The distance check includes y, and y is
                        // flattened to 0 afterwards.
                        Vector3 targetPos;
                        //指したところが処理内なら
                        if(Vector3.Distance(hit.point, myPockle.transform.position) <= pointerRange)
                        {
                         //タッチした場所取得
                            targetPos = hit.point;
                            targetPos.y = 0;
                        }
                        else
                        {
                        //処理外なら制限ギリギリを取得
                            targetPos = myPockle.transform.position + (hit.point - myPockle.transform.position).normalized * pointerRange;
                            targetPos.y = 0;
                        }

                        //ジェイを指したところまで移動させる
                        myPockle.GetComponent<EscaperScript>().TargetPos = targetPos;
                        //移動中ジェイが速さアップしてたら10km　していなければ7.8km
                        if (myPockle.GetComponent<EscaperScript>().isSpeedUp)
                        {
                            // Each tap rewrites moveSpeed, so during a boost it has to keep the 10
                            // that EscaperScript.SpeedUp uses. Otherwise a tap in the middle of a
                            // boost would drop the pet back to 7.8 until the boost timer ran out.
                            myPockle.GetComponent<EscaperScript>().moveSpeed = 10.0f;
                        }
                        else
                        {
                            myPockle.GetComponent<EscaperScript>().moveSpeed = speed_escaper; 
                        }
                         
                        
                        //ポインターを表示
                        pointer.SetActive(true);
                        // The marker is lifted to y 1 so it shows above the floor; targetPos is not
                        // used for movement after this.
                        targetPos.y = 1;
                        pointer.transform.position = targetPos;
                        
                        break;

                }

            }

        }
    }

    void LateUpdate()
    {
        // Running in LateUpdate means the camera moves after the pet's Update and animator have
        // moved it this frame.
        CamFollowMove();
    }

    //コインの格活用CanvasのUIの変更
    public void InitCoinCount()
    {
        // Fills the coin, best-score and round-coin labels. PlayerPrefs.GetInt returns 0 when the
        // best-score key has never been saved.
        RoomScript.Instance.myCoinText.text = DataManager.Instance.myCoin + "";
        //MY_BEST_ESCAPE_COINを取得し、ベストスコアUIに反映させる
        RoomScript.Instance.bestCoinText.text = PlayerPrefs.GetInt("MY_BEST_ESCAPE_COIN") + "";
        //取得したコインを反映
        RoomScript.Instance.getCoinText.text = getCoin + "";
    }


    public void UpdateCoinCount()
    {
        RoomScript.Instance.getCoinText.text = getCoin + "";
        // Pops the label up to 1.5× scale and lets iTween shrink it back to 1 over 0.2 seconds, so
        // each pickup gives a brief bounce.
        RoomScript.Instance.getCoinText.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        iTween.ScaleTo(RoomScript.Instance.getCoinText.gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.2));
    }


    /// <summary>
    /// Order matters here: scale must be read before the pet, hunters, coins and drinks are
    /// created, because all of them use it. myPockle must be assigned before the hunters' Start
    /// runs, because HunterScript reads it there.
    /// </summary>
    public void StartGame()
    {
        //出てるUIを閉じ
        RoomScript.Instance.roomPanel.SetActive(false);
        RoomScript.Instance.gameTicketUnit.SetActive(false);
        RoomScript.Instance.starUnit.SetActive(false);
        //逃げる用のUIを表示
        RoomScript.Instance.scoreUnit.SetActive(true);
        RoomScript.Instance.bestScoreUnit.SetActive(true);

        getCoin = 0;//コインを0に戻す１

        //最初のマイコインを保存しておく
        RoomScript.Instance.instantMyCoin = DataManager.Instance.myCoin;

        //カウントダウンのSEとBGMストップ
        SoundManager.Instance.PlaySE(SoundManager.Instance.SE_countdown);
        // The countdown sound plays while the background music stops. EscaperScript starts the
        // running music when the countdown ends.
        SoundManager.Instance.StopBGM();

        //送られてきたスケールを保存しておく
        scale = DataManager.Instance.myPockleScale;

        //使うキャラクターを取得
        string myPockleName;
        //眠っているか卵だったら神様
        if (DataManager.Instance.isSleeping || DataManager.Instance.myPockleAge == 0)
        {
            myPockleName = "god";

            //神様プレイ時のセリフ
            string playerText = string.Empty;
            // Random.Range with integers excludes the upper bound, so it gives 0 to 9, and each
            // value has a line in the switch.
            switch (UnityEngine.Random.Range(0, 10))
            {
                case 0:
                    playerText = "これはわしの出番かのう";
                    break;
                case 1:
                    playerText = "一生懸命がんばるのじゃ！";
                    break;
                case 2:
                    playerText = "一肌脱ぐとするかのう";
                    break;
                case 3:
                    playerText = "わしにまかせるのじゃ！";
                    break;
                case 4:
                    playerText = "ふぉふぉふぉ\n何枚とれるかのう";
                    break;
                case 5:
                    playerText = "わしが代わりに走るのじゃ！";
                    break;
                case 6:
                    playerText = "こう見えても\n足腰には自信があるんじゃよ";
                    break;
                case 7:
                    playerText = "うまく走れるといいがのう";
                    break;
                case 8:
                    playerText = "わしもまだまだ現役じゃよ";
                    break;
                case 9:
                    playerText = "わしの走りを\n目に焼き付けるのじゃ！";
                    break;
            }

            // The "god" character replaces the pet when the pet is asleep or has age 0. It speaks
            // a random line and grants achievement 16.
            TextManager.Instance.DirectDeisplayText("神ぽっくる", playerText);

            //神様アチーブメント
            DataManager.Instance.GetAchievement(16);
        }
        else
        {
            // Otherwise the English name comes from the row at myPockleNo in the sheet named
            // "Character", and the explanation panel is faded out. That fade is skipped on the god
            // path.
            myPockleName = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).
                                      list[DataManager.Instance.myPockleNo].Name_En;
            StartCoroutine(FadeOutExplain());
        }

        //ターゲットの自分ぽっくる生成
        myPockle = PockleManager.Instance.CreateEscapeGamePockle(myPockleName, escaperModel, scale);

        //敵ぽっくる生成
        var _hunter1 = PockleManager.Instance.CreateEscapeGamePockle("OjiRangerRed", hunterModel, scale);
        var _hunter2 = PockleManager.Instance.CreateEscapeGamePockle("OjiRangerBlue", hunterModel, scale);
        var _hunter3 = PockleManager.Instance.CreateEscapeGamePockle("OjiRangerYellow", hunterModel, scale);
        var _hunter4 = PockleManager.Instance.CreateEscapeGamePockle("OjiRangerGreen", hunterModel, scale);
        var _hunter5 = PockleManager.Instance.CreateEscapeGamePockle("OjiRangerPink", hunterModel, scale);

        // Each of the five hunters gets its own marker from dangerMark, so the array needs at
        // least five entries.
        _hunter1.GetComponent<HunterScript>().myMark = dangerMark[0];
        _hunter2.GetComponent<HunterScript>().myMark = dangerMark[1];
        _hunter3.GetComponent<HunterScript>().myMark = dangerMark[2];
        _hunter4.GetComponent<HunterScript>().myMark = dangerMark[3];
        _hunter5.GetComponent<HunterScript>().myMark = dangerMark[4];

        //カメラの位置調整
        camHeight = scale;
        camDist = scale;
        // Worked example: scale 1.4 clamps both offsets to 1.0, and scale 0.3 raises them to 0.5.
        camHeight = Mathf.Clamp(camHeight, 0.5f, 1.0f);
        camDist = Mathf.Clamp(camDist, 0.5f, 1.0f);

        //フラグを戻す
        isPlayingGame = false;
        //カメラの場所を補正
        Vector3 camLoc = myPockle.transform.position;
        // The camera starts directly above the pet at height 2, so the first eased frames begin
        // close to the pet instead of sweeping in from the camera's last position.
        camLoc.y = 2;
        this.GetComponent<Transform>().position = camLoc; 

        //最初の時点でコインランダムで生成
        for (int i = 0; i < 120; i++)
        {
            // All 120 coins and 8 drinks are spawned at once at the start of the round.
            CreateCoin();
        }

        //ドリンクの生成
        for (int i = 0; i < 8; i++)
        {
            CreateDrink();
        }

        //コイン数の初期化
        InitCoinCount();
        //ダッシュアイテムの使用数の初期化
        dashCount = 1;
        // The dash button is reshown for each round because UseDashItem hid it after the last use.
        btnDash.SetActive(true);
    }

    /// <summary>
    /// Keeps the panel fully visible for 2 seconds, then fades its CanvasGroup alpha from 1 to 0
    /// over about 1 second and deactivates it once time passes 1.
    /// </summary>
    private IEnumerator FadeOutExplain()
    {
        explainPanel.SetActive(true);
        explainPanel.GetComponent<CanvasGroup>().alpha = 1;
        yield return new WaitForSeconds(2.0f);
        float time = 0f;
        while (time <= 1f)
        {
            explainPanel.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1f, 0f, time / 1f);
            time += Time.deltaTime;

            if (time > 1f)
            {
                explainPanel.SetActive(false);
            }
            yield return null;
        }
    }
            
   

    //ゲーム終了
    public void FinishGame()
    {
        // A star, if one was chosen for this round, pays for it and the flag is cleared. Otherwise
        // one game ticket is deducted.
        if (RoomScript.Instance.isUseStar)
        {
            RoomScript.Instance.UseStar();
            RoomScript.Instance.isUseStar = false;
        }
        else
        {
            DataManager.Instance.AddGameTicket(-1);
        }

        DataManager.Instance.AddLovePoint(1);

        //笛を吹いて終了
        SoundManager.Instance.PlaySE(SoundManager.Instance.SE_whistle);
        // A zero TargetPos is the "no destination" value in EscaperScript.TouchControll. Together
        // with moveSpeed 0 it stops the pet where it was caught.
        myPockle.GetComponent<EscaperScript>().TargetPos = new Vector3(0, 0, 0);
        myPockle.GetComponent<EscaperScript>().moveSpeed = 0;

        //ポインターを非表示に
        Camera.main.GetComponent<EscapeGame>().pointer.SetActive(false);
        // The round's own buttons (pause, dash) go with it, so a caught round can't be retired.
        RoomScript.Instance.escapePanel.SetActive(false);

        //アニメーション（転がる）を再生
        myPockle.GetComponent<EscaperScript>().isTumble = true;

        //リザルト用にカメラ起動
        camHeight = 0.2f;
        // The negative distance puts the camera's aim point in front of the pet and low at 0.2, so
        // the camera swings round to face the tumbling pet.
        camDist = -0.3f;

        //スコア更新＆獲得したスコア取得
        if (getCoin > PlayerPrefs.GetInt("MY_BEST_ESCAPE_COIN"))
        {
            // The best score is compared with getCoin before the result labels are filled, so the
            // best-score label already shows a new record.
            PlayerPrefs.SetInt("MY_BEST_ESCAPE_COIN", getCoin);
        }
        //スコア
        RoomScript.Instance.resultGetCoinText.text = "+ " + getCoin;

        RoomScript.Instance.resultBestCoinText.text = PlayerPrefs.GetInt("MY_BEST_ESCAPE_COIN") + "";
        
        RoomScript.Instance.resultPopUp.SetActive(false);
        // The popup is hidden and parked one screen-height above centre. FadeInResult later shows
        // it and slides it down to the centre.
        RoomScript.Instance.resultPopUp.gameObject.transform.localPosition = new Vector3(0, Screen.height, 0);

        // The 4 second delay in FadeInResult leaves time for the tumble animation before the
        // result appears.
        StartCoroutine(FadeInResult());

        RoomScript.Instance.ticketIcon.gameObject.SetActive(true);
        RoomScript.Instance.ticketIcon.gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);

        //マイコインを加算
        DataManager.Instance.AddCoin(getCoin);

        //最終的なマイコインを表示
        StartCoroutine(RoomScript.Instance.UpdateTotalCoin(6f));

        #region アチーブメント
        // The checks run as an else-if chain, so at most one of these achievements is granted per
        // round. The 8, 77 and 100 branches fire only on exact counts, for example 99 coins earns
        // none.
        if (getCoin == 8)
        {
            DataManager.Instance.GetAchievement(27);
        }
        else if (getCoin == 77)
        {
            DataManager.Instance.GetAchievement(28);
        }
        else if (getCoin == 100)
        {
            DataManager.Instance.GetAchievement(29);
        }
        else if (getCoin >= 150)
        {
            DataManager.Instance.GetAchievement(30);
        }
        #endregion
        //解析

        AnalyticsManager.Instance.SendEvent("Game", getCoin + "pt", "GetCoin", (int)(DataManager.Instance.myPockleScale * 10));

    }

    //コイン生成
    public void CreateCoin()
    {
        GameObject coin = Instantiate(coin_model);

        coin.transform.parent = coinBox.transform;
        coin.name = "coin";

        // Worked example: with scale 0.5 the coin lands between -3 and 3 on x and z relative to
        // coinBox, at height 0.2.
        coin.transform.localPosition = new Vector3(Random.Range(-6 * scale,6 * scale),0.2f,Random.Range(-6 * scale, 6 * scale));
    }

    private void CreateDrink()
    {
        GameObject drink = Instantiate(drink_model);

        drink.transform.parent = coinBox.transform;
        drink.name = "drink";

        // Drinks use the same spread as coins but sit at height 0. They are named "drink" and go
        // under coinBox too.
        drink.transform.localPosition = new Vector3(Random.Range(-6 * scale, 6 * scale), 0f, Random.Range(-6 * scale, 6 * scale));
    }

    //ダッシュアイテムを使うボタン
    public void UseDashItem()
    {
        // Adds 5 seconds to the boost timer. EscaperScript.Update sees the positive timer and
        // calls SpeedUp on its next frame.
        if (dashCount > 0)
        {
            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_throw);
            myPockle.GetComponent<EscaperScript>().SpeedUpTime += 5.0f;
            dashCount--;
            btnDash.SetActive(false);

        }
    }

    //カメラが追跡
    private void CamFollowMove()
    {
        // Skipped until StartGame has created the pet.
        if (myPockle)
        {
            //自分のポケルを取得
            nextLoc = myPockle.transform.position;
            //ターゲットの距離を見る
            Vector3 followOffset = myPockle.transform.TransformDirection(Vector3.forward);
            followOffset = followOffset.normalized * camDist;
            // The offset is taken along the pet's facing direction, so the aim point is camDist
            // behind the pet, or in front of it when camDist is negative.
            nextLoc -= followOffset;

            float Dist = Vector3.Distance(myPockle.transform.position, nextLoc);

            Vector3 moveDir = nextLoc - myPockle.transform.position;

            //マップ上の障害物とぶつかるならポジションを書き換える。
            RaycastHit camHit;
            // A ray from the pet toward the aim point, tested against camAvoidLayer, pulls the aim
            // point in to the first obstacle it hits, so walls stay out of the view.
            if (Physics.Raycast(myPockle.transform.position, moveDir, out camHit, Dist, camAvoidLayer))
            {
                nextLoc = camHit.point;
            }

            nextLoc.y = camHeight;
            Vector3 nextDir = nextLoc - transform.position;

            // Each frame the camera moves deltaTime times the remaining gap. At 30 fps that is
            // about 3% per frame, which gives an easing follow that never quite snaps.
            nextDir *= Time.deltaTime * 1.0f;

            _Transform.position += nextDir;
            _Transform.LookAt(myPockle.transform.position + Vector3.up * 0.1f);

        }
    }
 
    //リザルト画面フェードイン
    private IEnumerator FadeInResult()
    {
        // After the 4 second pause the round's score UI is swapped back for the ticket and star
        // UI, and the popup drops in with a bounce over 1.5 seconds while the background darkens.
        yield return new WaitForSeconds(4.0f);

        RoomScript.Instance.gameTicketUnit.SetActive(true);
        RoomScript.Instance.starUnit.SetActive(true);

        RoomScript.Instance.scoreUnit.SetActive(false);
        RoomScript.Instance.bestScoreUnit.SetActive(false);

        RoomScript.Instance.resultPopUp.SetActive(true);

        iTween.MoveTo(RoomScript.Instance.resultPopUp, iTween.Hash("x", 0, "y", 0, "easeType", "easeOutBounce", "time", 1.5, "islocal", true));
        StartCoroutine(SystemManager.FadeBlack(RoomScript.Instance.BlackBackGround, 0.3f, 0.58f, true));
    }


}
