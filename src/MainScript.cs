/*
 * Runs the Main scene's pet room. Start rebuilds the pet, room size, furniture, wall and floor
 * materials, experience gauge and tutorial state from DataManager and PlayerPrefs. Update then
 * refreshes hunger and loneliness once a second. Both are kept as UTC tick timestamps in
 * PlayerPrefs (last meal, last petting), so time spent away from the game is counted on load. The
 * Save methods write a back-dated timestamp, which the Calc and Update methods read back into a
 * value. Other scripts call CreateHeart, LevelUp, SwitchSleep and UpdateSetInteriorValue to react
 * to play.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mainシーンの管理
/// </summary>
public class MainScript : SingletonMonoBehaviour<MainScript>
{
    public const int MaxHungryTime = 24000;     //空腹の上限(最後の食事からの秒数)
    public const int FoodHungryTime = 4800;     //食べ物1個で減る空腹(空腹の上限から5個で満腹)
    public const int MaxLonelyPoint = 30;       //寂しさの上限
    /// <summary>
    /// At 600 seconds per point with a cap of 30, loneliness stops rising after 18000 seconds (five
    /// hours) without petting.
    /// </summary>
    public const int LonelyInterval = 600;      //寂しさが1増える秒数

    [Header("ポックル")]
    public GameObject pockleModel;
    public GameObject myPockle;
    public GameObject myPreviousPockle;
    public bool isEvolutionTime;

    [Header("空腹・寂しさ")]
    public int hungryTime;      //最後の食事からの秒数(0以下は満腹)
    public int lonelyPoint;     //最後になでてからの寂しさ
    public Image hungrySlot;
    public Image lonelySlot;

    [Header("食べ物")]
    public GameObject FoodBox;
    public int currentFoodValue;
    public int startFoodID;

    [Header("ハート・経験値")]
    public GameObject heartModel;
    public GameObject heartBox;
    public Image myPointSlot;
    public Text pointText;

    [Header("部屋")]
    public GameObject RoomBox;
    public GameObject InteriorBox;
    public Text interiorValueText;
    public GameObject[] myInterior;
    public Dictionary<string, int> DictSetInterior = new Dictionary<string, int>();
    public Material wallpaperMat;
    public Material floorpaperMat;

    [Header("その他")]
    public Text harvestValueText;
    public GameObject god;
    public GameObject god_wand;

    bool isFullStomach;     //満腹ボーナスを出した後、空腹になるまで出さない
    /// <summary>
    /// Collects frame time so Update acts once per second.
    /// </summary>
    float timer;

    void Start()
    {
        DataManager data = DataManager.Instance;

        //BGM
        SoundManager sound = SoundManager.Instance;
        sound.PlayBGM(data.isSleeping ? sound.BGM_sleep : sound.BGM_main);

        //ポックル生成
        myPockle = PockleManager.Instance.CreatePockle(data.myPockleName_En, pockleModel, data.myPockleScale);
        // A sleeping or newborn pet starts where ChangeScean saved it.
        if ((data.isSleeping || data.myPockleAge == 0) && PlayerPrefs.HasKey(DataManager.MY_POCKLE_SLEEP_POS))
        {
            myPockle.transform.position = PlayerPrefsEx.GetVector3(DataManager.MY_POCKLE_SLEEP_POS);
        }

        //部屋の大きさ
        float roomScale = PlayerPrefs.GetFloat(DataManager.MY_ROOM_SCALE);
        RoomBox.transform.localScale = new Vector3(roomScale, roomScale, roomScale);

        //家具と壁紙・床の復元
        myInterior = AssetBundleManager.Instance.GetInteriorArray(DataManager.ARRAY_INTERIOR_SETTING, InteriorBox);
        //家具の数は、読み込まれて戻るたびにUpdateSetInteriorValueで出し直す
        interiorValueText.text = InteriorBox.transform.childCount + "";
        // The wall and floor materials load in coroutines, so they may change after Start returns;
        // without a saved texture key the assigned materials stay.
        if (PlayerPrefs.HasKey(DataManager.WALL_TEXTURE))
        {
            StartCoroutine(AssetBundleManager.Instance.ChangeMaterialFromAssetBundle("wall", PlayerPrefs.GetString(DataManager.WALL_TEXTURE), wallpaperMat));
        }
        if (PlayerPrefs.HasKey(DataManager.FLOOR_TEXTURE))
        {
            StartCoroutine(AssetBundleManager.Instance.ChangeMaterialFromAssetBundle("floor", PlayerPrefs.GetString(DataManager.FLOOR_TEXTURE), floorpaperMat));
        }

        //経験値ゲージ
        myPointSlot.fillAmount = data.tempMyPoint / data.maxMyPoint;
        pointText.text = data.tempMyPoint + "";

        //空腹と寂しさは離れていた時間の分だけ進める
        CalcHungryTime();
        // Starting already full counts the bonus as given, so UpdateHungrySlot shows the
        // full-stomach button only when the pet becomes full during this session, not on every
        // load.
        isFullStomach = hungryTime <= 0;
        UpdateHungrySlot();
        UpdateLonelyData();

        //チュートリアル: ごはん(1)とメイン画面(3)はゴッドが教える。ほかの段階ではゴッドはいない
        switch (PlayerPrefs.GetInt(DataManager.COMPLETE_TUTORIAL_NUMBER))
        {
            case 1:
                UIManager.Instance.mainPanel.SetActive(false);
                TextManager.Instance.DisplayText(1);
                break;
            case 3:
                UIManager.Instance.mainPanel.SetActive(false);
                TextManager.Instance.DisplayText(10);
                break;
            default:
                // In every stage but 1 and 3, god refers to a destroyed object after this.
                Destroy(god);
                break;
        }
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= 1.0f)
        {
            // Subtracting one instead of resetting keeps the leftover fraction, so ticks do not
            // drift. A frame longer than two seconds still gives one tick, which loses nothing
            // because both values are computed from saved timestamps, not counted up.
            timer -= 1.0f;
            CalcHungryTime();
            UpdateHungrySlot();
            //なでている間に減った寂しさは指を離した時に保存されるので、それまでは計算し直さない
            if (!TouchManager.Instance.isTouchDown)
            {
                UpdateLonelyData();
            }
        }
    }

    #region 空腹
    /// <summary>
    /// 最後の食事からの秒数。上限はMaxHungryTime、食べ過ぎた分は負の値
    /// </summary>
    void CalcHungryTime()
    {
        // With no saved meal time, the pet counts as just fed: saving hungryTime 0 stores the
        // current time, so the read below always finds a value.
        if (!PlayerPrefs.HasKey(DataManager.LAST_MEAL_TIME))
        {
            hungryTime = 0;
            SaveHungryData();
        }
        long lastMealTime = System.Convert.ToInt64(PlayerPrefs.GetString(DataManager.LAST_MEAL_TIME));
        // Elapsed ticks become whole seconds, capped at MaxHungryTime but not floored. A meal time
        // in the future, written after overeating, therefore gives a negative value: a saved time
        // 2400 seconds ahead gives -2400.
        hungryTime = Mathf.Min((int)((System.DateTime.UtcNow.Ticks - lastMealTime) / System.TimeSpan.TicksPerSecond), MaxHungryTime);
    }

    /// <summary>
    /// 食べ物1個で減らす空腹
    /// </summary>
    public int CalcReduceHungryTime()
    {
        return FoodHungryTime;
    }

    /// <summary>
    /// hungryTime秒前に食事をしたことにして保存する
    /// </summary>
    public void SaveHungryData()
    {
        // Back-dates the meal by hungryTime seconds so the next CalcHungryTime reads the same
        // value back. For example, 9600 stores now minus 9600 seconds, and a negative hungryTime
        // stores a future time.
        long lastMealTime = System.DateTime.UtcNow.Ticks - hungryTime * System.TimeSpan.TicksPerSecond;
        PlayerPrefs.SetString(DataManager.LAST_MEAL_TIME, lastMealTime.ToString());
    }

    /// <summary>
    /// 空腹ゲージ(満腹で満タン)。満腹になったら満腹ボーナスボタンを出す
    /// </summary>
    public void UpdateHungrySlot()
    {
        // The gauge shows the share of hunger not yet used up: hungryTime 12000 gives 0.5, and any
        // value at or below zero clamps to a full gauge.
        hungrySlot.fillAmount = 1.0f - Mathf.Clamp01((float)hungryTime / MaxHungryTime);

        if (hungryTime <= 0)
        {
            // The button appears once per change from hungry to full, and again only after
            // hungryTime has risen above zero and cleared the flag.
            if (!isFullStomach)
            {
                isFullStomach = true;
                UIManager.Instance.BtnFullStomachBonus.SetActive(true);
            }
        }
        else
        {
            isFullStomach = false;
        }
    }

    /// <summary>
    /// 食べ物に向かうかどうか
    /// </summary>
    public bool CheckCanEat()
    {
        // The pet heads for food only when awake and not being carried by FollowObj.
        return !DataManager.Instance.isSleeping && !myPockle.GetComponent<FollowObj>().isPickUp;
    }
    #endregion

    #region 寂しさ
    /// <summary>
    /// lonelyPoint回分前になでたことにして保存する
    /// </summary>
    public void SaveLonelyData()
    {
        // Three points back-date the petting by 1800 seconds. UpdateLonelyData divides by the same
        // interval, so the value round-trips exactly.
        long lastPettingTime = System.DateTime.UtcNow.Ticks - lonelyPoint * LonelyInterval * System.TimeSpan.TicksPerSecond;
        PlayerPrefs.SetString(DataManager.LAST_PETTING_TIME, lastPettingTime.ToString());
    }

    /// <summary>
    /// 最後になでてからの時間で寂しさを計算してゲージに出す
    /// </summary>
    public void UpdateLonelyData()
    {
        // With no saved petting time, the pet counts as just petted, and the read below always
        // finds a value.
        if (!PlayerPrefs.HasKey(DataManager.LAST_PETTING_TIME))
        {
            lonelyPoint = 0;
            SaveLonelyData();
        }
        long lastPettingTime = System.Convert.ToInt64(PlayerPrefs.GetString(DataManager.LAST_PETTING_TIME));
        // 1900 seconds since petting gives 3 by integer division, and a fill of 3/30 = 0.1. The
        // clamp keeps the value in 0..30, so a future timestamp gives 0.
        lonelyPoint = Mathf.Clamp((int)((System.DateTime.UtcNow.Ticks - lastPettingTime) / System.TimeSpan.TicksPerSecond / LonelyInterval), 0, MaxLonelyPoint);
        lonelySlot.fillAmount = (float)lonelyPoint / MaxLonelyPoint;
    }
    #endregion

    #region 睡眠
    /// <summary>
    /// 電球ボタン: 電気を消して寝かせる、つけて起こす
    /// </summary>
    public void SwitchSleep()
    {
        DataManager data = DataManager.Instance;
        data.isSleeping = !data.isSleeping;
        //睡眠値の回復・減少はここから数え直す
        data.sleepLessTime = 0;
        data.SaveSleepData(data.isSleeping);

        //部屋の電気は寝ている間だけ消す
        WeatherManager weather = WeatherManager.Instance;
        // LightOff is called only when the light's active state equals the new sleep flag: going
        // to sleep with the light on, or waking with it off.
        if (weather.roomLight.activeSelf == data.isSleeping)
        {
            weather.LightOff();
        }
        weather.ChangeWeather();
        UIManager.Instance.ChangeLightImage();

        SoundManager sound = SoundManager.Instance;
        sound.PlaySE(sound.SE_switch);
        sound.PlayBGM(data.isSleeping ? sound.BGM_sleep : sound.BGM_main);
    }
    #endregion

    #region ハート・レベル
    /// <summary>
    /// _posの画面上の位置からハートを_count個飛ばす
    /// </summary>
    public void CreateHeart(int _count, Transform _pos, Color _color)
    {
        // The screen point is computed once, so every heart starts at the same point with z 0 and
        // differs only in the given color.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(_pos.position);
        for (int i = 0; i < _count; i++)
        {
            GameObject heart = Instantiate(heartModel) as GameObject;
            heart.transform.SetParent(heartBox.transform);
            heart.transform.position = new Vector3(screenPos.x, screenPos.y, 0);
            heart.GetComponent<Image>().color = _color;
        }
    }

    /// <summary>
    /// 経験値が上限に達した。DataManagerが経験値を0にしてから呼ぶ
    /// </summary>
    public void LevelUp()
    {
        DataManager data = DataManager.Instance;

        //はみ出し分は次のレベルに持ち越す
        data.myPoint = data.extraPoint;
        data.extraPoint = 0;
        PlayerPrefs.SetInt(DataManager.MY_POINT, data.myPoint);

        data.myLevel++;
        PlayerPrefs.SetInt(DataManager.MY_LEVEL, data.myLevel);

        //ポックルが1歳大きくなり、経験値の上限が変わる
        data.myPockleAge++;
        PlayerPrefs.SetInt(DataManager.MY_POCKLE_AGE, data.myPockleAge);
        // The new maximum depends on the new age: age 1 gives 340, age 9 gives 660, and 10 or more
        // stays at 700.
        if (data.myPockleAge >= 10)
        {
            data.maxMyPoint = 700;
        }
        else
        {
            data.maxMyPoint = (300 + data.myPockleAge * 40);
        }
        // Writes the point, level and age to disk now, instead of waiting for the application to
        // quit.
        PlayerPrefs.Save();

        //レベルアップ画面
        UIManager ui = UIManager.Instance;
        ui.redBarText.text = data.mySnackPt + "";
        ui.blueBarText.text = data.myVegetablePt + "";
        ui.yellowBarText.text = data.mySweetsPt + "";
        SystemManager.PopUpPanel(ui.levelupPanel, true);
        SoundManager.Instance.PlaySE(SoundManager.Instance.SE_levelup);

        // Refreshes the gauge against the new maximum, so it reflects the carried-over points.
        myPointSlot.fillAmount = data.tempMyPoint / data.maxMyPoint;
        pointText.text = data.tempMyPoint + "";
    }
    #endregion

    /// <summary>
    /// 置かれている家具の数を数える
    /// </summary>
    public void UpdateSetInteriorValue(string _assetName, bool _isSet)
    {
        // Keeps a count per asset name. A name first seen on removal goes to -1. The label shows
        // InteriorBox's child count, not the dictionary sum.
        if (!DictSetInterior.ContainsKey(_assetName))
        {
            DictSetInterior.Add(_assetName, 0);
        }
        DictSetInterior[_assetName] += _isSet ? 1 : -1;
        interiorValueText.text = InteriorBox.transform.childCount + "";
    }
}
