/*
 * Runs one farm slot's flower. InitFlower derives the food and ripening goal from the slot's saved
 * foodID and plantTime. Update counts down in ticks, grows and hue-cycles the bud, and fills the
 * slot's bar and time text; at zero it swaps the bud for a coloured flower. The slot UI is kept
 * over the flower by projecting through both cameras.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlowerScript : MonoBehaviour
{
    [Header("可変")]
    //採れるお菓子の参照ID
    public int myFoodID;

    //エクセルから取ってくる
    [Header("エクセルから取得するデータ")]
    public string myFoodName;       //名前

    //おかしのIDに基づいて
    public int myInterval;         //収穫までに掛かる時間 

    //saveするもの
    [Header("その他")]
    public long goalTime;    //強制的に取ってくる時刻
    public float restOfTime;     //咲いてから収穫するまでの時間
    public bool isFinish;        //収穫可能か否かを判定

    //花が咲くときのエフェクトをつくるのに必要な変数
    private float hue;
    private Color objColor;

    //slotNoを参照して
    [Header("不可変")]
    public int mySlotNo;    //スロットNo

    private GameObject flower;
    private GameObject tsubomi;
    private Renderer _RendererTsubomi;


    //フラワースロットの参照(Hierarchy上にて)
    [Header("スロット")]
    public GameObject mySlot;

    //スロットの子供を参照する Awake
    private Image bar;
    private Text timeText;

    void Start()
    {
        // InitFlower uses flower and tsubomi, so it relies on Start having found them first.
        flower = transform.FindChild("Flower").gameObject;
        tsubomi = transform.FindChild("Tsubomi").gameObject;

        _RendererTsubomi = tsubomi.GetComponent<Renderer>();

        bar = mySlot.transform.FindChild("Bar").GetComponent<Image>();
        timeText = mySlot.transform.FindChild("Time").GetComponent<Text>();

        //今の状態を諸々初期化
        InitFlower();
    }

    public void InitFlower()
    {
		//フードに付与されたID
        myFoodID = FarmScript.Instance.foodID[mySlotNo];

		myFoodName = DataManager.Instance.foodSheet.sheets.Find (s => s.name.Equals ("Food")).list [myFoodID].Name_Ja;

        myInterval = DataManager.Instance.IntGetFoodInterval( mySlotNo );
		// One second is TimeSpan.TicksPerSecond (10,000,000 ticks), so a 60-second interval puts
		// goalTime 600,000,000 ticks after planting.
		goalTime = DataManager.Instance.plantTime[mySlotNo] + myInterval*System.TimeSpan.TicksPerSecond;
		
		flower.SetActive(false);
		tsubomi.SetActive(true);
		flower.transform.localPosition = new Vector3(0,0,0);
		tsubomi.transform.localPosition = new Vector3(0,0,0);
        isFinish = false;

		// The starting hue is the fractional part of the remaining seconds over 10, times 360: 25
		// seconds left gives 2.5, so hue 180.
		float hueTemp = (goalTime - System.DateTime.UtcNow.Ticks)/10000000.0f;

        hueTemp /= 10.0f;
		hue = (hueTemp - Mathf.Floor(hueTemp)) * 360;
		mySlot.transform.FindChild("Bar").GetComponent<Image>().sprite = FarmScript.Instance.normal;

    }

    void Update()
    {
        ChangePos();
        if (isFinish)
        {
            timeText.text = myFoodName;
        }
        else
        {
            //*********剰余の時間を管理する *************
			restOfTime = (goalTime - System.DateTime.UtcNow.Ticks)/10000000.0f;
            
			ChangeScale( restOfTime ); 

            //つぼみの色を変えていく**************
            ChangeColor();


            //残り時間をテキストに落とし込む
            int restSeconds = (int)restOfTime + 1;
            // restSeconds truncates and then adds 1: 61.3 seconds left shows 1 minute 2 seconds,
            // while 59.5 shows 60 seconds, since minutes only appear above 60.
            string restText = string.Empty;
            if (restSeconds > 60)
            {
                restText = restSeconds / 60 + "分" + (restSeconds % 60) + "秒";
            }
            else
            {
                restText = restSeconds + "秒";
            }
            timeText.text = restText;

            // Fraction grown: with a 60-second interval and 15 seconds left, the bar is 0.75 full.
            bar.fillAmount = 1 - restOfTime / myInterval;

            //あとは主に菓子の種類
            if (restOfTime <= 0.0f)
            {
                //値を更新 
                isFinish = true;
				SoundManager.Instance.PlaySE (SoundManager.Instance.SE_pon);

                tsubomi.gameObject.SetActive(false);
                flower.gameObject.SetActive(true);
                //フードの種類によって花の色を変える
                int _temp = 0;

                // Food ids 0–4, 5–9 and 10–14 get hues 30, 100 and 340; any other id keeps hue 0.
                if( myFoodID < 5 )
                {
                    _temp = 30;
                }else if( 5 <= myFoodID && myFoodID < 10 )
                {
                    _temp = 100;
                }else if( 10 <= myFoodID && myFoodID < 15 )
                {
                    _temp = 340;
                }
                Color _objColor = ColorHSV.FromHsv(_temp, 240, 255);
                flower.GetComponent<Renderer>().material.color = _objColor;


                // The finished bar sprite follows the same bands, with every id from 10 up using
                // the sweets sprite.
                if (myFoodID < 5)
                {
                    mySlot.transform.FindChild("Bar").GetComponent<Image>().sprite = FarmScript.Instance.snack_finish;
                }
                else if (myFoodID < 10)
                {
                    mySlot.transform.FindChild("Bar").GetComponent<Image>().sprite = FarmScript.Instance.vegetable_finish;
                }
                else
                {
                    mySlot.transform.FindChild("Bar").GetComponent<Image>().sprite = FarmScript.Instance.sweets_finish;
                }
            }
        }
    }

	void ChangePos(){

		// Projects the flower to the screen with the main camera, then back into the UI camera's
		// world at z 0, and lifts the slot one unit above it.
		Vector3 slotPos = Camera.main.WorldToScreenPoint (transform.position);
		slotPos = FarmScript.Instance.UICamera.ScreenToWorldPoint(slotPos);
		slotPos.z = 0;
		slotPos.y += 1;
		mySlot.transform.position = slotPos;
	}

    //花の大きさを変える
    void ChangeScale( float _restOfTime )
    {
        // Mathf.Clampで0以下と1以下に制限する
        float factor = Mathf.Clamp(1 - _restOfTime / myInterval, 0, 1);

        // factor is the bar's fraction clamped to 0..1, so the bud's scale stays in range when
        // time is overdue or goalTime lies more than one interval away.
        Vector3 normalScale = new Vector3(1, 1, 1);
        tsubomi.transform.localScale = normalScale * factor;
    }

    void ChangeColor()
    {
        // Hue falls 72 degrees per second, one full cycle every 5 seconds, and wraps back into
        // range by adding 360.
        hue -= Time.deltaTime * 72;

        if (hue <= 0.0f)
        {
            hue += 360;
        }
		objColor = ColorHSV.FromHsv((int)hue, 240, 255);
        _RendererTsubomi.material.color = objColor;
    }
}
