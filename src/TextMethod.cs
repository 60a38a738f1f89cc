/*
 * Runs the scripted tutorial steps for the room, main and farm scenes. It moves the camera, the
 * god model and the baby with iTween, plays sounds and shows text by ID through TextManager. It
 * also drives naming the new pockle, writes the pockle's fresh save data and tutorial progress to
 * PlayerPrefs, and points the god's wand at UI buttons. inputName is shared state: GodSelectName
 * or the keyboard path (ShowKeyBoard, then Update, then ConfirmName) fills it, and
 * ShowSelectNameBox2nd and DecideName read it. A wand method such as TutorialFeeding, WandToFarm,
 * WandToInfoBox or WandToGame detaches the hand before the pointing tweens can move it, and
 * WandToGod, WandToGod2 or WandToGod3 puts it back.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// SceneのString Methodを格納するクラス
/// テキスト再生時に呼び出される
/// animatorをコントロールする
/// </summary>
public class TextMethod : SingletonMonoBehaviour<TextMethod>
{
	/// <summary>
	/// Stays null except between ShowKeyBoard and the frame in which Update reads the finished
	/// input.
	/// </summary>
	private TouchScreenKeyboard keyboard;	// 名前入力キーボード
	private bool isShowKeyboard;   // キーボード展開中かどうか
	private string inputName;		// 入力された名前

	//Methodで指定した値をRoomScriptに渡す
	private int _demoNo = 0;

	/// <summary>
	/// Polls the on-screen keyboard once per frame, because TouchScreenKeyboard reports completion
	/// only through its done flag.
	/// </summary>
	void Update () {
		// isShowKeyboard and the null check make sure one finished keyboard is handled only once.
		if( keyboard != null && keyboard.done && isShowKeyboard ){
			//	入力完了したら、文字をinputNameに格納して確認する
			inputName = keyboard.text;
			ConfirmName();
			// Clearing both the flag and the reference stops the next frame from calling
			// ConfirmName again on the same text.
			isShowKeyboard = false;
			keyboard = null;
		}
	}

	/// <summary>
	/// //////////////////////////////////////////////////
	/// チュートリアル
	/// </summary>

	/// <summary>
	/// ゴッドがカメラ移動したり、BGM流したりする
	/// </summary>
	private void CamToGod()
	{
		// The camera's parent rig moves, not the camera itself, so the camera keeps its local
		// offset while following the path for 8 seconds.
		iTween.MoveTo(Camera.main.transform.parent.gameObject, iTween.Hash(
			"path", iTweenPath.GetPath("CamToGod"),
			"easetype", iTween.EaseType.easeOutQuad,
			"time", 8));
		iTween.RotateTo(Camera.main.transform.parent.gameObject, iTween.Hash(
			"x", 0, "y", 0, "z", 0,
			"easeType", iTween.EaseType.easeOutQuad,
			"Time", 8));
		// The music fade (7 s) and the delayed Speak18 (7 s) end one second before the 8-second
		// camera move, so the line shows while the camera is still settling.
		StartCoroutine(SoundManager.Instance.FadeOutBGM(7.0f));
		// Invoke calls by string name, so renaming Speak18 silently breaks this step.
		Invoke("Speak18", 7.0f);
	}
	private void Speak18()
	{
		TextManager.Instance.DisplayText(18);
		DuckSound();
		RoomScript.Instance.flowerPot.SetActive(true);
	}
	private void DuckSound()
	{
		SoundManager.Instance.PlaySE(SoundManager.Instance.SE_shock);
	}
	private void GodBGM()
	{
		StartCoroutine(SoundManager.Instance.FadeInBGM(SoundManager.Instance.BGM_god, 4.0f));
		// Parenting the god to the camera rig makes it ride along with later rig tweens such as
		// CamToFlower. Clearing camTarget stops MoveCamera from tracking any object.
		RoomScript.Instance.god.transform.parent = Camera.main.transform.parent;
		Camera.main.GetComponent<MoveCamera>().camTarget = null;
	}

	/// <summary>
	/// ゴッドがカメラ移動したり、タップボタンが出たりする
	/// </summary>
	private void CamToFlower()
	{
		// The god's local move, the camera path and the DisplayTapMark delay all last 5 seconds,
		// so the tap mark appears once every tween has finished.
		iTween.MoveTo(RoomScript.Instance.god, iTween.Hash(
			"x", -0.47, "y", -0.4, "z", 0.5,
			"easetype", iTween.EaseType.easeOutQuad,
			"time", 5,
			"islocal", true));
		iTween.RotateTo(RoomScript.Instance.god, iTween.Hash(
			"x", 0, "y", 115, "z", 0,
			"easeType", iTween.EaseType.easeOutQuad,
			"Time", 5,
			"islocal", true));

		iTween.MoveTo(Camera.main.transform.parent.gameObject, iTween.Hash(
			"path", iTweenPath.GetPath("CamToFlower"),
			"easetype", iTween.EaseType.easeInOutQuad,
			"time", 5));
		iTween.RotateTo(Camera.main.transform.parent.gameObject, iTween.Hash(
			"x", 0, "y", 90, "z", 0,
			"easeType", iTween.EaseType.easeOutQuad,
			"Time", 5));
		// cameraAngle is a MoveCamera setting, set here at the same moment the rig starts toward
		// the flower.
		Camera.main.GetComponent<MoveCamera>().cameraAngle = 10.0f;

		Invoke("DisplayTapMark", 5.0f);
	}
	private void DisplayTapMark()
	{
		// ScaleFrom starts the mark at half size (0.5) and springs it to its normal scale in 0.4 s
		// with easeOutBack.
		SystemManager.PopUpPanel(RoomScript.Instance.tapMark, true);
		iTween.ScaleFrom(RoomScript.Instance.tapMark, iTween.Hash(
			"x", 0.5, "y", 0.5, "time", 0.4,
			"easeType", "easeOutBack"));
	}

	/// <summary>
	/// タップすると演出再生
	/// </summary>
	public void Speak41()
	{
		//チュートリアルじゃない場合は、変わったポックルのテキストを入れて生活中に戻る。
		if(RoomScript.Instance.isNewPockleBirthTime)
		{
			// When isNewPockleBirthTime is set, a fixed line is shown instead of script ID 41. The
			// 12-second camera climb and the 10-second music fade run in both branches.
			TextManager.Instance.DirectDeisplayText("サトコ", "すごいすごい！\nほんとニョキニョキ育ちますね！");
		}
		else
		{
			//41
			TextManager.Instance.DisplayText(41);
		}


		iTween.MoveTo(Camera.main.transform.parent.gameObject, iTween.Hash(
			"path", iTweenPath.GetPath("CamToFlowerTop"),
			"easetype", iTween.EaseType.easeInOutQuad,
			"time", 12));


		StartCoroutine(SoundManager.Instance.FadeOutBGM(10.0f));
	}

	/// <summary>
	/// ゴッドがしゃべり終わったらテキストIDを飛ばして、SEなども再生する
	/// </summary>
	public void Speak44()
	{
		SoundManager.Instance.PlayBGM(SoundManager.Instance.BGM_baby);

		//チュートリアルじゃない場合は、変わったポックルのテキストを入れて生活中に戻る。
		if(RoomScript.Instance.isNewPockleBirthTime)
		{
			// The same true/false split as Speak41: text 160 when isNewPockleBirthTime is set,
			// otherwise 44.
			TextManager.Instance.DisplayText(160);
		}
		else
		{
			//44
			TextManager.Instance.DisplayText(44);
		}
		//演出終わったらタップ判定をなしにしておく
		RoomScript.Instance.flowerCol.enabled = false;
	}
	private void BabySound()
	{
		SoundManager.Instance.PlaySE(SoundManager.Instance.SE_duck[1]);
	}

	/// <summary>
	/// BOXに移動する
	/// </summary>
	private void CamToBox()
	{
		//boxをatiive
		RoomScript.Instance.box.SetActive(true);
		//カメラが追うオブジェクト
		Camera.main.GetComponent<MoveCamera>().camTarget = RoomScript.Instance.baby;
		//ベビーをBOXまで移動
		iTween.MoveTo(RoomScript.Instance.baby, iTween.Hash(
			"path", iTweenPath.GetPath("BabyToBox"),
			"easetype", iTween.EaseType.easeOutQuad,
			"time", 7));
		//カメラをBOXまで移動
		iTween.MoveTo(Camera.main.transform.parent.gameObject, iTween.Hash(
			"path", iTweenPath.GetPath("CamToBox"),
			"easetype", iTween.EaseType.easeInOutQuad,
			"time", 7));
		//ゴッド左手下す
		iTween.MoveTo(RoomScript.Instance.god, iTween.Hash(
			"y", -0.6,
			"easeType", iTween.EaseType.easeOutQuad,
			"Time", 3,
			"islocal", true));
		//ゴッド正面向く
		iTween.RotateTo(RoomScript.Instance.god, iTween.Hash(
			"x", 0, "y", 135, "z", 0,
			"easeType", iTween.EaseType.easeOutQuad,
			"Time", 3,
			"islocal", true));

		// The throw sound plays 0.8 s into the 7-second flight, and Speak52 waits 8 s so the text
		// comes after both moves have ended.
		Invoke("ThrowSound", 0.8f);
		Invoke("Speak52", 8.0f);
	}
	private void ThrowSound()
	{
		SoundManager.Instance.PlaySE(SoundManager.Instance.SE_throw);
	}
	private void Speak52()
	{
		//52
		TextManager.Instance.DisplayText(52);
	}

	/// <summary>
	/// generationNumer 0
	/// 自分で決める/神様に決めてもらう
	/// のボタンを出す
	/// </summary>
	private void ShowSelectNameBox()
	{
		// First-time layout: the god-pick and self-pick buttons are shown and the decide button is
		// hidden, since no name exists yet.
		RoomScript.Instance.selectNameBox.SetActive(true);
		RoomScript.Instance.godSelectText.transform.parent.gameObject.SetActive(true);
		RoomScript.Instance.selfSelectText.transform.parent.gameObject.SetActive(true);
		RoomScript.Instance.decideText.transform.parent.gameObject.SetActive(false);
	}
	/// <summary>
	/// 神様が名前を決める
	/// </summary>
	public void GodSelectName()
	{
		// The name is stored in inputName before anything is shown, so ShowSelectNameBox2nd and
		// DecideName later use this same name.
		RoomScript.Instance.selectNameBox.SetActive(false);
		// 名前をスプレッドシートから取得
		inputName = RandomName();
		string godSay = "そうじゃなぁ\n「" + inputName + "」はどうじゃろ？";
		TextManager.Instance.DirectDeisplayText("神ぽっくる", godSay);
		// startNo and textNo are both set to 58, the same pair ConfirmName uses for an accepted
		// typed name, so a picked name and a typed one continue at the same point of the script.
		TextManager.Instance.startNo = 58;
		TextManager.Instance.textNo = 58;
	}
	string RandomName()
	{
		// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
		// nameList.Count - 1. With 20 names, it runs from 0 to 19.
		string name = CSVManager.Instance.GetText("name", UnityEngine.Random.Range(0, CSVManager.Instance.nameList.Count), 0);
		// Only an empty result triggers the fallback. Any non-empty text from the sheet is
		// returned as it is.
		if(name == string.Empty)
		{
			// Range(0, 5) yields 0 to 4, one value for each case below, so name is always set in
			// this branch.
			switch(UnityEngine.Random.Range(0, 5))
			{
				case 0:
				{
					name = "ふぁも";
					break;
				}
				case 1:
				{
					name = "しゃしゃまる";
					break;
				}
				case 2:
				{
					name = "マーティン";
					break;
				}
				case 3:
				{
					name = "げんたろう";
					break;
				}
				case 4:
				{
					name = "イボンヌ";
					break;
				}
			}
		}
		return name;
	}
	/// <summary>
	/// //////////////////////////////////////////////////
	/// 自分で名前を決める
	/// </summary>
	public void SelfSelectName()
	{
		// Text 56 is shown here. Opening the keyboard is a separate step (ShowKeyBoard), so the
		// keyboard does not appear during this call.
		RoomScript.Instance.selectNameBox.SetActive(false);
		TextManager.Instance.DisplayText(56);
	}
	private void ShowKeyBoard()
	{
		// Opens with an empty string, so an earlier name is never prefilled. Update picks up the
		// result once the keyboard reports done.
		keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.NamePhonePad);
		isShowKeyboard = true;
	}
	/// <summary>
	/// 名前を決めて問題なければ、次の文にすすむという確認をとる
	/// </summary>
	private void ConfirmName()
	{
		// Length counts UTF-16 code units. An empty entry restarts at 53, a 9-character name
		// restarts at 56, and a name like "ぽち" (length 2) goes to the confirm line and 58.
		if(0 == inputName.Length)
		{
			TextManager.Instance.DirectDeisplayText("神ぽっくる", "文字が入力されていないようじゃ\n名前をつけてあげて欲しいのじゃ");
			TextManager.Instance.startNo = 53;
			TextManager.Instance.textNo = 53;
		}
		else if(8 < inputName.Length)
		{
			TextManager.Instance.DirectDeisplayText("神ぽっくる", "むぅ、すこし名前が長いのう……\n8文字以内にしてもらいたいのじゃ");
			TextManager.Instance.startNo = 56;
			TextManager.Instance.textNo = 56;
		}
		else
		{
			string godSay = "「" + inputName + "」でいいんじゃな？";
			TextManager.Instance.DirectDeisplayText("神ぽっくる", godSay);
			TextManager.Instance.startNo = 58;
			TextManager.Instance.textNo = 58;
		}
	}

	/// <summary>
	/// ShowSelectNameBoxを応用
	/// </summary>
	private void ShowSelectNameBox2nd()
	{
		// Second-round layout: both pick buttons get new labels, and the decide button is shown
		// with the current inputName in its label.
		RoomScript.Instance.selectNameBox.SetActive(true);
		RoomScript.Instance.godSelectText.text = "神様にほかの名前を考えてもらう";
		RoomScript.Instance.godSelectText.transform.parent.gameObject.SetActive(true);
		RoomScript.Instance.selfSelectText.text = "自分でほかの名前を考える";
		RoomScript.Instance.selfSelectText.transform.parent.gameObject.SetActive(true);
		RoomScript.Instance.decideText.text = "「" + inputName + "」に決定";
		RoomScript.Instance.decideText.transform.parent.gameObject.SetActive(true);
	}

	/// <summary>
	/// //////////////////////////////////////////////////
	/// 名前決定する
	/// </summary>
	public void DecideName()
	{
		// Everything after the text setup resets the saved pockle, so this method is where a
		// chosen name becomes permanent.
		SoundManager.Instance.PlaySE(SoundManager.Instance.SE_coin);
		RoomScript.Instance.selectNameBox.SetActive(false);
		string godSay = "これからこの子は\n「" + inputName + "」なのじゃ！";
		TextManager.Instance.DirectDeisplayText("神ぽっくる", godSay);
		// Newborns continue the script at 82. The first tutorial pockle continues at 60.
		if(RoomScript.Instance.isNewPockleBirthTime)
		{
			TextManager.Instance.startNo = 82;
			TextManager.Instance.textNo = 82;
		}
		else
		{
			TextManager.Instance.startNo = 60;
			TextManager.Instance.textNo = 60;
		}

		//誕生時間の計測開始 
		int generationTime = 0;
		// This must read the old start time before the line below overwrites it. The elapsed time
		// is the life of the previous pockle, measured in seconds.
		if(PlayerPrefs.HasKey("TIME_GROW_START"))
		{
			string birthTime = PlayerPrefs.GetString("TIME_GROW_START");
			// The stored value is the Ticks string written below. For 2 hours, 72,000,000,000
			// ticks / 10,000,000 gives 7200 seconds.
			long birthTimeLong = Convert.ToInt64(birthTime);
			//現在　引き算　誕生時間　= 生存時間
			generationTime = (int)((DateTime.Now.Ticks - birthTimeLong) / TimeSpan.TicksPerSecond);	//単位は秒
		}
		// The clock restarts now for the new pockle, and the next DecideName will measure from
		// here.
		PlayerPrefs.SetString("TIME_GROW_START", DateTime.Now.Ticks.ToString());

		//全体で何代目となるか
		DataManager.Instance.latestPockleGeneration = PlayerPrefs.GetInt("LATEST_POCKLE_GENERATION") + 1;
		// GetInt returns 0 when the key is missing, so the first pockle becomes generation 1 and
		// each later DecideName adds one.
		PlayerPrefs.SetInt("LATEST_POCKLE_GENERATION", DataManager.Instance.latestPockleGeneration);
		//今のポックルが何代目となるか
		DataManager.Instance.nowPockleGeneration = DataManager.Instance.latestPockleGeneration;
		// The latest and the current generation are made equal, so the new pockle is always the
		// newest one.
		PlayerPrefs.SetInt("NOW_POCKLE_GENERATION", DataManager.Instance.latestPockleGeneration);

		// Each field is set in DataManager and written to PlayerPrefs with the same value, so
		// memory and storage agree after this call.
		DataManager.Instance.myPockleNo = 0;			// チュートリアル用のポックルナンバー
		PlayerPrefs.SetInt("MY_POCKLE_NO", DataManager.Instance.myPockleNo);
		DataManager.Instance.myPockleNickName = inputName;
		PlayerPrefs.SetString("MY_POCKLE_NICKNAME", DataManager.Instance.myPockleNickName);
		// The birthday is stored as display text built from the local date, not as a parseable
		// date.
		DataManager.Instance.myPockleBirthDay = DateTime.Now.Year + "年" + DateTime.Now.Month + "月" + DateTime.Now.Day + "日";
		PlayerPrefs.SetString("MY_POCKLE_BIRTHDAY", DataManager.Instance.myPockleBirthDay);
		DataManager.Instance.myPockleAge = 0;
		PlayerPrefs.SetInt("MY_POCKLE_AGE", DataManager.Instance.myPockleAge);
		DataManager.Instance.myPockleScale = 0.5f;
		PlayerPrefs.SetFloat("MY_POCKLE_SCALE", DataManager.Instance.myPockleScale);

		DataManager.Instance.mySnackPt = 0;
		PlayerPrefs.SetInt("MY_SNACK_PT", DataManager.Instance.mySnackPt);
		DataManager.Instance.myVegetablePt = 0;
		PlayerPrefs.SetInt("MY_VEGETABLE_PT", DataManager.Instance.myVegetablePt);
		DataManager.Instance.mySweetsPt = 0;
		PlayerPrefs.SetInt("MY_SWEETS_PT", DataManager.Instance.mySweetsPt);

		DataManager.Instance.myLovePt = 50.0f;			// ストーリー進行上この数値で良い　おやすみのタイミングでかなり落ちます
		PlayerPrefs.SetFloat("MY_LOVE_PT", DataManager.Instance.myLovePt);
		DataManager.Instance.sleepPoint = 100;
		PlayerPrefs.SetInt("SLEEP_POINT", DataManager.Instance.sleepPoint);
		// Called after SLEEP_POINT is written, so it runs with sleepPoint already at 100.
		DataManager.Instance.SaveSleepData(false);

		// ポックルの種族名取得
		DataManager.Instance.myPockleName_Ja = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[0].Name_Ja;
		// List.Find returns null if no sheet is named Character, and both lines would then throw.
		// The species name always comes from the first row.
		DataManager.Instance.myPockleName_En = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[0].Name_En;

		// おやすみ状態ではない
		PlayerPrefsEx.SetBool("IS_SLEEP", false);

		// Deleting these keys gives the new pockle no stored meal or petting time.
		PlayerPrefs.DeleteKey("LAST_MEAL_TIME");
		PlayerPrefs.DeleteKey("LAST_PETTING_TIME");


		//解析用カスタムイベント送信
		AnalyticsManager.Instance.SendEvent("Pockle", DataManager.Instance.myPockleNickName, "PockleName", 1);
		// The generation event needs a previous pockle, so the first generation sends only the
		// name event.
		if(DataManager.Instance.nowPockleGeneration >= 2)
		{
			// generationTime is the previous pockle's lifetime as computed above. It is 0 if
			// TIME_GROW_START was never saved.
			AnalyticsManager.Instance.SendEvent("Pockle", DataManager.Instance.latestPockleGeneration + "th", "Generatoon", generationTime);
		}
	}


	/// <summary>
	/// Room Transit Main
	/// </summary>
	private void TransitMain()
	{
		// チュートリアルフラグ セット るーむ
		if(PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") == 0)
		{
			// This step only moves progress from 0 to 1. The later steps use a "less than" check,
			// so a stored value never goes down.
			PlayerPrefs.SetInt("COMPLETE_TUTORIAL_NUMBER", 1);
		}

		// The progress flag is written before the scene change.
		SystemManager.Instance.ChangeScean("Main");
	}

	/// <summary>
	/// ///////////////////////////////////////////////////////////////
	/// Main Tutorial Feeding 
	/// </summary>
	private void TutorialFeeding()
	{
		// The wand object is the hand bone found by its full path under the god's rig. The path
		// must match the model's hierarchy, or Find returns null and the next line throws.
		UIManager.Instance.mainPanel.SetActive(true);
		MainScript.Instance.god_wand = MainScript.Instance.god.transform.Find("metarig/hips/spine/shoulder.R/upper_arm.R/forearm.R/hand").gameObject;
		// Parenting to the camera makes the later local coordinates camera-relative, so the wand
		// points at screen-fixed buttons.
		MainScript.Instance.god_wand.transform.parent = Camera.main.transform;
		WandToBtnMenu();	// ゴッドの杖ボタンのMenuを指す
	}
	/// <summary>
	/// ポップするゴッド持つところにを子から外す　iTweenは親子関係に弱い
	/// </summary>
	public void WandToBtnMenu(){
		
		if(MainScript.Instance.god_wand != null )
		{
			// The x offset is scaled by the screen's aspect divided by 1.7786666. At 1334x750 the
			// ratio is about 1.7787, so x stays 0.38. At 4:3 the ratio is 1.3333, so x becomes
			// about 0.285 and keeps the wand on the narrower screen.
			float _aspectRatio = 1.7786666f;
			float _aspect = (float)Screen.width / (float)Screen.height;
			iTween.MoveTo( MainScript.Instance.god_wand, iTween.Hash( "x", 0.38/_aspectRatio*_aspect, "y", -0.16, "z", 1.2, "easetype", iTween.EaseType.easeOutQuad, "time", 1.0f, "islocal", true));
			iTween.RotateTo( MainScript.Instance.god_wand, iTween.Hash( "x", 3.5f, "y", 117, "z", 136, "easetype", iTween.EaseType.easeOutQuad, "time", 1.0f, "islocal", true));
		}

	}
	/// <summary>
	///  ごはんボタンに向けた　ごはんをあげるのモーションを入れる
	/// </summary>
	public void WandToBtnFood()
	{
		// The same aspect scaling as WandToBtnMenu, shifted 0.26 further left. At 1334x750, x is
		// about 0.12.
		if(MainScript.Instance.god_wand != null)
		{
			float _aspectRatio = 1.7786666f;
			float _aspect = (float)Screen.width / (float)Screen.height;
			iTween.MoveTo(MainScript.Instance.god_wand, iTween.Hash( "x", 0.38/_aspectRatio*_aspect - 0.26f, "y", -0.07, "z", 1.2, "easetype", iTween.EaseType.easeOutQuad, "time", 0.6f, "islocal", true));
			iTween.RotateTo(MainScript.Instance.god_wand, iTween.Hash( "x", 50, "y", 210, "z", 220, "easetype", iTween.EaseType.easeOutQuad, "time", 0.6f, "islocal", true));	
		}
	}
	/// <summary>
	/// ごはんボタンから、初期値に戻してごはんを指す指定する
	/// </summary>
	public void WandToGod()
	{
		// Putting the hand back under the forearm with fixed local values returns it to its rest
		// pose on the god.
		MainScript.Instance.god_wand.transform.parent = MainScript.Instance.god.transform.Find("metarig/hips/spine/shoulder.R/upper_arm.R/forearm.R").transform;
		MainScript.Instance.god_wand.transform.localPosition = new Vector3(9.8f, -3.7f, -1.0f);
		MainScript.Instance.god_wand.transform.localEulerAngles = new Vector3(2.4f, 6.4f, 100.0f);
		// Clearing the reference makes later wand methods that check for null skip their tweens.
		MainScript.Instance.god_wand = null;
		// Invoke uses the string name, so DragFoodDemo must keep its name and stay parameterless.
		Invoke("DragFoodDemo", 0.5f);
	}
	/// <summary>
	/// ハンドポイントを表示して、デモを実演する
	/// </summary>
	public void DragFoodDemo()
	{
		UIManager.Instance.hand_point.SetActive(true);
		// hand_point jumps back to local (80, 220) on every pass, so each loop restarts from the
		// same spot.
		Vector3 handpoint = new Vector3(80.0f, 220.0f, 0.0f);
		UIManager.Instance.hand_point.GetComponent<RectTransform>().localPosition = handpoint;

		// The MoveTo step's oncomplete calls DragFoodDemo again by name, so the drag gesture keeps
		// repeating while this object exists.
		iTweenExtention.SerialPlay(UIManager.Instance.hand_point,
			new iTweenAction(iTween.ScaleFrom), iTween.Hash("x", 1.2, "y", 1.2, "time", 0.5f, "easeType", iTween.EaseType.easeOutQuad),
			new iTweenAction(iTween.MoveTo), iTween.Hash("x", 0, "y", -40, "easeType", iTween.EaseType.easeInOutQuad, "Time", 1.0, "islocal", true, "oncomplete", "DragFoodDemo", "onCompleteTarget", this.gameObject, "oncompleteparams", _demoNo)
		);
	}

	/// <summary>
	/// Farmに行く前のゴッドの杖の移動
	/// </summary>
	public void WandToFarm()
	{
		UIManager.Instance.mainPanel.SetActive(true);
		MainScript.Instance.god_wand = MainScript.Instance.god.transform.Find("metarig/hips/spine/shoulder.R/upper_arm.R/forearm.R/hand").gameObject;
		MainScript.Instance.god_wand.transform.parent = Camera.main.transform;

		float _aspectRatio = 1.7786666f;
		float _aspect = (float)Screen.width / (float)Screen.height;
		// Uses the same aspect scaling as the other wand methods, but with a negative base, so the
		// wand points to the left side of the screen.
		iTween.MoveTo(MainScript.Instance.god_wand, iTween.Hash(
			"x", -0.3/_aspectRatio*_aspect, "y", 0.13, "z", 1.2,
			"easetype", iTween.EaseType.easeOutQuad,
			"time", 1.2,
			"islocal", true));
		iTween.RotateTo(MainScript.Instance.god_wand, iTween.Hash(
			"x", 330, "y", 300, "z", 136,
			"easeType", iTween.EaseType.easeOutQuad,
			"Time", 1.2,
			"islocal", true));
		// Each component is integer 255 / 255, which is 1, so the farm button is set to opaque
		// white.
		UIManager.Instance.Btn_Farm.gameObject.GetComponent<Image>().color = new Color(255 / 255, 255 / 255, 255 / 255, 255 / 255);
	}
	private void TransitFarm()
	{
		// チュートリアルフラグ セット ごはん
		if(PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") < 2)
		{
			PlayerPrefs.SetInt("COMPLETE_TUTORIAL_NUMBER", 2);
		}

		SystemManager.Instance.ChangeScean("Farm");
	}

	/// <summary>
	/// ///////////////////////////////////////////////////////////////
	/// Farm Tutorial Harvest
	/// </summary>
	private void TutorialHarvest()
	{
		// _demoNo starts at 0 so the demo begins on flower[0].
		FarmScript.Instance.hand_point.SetActive(true);
		_demoNo = 0;
		DragFlowerDemo(_demoNo);
	}
	private void DragFlowerDemo(int _no)
	{
		// _demoNo is the index for the next call. It wraps at 5, so the hand visits flower[0] to
		// flower[4] and then flower[0] again. flower needs at least 5 entries.
		_demoNo = _demoNo + 1;
		if(_demoNo >= 5)
		{
			_demoNo = 0;
		}
		// Converting from world to screen with the main camera, then from screen to world with the
		// UI camera, places the hand over the flower in UI space.
		Vector3 handpoint = Camera.main.WorldToScreenPoint(FarmScript.Instance.flower[_no].transform.position);
		handpoint = FarmScript.Instance.UICamera.ScreenToWorldPoint(handpoint);
		// -1.5 places the hand below the flower, and z = 0 keeps it on the UI plane.
		handpoint.y = handpoint.y + -1.5f;
		handpoint.z = 0;
		FarmScript.Instance.hand_point.transform.position = handpoint;

		iTweenExtention.SerialPlay(FarmScript.Instance.hand_point,
			new iTweenAction(iTween.ScaleFrom), iTween.Hash("x", 1.2, "y", 1.2, "time", 0.5f, "easeType", iTween.EaseType.easeOutQuad),
			new iTweenAction(iTween.MoveTo), iTween.Hash("x", 0, "y", -150, "easeType", iTween.EaseType.easeInQuad, "Time", 1.5, "islocal", true, "oncomplete", "DragFlowerDemo", "onCompleteTarget", this.gameObject, "oncompleteparams", _demoNo)
		);
	}
	private void TransitMainTutorialFinish()
	{
		// Raises progress to 3 only if it is lower, then returns to Main.
		if(PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") < 3)
		{
			PlayerPrefs.SetInt("COMPLETE_TUTORIAL_NUMBER", 3);
		}

		SystemManager.Instance.ChangeScean("Main");
	}

	/// <summary>
	/// ///////////////////////////////////////////////////////////////
	/// Main Tutorial Status
	/// </summary>
	private void WandToInfoBox()
	{
		UIManager.Instance.mainPanel.SetActive(true);
		MainScript.Instance.god_wand = MainScript.Instance.god.transform.Find("metarig/hips/spine/shoulder.R/upper_arm.R/forearm.R/hand").gameObject;
		MainScript.Instance.god_wand.transform.parent = Camera.main.transform;
		// This check comes after god_wand was already used, so it does not guard the two lines
		// above.
		if(MainScript.Instance.god_wand != null)
		{
			float _aspectRatio = 1.7786666f;
			float _aspect = (float)Screen.width / (float)Screen.height;
			iTween.MoveTo(MainScript.Instance.god_wand, iTween.Hash(
				"x", -0.3/_aspectRatio*_aspect, "y", 0.1, "z", 1.2,
				"easetype", iTween.EaseType.easeOutQuad,
				"time", 1.2,
				"islocal", true));
			iTween.RotateTo(MainScript.Instance.god_wand, iTween.Hash(
				"x", 270, "y", 250, "z", 136,
				"easeType", iTween.EaseType.easeOutQuad,
				"Time", 1.2,
				"islocal", true));
		}
	}
	private void WandToHelp()
	{
		// The menu is opened first, so the Help button is on screen when the wand points at it.
		UIManager.Instance.OpenMenu();
		if(MainScript.Instance.god_wand != null)
		{
			float _aspectRatio = 1.7786666f;
			float _aspect = (float)Screen.width / (float)Screen.height;
			iTween.MoveTo(MainScript.Instance.god_wand, iTween.Hash("x", 0.34/_aspectRatio*_aspect, "y", -0.03, "z", 1.2, "easetype", iTween.EaseType.easeOutQuad, "time", 1.0f, "islocal", true));
			iTween.RotateTo(MainScript.Instance.god_wand, iTween.Hash("x", 300, "y", 117, "z", 136, "easetype", iTween.EaseType.easeOutQuad, "time", 1.0f, "islocal", true));
		}
	}
	public void WandToGod2()
	{
		MainScript.Instance.god_wand.transform.parent = MainScript.Instance.god.transform.Find("metarig/hips/spine/shoulder.R/upper_arm.R/forearm.R").transform;
		MainScript.Instance.god_wand.transform.localPosition = new Vector3(9.8f, -3.7f, -1.0f);
		MainScript.Instance.god_wand.transform.localEulerAngles = new Vector3(2.4f, 6.4f, 100.0f);
		MainScript.Instance.god_wand = null;
		// The wand goes back to the god as in WandToGod, but the menu is opened instead of
		// starting the food demo.
		UIManager.Instance.OpenMenu();
	}

	private void FinishTutorial()
	{
		// Progress only rises to 4. VanishGod then removes the god.
		if(PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") < 4)
		{
			PlayerPrefs.SetInt("COMPLETE_TUTORIAL_NUMBER", 4);
		}

		VanishGod();
	}
	private void VanishGod()
	{
		// The god rises 1 unit in 0.8 s. The destroy delay of 1.0 s lets that tween finish before
		// the object is removed.
		if(MainScript.Instance.god != null)
		{
			iTween.MoveTo(MainScript.Instance.god, iTween.Hash(
				"y", 1.0f,
				"easetype", iTween.EaseType.easeInBack,
				"time", 0.8f,
				"islocal", true));
			SoundManager.Instance.PlaySE(SoundManager.Instance.SE_throw);
			UIManager.Instance.mainPanel.SetActive(true);
		}
		Destroy(MainScript.Instance.god, 1.0f);
	}
	private void WalkRun()
	{
		// Sets the WalkRun trigger on the pockle's Animator. Its effect depends on the
		// controller's transitions.
		MainScript.Instance.myPockle.GetComponent<Animator>().SetTrigger("WalkRun");
	}
	private void WandToGame()
	{
		UIManager.Instance.mainPanel.SetActive(true);
		MainScript.Instance.god_wand = MainScript.Instance.god.transform.Find("metarig/hips/spine/shoulder.R/upper_arm.R/forearm.R/hand").gameObject;
		MainScript.Instance.god_wand.transform.parent = Camera.main.transform;
		if(MainScript.Instance.god_wand != null)
		{
			float _aspectRatio = 1.7786666f;
			float _aspect = (float)Screen.width / (float)Screen.height;
			iTween.MoveTo(MainScript.Instance.god_wand, iTween.Hash(
				"x", -0.3/_aspectRatio*_aspect, "y", 0, "z", 1.2,
				"easetype", iTween.EaseType.easeOutQuad,
				"time", 1.2,
				"islocal", true));
			iTween.RotateTo(MainScript.Instance.god_wand, iTween.Hash(
				"x", 330, "y", 300, "z", 136,
				"easeType", iTween.EaseType.easeOutQuad,
				"Time", 1.2,
				"islocal", true));
		}
	}
	/// <summary>
	/// Unlike WandToGame, this does not detach the wand. The tween runs only if an earlier step
	/// left god_wand set.
	/// </summary>
	private void WandToShop()
	{
		if(MainScript.Instance.god_wand != null)
		{
			float _aspectRatio = 1.7786666f;
			float _aspect = (float)Screen.width / (float)Screen.height;
			iTween.MoveTo(MainScript.Instance.god_wand, iTween.Hash(
				"x", -0.3/_aspectRatio*_aspect, "y", -0.12, "z", 1.2,
				"easetype", iTween.EaseType.easeOutQuad,
				"time", 0.6f,
				"islocal", true));
			iTween.RotateTo(MainScript.Instance.god_wand, iTween.Hash(
				"x", 330, "y", 300, "z", 136,
				"easeType", iTween.EaseType.easeOutQuad,
				"Time", 1.2,
				"islocal", true));
		}
	}
	public void WandToGod3()
	{
		// The null guard lets this run even when the wand was already returned, unlike WandToGod
		// and WandToGod2.
		if(MainScript.Instance.god_wand != null)
		{
			MainScript.Instance.god_wand.transform.parent = MainScript.Instance.god.transform.Find("metarig/hips/spine/shoulder.R/upper_arm.R/forearm.R").transform;
			MainScript.Instance.god_wand.transform.localPosition = new Vector3(9.8f, -3.7f, -1.0f);
			MainScript.Instance.god_wand.transform.localEulerAngles = new Vector3(2.4f, 6.4f, 100.0f);
			MainScript.Instance.god_wand = null;
		}
	}

	private void ScaleGameBtn()
	{
		// A pingPong loop scales the button to 1.3 and back without end, until ScaleOperationBtn
		// removes the iTween component.
		iTween.ScaleTo(RoomScript.Instance.btnGame, iTween.Hash(
			"x", 1.3, "y", 1.3,
			"easeType", iTween.EaseType.easeOutQuad, "loopType", "pingPong", "Time", 0.5f));
	}
	private void ScaleOperationBtn()
	{
		// Destroying the looping iTween stops the pulse, and resetting the scale to 1 undoes
		// whatever size it stopped at.
		if(RoomScript.Instance.btnGame.GetComponent<iTween>())
		{
			Destroy(RoomScript.Instance.btnGame.GetComponent<iTween>());
			RoomScript.Instance.btnGame.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		iTween.ScaleTo(RoomScript.Instance.btnOperation, iTween.Hash(
			"x", 1.3, "y", 1.3,
			"easeType", iTween.EaseType.easeOutQuad, "loopType", "pingPong", "Time", 0.5f));
	}
	private void ResetOperationBtn()
	{
		// Stops the operation button's pulse in the same way as the game button above.
		if(RoomScript.Instance.btnOperation.GetComponent<iTween>())
		{
			Destroy(RoomScript.Instance.btnOperation.GetComponent<iTween>());
			RoomScript.Instance.btnOperation.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
	}

	private void FinishRoomTutorial()
	{
		// Only raises progress, to 5 here and to 6 in FinishRoomTutorial2, so running them out of
		// order keeps the higher value.
		if(PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") < 5)
		{
			PlayerPrefs.SetInt("COMPLETE_TUTORIAL_NUMBER", 5);
		}
	}
	private void FinishRoomTutorial2()
	{
		if(PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") < 6)
		{
			PlayerPrefs.SetInt("COMPLETE_TUTORIAL_NUMBER", 6);
		}
	}
	private void FinishGrowAdult()
	{
		// Removes the god the same way as FinishTutorial but leaves tutorial progress unchanged.
		// Achievement 4 is granted here.
		VanishGod();
		DataManager.Instance.GetAchievement(4);	// Dr.ポックる
	}
}
