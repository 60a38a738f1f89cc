/*
 * Keeps the game's persistent player state: it loads PlayerPrefs values into public fields once at
 * startup, fills in defaults for missing keys, and writes each change straight back through
 * PlayerPrefs or PlayerPrefsEx. Awake runs the one-time load on the first instance only; later
 * copies from reloaded scenes destroy themselves, so this object and its fields persist across
 * scenes. Update animates the experience bar in the Main scene and, about once a second, calls
 * ActionPer1sec, which updates sleep points from elapsed real time and counts ripe plant slots.
 * Times are kept as UTC tick counts stored as strings. Other managers call the Add* methods,
 * GetAchievement and ChangeRoomScale to change state; PlayerPrefs is flushed to disk on pause and
 * quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DataManager : SingletonMonoBehaviour<DataManager>
{
    //--------------------------------ローカルデータ--------------------------------
    public const string MY_CODE                 = "MY_CODE";
    public const string MY_ROOM_SCALE           = "MY_ROOM_SCALE";
    public const string MY_LEVEL                = "MY_LEVEL";
    public const string MY_POINT                = "MY_POINT";
    public const string MY_COIN                 = "MY_COIN";
    public const string MY_BEST_ESCAPE_COIN     = "MY_BEST_ESCAPE_COIN";

    public const string LATEST_POCKLE_GENERATION= "LATEST_POCKLE_GENERATION";
    public const string NOW_POCKLE_GENERATION   = "NOW_POCKLE_GENERATION";
    public const string MY_POCKLE_NICKNAME      = "MY_POCKLE_NICKNAME";
    public const string MY_POCKLE_BIRTHDAY      = "MY_POCKLE_BIRTHDAY";
    public const string MY_POCKLE_NO            = "MY_POCKLE_NO";
    public const string MY_POCKLE_AGE           = "MY_POCKLE_AGE";
    public const string MY_POCKLE_SCALE         = "MY_POCKLE_SCALE";

    public const string MY_SNACK_PT             = "MY_SNACK_PT";
    public const string MY_VEGETABLE_PT         = "MY_VEGETABLE_PT";
    public const string MY_SWEETS_PT            = "MY_SWEETS_PT";
    public const string MY_LOVE_PT              = "MY_LOVE_PT";
    public const string MY_POCKLE_SLEEP_POS     = "MY_POCKLE_SLEEP_POS";
    public const string PREVIOUS_POCKLE_GENERATION = "PREVIOUS_POCKLE_GENERATION";
    public const string PREVIOUS_POCKLE_DATE    = "PREVIOUS_POCKLE_DATE";
    public const string GET_DROP_ITEM_VALUE     = "GET_DROP_ITEM_VALUE";

    public const string ARRAY_FOOD_VALUE        = "ARRAY_FOOD_VALUE";
    public const string ARRAY_ITEM_VALUE        = "ARRAY_ITEM_VALUE";

    public const string DICT_MY_TABLE           = "DICT_MY_TABLE";
    public const string DICT_MY_CHAIR           = "DICT_MY_CHAIR";
    public const string DICT_MY_BED             = "DICT_MY_BED";
    public const string DICT_MY_OTHER           = "DICT_MY_OTHER";
    public const string DICT_MY_WALL            = "DICT_MY_WALL";
    public const string DICT_MY_FLOOR           = "DICT_MY_FLOOR";

    public const string ARRAY_INTERIOR_SETTING  = "ARRAY_INTERIOR_SETTING";
    public const string ARRAY_POCKLE_GENERATION = "ARRAY_POCKLE_GENERATION";


    public const string ARRAY_GET_POCKLE        = "ARRAY_GET_POCKLE";
    public const string ARRAY_GET_ACHIEVEMENT   = "ARRAY_GET_ACHIEVEMENT";

    public const string SETTING_BGM             = "SETTING_BGM";
    public const string SETTING_SE              = "SETTING_SE";
    public const string SETTING_RESOLUTION      = "SETTING_RESOLUTION";

    public const string FLAG_DAY                = "FLAG_DAY";

    public const string FLAG_NIGHT_MESSAGE      = "FLAG_NIGHT_MESSAGE";
    public const string FLAG_MORNING_MESSAGE    = "FLAG_MORNING_MESSAGE";

    public const string WALL_TEXTURE            = "WALL_TEXTURE";
    public const string FLOOR_TEXTURE           = "FLOOR_TEXTURE";


    public const string IS_SLEEP                = "IS_SLEEP";
    public const string COMPLETE_TUTORIAL_NUMBER= "COMPLETE_TUTORIAL_NUMBER";
    public const string NEW_POCKLE_BIRTH_TIME   = "NEW_POCKLE_BIRTH_TIME";

    public const string ARRAY_PLANT_TIME        = "ARRAY_PLANT_TIME";
    public const string ARRAY_FOOD_ID           = "ARRAY_FOOD_ID";

    //--------------------------------CSVからロード--------------------------------
    public const string CSV_NAME                = "CSV_NAME";
    public const string CSV_NEWINFO             = "CSV_NEWINFO";
    public const string CSV_AD_NUMBER           = "CSV_AD_NUMBER";

    public const string CSV_ROOM_INTERIOR       = "CSV_ROOM_INTERIOR";
    public const string CSV_SHOP_TABLE          = "CSV_SHOP_TABLE";
    public const string CSV_SHOP_CHAIR          = "CSV_SHOP_CHAIR";
    public const string CSV_SHOP_BED            = "CSV_SHOP_BED";
    public const string CSV_SHOP_OTHER          = "CSV_SHOP_OTHER";
    public const string CSV_SHOP_WALL           = "CSV_SHOP_WALL";
    public const string CSV_SHOP_FLOOR          = "CSV_SHOP_FLOOR";

    //--------------------------------アチーブメントのデータ--------------------------------
    public const string ACHIEVEMENT_PETTING_COUNT = "ACHIEVEMENT_PETTING_COUNT";
    public const string ACHIEVEMENT_TUMBLE_COUNT  = "ACHIEVEMENT_TUMBLE_COUNT";

    //--------------------------------オフライン時間計算用データ--------------------------------
    public const string TIME_GROW_START              = "TIME_GROW_START";
    public const string FULL_GAME_TIME              = "FULL_GAME_TIME";
    public const string LAST_WATCH_MOVIE_AD_TIME    = "LAST_WATCH_MOVIE_AD_TIME";

    public const string LAST_MEAL_TIME              = "LAST_MEAL_TIME";
    public const string LAST_PETTING_TIME           = "LAST_PETTING_TIME";
    public const string LAST_BED_TIME               = "LAST_BED_TIME";
    public const string SLEEP_POINT                 = "SLEEP_POINT";

    //データ
    [HeaderAttribute("バランス調整用変数")]
    public const int gameInterval = 900;      //ゲームのインターバル
    public const int maxGame = 3;           //プレイできるゲーム数

    public const int plantValue = 5;        //植物の数

    /// <summary>
    /// Seconds per sleep point: asleep, one point is gained every 60 seconds; awake, one is lost
    /// every 600 seconds (see UpdateSleepData).
    /// </summary>
    public const int SleepRecoveryInterval = 60;        //睡眠回復インターバル
    public const int MoveTireInterval = 600;            //起きている時の疲労溜まるインターバル

    public bool isDebug;
    public string[] debugInteriorName;

    [HeaderAttribute("データ")]
    //経験値/所持金
    [ReadOnly]
    public int myLevel;    //現在レベル
    [ReadOnly]
    public int myPoint;    //現在経験値
    [ReadOnly]
    public float maxMyPoint = 300;    //経験値上限
    [ReadOnly]
    public int extraPoint;  //はみ出し分
    [ReadOnly]
    public int tempMyPoint; //タップ演出用
    [ReadOnly]
    public int myCoin;    //現在所持金

    [ReadOnly]
    [HeaderAttribute("ぽっくるデータ")]
    public string myPockleName_Ja;  //現在の名前 日本語
    [ReadOnly]
    public string myPockleName_En;     //現在の名前 英語
    [ReadOnly]
    [Space(10)]
    public int latestPockleGeneration;       //現在の一番進化した世代
    [ReadOnly]
    public int nowPockleGeneration;       //現在のぽっくる世代
    [ReadOnly]
    public int myPockleNo;        //現在のぽっくる番号
    [ReadOnly]
    public string myPockleNickName;        //現在のぽっくるのニックネーム
    [ReadOnly]
    public string myPockleBirthDay;        //現在のぽっくるの誕生日
    [ReadOnly]
    public int myPockleAge;        //現在のぽっくる年齢
    [ReadOnly]
    public float myPockleScale;        //ポックルの体重
    [ReadOnly]
    public int mySnackPt;           //お菓子カテゴリの経験値
    [ReadOnly]
    public int myVegetablePt;       //野菜カテゴリの経験値
    [ReadOnly]
    public int mySweetsPt;          //スイーツカテゴリの経験値
    [ReadOnly]
    public float myLovePt;          //ハートゲージの経験値
    [ReadOnly]
    public int sleepPoint;          //睡眠ポイント


    [HeaderAttribute("広告データ")]
    [ReadOnly]
    public string ad_banner;
    [ReadOnly]
    public string ad_smartbanner;
    [ReadOnly]
    public string ad_inters;
    [ReadOnly]
    public string ad_movie;

    //--------------------------------配列--------------------------------
    [ReadOnly]
    [HeaderAttribute("配列データ")]
    public int[] foodValue;             //0〜ごはんの数
    /// <summary>
    /// Ten item counters; AddGameTicket changes slot 2 and AddFertilizer changes slot 3.
    /// </summary>
    [ReadOnly]
    public int[] itemValue;             //0~盆栽素　1~盆栽　2~ゲームチケット　3~とおせんぼ無料　盆栽盛ってある場合は0
    /// <summary>
    /// UTC ticks of the last planting in each of the plantValue slots; a slot is ready once
    /// IntGetFoodInterval(slot) seconds have passed.
    /// </summary>
    [ReadOnly]
    public long[] plantTime;           //収穫時間
    [ReadOnly]
    public int[] getPockle;             //持っているぽっくるNo.　0= false 1=true
    /// <summary>
    /// Per-achievement state: 0 not earned, 1 earned but its award screen not yet shown, 2 shown.
    /// </summary>
    [ReadOnly]
    public int[] getAchievement;        //達成した賞状取得
    
    [ReadOnly]
    public long fullGameTime;              //ゲーム開始時間
    [ReadOnly]
    public long lastWatchMovieAdTime;              //最後に動画広告を見た時間

    [HeaderAttribute("テキストファイル")]
    public Entity_Novel novelSheet;
    public Entity_Food foodSheet;
    public Entity_Character characterSheet;
    public Entity_Achieve achieveSheet;


    [ReadOnly]
    [HeaderAttribute("リアルタイム数値")]
    public int sleepLessTime;                   //眠りの経過時間
    /// <summary>
    /// UTC ticks from which sleepLessTime is counted; SaveSleepData moves it forward while keeping
    /// the unused remainder.
    /// </summary>
    long lastBedTime;                           //最後にベッドに乗った時間


    [HeaderAttribute("フラグ")]
    [ReadOnly]
    public bool isSleeping;

    //--------------------------------辞書データ--------------------------------
    public Dictionary<string, int> DictMyTable = new Dictionary<string, int>();
    public Dictionary<string, int> DictMyChair = new Dictionary<string, int>();
    public Dictionary<string, int> DictMyBed   = new Dictionary<string, int>();
    public Dictionary<string, int> DictMyOther = new Dictionary<string, int>();
    public Dictionary<string, int> DictMyWall  = new Dictionary<string, int>();
    public Dictionary<string, int> DictMyFloor = new Dictionary<string, int>();

    //--------------------------------システム用--------------------------------
    float timer;     //1秒間ずらすために使っている

    /// <summary>
    /// Static, so it survives scene loads and marks that one DataManager already holds the loaded
    /// data.
    /// </summary>
    static bool created = false;

    //--------------------------------起動時処理--------------------------------
    void Awake()
    {
        // Runs before the duplicate check, so the day-change reset also happens each time a scene
        // with its own DataManager loads.
        Check_Day();

        //Awake()の二重呼び出し防止
        if (created) {
            // A copy created by a later scene load is destroyed; the surviving instance keeps its
            // fields, so nothing is loaded again.
            Destroy(gameObject);
            DebugManager.Log("DataManagerのAwake(前シーンからのデータ保持)");
        }
        else {
            created = true;
            DontDestroyOnLoad(gameObject);
            DebugManager.Log("DataManagerのAwake(初回、データを取得)");

            //はじめて起動したときにコードを生成する(上書き防止)
            if (!PlayerPrefs.HasKey(MY_CODE)) {
                // The player code is made only once, so later launches keep the same code for
                // analytics events.
                PlayerPrefs.SetString(MY_CODE, GenerateCode());
            }

            if (!PlayerPrefs.HasKey(MY_ROOM_SCALE)) {
                PlayerPrefs.SetFloat(MY_ROOM_SCALE, 0.7f);
            }






            //ロードしてるデータ
            latestPockleGeneration   = PlayerPrefs.GetInt(LATEST_POCKLE_GENERATION);
            nowPockleGeneration   = PlayerPrefs.GetInt(NOW_POCKLE_GENERATION);
            myPockleNo      = PlayerPrefs.GetInt(MY_POCKLE_NO);
            myPockleNickName= PlayerPrefs.GetString(MY_POCKLE_NICKNAME);
            myPockleBirthDay= PlayerPrefs.GetString(MY_POCKLE_BIRTHDAY);
            myPockleAge     = PlayerPrefs.GetInt(MY_POCKLE_AGE);
            myPockleScale   = PlayerPrefs.GetFloat(MY_POCKLE_SCALE);
            mySnackPt       = PlayerPrefs.GetInt(MY_SNACK_PT);
            myVegetablePt   = PlayerPrefs.GetInt(MY_VEGETABLE_PT);
            mySweetsPt      = PlayerPrefs.GetInt(MY_SWEETS_PT);
            myLovePt        = PlayerPrefs.GetFloat(MY_LOVE_PT);
            sleepPoint      = PlayerPrefs.GetInt(SLEEP_POINT);

            //日本語と英語の名前を取り出しておく
            myPockleName_Ja = characterSheet.sheets.Find(s => s.name.Equals("Character")).list[myPockleNo].Name_Ja;
            myPockleName_En = characterSheet.sheets.Find(s => s.name.Equals("Character")).list[myPockleNo].Name_En;

            //経験値,レベルデータのロード
            myLevel         = PlayerPrefs.GetInt(MY_LEVEL);          //現在のレベルを取得
            myPoint         = PlayerPrefs.GetInt(MY_POINT);          //現在の経験値を取得

            // Example: age 5 gives 300 + 5 * 40 = 500; age 9 gives 660; age 10 or older is fixed
            // at 700.
            if (myPockleAge >= 10) {
				maxMyPoint= 700;
			}
			else{
				maxMyPoint= (300 + myPockleAge * 40);
			}

            // If saved experience already reaches the cap, the bar starts 100 below it so Update
            // replays the count-up and then calls LevelUp; with myPoint 500 and a cap of 500 the
            // bar starts at 400.
            tempMyPoint= myPoint;
            if (tempMyPoint >= maxMyPoint) {
                tempMyPoint-=100;
            }

            myCoin          = PlayerPrefs.GetInt(MY_COIN);    //現在の所持金を取得


            //------------------------------------------処理てきとーコーナー-----------------------------------------
            //ポックルのサイズ
            if (!PlayerPrefs.HasKey(MY_POCKLE_SCALE)) {
                // GetFloat above returned 0 for the missing key, so the starting scale of 0.5 is
                // set and saved here.
                myPockleScale = 0.5f;
                PlayerPrefs.SetFloat(MY_POCKLE_SCALE, myPockleScale);
            }

            //はじめるときにハートメーターを合わせる
            if (!PlayerPrefs.HasKey(MY_LOVE_PT)) {
                myLovePt = 50;
                PlayerPrefs.SetFloat(MY_LOVE_PT, myLovePt);
            }

            //------------------------------------------睡眠関連データのロード-----------------------------------------

            if (PlayerPrefs.HasKey(LAST_BED_TIME)){
                // Ticks are saved as a string, because PlayerPrefs has no 64-bit integer type.
                string savedTicks = PlayerPrefs.GetString(LAST_BED_TIME);
                lastBedTime = System.Convert.ToInt64(savedTicks);
            }
            else{
                // First run: start fully rested, and SaveSleepData sets lastBedTime to now because
                // sleepLessTime is still 0.
                sleepPoint = 100;
                PlayerPrefs.SetInt(SLEEP_POINT,sleepPoint);
                SaveSleepData(false);
             }

            if (PlayerPrefs.HasKey(IS_SLEEP)){
                isSleeping = PlayerPrefsEx.GetBool(IS_SLEEP);
            }

            // Applies the time that passed while the app was closed to sleepPoint before anything
            // reads it.
            UpdateSleepData();




            //ゲーム開始時間、最後にムービー広告見た時間
            if (PlayerPrefs.HasKey(FULL_GAME_TIME)){
                string savedTicks = PlayerPrefs.GetString(FULL_GAME_TIME);
                fullGameTime = System.Convert.ToInt64(savedTicks);
            }
            else{
                // First run: the game start time is now, saved so later launches see the same
                // value.
                fullGameTime = System.DateTime.UtcNow.Ticks;
                PlayerPrefs.SetString(FULL_GAME_TIME, fullGameTime.ToString());
             }

            if (PlayerPrefs.HasKey(LAST_WATCH_MOVIE_AD_TIME)){
                string savedTicks = PlayerPrefs.GetString(LAST_WATCH_MOVIE_AD_TIME);
                lastWatchMovieAdTime = System.Convert.ToInt64(savedTicks);
            }
            else{
                lastWatchMovieAdTime = System.DateTime.UtcNow.Ticks-(36000000000); //10時間前
                PlayerPrefs.SetString(LAST_WATCH_MOVIE_AD_TIME, lastWatchMovieAdTime.ToString());
            }

            //------------------------------------配列データ
            //ロードしてるかな～
            if (PlayerPrefs.HasKey(ARRAY_FOOD_VALUE)) {
                foodValue = PlayerPrefsEx.GetIntArray(ARRAY_FOOD_VALUE);
            }
            else {
                // Fresh save: fifteen food counters with a few starting snacks; index 13 is
                // incremented twice, so it starts at 2.
                foodValue = new int[15];
                foodValue[13]++;    foodValue[13]++; //うまい棒2本
                foodValue[14]++;                       //ラムネ1粒
                foodValue[9]++;                        //フライドポテト1本
                foodValue[4]++;                        //干し芋１さつ
                PlayerPrefsEx.SetIntArray(ARRAY_FOOD_VALUE, foodValue);
            }
            if (PlayerPrefs.HasKey(ARRAY_ITEM_VALUE)) {
                itemValue = PlayerPrefsEx.GetIntArray(ARRAY_ITEM_VALUE);
            }
            else {
                // new int[10] is all zeros in C#, so no items are owned on a fresh save.
                itemValue = new int[10];    //すべて0で初期化
                PlayerPrefsEx.SetIntArray(ARRAY_ITEM_VALUE, itemValue);
            }


            //インテリアデータロード
            if (PlayerPrefs.HasKey(DICT_MY_TABLE)) {
                // Each dictionary is replaced only if its key was saved; otherwise it stays the
                // empty dictionary from its field initializer.
                DictMyTable = PlayerPrefsEx.GetDictionary(DICT_MY_TABLE);
            }
            if (PlayerPrefs.HasKey(DICT_MY_CHAIR)) {
                DictMyChair = PlayerPrefsEx.GetDictionary(DICT_MY_CHAIR);
            }
            if (PlayerPrefs.HasKey(DICT_MY_BED)) {
                DictMyBed = PlayerPrefsEx.GetDictionary(DICT_MY_BED);
            }
            if (PlayerPrefs.HasKey(DICT_MY_OTHER)) {
                DictMyOther = PlayerPrefsEx.GetDictionary(DICT_MY_OTHER);
            }
            if (PlayerPrefs.HasKey(DICT_MY_WALL)) {
                DictMyWall = PlayerPrefsEx.GetDictionary(DICT_MY_WALL);
            }
            if (PlayerPrefs.HasKey(DICT_MY_FLOOR)) {
                DictMyFloor = PlayerPrefsEx.GetDictionary(DICT_MY_FLOOR);
            }


            //植物データロード
            if (PlayerPrefs.HasKey(ARRAY_PLANT_TIME)) {
                plantTime = PlayerPrefsEx.GetLongArray(ARRAY_PLANT_TIME);
            }
            else {
                plantTime = new long[plantValue];
                for (int i=0; i<plantTime.Length; i++) {
                    plantTime[i]= System.DateTime.UtcNow.Ticks-(36000000000); //10時間前
                }
                PlayerPrefsEx.SetLongArray(ARRAY_PLANT_TIME, plantTime);
            }



            //図鑑データロード
            if (PlayerPrefs.HasKey(ARRAY_GET_POCKLE)) {
                getPockle = PlayerPrefsEx.GetIntArray(ARRAY_GET_POCKLE);
            }
            else {
                // Fresh save: seventy entries with only entry 0 marked owned.
                getPockle = new int[70];
                getPockle[0] = 1;

                PlayerPrefsEx.SetIntArray(ARRAY_GET_POCKLE, getPockle);
            }



            //賞状データロード
            if (PlayerPrefs.HasKey(ARRAY_GET_ACHIEVEMENT)) {
                getAchievement = PlayerPrefsEx.GetIntArray(ARRAY_GET_ACHIEVEMENT);
                // When the achievement sheet gains or loses rows, Array.Resize keeps the existing
                // entries, pads new ones with 0 and drops extra ones at the end, so indexes stay
                // aligned with the sheet.
                if (getAchievement.Length != achieveSheet.sheets[0].list.Count) {
                    DebugManager.Log("賞状のデータに変化があったので、配列数を変更しました　"+getAchievement.Length+"→"+achieveSheet.sheets[0].list.Count);
                    System.Array.Resize(ref getAchievement, achieveSheet.sheets[0].list.Count);
                    PlayerPrefsEx.SetIntArray(ARRAY_GET_ACHIEVEMENT, getAchievement);
                }
            }
            else {
                // Fresh save: one zero per row of the first achievement sheet.
                getAchievement = new int[achieveSheet.sheets[0].list.Count];
                PlayerPrefsEx.SetIntArray(ARRAY_GET_ACHIEVEMENT, getAchievement);
            }

            //広告名ダウンロード
            if (PlayerPrefs.HasKey(CSV_AD_NUMBER)) {
                string adCsv = PlayerPrefs.GetString(CSV_AD_NUMBER);
                // Line endings are normalized to "\n" first; the text must have at least four
                // lines, and the second comma-separated field of each gives one ad id, in order
                // banner, smart banner, interstitial and movie.
                string[] value = adCsv.Replace("\r\n", "\n").Split("\n"[0]);
                ad_banner       = value[0].Split(","[0])[1];
                ad_smartbanner  = value[1].Split(","[0])[1];
                ad_inters       = value[2].Split(","[0])[1];
                ad_movie        = value[3].Split(","[0])[1];
                DebugManager.Log("広告は"+ad_banner+"/"+ad_smartbanner+"/"+ad_inters+"/"+ad_movie);
            }

            // Sound settings default to on only when never saved, so a player's choice is not
            // overwritten.
            if (!PlayerPrefs.HasKey(SETTING_BGM)){
                PlayerPrefsEx.SetBool(SETTING_BGM, true);
            }
            if (!PlayerPrefs.HasKey(SETTING_SE)){
                PlayerPrefsEx.SetBool(SETTING_SE, true);
            }
        }
    }

    void Update()
    {
        //タイトル以外
        if (Application.loadedLevelName =="Main") {
            //一旦タイトル以外で...
            if (UIManager.Instance.mainPanel.activeSelf) {
                // Counts up one point per frame; on reaching the cap both values reset to 0 before
                // LevelUp, so points not yet shown by the bar are dropped.
                if (tempMyPoint < myPoint) {
                    tempMyPoint++;
                    if (tempMyPoint>=maxMyPoint) {
                        myPoint=0;
                        tempMyPoint=0;
                        MainScript.Instance.LevelUp();
                    }
                    // tempMyPoint is an int but maxMyPoint is a float, so this is a float division
                    // giving a fill of 0..1.
                    MainScript.Instance.myPointSlot.fillAmount=tempMyPoint/DataManager.Instance.maxMyPoint;
                    MainScript.Instance.pointText.text=tempMyPoint+"";
                }
            }
        }
        

        //タイマー処理
        timer += Time.deltaTime;
        if (timer >= 1.0f)
        {
            // Subtracting 1 rather than resetting keeps the extra fraction, so calls average once
            // per second; after a frame longer than two seconds, the missing call happens on a
            // later frame.
            timer -= 1.0f;
            ActionPer1sec();
        }
    }



    //--------------------------------日付変更処理--------------------------------
    public void Check_Day()
    {
        //日付が変わっていたら新しく初期設定(日付はPrefsのデータを使う)
        // The whole date (e.g. 20261215) is kept, so the same day of a later month is a new day too.
        int today = int.Parse(System.DateTime.Now.ToString("yyyyMMdd"));
        // FLAG_DAY reads 0 when never saved, so the first launch always counts as a new day.
        if (PlayerPrefs.GetInt(FLAG_DAY) != today){
            PlayerPrefs.SetInt(FLAG_DAY, today);

            // Both message flags are cleared once per local calendar day so their messages can
            // appear again that day.
            PlayerPrefsEx.SetBool(FLAG_NIGHT_MESSAGE, false);   //夜寝室に行ったらフレグオンに
            PlayerPrefsEx.SetBool(FLAG_MORNING_MESSAGE, false); //朝起こしてあげたらフレグオンに
        }
    }

    //--------------------------------ランダムコード生成--------------------------------
    string GenerateCode()
    {
        const string number = "0123456789";
        const string string_alpha = "abcdefghijklnmopqrstuvwxyz";
        char[] password = new char[8];
        for (int i = 0; i < 8; i++)
        {
            // Random.Range with int arguments excludes the upper bound, so each character is a
            // digit or a letter with equal chance.
            switch (UnityEngine.Random.Range(1, 3))
            {
                case 1:
                    int n = UnityEngine.Random.Range(0, number.Length);
                    password[i] = number[n];
                    break;
                
                case 2:
                    n = UnityEngine.Random.Range(0, string_alpha.Length);        
                    password[i] = string_alpha[n];
                    break;
            }
        }
        // Eight characters from digits and lowercase letters; called from Awake only when MY_CODE
        // is not yet saved.
        return new string(password);
    }

    void ActionPer1sec()
    {
        //空き時間から眠った時間を計算し、疲労値と睡眠値に算出
        UpdateSleepData();
        //植物収穫の時間になったかどうかを確認
        CheckPlantHarvest();
    }

    void CheckPlantHarvest()
    {
        // Only the Main scene has the harvest badge that MainScript exposes, so elsewhere this
        // does nothing.
        if (Application.loadedLevelName =="Main") {
            //植物テキストの更新
            int count=0;
            long now = System.DateTime.UtcNow.Ticks;
            for (int i= 0; i<plantValue; i++) {
                // Ready time is planting ticks plus the slot's interval in ticks; slot 2 planted
                // at time T is ready at T plus 600 seconds, and any slot at or past its time is
                // counted.
                long t = plantTime[i]+IntGetFoodInterval(i)*System.TimeSpan.TicksPerSecond;
                float f = (float)(t -now) /System.TimeSpan.TicksPerSecond;
                if (f <= 0) {
                    count++;
                }
            }

            // Shows the badge with the count of ready slots, or hides the badge when none are
            // ready.
            if (count>0) {
                MainScript.Instance.harvestValueText.transform.parent.gameObject.SetActive(true);
                MainScript.Instance.harvestValueText.text = count+"";
            }
            else {
                MainScript.Instance.harvestValueText.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Slots 0 to 4 take 60, 300, 600, 1800 and 3600 seconds; any other slot number gives 0, so it
    /// would count as ready at once.
    /// </summary>
    public int IntGetFoodInterval(int _slotNo)
    {
        int _second = 0;
        switch (_slotNo) {
            case 0:
                _second = 60;
                break;
            case 1:
                _second = 300;
                break;
            case 2:
                _second = 600;
                break;
            case 3:
                _second = 1800;
                break;
            case 4:
                _second = 3600;
                break;
        }
        return _second;
    }

    void UpdateSleepData()
    {
        //取得したTicks値（一番アクセスを細かく行えるため）を秒に直している
        sleepLessTime= (int)((System.DateTime.UtcNow.Ticks-lastBedTime)/System.TimeSpan.TicksPerSecond);

        //寝ていたら回復時間を計算
        if (DataManager.Instance.isSleeping) {
            // Strictly greater, so an exact 60 seconds waits for the next check. Example: asleep
            // for 150 seconds gives 2 points and a 30 second remainder, and SaveSleepData sets
            // lastBedTime to 30 seconds ago so those seconds count toward the next point.
            if (sleepLessTime > SleepRecoveryInterval) {
                int count = sleepLessTime/SleepRecoveryInterval;
                sleepPoint+=count; //睡眠値回復
                sleepLessTime=sleepLessTime%SleepRecoveryInterval;//余りをセット
                SaveSleepData(true);
                // The clamp happens after SaveSleepData, which only writes time and the sleep
                // flag, so the saved point value is always within 0..100.
                sleepPoint = Mathf.Clamp(sleepPoint, 0, 100);
                //PlayerPrefs更新
                PlayerPrefs.SetInt(SLEEP_POINT, sleepPoint);
            }
        }
        //起きているのなら疲労値を溜める
        else {
            // Example: awake for 1300 seconds loses 2 points and keeps a 100 second remainder;
            // SaveSleepData(false) keeps the saved sleep flag off.
            if (sleepLessTime > MoveTireInterval) {
                int count = sleepLessTime/MoveTireInterval;
                this.sleepPoint-=count; //睡眠値減少
                sleepLessTime=sleepLessTime%MoveTireInterval;//余りをセット
                SaveSleepData(false);
                sleepPoint = Mathf.Clamp(sleepPoint, 0, 100);
                //PlayerPrefs更新
                PlayerPrefs.SetInt(SLEEP_POINT, this.sleepPoint);
            }
        }
    }

    //-------------------賞状を獲得する------------
    public void GetAchievement(int _no)
    {
        // Only a state of 0 moves to 1, so repeated calls for the same achievement save, show and
        // report it once.
        if (getAchievement[_no]==0) {
            getAchievement[_no]=1;
            PlayerPrefsEx.SetIntArray(ARRAY_GET_ACHIEVEMENT, getAchievement);
            //表彰取得時、メインシーン以外なら処理を抜ける
            if (Application.loadedLevelName =="Main") {
                // Outside the Main scene the state stays 1, and the next ShowAchivement call in
                // Main displays it.
                StartCoroutine(ShowAchivement());
            }
            AnalyticsManager.Instance.SendEvent("Master", "No."+_no, "Achievement", 1);

            // Achievement 22 also sends the player code in a separate event.
            if (_no == 22) {
                AnalyticsManager.Instance.SendEvent("Master", PlayerPrefs.GetString(MY_CODE), "FullComplete", 1);
            }
        }
        else {
            DebugManager.Log("獲得済みです");
        }
    }

    //演出関係は裏で非同期処理にした
    public IEnumerator ShowAchivement()
    {
        // The 1.2 second delay lets the action that earned the award finish on screen before the
        // panel opens.
        yield return new WaitForSeconds(1.2f);
        //取得している賞状を探し出す
        for (int i=1; i<getAchievement.Length; i++) {
            if (getAchievement[i]==1) {
                AdManager.Instance.HideBanner();
                string subTitle = achieveSheet.sheets[0].list[i].Title_Ja;
                string caption  = achieveSheet.sheets[0].list[i].Caption_Ja;
                UIManager.Instance.acheivement_subtitle.text = "【No."+i+" "+subTitle+"】";
                UIManager.Instance.acheivement_text.text = "あなたは\n"+caption+"\nそれをたたえここに表彰しますのじゃ";
                SystemManager.PopUpPanel(UIManager.Instance.acheivementPanel, true);
                SoundManager.Instance.StopBGM();
                //表彰取得時専用にメインパネルを隠しておく
                UIManager.Instance.mainPanel.SetActive(false);
                SoundManager.Instance.PlaySE(SoundManager.Instance.SE_acheivement);
                // State 2 marks the award as seen so later scans skip it.
                getAchievement[i] = 2;  //既に表彰取得画面を見たのでフラグを立てておく
                PlayerPrefsEx.SetIntArray(ARRAY_GET_ACHIEVEMENT, getAchievement);
                break;
            }
        }
    }

    public void ChangeRoomScale(bool _ScaleUp)
    {
        float scale = PlayerPrefs.GetFloat(MY_ROOM_SCALE);
        // Steps of 0.1 held within 0.7..1.5; at 1.5, scaling up gives 1.6, clamped back to 1.5.
        if (_ScaleUp) {
            scale += 0.1f;
        }
        else {
            scale -= 0.1f;
        }
        scale = Mathf.Clamp(scale, 0.7f, 1.5f);
        PlayerPrefs.SetFloat(MY_ROOM_SCALE, scale);

        if (Application.loadedLevelName =="Main") {
            // The touch area grows with the room: 6 units at scale 1, 4.2 at the minimum 0.7.
            TouchManager.Instance.maxAreaX=6*PlayerPrefs.GetFloat(MY_ROOM_SCALE);
            TouchManager.Instance.maxAreaZ=6*PlayerPrefs.GetFloat(MY_ROOM_SCALE);
            // Scales the room over 3 seconds, then calls FinishChangeRoomScale on this object to
            // restart the music paused below.
            iTween.ScaleTo(MainScript.Instance.RoomBox,
                           iTween.Hash("x",scale,"y",scale,"z",scale,"easeType",iTween.EaseType.linear, "Time", 3,"oncomplete","FinishChangeRoomScale","onCompleteTarget",this.gameObject));
            SoundManager.Instance.PauseBGM();
            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_twinkle);
        }
    }

    /// <summary>
    /// Picks the sleep or main music from the in-memory isSleeping flag, since the BGM was paused
    /// at the start of the resize.
    /// </summary>
    void FinishChangeRoomScale()
    {
        if (this.isSleeping) {
            SoundManager.Instance.PlayBGM(SoundManager.Instance.BGM_sleep);
        }
        else {
            SoundManager.Instance.PlayBGM(SoundManager.Instance.BGM_main);
        }
    }

    public void DeleteCache()
    {
        // Closes the web view before clearing the cache, then returns to the title scene.
        WebViewManager.Instance.CloseWebView();
        //キャッシュ削除
        Caching.CleanCache();
        SystemManager.Instance.ChangeScean("Title");
    }

    public void SaveSleepData(bool bedIn)
    {
        // A zero or negative sleepLessTime keeps no remainder, so lastBedTime becomes exactly now.
        long savedSecond = 0;
        if (sleepLessTime > 0) {
            savedSecond = sleepLessTime *System.TimeSpan.TicksPerSecond;
        }
        // Setting lastBedTime back by the leftover seconds lets partial intervals carry over; with
        // 30 seconds left, the next point comes 30 seconds sooner.
        lastBedTime = System.DateTime.UtcNow.Ticks-savedSecond;
        PlayerPrefs.SetString(LAST_BED_TIME, lastBedTime.ToString());

        // Only the saved IS_SLEEP value changes here; the in-memory isSleeping field must be set
        // by the caller.
        if (bedIn) {
            PlayerPrefsEx.SetBool(IS_SLEEP, true);
        }
        else {
            PlayerPrefsEx.SetBool(IS_SLEEP, false);
        }
        
    }


    //-------------------ぽっくるの体重を増減する処理------------
    public void AddPockleWeight(bool _Add)
    {
        // Changes by 0.1 per call, held within 0.5..1.5, and saved at once.
        if (_Add) {
            myPockleScale += 0.1f;
        }
        else {
            myPockleScale -= 0.1f;
        }
        myPockleScale = Mathf.Clamp(myPockleScale, 0.5f, 1.5f);
        PlayerPrefs.SetFloat(MY_POCKLE_SCALE, myPockleScale);
    }

    //--------------------------------ポイント加算処理--------------------------------
    public void AddPoint()
    {
        //上限を超えていないなら経験値を加算して保存
        if (myPoint < maxMyPoint)
        {
            myPoint++;
            PlayerPrefs.SetInt(MY_POINT, myPoint);
        }
        //上限を超えていたなら、extraPointを加算し、それ以降はクランプしておく
        else {
            // At the cap, points go to extraPoint instead, which is capped at maxMyPoint and kept
            // only in memory.
            extraPoint++;
            extraPoint = Mathf.Clamp(extraPoint, 0, (int)maxMyPoint); //0以上,maxMyPoint値以下
        }
    }

    //--------------------------------所持金加算処理--------------------------------
    public void AddCoin(int value)
    {
        // No bounds are applied, so a negative value spends coins and is saved as given.
        myCoin += value;
        PlayerPrefs.SetInt(MY_COIN, myCoin);
    }

    //--------------------------------睡眠値加算処理--------------------------------
    public void AddSleepPoint(int value)
    {
        // Held within 0..100 before saving, matching the range UpdateSleepData keeps.
        sleepPoint += value;
        sleepPoint = Mathf.Clamp(sleepPoint, 0, 100); //0以上,100以下
        PlayerPrefs.SetInt(SLEEP_POINT, sleepPoint);
    }

    //--------------------------------チケット加算処理--------------------------------
    public void AddGameTicket(int value)
    {
        // Negative values spend tickets; the count never goes below 0, and the whole item array is
        // saved.
        itemValue[2] += value;
        if (itemValue[2] < 0) {
            itemValue[2] = 0;
        }
        PlayerPrefsEx.SetIntArray(ARRAY_ITEM_VALUE, itemValue);
    }

    //--------------------------------肥料加算処理--------------------------------
    public void AddFertilizer(int value)
    {
        // Same as AddGameTicket, but for item slot 3.
        itemValue[3] += value;
        if (itemValue[3] < 0) {
            itemValue[3] = 0;
        }
        PlayerPrefsEx.SetIntArray(ARRAY_ITEM_VALUE, itemValue);
    }



    //--------------------------------おやつ経験値カテゴリー加算処理--------------------------------
    public void AddFoodCategoryPoint(int category)
    {
        // Categories 1, 2 and 3 raise snack, vegetable and sweets points; any other value changes
        // nothing.
        switch (category) {
            case 1:
                mySnackPt++;
                PlayerPrefs.SetInt(MY_SNACK_PT, mySnackPt);
                break;
            case 2:
                myVegetablePt++;
                PlayerPrefs.SetInt(MY_VEGETABLE_PT, myVegetablePt);
                break;
            case 3:
                mySweetsPt++;
                PlayerPrefs.SetInt(MY_SWEETS_PT, mySweetsPt);
                break;
        }
    }

    //--------------------------------ハートゲージ加算処理--------------------------------
    public void AddLovePoint(float value)
    {
        // Losses use the range -50..100 and gains use 0..200, clamping before and after the
        // change. Example: 150 minus 10 is first clamped to 100, giving 90; -20 plus 5 is first
        // raised to 0, giving 5.
        if (value < 0) {
            myLovePt = Mathf.Clamp(myLovePt, -50f, 100f); //-50以上,100以下
            myLovePt += value;
            myLovePt = Mathf.Clamp(myLovePt, -50f, 100f); //-50以上,100以下
        }
        else {
            myLovePt = Mathf.Clamp(myLovePt, 0f, 200f); //0以上,200以下
            myLovePt += value;
            myLovePt = Mathf.Clamp(myLovePt, 0f, 200f); //0以上,200以下
        }
        PlayerPrefs.SetFloat(MY_LOVE_PT, myLovePt);
    }




    void OnApplicationPause(bool pause)
    {
        if(pause){
            DebugManager.Log("DataManagerのToBackGround");
            // Writes PlayerPrefs to disk when the app goes to the background, since the app may be
            // closed without a quit event.
            PlayerPrefs.Save();
        }
        else{
            DebugManager.Log("DataManagerのFromBackGround");
        }
    }

    void OnApplicationQuit()
    {
        DebugManager.Log("DataManagerのOnApplicationQuit");
        // Writes any unsaved PlayerPrefs changes to disk on a normal exit.
        PlayerPrefs.Save();
    }
}
