/*
 * Drives the room screen. On start it picks one of three set-ups from saved PlayerPrefs state: the
 * first-run prologue, the new-seed scene, or the normal room with coins, downloaded interior
 * pieces and possibly a visiting earlier-generation pockle with gifts. The play count is kept as
 * one timestamp, DataManager.Instance.fullGameTime, from which UpdateGameCount derives the seconds
 * left and 0 to 3 stars once per second; UseStar moves that time later and AddStar moves it
 * earlier. Starting a game runs StartUseAnimation, whose iTween callback MoveEscapeGameScene hands
 * control to the camera's EscapeGame. RetireGame then charges a star or a ticket, depending on the
 * isUseStar flag set during that animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class RoomScript : SingletonMonoBehaviour<RoomScript>
{
	[ReadOnly]
	public GameObject myPreviousPockle;

	public GameObject UnityAdsBtn;
	[Header("参照モデル")]
	public GameObject freewalk_model;
	public GameObject drop_1coin_Model;
	public GameObject drop_10coin_Model;
	public GameObject DropItemText_prefab;

	[Header("UIオブジェクト")]
	public Image[] gameCountStar;
	public Image ticketIcon;
	public Text gameCountText;
	public Text gameTicketText;
	[Space(10)]
	public Text myCoinText;
	public Text bestCoinText;
	public Text getCoinText;
	public Text resultMyCoinText;
	public Text resultBestCoinText;
	public Text resultGetCoinText;

	[Header("ゲームオブジェクト")]
	public GameObject btnGame;
	public GameObject btnOperation;
	public GameObject BlackBackGround;
	public GameObject useTicketIcon;
	public GameObject retryTicketIcon;
	public GameObject dropItemBox;

	[Space(10)]
	public GameObject roomPanel;
	public GameObject escapePanel;
	public GameObject selectGamePanel;
	public GameObject addTicketPanel;
	public GameObject top_bar;

	[Space(10)]
	public GameObject resultPopUp;
	public GameObject pausePopUp;

	[Space(10)]
	public GameObject gameTicketUnit;
	public GameObject starUnit;
	public GameObject scoreUnit;
	public GameObject bestScoreUnit;
	public GameObject countDownUnit;
	[Space(10)]
	public GameObject btnAddTicket;
	public Camera UICamera;

	[Header("おみやげ")]
	public Text presentText;
	[ReadOnly]
	public int timeToFull;
	[ReadOnly]
	public int playValue;
	[ReadOnly]
	public int instantMyCoin;


	[Space(10)]
	[Header("プロローグ用オブジェクト")]
	[ReadOnly]
	public GameObject god;
	public GameObject baby;
	public GameObject box;
	public GameObject box_cloth;
	public GameObject flowerPot;
	public Collider flowerCol;
	public GameObject prologueBox;
	public GameObject selectNameBox;
	public Text godSelectText;
	public Text selfSelectText;
	public Text decideText;
	public GameObject tapMark;

	[Header("プロローグ用パーティクル")]
	public GameObject particle_spray;

	[Header("プロローグ用参照モデル")]
	public GameObject god_model;

	[Header("プロローグ用フラグ")]
	[ReadOnly]
	public bool isStopCam;

	[Header("プロローグ用マテリアル")]
	public Material mudMat;




	[ReadOnly][Header("フラグ")]
	public bool isNewPockleBirthTime;
	[ReadOnly]
	public bool isUseStar;

	//private
	private float timer;
	private bool isOpenSelectGamePanel;
	/// <summary>
	/// Remembered so UpdatePresentValueText can rebuild the gift label after the visitor is
	/// created.
	/// </summary>
	private string nowPreviousPockleName = string.Empty;
	private string nowPreviousPockleLikeFoodName = string.Empty;
	
	/// <summary>
	/// Downloads one interior asset bundle and spawns the prefab with the same name as the bundle.
	/// LoadFromCacheOrDownload reuses the cached copy while the version number matches.
	/// Unload(false) frees the bundle data but keeps the spawned instance alive.
	/// </summary>
	IEnumerator RoomInteriorFromAssetBundle(string _assetName)
	{
		while (!Caching.ready) yield return null;

		string myURL = AssetBundleManager.Instance.AssetBundleURL + "gameobject/room/" + _assetName + ".unity3d";
		using (WWW www = WWW.LoadFromCacheOrDownload(myURL, AssetBundleManager.Instance.version))
		{
			yield return www;
			if (www.error != null)
			{
				DebugManager.LogError("WWWダウンロードにエラーがありました:" + myURL + "→" + www.error);
			}
			else
			{
				AssetBundle _bundle = www.assetBundle;
				Instantiate(_bundle.LoadAsset(_assetName) as GameObject);

				_bundle.Unload(false);
				_bundle = null;
			}
		}
	}
	void Awake()
	{
		// Runs in Awake so the ads ID is set before any Start method can try to show an ad.
		AdManager.Instance.SetUnityAdsID();
	}

	// Use this for initialization
	void Start()
	{
		//BGM再生
		SoundManager.Instance.PlayBGM(SoundManager.Instance.BGM_main);

		box.transform.localScale = box.transform.localScale * PlayerPrefs.GetFloat("MY_ROOM_SCALE");

		//チュートリアルをプレイしておらず且つ初期設定が終わっていなければ
		if (!PlayerPrefs.HasKey("COMPLETE_TUTORIAL_NUMBER") || PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") == 0)
		{
			//プロローグ表示
			prologueBox.SetActive(true);
			box.SetActive(false);
			box_cloth.SetActive(false);
			flowerPot.SetActive(false);
			mudMat.color = Color.white;

			roomPanel.SetActive(false);
			top_bar.SetActive(false);

			isStopCam = true;

			TextManager.Instance.DisplayText(1);

			//プロローグ表示
			god = Instantiate(god_model) as GameObject;
			god.transform.position = new Vector3(3.4f, 1.6f, 4.7f);
			god.transform.eulerAngles = new Vector3(0f, 180, 0f);

			Camera.main.transform.parent.gameObject.transform.localPosition = new Vector3(10f, 6f, -10f);
			Camera.main.transform.parent.gameObject.transform.localEulerAngles = new Vector3(0f, 316f, 0f);

			Camera.main.GetComponent<MoveCamera>().cameraAngle = 2f;

			WeatherManager.Instance.TimeHour = 20;
			WeatherManager.Instance.ChangeWeather();

			Application.targetFrameRate = 30;
		}
		else
		{
			// The flag is consumed once: clearing it right away means the next room load takes the
			// normal branch.
			if (PlayerPrefsEx.GetBool("NEW_POCKLE_BIRTH_TIME"))
			{
				isNewPockleBirthTime = true;
				PlayerPrefsEx.SetBool("NEW_POCKLE_BIRTH_TIME", false);

				prologueBox.SetActive(true);
				box.SetActive(true);

				flowerPot.SetActive(true);
				mudMat.color = Color.white;

				roomPanel.SetActive(false);
				top_bar.SetActive(false);

				isStopCam = true;

				TextManager.Instance.DirectDeisplayText("神ぽっくる", "新しい種を植えておいたから\nまた妖精水を吹きかけてほしいのじゃ");

				//プロローグ表示
				god = Instantiate(god_model) as GameObject;

				// Parented to the camera rig so the god model stays in front of the viewer at a
				// fixed local offset.
				god.transform.parent = Camera.main.transform.parent;
				god.transform.localPosition = new Vector3(-0.47f, -0.4f, 0.5f);
				god.transform.localEulerAngles = new Vector3(0f, 135f, 0f);

				Camera.main.transform.parent.gameObject.transform.localPosition = new Vector3(9.2f, 3.98f, 9f);
				Camera.main.transform.parent.gameObject.transform.localEulerAngles = new Vector3(0f, 90f, 0f);

				Camera.main.GetComponent<MoveCamera>().cameraAngle = 10f;
			}
			else
			{
				//ルームインテリアを読み込む
				if (CSVManager.Instance.roomInteriorList.Count != 0)
				{
					// Each interior piece loads in its own coroutine, so they may appear in any
					// order.
					for (int i = 0; i < CSVManager.Instance.roomInteriorList.Count; i++)
					{
						string _interior = CSVManager.Instance.roomInteriorList[i];
						StartCoroutine(RoomInteriorFromAssetBundle(_interior));
					}
				}

				//初期コインゲット
				for (int i = 0; i < 5; i++)
				{
					GameObject _dropItemGet = Instantiate(drop_1coin_Model) as GameObject;
					_dropItemGet.GetComponent<Rigidbody>().useGravity = false;
					_dropItemGet.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
					Vector3 pos = this.GetComponent<RoomRandomPos>().randomPos[UnityEngine.Random.Range(0, this.GetComponent<RoomRandomPos>().randomPos.Length)];
					pos.y = pos.y + 0.01f;
					_dropItemGet.transform.localPosition = pos;
					_dropItemGet.transform.localEulerAngles = new Vector3(0f, UnityEngine.Random.Range(0, 360), 0f);
					_dropItemGet.transform.parent = dropItemBox.transform;
				}

				// Must run before the tutorial check below, which reads myPreviousPockle to choose
				// the follow-up message.
				RoomCreatePreviousPockle();

				if (PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") < 5)
				{
					TextManager.Instance.DisplayText(180);
				}
				else if (PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") < 6 && myPreviousPockle != null)
				{
					TextManager.Instance.DisplayText(190);
				}

				UpdateGameCount();
				prologueBox.SetActive(false);
				box.SetActive(true);
				flowerPot.SetActive(false);
				roomPanel.SetActive(true);
				escapePanel.SetActive(false);

				gameTicketUnit.SetActive(true);
				starUnit.SetActive(true);
				scoreUnit.SetActive(false);
				bestScoreUnit.SetActive(false);

				UpdateGameCount();
				myCoinText.text = DataManager.Instance.myCoin + "";

				resultMyCoinText.text = DataManager.Instance.myCoin + "";
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		//1秒ごとゲーム回数更新
		timer += Time.deltaTime;
		if (timer >= 1)
		{
			timer -= 1;
			UpdateGameCount();
		}
	}

	/// <summary>
	/// Derives the star count from fullGameTime. Example: fullGameTime 1000 seconds ahead gives
	/// timeToFull 1000, which is above 900 but not above 1800, so playValue 1; the countdown then
	/// shows the remainder of timeToFull modulo DataManager.gameInterval as MM:SS.
	/// </summary>
	void UpdateGameCount()
	{
		timeToFull = (int)((DataManager.Instance.fullGameTime - System.DateTime.UtcNow.Ticks) / TimeSpan.TicksPerSecond);
		timeToFull = Mathf.Clamp(timeToFull, 0, 2700);
		playValue = 3 - timeToFull / DataManager.gameInterval;

		// These thresholds set the final playValue, so one star is regained at each 900-second
		// step.
		if (timeToFull > 1800)
			playValue = 0;
		else if (timeToFull > 900)
			playValue = 1;
		else if (timeToFull > 0)
			playValue = 2;
		else
			playValue = 3;

		if (playValue >= 3)
		{
			gameCountText.text = "MAX";
		}
		else
		{
			// The TimeSpan splits a seconds value into minutes and seconds, for example 125
			// becomes "02:05".
			TimeSpan time = new TimeSpan(0, 0, timeToFull % DataManager.gameInterval);
			gameCountText.text = string.Format(@"{0}{1}:{2}",
				string.Empty,
				time.Minutes.ToString("D2"),
				time.Seconds.ToString("D2"));
		}

		for (int i = 0; i < 3; i++)
		{
			// Lights the first playValue stars, left to right.
			gameCountStar[i].gameObject.SetActive(i < playValue);
		}

		gameTicketText.text = "x" + DataManager.Instance.itemValue[2];

		// Both ticket icons appear only when no star is left, meaning a ticket would be spent.
		useTicketIcon.SetActive(playValue <= 0);
		retryTicketIcon.SetActive(playValue <= 0);

		//回数が０で３０分が過ぎていたら動画広告表示
		if (playValue == 0 && Advertisement.isReady())
		{
			int elapsedTime = (int)((System.DateTime.UtcNow.Ticks - DataManager.Instance.lastWatchMovieAdTime) / TimeSpan.TicksPerSecond);

			// Requires more than 1800 seconds since the last ad, measured in UTC ticks.
			if (elapsedTime > 1800)
			{
				btnAddTicket.SetActive(true);
			}
		}

	}

	/// <summary>
	/// 広告を見てハートを追加
	/// </summary>
	public void WatchMovie()
	{
		//ハート一個追加
		DataManager.Instance.AddGameTicket(1);

		//Unity広告表示
		AdManager.Instance.ShowUnityAds();

		OpenAddTicketPanel(false);

		//広告を見た時間を保存
		DataManager.Instance.lastWatchMovieAdTime = System.DateTime.UtcNow.Ticks;
		// Ticks are saved as a string so the full long value survives in PlayerPrefs.
		PlayerPrefs.SetString("LAST_WATCH_MOVIE_AD_TIME", DataManager.Instance.lastWatchMovieAdTime.ToString());

		btnAddTicket.SetActive(false);
	}


	//プレイ回数を1回分回復(ドロップアイテム獲得毎に増える)
	public void AddStar()
	{
		SoundManager.Instance.PlaySE(SoundManager.Instance.SE_coin);

		// Pulling the full-refill time one interval earlier is the same as regaining one star.
		DataManager.Instance.fullGameTime -= DataManager.gameInterval * TimeSpan.TicksPerSecond;

		PlayerPrefs.SetString("FULL_GAME_TIME", DataManager.Instance.fullGameTime.ToString());
		UpdateGameCount();
	}

	/// <summary>
	/// Possibly spawns an earlier-generation pockle for today, along with its favourite-food gifts.
	/// PREVIOUS_POCKLE_DATE stores "day,hour". When the stored day of month differs from today's,
	/// the hour, the generation and the gift counter are rolled again. Example: a stored hour of 14
	/// makes the visitor appear from 14:00 until 16:59.
	/// </summary>
	public void RoomCreatePreviousPockle()
	{
		// Nothing is spawned until a second generation exists, since the random pick needs at
		// least one earlier generation.
		if (DataManager.Instance.latestPockleGeneration <= 1)
		{
			return;
		}

		int _day;
		int _hour;
		int generationNum = 0;

		if (PlayerPrefs.HasKey("PREVIOUS_POCKLE_DATE"))
		{
			_day = int.Parse(PlayerPrefs.GetString("PREVIOUS_POCKLE_DATE").Split(','.ToString().ToCharArray())[0]);
			_hour = int.Parse(PlayerPrefs.GetString("PREVIOUS_POCKLE_DATE").Split(','.ToString().ToCharArray())[1]);
			generationNum = PlayerPrefs.GetInt("PREVIOUS_POCKLE_GENERATION");

			if (_day != System.DateTime.Now.Day)
			{
				_day = System.DateTime.Now.Day;
				_hour = UnityEngine.Random.Range(0, 23);
				PlayerPrefs.SetString("PREVIOUS_POCKLE_DATE", _day + "," + _hour);

				// Random.Range with int arguments excludes the upper bound, so this picks 1 up to
				// latestPockleGeneration - 1.
				generationNum = UnityEngine.Random.Range(1, DataManager.Instance.latestPockleGeneration);
				PlayerPrefs.SetInt("PREVIOUS_POCKLE_GENERATION", generationNum);

				PlayerPrefs.SetInt("GET_DROP_ITEM_VALUE", 0);
			}
		}
		else
		{
			_day = System.DateTime.Now.Day;
			_hour = System.DateTime.Now.Hour;
			PlayerPrefs.SetString("PREVIOUS_POCKLE_DATE", _day + "," + _hour);

			generationNum = UnityEngine.Random.Range(1, DataManager.Instance.latestPockleGeneration);
			PlayerPrefs.SetInt("PREVIOUS_POCKLE_GENERATION", generationNum);

			// Resetting the collected-gift count means three gifts can be taken again on the new
			// day.
			PlayerPrefs.SetInt("GET_DROP_ITEM_VALUE", 0);
		}

		//現実の時間とpockleの生涯が対応している時
		if (System.DateTime.Now.Hour >= _hour)
		{
			if (System.DateTime.Now.Hour <= _hour + 2)
			{
				string[] pockleGenerationSheets = PlayerPrefsEx.GetStringArray("ARRAY_POCKLE_GENERATION");

				//1世代目はいないので、２世代目～最新世代の世代ランダムで値が飛んでくる
				string[] pockleGenerationInfo = UIManager.SplitPockleGeneration(pockleGenerationSheets[generationNum]);

				//pockleのNo取得
				int _pockleNo = int.Parse(pockleGenerationInfo[1]);

				float _pockleScale = float.Parse(pockleGenerationInfo[5], System.Globalization.CultureInfo.InvariantCulture);

				nowPreviousPockleName = pockleGenerationInfo[2];

				int _likeFoodValue = DataManager.Instance.characterSheet.sheets[0].list[_pockleNo].LikeFood;

				//特別好物
				if (_likeFoodValue == 20)
				{
					nowPreviousPockleLikeFoodName = "コイン10枚";
				}
				else
				{
					nowPreviousPockleLikeFoodName = DataManager.Instance.foodSheet.sheets[0].list[_likeFoodValue].Name_Ja;
				}

				string pockleName = DataManager.Instance.characterSheet.sheets[0].list[_pockleNo].Name_En;

				// If the chosen pockle matches the current one, nothing is spawned and
				// myPreviousPockle keeps its earlier value.
				if (_pockleNo == DataManager.Instance.myPockleNo)
				{
					DebugManager.Log("現在と名前がかぶった");
					return;
				}

				GameObject previousPockle = PockleManager.Instance.CreatePockle(pockleName, freewalk_model, _pockleScale);
				myPreviousPockle = previousPockle;

				CreatePockleDropItem(_likeFoodValue);
			}
		}
		presentText.gameObject.SetActive(myPreviousPockle != null);
	}

	/// <summary>
	/// Spawns the gifts still uncollected today: 3 minus GET_DROP_ITEM_VALUE. Example: one already
	/// taken gives two new items.
	/// </summary>
	void CreatePockleDropItem(int _likeFoodNo)
	{
		int _value = 3 - PlayerPrefs.GetInt("GET_DROP_ITEM_VALUE");

		//特別好物
		if (_likeFoodNo == 20)
		{
			for (int j = 0; j < _value; j++)
			{
				GameObject _dropItemGet = Instantiate(drop_10coin_Model) as GameObject;
				_dropItemGet.GetComponent<Rigidbody>().useGravity = false;
				_dropItemGet.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
				Vector3 pos = this.GetComponent<RoomRandomPos>().randomPos[UnityEngine.Random.Range(0, this.GetComponent<RoomRandomPos>().randomPos.Length)];
				_dropItemGet.transform.localPosition = pos;
				_dropItemGet.transform.localEulerAngles = new Vector3(0f, UnityEngine.Random.Range(0, 360), 0f);
				_dropItemGet.transform.parent = dropItemBox.transform;

			}
		}
		else
		{
			string foodPath = DataManager.Instance.foodSheet.sheets[0].list[_likeFoodNo].Name_En;

			for (int j = 0; j < _value; j++)
			{
				// Food prefabs load from Resources by their English name, so each sheet entry
				// needs a matching prefab under Prefab/Food.
				GameObject _dropItemObject = (GameObject)Instantiate(Resources.Load("Prefab/Food/" + foodPath));
				_dropItemObject.GetComponent<Renderer>().enabled = true;

				_dropItemObject.GetComponent<Rigidbody>().useGravity = false;
				_dropItemObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
				Vector3 pos = this.GetComponent<RoomRandomPos>().randomPos[UnityEngine.Random.Range(0, this.GetComponent<RoomRandomPos>().randomPos.Length)];

				// Per-food height offsets lift each model so it sits on the floor; food numbers
				// with no case here, such as 7 and 10, keep the base height.
				switch (_likeFoodNo)
				{
					case 0:
						pos.y = pos.y + 0.01f;
						break;
					case 1:
						pos.y = pos.y + 0.04f;
						break;
					case 2:
						pos.y = pos.y + 0.07f;
						break;
					case 3:
						pos.y = pos.y + 0.04f;//0.05% スケールが0.07のもの
						break;
					case 4:
						pos.y = pos.y + 0.04f;
						break;
					case 5:
						pos.y = pos.y + 0.03f;
						break;
					case 6:
						pos.y = pos.y + 0.04f;
						break;
					case 7:
						pos.y = pos.y;
						break;
					case 8:
						pos.y = pos.y + 0.04f;
						break;
					case 9:
						pos.y = pos.y + 0.06f;
						break;
					case 10:
						pos.y = pos.y;
						break;
					case 11:
						pos.y = pos.y + 0.04f;
						break;
					case 12:
						pos.y = pos.y + 0.04f;
						break;
					case 13:
						pos.y = pos.y + 0.04f;
						break;
					case 14:
						pos.y = pos.y + 0.042f;//0.05% スケールが0.07のもの
						break;
				}
				_dropItemObject.transform.localPosition = pos;
				// All food gifts are forced to a common 0.08 scale after their position is chosen.
				_dropItemObject.transform.localScale = new Vector3(0.08f, 0.08f, 0.08f);
				_dropItemObject.transform.localEulerAngles = new Vector3(0f, UnityEngine.Random.Range(0, 360), 0f);
				_dropItemObject.transform.parent = dropItemBox.transform;
				_dropItemObject.tag = "DropItem";
				// The tag and the DropItemInfo id identify the picked-up food elsewhere.
				_dropItemObject.AddComponent<DropItemInfo>().itemName = "food";
				_dropItemObject.GetComponent<DropItemInfo>().id = _likeFoodNo;
			}
		}

		UpdatePresentValueText();
	}

	/// <summary>
	/// When every gift is gone, the label shows only the visitor's name; otherwise it adds the food
	/// name and the remaining count.
	/// </summary>
	public void UpdatePresentValueText()
	{
		int _value = 3 - PlayerPrefs.GetInt("GET_DROP_ITEM_VALUE");

		if (_value == 0)
		{
			presentText.text = "「" + nowPreviousPockleName + "」出現中";
		}
		else
		{
			presentText.text = "「" + nowPreviousPockleName + "」& " + nowPreviousPockleLikeFoodName + "x" + _value + "個 出現中";
		}
	}

	/// <summary>
	/// ハート１個を消費
	/// </summary>
	public void UseStar()
	{
		SoundManager.Instance.PlaySE(SoundManager.Instance.SE_get);

		// Expects playValue of at least 1, since it hides the rightmost lit star at index
		// playValue - 1.
		GameObject displayObj = gameCountStar[playValue - 1].gameObject;
		displayObj.SetActive(false);

		//15分
		long oneStarTime = DataManager.gameInterval * TimeSpan.TicksPerSecond;
		long now = System.DateTime.UtcNow.Ticks;

		//ハートが全回復している場合
		if (timeToFull <= 0)
		{
			DataManager.Instance.fullGameTime = now + oneStarTime;
		}
		//ハートが１～２個回復している場合
		else if (timeToFull <= 1800)
		{
			DataManager.Instance.fullGameTime += oneStarTime;
		}
		//ハートが回復していない場合
		else
		{
			DataManager.Instance.fullGameTime = now + oneStarTime * 3;
		}

		PlayerPrefs.SetString("FULL_GAME_TIME", DataManager.Instance.fullGameTime.ToString());
	}

	/// <summary>
	/// Picks the icon to animate: with no star left it is the ticket icon, otherwise the rightmost
	/// lit star.
	/// </summary>
	void StartUseAnimation()
	{
		GameObject iconObj = null;

		//エフェクトを出す対象を決める
		switch (playValue)
		{
			case 0:
				iconObj = ticketIcon.gameObject;
				break;
			case 1:
				iconObj = gameCountStar[0].gameObject;
				break;
			case 2:
				iconObj = gameCountStar[1].gameObject;
				break;
			case 3:
				iconObj = gameCountStar[2].gameObject;
				break;
		}

		if (playValue > 0)
		{
			isUseStar = true;
		}

		SoundManager.Instance.PlaySE(SoundManager.Instance.SE_coin);

		//フェードしながら消える
		StartCoroutine(SystemManager.FadeImage(iconObj, 1.0f, 0, false));

		//拡大して消える
		iTween.ScaleTo(
			iconObj.gameObject,
			iTween.Hash(
				"x", 3,
				"y", 3,
				"easeType", iTween.EaseType.easeOutCubic,
				"time", 1.0f,
				"oncomplete", "MoveEscapeGameScene",
				"onCompleteTarget", this.gameObject,
				"oncompleteparams", iconObj
			)
		);
	}

	public void PlayEscapeGame()
	{
		// A game can start with either a star or a ticket; itemValue[2] is the ticket count.
		if (playValue > 0 || (DataManager.Instance.itemValue[2] > 0))
		{
			roomPanel.SetActive(false);
			btnAddTicket.SetActive(false);

			StartUseAnimation();
		}
		else
		{
			CheckCanDisplayAddHeartBox();
		}
	}

	/// <summary>
	/// Swaps camera control from room movement to the escape game, then restores the icon's scale
	/// and alpha so it can be shown again later.
	/// </summary>
	void MoveEscapeGameScene(GameObject _fadeOutImage)
	{
		dropItemBox.SetActive(false);
		Camera.main.GetComponent<MoveCamera>().enabled = false;
		Camera.main.GetComponent<EscapeGame>().enabled = true;
		Camera.main.GetComponent<EscapeGame>().StartGame();

		OpenSelecetGame(false);

		//おわり
		_fadeOutImage.transform.localScale = new Vector3(1f, 1f, 1f);
		_fadeOutImage.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
	}

	/// <summary>
	/// With no star and no ticket, this offers the ad panel if the ad button is visible; otherwise
	/// it shakes the counters and plays a sound as a refusal.
	/// </summary>
	void CheckCanDisplayAddHeartBox()
	{
		if (btnAddTicket.activeSelf)
		{
			OpenAddTicketPanel(true);
		}
		else
		{
			iTween.ShakeScale(starUnit, iTween.Hash("y", 1.1, "time", 1f));
			iTween.ShakeScale(gameTicketUnit, iTween.Hash("y", 1.1, "time", 1f));

			SoundManager.Instance.PlaySE(SoundManager.Instance.SE_duck[0]);
		}
	}

	public void OpenSelecetGame(bool _open)
	{
		if (_open)
		{
			SystemManager.PopUpPanel(selectGamePanel, true);
			StartCoroutine(SystemManager.FadeBlack(BlackBackGround, 0.3f, 0.58f, true));
			isOpenSelectGamePanel = true;
		}
		else
		{
			SystemManager.PopUpPanel(selectGamePanel, false);
			BlackBackGround.SetActive(false);
			isOpenSelectGamePanel = false;
		}
	}

	public void OpenAddTicketPanel(bool display)
	{
		iTween.EaseType easeType = iTween.EaseType.easeOutBack;

		float animatonTime = 0.6f;

		if (display)
		{
			// The panel is reset to the origin first so MoveFrom slides it down from 700 units
			// above into place.
			addTicketPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
			addTicketPanel.SetActive(true);
			iTween.MoveFrom(addTicketPanel, iTween.Hash("y", 700, "easeType", easeType, "time", animatonTime, "islocal", true));

			// Checked so an open select-game panel does not fade its backdrop in a second time.
			if (!BlackBackGround.activeSelf)
			{
				StartCoroutine(SystemManager.FadeBlack(BlackBackGround, 0.3f, 0.58f, true));
			}

			// A disabled MoveCamera means an escape game is running, so the result popup slides
			// out of the way.
			if (!Camera.main.GetComponent<MoveCamera>().enabled)
			{
				iTween.MoveTo(resultPopUp, iTween.Hash("y", -700, "easeType", easeType, "time", animatonTime, "islocal", true));
			}

			//開いている場合は消す
			if (isOpenSelectGamePanel)
			{
				iTween.MoveTo(selectGamePanel, iTween.Hash("y", -700, "easeType", easeType, "time", animatonTime, "islocal", true));
			}
		}
		else
		{
			// HideAddTicketPanel runs only after the slide-out finishes, so the panel stays
			// visible while it moves.
			iTween.MoveTo(
				addTicketPanel,
				iTween.Hash("y", 700, "easeType", easeType, "time", animatonTime, "islocal", true, "oncomplete", "HideAddTicketPanel", "onCompleteTarget", this.gameObject)
			);

			//カメラが操作可能で、ゲームを選ぶパネルを開いていない場合、黒背景は閉じる
			if (Camera.main.GetComponent<MoveCamera>().enabled && !isOpenSelectGamePanel)
			{
				StartCoroutine(SystemManager.FadeBlack(BlackBackGround, 0.3f, 0.58f, false));
			}

			if (!Camera.main.GetComponent<MoveCamera>().enabled)
			{
				iTween.MoveTo(resultPopUp, iTween.Hash("y", 0, "easeType", easeType, "time", animatonTime, "islocal", true));
			}

			//開いている場合は戻す
			if (isOpenSelectGamePanel)
			{
				iTween.MoveTo(selectGamePanel, iTween.Hash("y", 0, "easeType", easeType, "time", animatonTime, "islocal", true));
			}
		}
	}

	void HideAddTicketPanel()
	{
		SystemManager.PopUpPanel(addTicketPanel, false);
	}

	public void PauseGame()
	{
		// A time scale of 0 also stops Update's timer, which uses Time.deltaTime, so the star
		// display stops refreshing while paused.
		Time.timeScale = 0;
		SoundManager.Instance.PauseBGM();

		pausePopUp.SetActive(true);
	}

	public void ResumeGame()
	{
		Time.timeScale = 1;
		// PauseBGM toggles, so this plays again the music that PauseGame paused.
		SoundManager.Instance.PauseBGM();
		pausePopUp.SetActive(false);
	}

	/// <summary>
	/// Needs the same star-or-ticket check as PlayEscapeGame. Pockles and in-game coins are cleared
	/// before the next round starts.
	/// </summary>
	public void RetryGame()
	{
		//回数が残っているか有料アイテムを持っている場合
		if (playValue > 0 || (DataManager.Instance.itemValue[2] > 0))
		{
			//選ぶ用ポックルの削除
			foreach (Transform _body in PockleManager.Instance.pockleBox.transform)
			{
				Destroy(_body.gameObject);
			}

			//ゲーム中のコインの削除
			if (Camera.main.GetComponent<EscapeGame>().enabled == true)
			{
				foreach (Transform _coin in Camera.main.GetComponent<EscapeGame>().coinBox.transform)
				{
					Destroy(_coin.gameObject);
				}

				// The use animation only runs while EscapeGame is active; its callback then
				// restarts the game.
				StartUseAnimation();
			}

			StartCoroutine(SystemManager.FadeBlack(BlackBackGround, 1f, 0.58f, false));
			resultPopUp.SetActive(false);
		}
		else
		{
			CheckCanDisplayAddHeartBox();
		}
	}

	//リタイヤするとルームへ戻る
	public void RetireGame()
	{
		//星を使用している場合
		if (RoomScript.Instance.isUseStar)
		{
			DebugManager.Log("星使用");
			RoomScript.Instance.UseStar();
			RoomScript.Instance.isUseStar = false;
		}
		//チケットを使用している場合
		else
		{
			// Without a star in use, the round was paid with a ticket, so one ticket is removed
			// here.
			DataManager.Instance.AddGameTicket(-1);
		}

		//スコアに応じたコインをもらう
		DataManager.Instance.AddCoin(Camera.main.GetComponent<EscapeGame>().getCoin);

		// The round ends here, as a catch ends it, so no hunter can finish it once more.
		Camera.main.GetComponent<EscapeGame>().isPlayingGame = false;
		ReturnRoom();
	}

	//ゲーム画面から戻る
	public void ReturnRoom()
	{
		// Reset because ReturnRoom can be reached from a paused game.
		Time.timeScale = 1;

		//リザルトで徐々に増えるコインを表示したのが０になるように
		Camera.main.GetComponent<EscapeGame>().getCoin = 0;

		SystemManager.Instance.ChangeScean("Room");
	}

	/// <summary>
	/// Jumps the counter to one below the total so the next step of UpdateTotalCoin finishes the
	/// count. Example: at 40 of 100 it jumps to 99, and the next step shows 100.
	/// </summary>
	public void SkipCoinCount()
	{
		if (instantMyCoin < DataManager.Instance.myCoin)
		{
			instantMyCoin = DataManager.Instance.myCoin - 1;
			Camera.main.GetComponent<EscapeGame>().getCoin = 1;
		}
	}

	//카운트
	public IEnumerator UpdateTotalCoin(float waittime)
	{
		yield return new WaitForSeconds(waittime);

		while (instantMyCoin < DataManager.Instance.myCoin)
		{
			float time = 0;
			while (time <= 0.06f)
			{
				time += Time.deltaTime;
				yield return null;
			}

			instantMyCoin++;

			myCoinText.text = instantMyCoin + "";
			resultMyCoinText.text = instantMyCoin + "";

			SoundManager.Instance.PlaySE(SoundManager.Instance.SE_coin);
			yield return null;
		}

		// Only the room text is snapped to the final total; the result text keeps the last counted
		// value.
		myCoinText.text = DataManager.Instance.myCoin + "";
	}
}
