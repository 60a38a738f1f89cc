/*
 * Runs the farm scene. Awake loads or rolls the food type of five slots and saves them. Start
 * zooms the camera in, then either shows the farm UI or, before tutorial step 3, starts the
 * prologue with a god model. Fertilizer spends one item to make all five flowers harvestable, and
 * IntGetFoodID picks a slot's food, also after each harvest in Farm_TouchManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class FarmScript : SingletonMonoBehaviour<FarmScript> {

    //ゲームオブジェクトの参照(Hierarchy上にて)
    [Header("ゲームオブジェクト")]
    public GameObject farmPanel;//FARMのパネル
    public GameObject[] flower;

    public Camera UICamera;

    public GameObject Btn_Room;
    public GameObject Btn_Shop;

    //スプライトの参照
    [Header("スプライト")]
    public Sprite normal;
    public Sprite snack_finish;
    public Sprite vegetable_finish;
    public Sprite sweets_finish;

	//プレハブ
	[Header("プレハブ")]
	public GameObject flowerPrefab;
	public GameObject slotPrefab;

	//UI
	[Header("UI")]
	public GameObject FertilizerPanel;
	public Text fertilizerValueText;
	public Text fertilizerValueText_PopUp;
	public GameObject fertilizerBtn;
	public GameObject useBtn;

	//格納するフォルダ
	[Header("格納するフォルダ")]
	public GameObject flowerBox;

    //つくから採れるアイテムのIDを保持
    //0~Max-1の数字を入れる
    [Header("インスタント変数")]
    public int[] foodID;

	[Space(10)]
	[Header("プロローグ用オブジェクト")]
	public GameObject god;
	public GameObject hand_point;
	[Header("プロローグ用参照モデル")]
	public GameObject god_model;

    void Awake()
    {
        //指定したKeyがあるか否か
        if (PlayerPrefs.HasKey("ARRAY_FOOD_ID"))
        {
            // foodID is filled in Awake, so it is ready before the flowers' Start reads it through
            // InitFlower.
            foodID = PlayerPrefsEx.GetIntArray("ARRAY_FOOD_ID");
        }
        else
        {
            //1.データを生成して、Tsukuの初期化をおこなう
            foodID = new int[5];

            for(int i=0; i<foodID.Length; i++)
            {
                // Each slot i gets one of i, i + 5 or i + 10, so the five slots cover food ids 0
                // to 14.
                foodID[i] = IntGetFoodID( i );
            }
            PlayerPrefsEx.SetIntArray("ARRAY_FOOD_ID", foodID);
        }
    }

	/// <summary>
	/// iTween calls this by name on each update step, setting the main camera's local z to the
	/// tweened value.
	/// </summary>
	void CamDist (float value){
		Vector3 dist = new Vector3 (0, 0, 0);
		dist.z = value;
		Camera.main.transform.localPosition = dist;
	}

	void Start()
    {
		// Over one second the camera's local z moves from -18 to -13, easing out.
		iTween.ValueTo (gameObject,iTween.Hash ("from", -18, "to", -13, "time", 1.0, "onupdate", "CamDist", "easeType", iTween.EaseType.easeOutQuad, "delay", 0.0));

		// On the first generation's first age the Room and Shop buttons are dimmed to 30% opacity.
		if (DataManager.Instance.nowPockleGeneration == 1 && DataManager.Instance.myPockleAge == 0) {
			Btn_Room.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
			Btn_Shop.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
		}

        SoundManager.Instance.PlayBGM(SoundManager.Instance.BGM_main);

		if(PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") >= 3){
			farmPanel.SetActive(true);
			fertilizerBtn.SetActive(true);
			fertilizerValueText.text = "x"+DataManager.Instance.itemValue[3];
			AdManager.Instance.ShowSmartBanner();


		}else{
			farmPanel.SetActive(false);
			fertilizerBtn.SetActive(false);
			TextManager.Instance.DisplayText(75);
			god = (GameObject)Instantiate (god_model);
			god.transform.position = new Vector3 (0f, 0.5f, 0f);
			god.transform.eulerAngles = new Vector3 (0f, 180f, 0f);
			god.transform.localScale = new Vector3 (1f, 1f, 1f);
			god.GetComponent<GodFloatSky> ().floatValue = 0.3f;
		}
	}

    //スロットNoを入れるとランダムでfoodIDを決める
    //つまり特定の花がでやすいとかはここをいじる
    public int IntGetFoodID(int _slotNo)
    {
        int i = 0;
        // Random.Range on ints excludes the upper bound, so rand is 0, 1 or 2; e.g. slot 2 yields
        // 2, 7 or 12.
        int rand = Random.Range(0, 3);
        switch( rand )
        {
            case 0:
                i = _slotNo;
                break;
            case 1:
                i = _slotNo + 5;
                break;
            case 2:
                i = _slotNo + 10;
                break;
        }
        return i;
    }

	public void OpenFertilizerPanel(bool _open){
		if (_open) {
			StartCoroutine(SystemManager.FadeBlack (FertilizerPanel, 0.3f, 0.58f, true));
			SystemManager.PopUpPanel (FertilizerPanel.transform.FindChild ("PopUp").gameObject, true);

			fertilizerValueText_PopUp.text = "所持数 " + DataManager.Instance.itemValue [3];
			// itemValue[3] is the fertilizer count shown on the farm; with none left the use
			// button is drawn at 30% opacity.
			useBtn.GetComponent<CanvasGroup> ().alpha = DataManager.Instance.itemValue [3] > 0 ? 1: 0.3f;
		} else {
			FertilizerPanel.SetActive (false);
		}
	}

	public void PromoteHarvestTime(){
		if (DataManager.Instance.itemValue [3] > 0) {
			SoundManager.Instance.PlaySE (SoundManager.Instance.SE_twinkle);
			for (int i = 0; i < 5; ++i) {
				// Every flower becomes ready 5 seconds from now.
				flower [i].GetComponent<FlowerScript> ().goalTime = System.DateTime.UtcNow.Ticks + 5*System.TimeSpan.TicksPerSecond;
				// plantTime is backdated by the full interval, so InitFlower's plantTime +
				// interval equals this moment, while the live goalTime above still waits 5
				// seconds.
				DataManager.Instance.plantTime [i] = System.DateTime.UtcNow.Ticks - flower [i].GetComponent<FlowerScript> ().myInterval*System.TimeSpan.TicksPerSecond;
			}
			PlayerPrefsEx.SetLongArray ("ARRAY_PLANT_TIME", DataManager.Instance.plantTime);
			DataManager.Instance.AddFertilizer (-1);
			FertilizerPanel.SetActive (false);
			fertilizerValueText.text = "x" + DataManager.Instance.itemValue[3];
		} else {
			// Without fertilizer only the duck sound plays and nothing else changes.
			SoundManager.Instance.PlaySE (SoundManager.Instance.SE_duck [0]);
		}

	}
}
