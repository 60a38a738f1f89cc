/*
 * Runs the shop screen: a buy side that fills ContentBox with cards from the CSV lists a few per
 * frame, a sell side that builds one card per owned asset at once, and an item tab (panel 7) with
 * fixed items. currentPanelNo (1 to 6 for the furniture, wall and floor categories, 7 for items,
 * 10 for debug) and isSellSide together decide which dictionary, CSV list and prefab each method
 * uses. Switching tab or side destroys every card and resets createdNo and displayedNo, so Update
 * can refill the buy side. SelectItem or SelectItem_Sell stores currentItemCard and opens a popup;
 * ExchangeItem or SellItem then changes DataManager's data, saves it to PlayerPrefs, adjusts coins
 * and closes the popup, which clears the stored card and 3D preview. CheckHasValue runs after
 * these changes to refresh the remaining-count text and the full-category flag that SelectItem
 * checks.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// ショップの実行スクリプト
/// </summary>
public class ShopScript : SingletonMonoBehaviour<ShopScript>
{
	/// <summary>
	/// isSellSide is true while the sell side is shown; Update builds no cards then, and only
	/// ChangeTradeSide flips it.
	/// </summary>
	[Header("フラグ")]
	public bool isSellSide = false;
	/// <summary>
	/// 1 table, 2 chair, 3 bed, 4 other, 5 wall, 6 floor, 7 item tab, 10 debug panel; nearly every
	/// method switches on this number, so a new category needs a case in each of those switches.
	/// </summary>
	public int currentPanelNo;
	/// <summary>
	/// Set by CheckHasValue when the category total has reached its cap on the buy side; SelectItem
	/// refuses to open the popup while it is true, except on panel 7.
	/// </summary>
	public bool isMaxCategoryHasValue = false;

	[Header("参照モデル")]
	public GameObject shopCardPrefab_AssetBundle;
	public GameObject shopCardPrefab_Resource;
	public GameObject shopCardPrefab_CantExchange;
	public GameObject sellCardPrefab;
	public GameObject godPosObj;

	[Header("ゲームオブジェクト")]
	public GameObject god;
	public GameObject ContentBox;
	public GameObject BlackBackGround;
	public GameObject myCoinUnit;
	public GameObject backGroundWall;
	public GameObject DebugTab;

	[Header("課金")]
	public GameObject btnPurchaseCoin;
	public GameObject purchaseComfirmPanel;
	public Text purchaseComfirmText;
	public GameObject purchaseComfirmPopupBG;
	public GameObject purchaseComfirmBtnOK;

	/// <summary>
	/// currentItemCard is the card whose popup is open; it is set by SelectItem or SelectItem_Sell
	/// and set to null when the popup closes, so ExchangeItem and SellItem only work while a popup
	/// is open.
	/// </summary>
	[Header("インスタント変数")]
	public GameObject currentItemCard;
	/// <summary>
	/// The 3D preview made for the popup; destroyed by DisplayExchangeBox(false) or
	/// DisplaySaleBox(false).
	/// </summary>
	public GameObject currentItem3D;
	/// <summary>
	/// Next CSV id that Update passes to SetCardCategory; it counts every id tried, whether or not
	/// a card came out of it.
	/// </summary>
	public int createdNo = 0;
	/// <summary>
	/// Base of Update's build window: cards are built only while createdNo is below displayedNo +
	/// 10, clamped to the list size.
	/// </summary>
	public int displayedNo = 0;
	/// <summary>
	/// Count of achievements with a value of 2 or more, taken once in Start; InstantiateCard
	/// compares it with the thresholds that unlock the ranger doll cards.
	/// </summary>
	public int getAchievementValue = 0;

	[Header("購入画面")]
	public GameObject exchangeBox;
	public Image popUpItemBackImage;
	public Text popUpNameText;
	public Text popUpPriceText;
	public Text popUpValueText;
	public RawImage popUpImage;
	public Image btnExchange;

	[Header("売却画面")]
	public GameObject saleBox;
	public Image popUpItemBackImage_sale;
	public Text popUpNameText_sale;
	public Text popUpPriceText_sale;
	public Text popUpValueText_sale;
	public RawImage popUpImage_sale;

	[Header("UIオブジェクト")]
	public Text coinText;
	public Image[] tab;
	public Image changebuysellBtnImage;
	public Text categoryHasValueText;

	/// <summary>
	/// Caps on the total number owned per category, summed over every asset in that category's
	/// dictionary rather than per asset; CheckHasValue subtracts the total from these.
	/// </summary>
	static int maxHasValueTable = 20;
	static int maxHasValueChair = 20;
	static int maxHasValueBed = 20;
	static int maxHasValueOther = 40;
	static int maxHasValueWall = 20;
	static int maxHasValueFloor = 20;

	[Header("テクスチャー")]
	public Texture blue_bg;
	public Texture pink_bg;

	[Header("スプライト")]
	public Sprite buy_image;
	public Sprite sell_image;

	[Header("AssetBundle")]
	[ReadOnly] public bool isLoadAssetbundle = false;


	void Start()
	{
		SoundManager.Instance.PlayBGM(SoundManager.Instance.BGM_shop);

		//【インスタンス変数】を初期化する
		exchangeBox.SetActive(false);
		BlackBackGround.SetActive(false);

		//所持コインを表示する
		coinText.text = DataManager.Instance.myCoin + string.Empty;

		//神のポジションを移動する
		Vector3 pos = godPosObj.transform.position;
		// The god object takes the marker's x and y but is forced to z 0.
		pos.z = 0f;
		god.transform.position = pos;

		//初期化
		currentPanelNo = 1;
		// Start opens on the table tab of the buy side; createdNo and displayedNo start at 0, so
		// Update builds ids 0 to 9 first.
		ChangeTabColor(currentPanelNo);
		CheckHasValue();

		//解除済み（2以上）の実績数を数える
		for (int i = 0; i < DataManager.Instance.getAchievement.Length; i++)
		{
			if (DataManager.Instance.getAchievement[i] >= 2)
			{
				getAchievementValue++;
			}
		}

		//デバッグモードの場合タブを出す
		if (DataManager.Instance.isDebug)
		{
			DebugTab.SetActive(true);
		}
	}

	void Update()
	{
		//もしアイテムのタブを押していたら以下の処理は無視する
		if (currentPanelNo == 7)
		{
			// Item tab cards are made all at once by ChangeCategory, so the per-frame builder
			// stays off there.
			return;
		}

		//【合計個数】が一定以下なら
		if (createdNo < 100)
		{
			//【表示数】が【合計個数】より小さくなったら
			int maxValue = 0;
			// Nothing is built while selling; the enclosing check also stops building after 100
			// ids per tab, whatever the list size.
			if (!isSellSide)
			{
				string category = string.Empty;
				switch (currentPanelNo)
				{
					case 1:
						category = "table";
						maxValue = CSVManager.Instance.shopTableList.Count;
						break;
					case 2:
						category = "chair";
						maxValue = CSVManager.Instance.shopChairList.Count;
						break;
					case 3:
						category = "bed";
						maxValue = CSVManager.Instance.shopBedList.Count;
						break;
					case 4:
						category = "other";
						maxValue = CSVManager.Instance.shopOtherList.Count;
						break;
					case 5:
						category = "wall";
						maxValue = CSVManager.Instance.shopWallList.Count;
						break;
					case 6:
						category = "floor";
						maxValue = CSVManager.Instance.shopFloorList.Count;
						break;
				}

				// At most one card per frame. Example: displayedNo 1 and a table list of 30 give a
				// limit of 11, so ids 1 to 10 are built over ten frames; with only 5 entries the
				// limit clamps to 5. On panel 10 no case matches, maxValue stays 0 and nothing is
				// built.
				if (createdNo < Mathf.Clamp(displayedNo + 10, 0, maxValue))
				{
					SetCardCategory(createdNo, category);
				}
			}
		}
	}

	/// <summary>
	/// 販売のタグを表示を変更する
	/// </summary>
	public void ChangeTradeSide()
	{
		// Each flip throws away all cards and rebuilds the current category on the other side.
		isSellSide = !isSellSide;

		//子供を全部削除する
		foreach (Transform n in ContentBox.transform) {
			Destroy(n.gameObject);
		}

		//インスタント変数を初期化する
		createdNo = 1;
		// Reset to 1 so that, when this flip lands on the buy side, Update refills from id 1.
		displayedNo = 1;

		// The item tab exists only on the buy side, so leaving it falls back to the table tab.
		if (currentPanelNo == 7) {
			currentPanelNo = 1;
		}

		ChangeTabColor(currentPanelNo);

		// tab must have at least eight entries; index 7 is the item tab, hidden while selling and
		// shown again when buying.
		if (isSellSide)
		{
			//買うのボタンの表示
			changebuysellBtnImage.sprite = buy_image;

			//(背景テクスチャ貼り替え実装前)背景壁色ピンク表示
			backGroundWall.GetComponent<Renderer>().material.mainTexture = pink_bg;

			//アイテムのタブを非表示にする
			tab[7].gameObject.SetActive(false);
		}
		else
		{
			//売るのボタンの表示
			changebuysellBtnImage.sprite = sell_image;

			//(背景テクスチャ実装前)背景壁青表示
			backGroundWall.GetComponent<Renderer>().material.mainTexture = blue_bg;

			//アイテムのタブを表示する
			tab[7].gameObject.SetActive(true);
		}

		//売却側のオブジェクトを出す
		if (isSellSide)
		{
			// The sell side is built in this one pass instead of by Update; afterwards the grid is
			// set back to two columns, undoing the single column of the item tab.
			InstantiateCard_Sell();
		}

		//これはカードを2個並ぶようにする
		ContentBox.GetComponent<GridLayoutGroup>().constraintCount = 2;

		//カテゴリカウント数を確認する
		CheckHasValue();
	}

	/// <summary>
	/// Resourseフォルダにデバックのカードを作り出す
	/// </summary>
	public void ResourseFolderInterior(string name)
	{
		// Only in debug mode: one card per given asset name, with category "debug" and card number
		// 0, and no price or stock set.
		if (DataManager.Instance.isDebug)
		{
			GameObject card = Instantiate(shopCardPrefab_AssetBundle) as GameObject;
			ShopItemInfo script = card.GetComponent<ShopItemInfo>();
			script.cardNo = 0;			//CSV内のID列に対応
			script.myCategory = "debug";		//CSV内のカテゴリ列に対応
			script.myAssetName = name;

			//パネルのカードはすべて3Dオブジェット立体物
			script.is3D = true;

			//子オブジェクト化
			card.transform.SetParent(ContentBox.transform);

			//子オブジェクトの座標とサイズ調整
			RectTransform rtf = card.GetComponent<RectTransform>();
			rtf.localScale = new Vector3(1f, 1f, 1f);
			rtf.localPosition = new Vector3(0f, 0f, 0f);
		}
	}

	/// <summary>
	/// カテゴリ別にカードの表示を変更する
	/// </summary>
	public void ChangeCategory(int no)
	{
		// Choosing the tab already shown does nothing, so its cards are kept as they are.
		if (currentPanelNo == no) {
			return;
		}

		//オブジェクトをすべて削除する
		foreach (Transform n in ContentBox.transform) {
			Destroy(n.gameObject);
		}

		currentPanelNo = no;

		//デバック専用のパネル
		if (currentPanelNo == 10 && DataManager.Instance.isDebug)
		{
			for (int i = 0; i < DataManager.Instance.debugInteriorName.Length; i++)
			{
				ResourseFolderInterior(DataManager.Instance.debugInteriorName[i]);
			}
			// The debug panel returns early, so the tab colours stay on the previous tab and
			// CheckHasValue is not run; Update builds nothing there because panel 10 matches no
			// category.
			return;
		}

		ChangeTabColor(currentPanelNo);

		//売却側なら
		if (isSellSide)
		{
			InstantiateCard_Sell();
		}
		else
		{
			//購入側ならインスタント変数を初期化する
			createdNo = 1;
			// Reset so Update starts building the new category from id 1.
			displayedNo = 1;
			if (currentPanelNo == 7)
			{
				// The label shows the next box level as itemValue[4] + 2, e.g. an itemValue[4] of
				// 2 reads LV4; the last argument indexes itemValue and picks the price in
				// SetItemCard.
				SetItemCard("box_extention", "<size=24>BOX拡張 → LV" + (DataManager.Instance.itemValue[4] + 2) + "\n</size><color=#FFC01DFF><size=16>効果：BOXサイズアップ</size></color>", 4);
				SetItemCard("ojinamin", "<size=24>オジナミン</size>\n<color=#FFC01DFF><size=16>効果：ハート150pt分</size></color>", 1);
				SetItemCard("ojinaminEX", "<size=24>オジナミンEX</size>\n<color=#FFC01DFF><size=16>効果：ハート500pt分</size></color>", 0);
				// Item cards are laid out in one column, every other buy tab in two.
				ContentBox.GetComponent<GridLayoutGroup>().constraintCount = 1;
			}
			else
			{
				ContentBox.GetComponent<GridLayoutGroup>().constraintCount = 2;
			}
		}

		//カテゴリカウント数を確認する
		CheckHasValue();
	}

	/// <summary>
	/// 所持しているカテゴリカウントを確認する
	/// </summary>
	public void CheckHasValue()
	{
		// Panels 7 and 10 match no case below, so the name stays empty and the sums stay 0.
		string categoryName = string.Empty;
		int hasValue = 0;
		int maxValue = 0;

		// Starts as an empty dictionary so panels without a case sum to 0.
		Dictionary<string, int> nowDic = new Dictionary<string, int>();

		switch(currentPanelNo)
		{
			case 1:
				categoryName = "テーブル";
				nowDic = DataManager.Instance.DictMyTable;
				maxValue = maxHasValueTable;
				break;

			case 2:
				categoryName = "いす";
				nowDic = DataManager.Instance.DictMyChair;
				maxValue = maxHasValueChair;
				break;

			case 3:
				categoryName = "ベッド";
				nowDic = DataManager.Instance.DictMyBed;
				maxValue = maxHasValueBed;
				break;

			case 4:
				categoryName = "ざっか";
				nowDic = DataManager.Instance.DictMyOther;
				maxValue = maxHasValueOther;
				break;

			case 5:
				categoryName = "かべがみ";
				nowDic = DataManager.Instance.DictMyWall;
				maxValue = maxHasValueWall;
				break;

			case 6:
				categoryName = "ゆか";
				nowDic = DataManager.Instance.DictMyFloor;
				maxValue = maxHasValueFloor;
				break;
		}

		// hasValue is the total of all counts, e.g. two of one table and one of another give 3.
		foreach (KeyValuePair<string, int> n in nowDic)
		{
			hasValue += n.Value;
		}

		// Puts the text at y 30 each time so the tween at the end slides it down to y -30.
		categoryHasValueText.gameObject.transform.localPosition = new Vector3(categoryHasValueText.gameObject.transform.localPosition.x, 30f, 0f);

		if (currentPanelNo == 7)
		{
			categoryHasValueText.gameObject.SetActive(false);
		}
		else
		{
			categoryHasValueText.gameObject.SetActive(true);
		}
		// Cleared first so that only the buy-side branch below can set it.
		isMaxCategoryHasValue = false;

		//売却側になったら
		if(isSellSide)
		{
			//持ってるカテゴリ数が0個なら
			if (hasValue == 0)
			{
				categoryHasValueText.text = "【" + categoryName + "】" + "はまだ持ってないようじゃ";
			}
			else
			{
				categoryHasValueText.text = "【" + categoryName + "】" + "は合計 " + hasValue + "コ 持ってるのじゃ";
			}
		}
		else
		{
			//カテゴリの購入限界数以上なら
			if (maxValue - hasValue <= 0)
			{
				// On panels 7 and 10 maxValue is 0, so the flag is set there too; SelectItem
				// ignores it on panel 7.
				isMaxCategoryHasValue = true;
				categoryHasValueText.text = "【" + categoryName + "】" + "はこれ以上持てないようじゃ";
			}
			else
			{
				// Example: the table cap of 20 with 17 owned reads "あと 3コ"; at 20 or more the
				// branch above is taken instead.
				categoryHasValueText.text = "【" + categoryName + "】" + "はあと " + (maxValue - hasValue) + "コ 買えるのじゃ";
			}
		}

		iTween.MoveTo(categoryHasValueText.gameObject, iTween.Hash("y", -30, "easeType", iTween.EaseType.easeOutQuad, "Time", 0.3, "delay", 0.1, "islocal", true));
	}

	/// <summary>
	/// カテゴリを切り替えたら、タブの色を変更する
	/// </summary>
	public void ChangeTabColor(int _no)
	{
		// Starts at 1, so tab[0] is never touched; the chosen tab is fully opaque and the other
		// six fade to 0.3.
		for (int i = 1; i <= 7; i++)
		{
			tab[i].GetComponent<CanvasGroup>().alpha = ((i == _no) ? 1f : 0.3f);
		}
	}

	/// <summary>
	/// カードを作り出す【売却専用】
	/// </summary>
	void InstantiateCard_Sell()
	{
		// A panel with no case (7 or 10) leaves the category empty, the dictionary empty and
		// builds no cards.
		string category = string.Empty;
		switch (currentPanelNo)
		{
			case 1:
				category = "table";
				break;
			
			case 2:
				category = "chair";
				break;
			
			case 3:
				category = "bed";
				break;
			
			case 4:
				category = "other";
				break;
			
			case 5:
				category = "wall";
				break;
			
			case 6:
				category = "floor";
				break;
		}

		Dictionary<string, int> dic = new Dictionary<string, int>();

		switch(category)
		{
			case "table":
				dic = DataManager.Instance.DictMyTable;
				break;
			
			case "chair":
				dic = DataManager.Instance.DictMyChair;
				break;
			
			case "bed":
				dic = DataManager.Instance.DictMyBed;
				break;
			
			case "other":
				dic = DataManager.Instance.DictMyOther;
				break;

			case "wall":
				dic = DataManager.Instance.DictMyWall;
				break;

			case "floor":
				dic = DataManager.Instance.DictMyFloor;
				break;
		}

		// One card per owned asset, not per copy; the count goes into exchangedValue and the "x n"
		// label.
		foreach (KeyValuePair<string, int> n in dic)
		{
			string assetName = n.Key;
			int hasValue = n.Value;

			//カードを作り出し、子オブジェクト化して、座標とサイズを調整する
			GameObject card = Instantiate(sellCardPrefab) as GameObject;
			card.transform.SetParent(ContentBox.transform);
			RectTransform rtf = card.GetComponent<RectTransform>();
			rtf.localScale = new Vector3(1f, 1f, 1f);
			rtf.localPosition = new Vector3(0f, 0f, 0f);

			//名前をつける
			card.name = assetName;

			//カードにパラメータを登録する
			card.GetComponent<SellItemInfo>().myCategory = category;
			card.GetComponent<SellItemInfo>().myAssetName = assetName;
			card.GetComponent<SellItemInfo>().exchangedValue = hasValue;
			card.GetComponent<SellItemInfo>().valueText.text = "x " + hasValue;

			// Only furniture categories set is3D; wall and floor cards keep the prefab's value.
			switch(category)
			{
				case "table":
				case "chair":
				case "bed":
				case "other": //パネルのカードはすべて3Dオブジェット立体物
					card.GetComponent<SellItemInfo>().is3D = true;
					break;
					
				case "wall":
				case "floor": //パネルのカードはすべて2D画像平面のもの
					break;
			}
		}
	}

	/// <summary>
	/// ポップアップに出力する情報を選ぶ【売却】
	/// </summary>
	public void SelectItem_Sell(string _name_ja, int _price, GameObject _currentCard)
	{

		//表示に必要な情報を保持する
		currentItemCard = _currentCard;

		//値段情報をポップアップに出力する
		popUpNameText_sale.text = _name_ja;
		popUpPriceText_sale.text = _price + string.Empty;

		//値段以外情報をポップアップに出力する
		switch (currentPanelNo)
		{
			case 1:
			case 2:
			case 3:
			case 4:
				// Example: a card holding 3 with a max stock of 5 reads "所持数3/5".
				popUpValueText_sale.text = "所持数" + _currentCard.GetComponent<SellItemInfo>().exchangedValue + "/" + _currentCard.GetComponent<SellItemInfo>().myMaxStock;

				//おしゃれ番付の3Dオブジェットを出力する
				GameObject item3D = Instantiate(_currentCard.GetComponent<SellItemInfo>().myItem3D) as GameObject;

				// Kept so that closing the popup can destroy it; the copy is then shrunk to 1/70
				// of its scale.
				currentItem3D = item3D;

				//大きさを調整する
				item3D.transform.localScale = item3D.transform.localScale / 70f;

				//ポップアップの親オブジェクトにする
				item3D.transform.parent = popUpItemBackImage_sale.transform;

				//座標を調整する
				Vector3 popPos = popUpItemBackImage_sale.transform.position;
				// Assigning transform.parent keeps the world transform, so the world position is
				// set here to place the model on the popup image.
				item3D.transform.position = popPos;

				break;

			case 5:
			case 6:
				//画像を出力する
				popUpImage_sale.gameObject.SetActive(true);
				// Wall and floor show the card's own texture in place of a 3D model.
				popUpImage_sale.texture = _currentCard.GetComponent<SellItemInfo>().Image.GetComponent<RawImage>().texture;

				break;
		}

		DisplaySaleBox(true);
	}

	/// <summary>
	/// ポップアップの表示【売却】
	/// </summary>
	public void DisplaySaleBox(bool display)
	{
		if (display)
		{
			// The fade starts only while the dark background is hidden, so opening again over an
			// open popup does not restart it.
			if (!BlackBackGround.activeSelf)
			{
				StartCoroutine(SystemManager.FadeBlack(BlackBackGround, 0.30f, 0.8f, true));
			}
			SystemManager.PopUpPanel(saleBox, true);

		}
		else
		{
			if (BlackBackGround.activeSelf)
			{
				BlackBackGround.SetActive(false);
			}
			// Unity's bool check on objects skips the Destroy when no preview exists or it was
			// already destroyed.
			if (currentItem3D)
			{
				Destroy(currentItem3D);
			}
			popUpImage_sale.color = Color.white;
			popUpImage_sale.gameObject.SetActive(false);

			// After closing, SellItem or ExchangeItem needs a new Select call before it can run
			// again.
			currentItemCard = null;
			currentItem3D = null;

			SystemManager.PopUpPanel(saleBox, false);
		}
	}

	/// <summary>
	/// アイテム売却処理
	/// </summary>
	public void SellItem()
	{
		// Reads currentItemCard, so it must run after SelectItem_Sell and before the popup is
		// closed.
		SellItemInfo sellItem = currentItemCard.GetComponent<SellItemInfo>();
		int exchangedValue = sellItem.exchangedValue;
		string assetName = sellItem.myAssetName;

		//持ってる数を減らす
		exchangedValue--;
		// The card's count and the saved dictionary are lowered separately; the card holds its own
		// copy of the number.
		sellItem.exchangedValue = exchangedValue;

		Dictionary<string, int> nowDic = new Dictionary<string, int>();
		string key = string.Empty;
		switch (currentPanelNo)
		{
			case 1:
				nowDic = DataManager.Instance.DictMyTable;
				key = "DICT_MY_TABLE";
				break;
			case 2:
				nowDic = DataManager.Instance.DictMyChair;
				key = "DICT_MY_CHAIR";
				break;
			case 3:
				nowDic = DataManager.Instance.DictMyBed;
				key = "DICT_MY_BED";
				break;
			case 4:
				nowDic = DataManager.Instance.DictMyOther;
				key = "DICT_MY_OTHER";
				break;
			case 5:
				nowDic = DataManager.Instance.DictMyWall;
				key = "DICT_MY_WALL";
				break;
			case 6:
				nowDic = DataManager.Instance.DictMyFloor;
				key = "DICT_MY_FLOOR";
				break;
		}

		// A count of 2 or more drops by one; 1 or less removes the key; an absent key changes
		// nothing, yet coins and the card are still updated below.
		if (nowDic.ContainsKey(assetName))
		{
			if (nowDic[assetName] >= 2)
			{
				nowDic[assetName] = nowDic[assetName] - 1;
			}
			else
			{
				nowDic.Remove(assetName);
			}
		}
		// SetDictionary writes nothing for an empty dictionary, so the category's last sale deletes the key.
		if (nowDic.Count == 0) {
			PlayerPrefs.DeleteKey(key);
		} else {
			PlayerPrefsEx.SetDictionary(key, nowDic);
		}

		// Furniture cards stay while copies remain, e.g. selling one of 3 leaves "x 2"; wall and
		// floor cards go after one sale.
		if (currentPanelNo <= 4)
		{
			//もし個数が0になったらカードを消す
			if (exchangedValue <= 0)
			{
				Destroy(currentItemCard);
			}
		}
		else
		{
			//カード壁とカード床はカードを消す
			Destroy(currentItemCard);
		}

		//売却したコインを自分のコインに足して表示する
		DataManager.Instance.AddCoin(sellItem.myPrice);
		// Coins rise by sellItem.myPrice. The card may already have been passed to Destroy, but
		// Unity destroys objects at the end of the frame, so sellItem can still be read and
		// written below.
		coinText.text = DataManager.Instance.myCoin + string.Empty;

		//表示するカードに残っている個数を変更する
		sellItem.valueText.text = "x " + sellItem.exchangedValue;

		//効果音
		SoundManager.Instance.PlaySE(SoundManager.Instance.SE_coin);

		//ポップアップ画面を消す
		DisplaySaleBox(false);

		currentItemCard = null;

		//（ポップアップ変数：currentItem3D は ポップアップ画面を消すのと同時に消す）
		//（ポップアップ変数：currentItemcard は カードを消す 処理の後に消す）

		AnalyticsManager.Instance.SendEvent("Shop", assetName, "SellItem" + currentPanelNo, 1);

		//家具の場合
		if (currentPanelNo <= 4)
		{
			// ARRAY_INTERIOR_SETTING is '|'-separated, each placement a ','-separated record whose
			// second field is the asset name; empty entries are skipped.
			string[] arrInteriorSetting = PlayerPrefs.GetString("ARRAY_INTERIOR_SETTING").Split('|');
			for (int i = 0; i < arrInteriorSetting.Length; i++)
			{
				if (arrInteriorSetting[i] != string.Empty)
				{
					string interiorName = arrInteriorSetting[i].Split(',')[1];

					//配置から、売却したアイテムを1つ解除する
					if (assetName == interiorName)
					{
						// Only the first placement with that name is cleared, one per copy sold.
						// Example: entries "p,table_a" and "q,table_a" leave the first empty and
						// the second in place.
						arrInteriorSetting[i] = string.Empty;
						break;
					}
				}
			}

			PlayerPrefsEx.SetStringArray("ARRAY_INTERIOR_SETTING", arrInteriorSetting);
		}
		else if (currentPanelNo <= 5)
		{
			//もし売却した壁が設定されていると、DefaultWallTextureに設定する
			if (assetName == PlayerPrefs.GetString("WALL_TEXTURE"))
			{
				// Deleting the key drops the saved wall choice when the sold wall was in use; the
				// floor branch below does the same.
				PlayerPrefs.DeleteKey("WALL_TEXTURE");
			}
		}
		else if (currentPanelNo <= 6)
		{
			//もし売却した床が設定されていると、DefaultFloorTextureに設定する
			if (assetName == PlayerPrefs.GetString("FLOOR_TEXTURE"))
			{
				PlayerPrefs.DeleteKey("FLOOR_TEXTURE");
			}
		}

		//カテゴリカウント数を確認する
		CheckHasValue();
	}

	/// <summary>
	/// カードを作り出す【購入】
	/// </summary>
	public void SetCardCategory(int _id, string _category)
	{
		// Stays 0 when the asset is not in the dictionary.
		int hasValue = 0;

		//カテゴリ別のidをcsvファイルから受け取る
		string assetName = CSVManager.Instance.GetText(_category, _id, 0);

		//個数は所有制限見るため整数変換する
		int maxStock;
		// A column that fails to parse gives 0: a max stock of 0 hides the furniture card, and a
		// level of 0 always passes the check below.
		int.TryParse(CSVManager.Instance.GetText(_category, _id, 6), out maxStock);

		//レベルは所有制限見るため整数変換する
		int needLevel;
		int.TryParse(CSVManager.Instance.GetText(_category, _id, 7), out needLevel);

		//【購入画面】カテゴリ別個数とレベルジャッジ
		if (DataManager.Instance.myLevel >= needLevel)
		{
			//所持個数の個数を抜き出す
			Dictionary<string, int> nowDic = new Dictionary<string, int>();
			// The dictionary follows currentPanelNo, not _category; Update passes the category
			// that matches the panel, so they agree.
			switch (currentPanelNo)
			{
				case 1:
					nowDic = DataManager.Instance.DictMyTable;
					break;
				case 2:
					nowDic = DataManager.Instance.DictMyChair;
					break;
				case 3:
					nowDic = DataManager.Instance.DictMyBed;
					break;
				case 4:
					nowDic = DataManager.Instance.DictMyOther;
					break;
				case 5:
					nowDic = DataManager.Instance.DictMyWall;
					break;
				case 6:
					nowDic = DataManager.Instance.DictMyFloor;
					break;
			}
			if (nowDic.ContainsKey(assetName))
			{
				hasValue = nowDic[assetName];
			}

			if (assetName != string.Empty)
			{
				switch (currentPanelNo)
				{
					case 1:
					case 2:
					case 3:
					case 4:
						// Furniture is listed until the owned count reaches max stock, e.g. max 3
						// with 2 owned is still listed; wall and floor appear only when not owned
						// at all.
						if (hasValue < maxStock)
						{
							InstantiateCard(_category, _id, true, hasValue);
						}
						break;

					case 5:
					case 6:
						if (hasValue == 0)
						{
							InstantiateCard(_category, _id, false, hasValue);
						}
						break;
				}
			}
		}
		else
		{
			// Players below the required level get a locked card instead, whatever they own.
			InstantiateCard_CantExchange(_category, _id);
		}
		// Raised on every path, including empty names and skipped cards, so Update moves on to the
		// next id.
		createdNo++;
	}

	/// <summary>
	/// カードを作り出す【購入】
	/// </summary>
	void InstantiateCard(string _category, int _id, bool _has3D, int _hasValue)
	{
		//カテゴリ別のカードのパラメータを受け取る
		string assetName = CSVManager.Instance.GetText(_category, _id, 0);

		//以下の実績を持っていない場合はカードを作ることができない
		switch (assetName)
		{
			case "other_doll_ranger_red":
			case "other_doll_ranger_blue":
			case "other_doll_ranger_yellow":
			case "other_doll_ranger_green":
			case "other_doll_ranger_pink":
			case "other_doll_ranger_black":
			case "other_doll_ranger_silver":
			case "other_doll_ranger_gold":
				//最後に出力されたカードのIDに書き換える
				if (ShopScript.Instance.displayedNo < _id)
				{
					// Raised to this id before the achievement check, so the build window
					// (displayedNo + 10) moves forward even when the card is then skipped.
					ShopScript.Instance.displayedNo = _id;
				}

				switch (assetName)
				{
					// Each colour needs a minimum count of unlocked achievements, from 5 for red
					// up to 37 for gold; below it the method returns and no card is made.
					case "other_doll_ranger_red":
						if (getAchievementValue < 5)
						{
							Debug.Log("assetNameは" + assetName + "return");
							return;
						}
						break;
					case "other_doll_ranger_blue":
						if (getAchievementValue < 10)
						{
							Debug.Log("assetNameは" + assetName + "return");
							return;
						}
						break;
					case "other_doll_ranger_yellow":
						if (getAchievementValue < 15)
						{
							Debug.Log("assetNameは" + assetName + "return");
							return;
						}
						break;
					case "other_doll_ranger_green":
						if (getAchievementValue < 20)
						{
							Debug.Log("assetNameは" + assetName + "return");
							return;
						}
						break;
					case "other_doll_ranger_pink":
						if (getAchievementValue < 25)
						{
							Debug.Log("assetNameは" + assetName + "return");
							return;
						}
						break;
					case "other_doll_ranger_black":
						if (getAchievementValue < 30)
						{
							Debug.Log("assetNameは" + assetName + "return");
							return;
						}
						break;
					case "other_doll_ranger_silver":
						if (getAchievementValue < 35)
						{
							Debug.Log("assetNameは" + assetName + "return");
							return;
						}
						break;
					case "other_doll_ranger_gold":
						if (getAchievementValue < 37)
						{
							Debug.Log("assetNameは" + assetName + "return");
							return;
						}
						break;
				}

				break;
		}

		//カードを作り出し、子オブジェクト化して、座標とサイズを調整する
		GameObject card = Instantiate(shopCardPrefab_AssetBundle) as GameObject;
		ShopItemInfo script = card.GetComponent<ShopItemInfo>();
		script.cardNo = _id;			//CSV内のID列に対応
		script.myCategory = _category;		//CSV内のカテゴリ列に対応
		script.myAssetName = assetName;
		script.myName_Ja = CSVManager.Instance.GetText(_category, _id, 1);
		// CSV columns used: 0 asset name, 1 display name, 5 price, 6 max stock, 7 required level;
		// a failed parse leaves 0.
		int.TryParse(CSVManager.Instance.GetText(_category, _id, 5), out script.myPrice);
		int.TryParse(CSVManager.Instance.GetText(_category, _id, 6), out script.myMaxStock);
		int.TryParse(CSVManager.Instance.GetText(_category, _id, 7), out script.myLevel);

		switch(_category)
		{
			case "table":
			case "chair":
			case "bed":
			case "other":
				//パネルのカードはすべて3Dオブジェット立体物
				script.is3D = true;
				// Only furniture cards carry the owned count, as wall and floor cards are never
				// listed once owned.
				script.exchangedValue = _hasValue;

				break;

			case "wall":
			case "floor":
				//パネルのカードはすべて2D画像平面のもの
				break;
		}

		//子オブジェクト化
		card.transform.SetParent(ContentBox.transform);

		//子オブジェクトの座標とサイズ調整
		RectTransform rtf = card.GetComponent<RectTransform>();
		rtf.localScale = new Vector3(1f, 1f, 1f);
		rtf.localPosition = new Vector3(0f, 0f, 0f);

		card.name = script.myAssetName;

		//0円の場合はプレゼントにする
		if (script.myPrice == 0)
		{
			// A price of 0 shows as a present; SelectItem follows the same rule for the popup
			// price.
			script.priceText.text = "プレゼント";
		}
		else
		{
			script.priceText.text = script.myPrice + string.Empty;
		}
	}

	/// <summary>
	/// カード作り出し【購入不可能】
	/// </summary>
	void InstantiateCard_CantExchange(string _category, int _id)
	{
		GameObject card = Instantiate(shopCardPrefab_CantExchange) as GameObject;
		ShopItemInfo_CantExchange script = card.GetComponent<ShopItemInfo_CantExchange>();
		script.cardNo = _id;			//CSV内のID列に対応
		script.myCategory = _category;		//CSV内のカテゴリ列に対応
		script.myAssetName = CSVManager.Instance.GetText(_category, _id, 0);

		//レベルを整数変換する
		int.TryParse(CSVManager.Instance.GetText(_category, _id, 7), out script.myLevel);

		switch(_category)
		{
			case "table":
			case "chair":
			case "bed":
			case "other":
				script.is3D = true;
				break;

			case "wall":
			case "floor":
				break;
		}

		//子オブジェクト化
		card.transform.SetParent(ContentBox.transform);

		//子オブジェクトの座標とサイズ調整
		RectTransform rtf = card.GetComponent<RectTransform>();
		rtf.localScale = new Vector3(1f, 1f, 1f);
		// The locked card is named after its required level rather than its asset, and its text
		// states that level.
		rtf.localPosition = new Vector3(0f, 0f, 0f);

		//名前をつける
		card.name = "over" + script.myLevel;

		//購入のために必要なレベルを表示する
		script.infoText.text = "レベル" + script.myLevel + "から\n買えるのじゃ";
	}

	/// <summary>
	/// カード出力【アイテム】
	/// </summary>
	public void SetItemCard(string _assetName, string _name_Ja, int _itemNo)
	{
		GameObject card = Instantiate(shopCardPrefab_Resource) as GameObject;
		ShopItemInfo_Item script = card.GetComponent<ShopItemInfo_Item>();
		// myValue is the current count or level for this index of itemValue.
		script.myValue = DataManager.Instance.itemValue[_itemNo];
		script.myAssetName = _assetName;
		script.myName_Ja = _name_Ja;
		script.myID = _itemNo;

		//アイテム別に値段を決める
		int price = 0;
		// Index 0 costs 3000 and 1 costs 1000; for 4 the price follows the current box level, e.g.
		// level 2 costs 1000; any other index stays 0.
		switch (_itemNo)
		{
			case 0:
				price = 3000;
				break;
			case 1:
				price = 1000;
				break;
			case 4:
				switch (script.myValue)
				{
					case 0:
						price = 100;
						break;
					case 1:
						price = 500;
						break;
					case 2:
						price = 1000;
						break;
					case 3:
						price = 3000;
						break;
					case 4:
						price = 5000;
						break;
					case 5:
						price = 8000;
						break;
					case 6:
						price = 10000;
						break;
					case 7:
						price = 15000;
						break;
				}

				//拡張上限に達すれば生成しない
				if (script.myValue >= 8)
				{
					// At level 8 or more the card is destroyed before it is parented, so the tab
					// shows no box card.
					Destroy(card);
					return;
				}

				break;
		}
		script.myPrice = price;
		

		//子オブジェクト化
		card.transform.SetParent(ContentBox.transform);

		//子オブジェクトの座標とサイズ調整
		RectTransform rtf = card.GetComponent<RectTransform>();
		rtf.localScale = new Vector3(1f, 1f, 1f);
		rtf.localPosition = new Vector3(0f, 0f, 0f);

		card.name = script.myAssetName;

		script.priceText.text = script.myPrice + string.Empty;
	}

	/// <summary>
	/// ポップアップの表示を決める【購入】
	/// </summary>
	public void DisplayExchangeBox(bool display)
	{
		if (display)
		{
			// Works the same way as DisplaySaleBox, for the buy popup.
			if (!BlackBackGround.activeSelf)
			{
				StartCoroutine(SystemManager.FadeBlack(BlackBackGround, 0.30f, 0.8f, true));
			}
			SystemManager.PopUpPanel(exchangeBox, true);

		}
		else
		{
			if(BlackBackGround.activeSelf)
			{
				BlackBackGround.SetActive(false);
			}

			if (currentItem3D)
			{
				Destroy(currentItem3D);
			}

			popUpImage.color = Color.white;
			popUpImage.gameObject.SetActive(false);

			currentItemCard = null;
			currentItem3D = null;

			SystemManager.PopUpPanel(exchangeBox, false);
		}
	}

	/// <summary>
	/// ポップアップに出力する情報を選ぶ【購入】
	/// </summary>
	public void SelectItem(string _name_ja, int _price, GameObject _currentCard)
	{
		//購入側なら購入制限カウント数を超えないようにする
		if (currentPanelNo != 7 && isMaxCategoryHasValue)
		{
			// When the category is full, the count text shakes, a sound plays and no popup opens.
			iTween.ShakeScale(categoryHasValueText.gameObject, iTween.Hash("y", 1.1, "time", 1));
			SoundManager.Instance.PlaySE(SoundManager.Instance.SE_duck[0]);
			return;
		}

		//表示に必要な情報を保持する
		currentItemCard = _currentCard;

		//値段情報をポップアップに出力する
		popUpNameText.text = _name_ja;
		if (_price == 0)
		{
			popUpPriceText.text = "プレゼント";
		}
		else
		{
			popUpPriceText.text = _price + string.Empty;
		}

		//値段以外情報をポップアップに出力する
		switch (currentPanelNo)
		{
			case 1:
			case 2:
			case 3:
			case 4:
				popUpValueText.text = "所持数" + _currentCard.GetComponent<ShopItemInfo>().exchangedValue + "/" + _currentCard.GetComponent<ShopItemInfo>().myMaxStock;
				GameObject item3D = Instantiate(_currentCard.GetComponent<ShopItemInfo>().myItem3D) as GameObject;

				currentItem3D = item3D;

				//大きさを調整する
				item3D.transform.localScale = item3D.transform.localScale / 70f;

				//ポップアップの親オブジェクトにする
				item3D.transform.parent = popUpItemBackImage.transform;

				//座標を調整する
				Vector3 popPos = popUpItemBackImage.transform.position;
				item3D.transform.position = popPos;

				break;

			case 5:
			case 6:
				//画像を出力する
				popUpImage.gameObject.SetActive(true);
				popUpImage.texture = _currentCard.GetComponent<ShopItemInfo>().Image.GetComponent<RawImage>().texture;

				break;

			case 7:
				//お払い箱の各アイテム情報を出力する
				item3D = Instantiate(_currentCard.GetComponent<ShopItemInfo_Item>().myItem3D) as GameObject;
				currentItem3D = item3D;
				//大きさを調整する
				item3D.transform.localScale /= 70;
				item3D.transform.parent = popUpItemBackImage.transform;
				popPos = popUpItemBackImage.transform.position;

				switch (_currentCard.GetComponent<ShopItemInfo_Item>().myID)
				{
					case 0:
					case 1:
						// Items 0 and 1 move to world y 0.4 and show the owned count; the box item
						// keeps the image's position.
						popPos.y = 0.4f;
						popUpValueText.text = "所持数" + " " + _currentCard.GetComponent<ShopItemInfo_Item>().myValue;
						break;
					case 4:
						// Derived from the saved room scale: each 0.10 above 0.70 counts as one
						// box extension already applied, e.g. a scale of 0.90 gives (0.90 - 0.70)
						// / 0.10 = 2, so myValue 5 shows 3. Rounded, as the float quotient may fall just short.
						int appliedExtensions = Mathf.RoundToInt((PlayerPrefs.GetFloat("MY_ROOM_SCALE") - 0.70f) / 0.10f);
						popUpValueText.text = "所持数" + " " + (_currentCard.GetComponent<ShopItemInfo_Item>().myValue - appliedExtensions);
						break;
				}
				// popPos is set above for items 0 and 1; for item 4 it is still the image's own
				// position.
				item3D.transform.position = popPos;

				break;
		}

		//所持してるコインとカードの値段を比較で、文字のカラーを変更する
		if(DataManager.Instance.myCoin < _price)
		{
			// Red text only warns; ExchangeItem checks the coins again before buying.
			popUpPriceText.color = Color.red;
		}
		else
		{
			popUpPriceText.color = Color.white;
		}

		//【画像の取り出し】購入ボタンカラー白化処理
		btnExchange.color = Color.white;

		//【画像の取り出し】ポップアップ背景白化
		popUpItemBackImage.color = Color.white;

		DisplayExchangeBox(true);
	}

	/// <summary>
	/// アイテム購入処理
	/// </summary>
	public void ExchangeItem()
	{
		//お払い箱の場合
		if (currentPanelNo == 7)
		{
			// Item tab purchase: when coins fall short nothing is saved and the popup stays open.
			ShopItemInfo_Item item = currentItemCard.GetComponent<ShopItemInfo_Item>();
			int itemNo = item.myID;
			int price = item.myPrice;
			string assetName = item.myAssetName;

			//所持数を1足して、ユーザーデータと照らし合わせて表示する
			if (DataManager.Instance.myCoin >= price)
			{
				// Example: a box level of 2 becomes 3, is copied into itemValue[4], and the whole
				// array is saved under ARRAY_ITEM_VALUE.
				item.myValue++;

				//ユーザーデータに反映する
				DataManager.Instance.itemValue[itemNo] = item.myValue;

				//所持数を記録して、セーブする
				PlayerPrefsEx.SetIntArray("ARRAY_ITEM_VALUE", DataManager.Instance.itemValue);

				//実績3番も解除する
				DataManager.Instance.GetAchievement(3);

				//買ったアイテムの値段をマイコインから引く
				DataManager.Instance.AddCoin(-item.myPrice);

				//残り所持金を表示する
				coinText.text = DataManager.Instance.myCoin + string.Empty;

				//効果音
				SoundManager.Instance.PlaySE(SoundManager.Instance.SE_coin);

				//解析
				AnalyticsManager.Instance.SendEvent("Shop", assetName + "/" + item.myValue + "tn/" + price, "PurchaseItem" + currentPanelNo, 1);

				//===================================
				//ボックス拡張のテキストと値段を変更する
				if (itemNo == 4)
				{
					// The price follows the new level, e.g. buying from 2 to 3 sets 3000 and the
					// name LV5; level 8 sets 99999 and the card is destroyed below.
					int changePrice = 0;
					switch (item.myValue)
					{
						case 0:
							changePrice = 100;
							break;
						case 1:
							changePrice = 500;
							break;
						case 2:
							changePrice = 1000;
							break;
						case 3:
							changePrice = 3000;
							break;
						case 4:
							changePrice = 5000;
							break;
						case 5:
							changePrice = 8000;
							break;
						case 6:
							changePrice = 10000;
							break;
						case 7:
							changePrice = 15000;
							break;

						//絶対見つからない値段にする
						case 8:
							changePrice = 99999;
							break;
					}
					item.myPrice = changePrice;
					item.priceText.text = changePrice + string.Empty;
					item.myName_Ja = "ボックス拡張" + " → LV" + (DataManager.Instance.itemValue[4] + 2);

					//もし8つ購入していたらカードは消す
					if (item.myValue >= 8)
					{
						// The price text set above goes with the card; Unity removes it at the end
						// of the frame.
						Destroy(currentItemCard);
					}
				}
				//===================================

				//ポップアップ画面を消す
				DisplayExchangeBox(false);

				//（ポップアップ変数：currentItem3D は ポップアップ画面を消すのと同時に消す）
				//（ポップアップ変数：currentItemcard は カードを消す 処理の後に消す）
				currentItemCard = null;
			}
			else
			{
				//もしコインが足りないなら
				iTween.ShakeScale(popUpPriceText.gameObject, iTween.Hash("y", 1.1, "time", 1));
				iTween.ShakeScale(myCoinUnit, iTween.Hash("y", 1.1, "time", 1));
				SoundManager.Instance.PlaySE(SoundManager.Instance.SE_duck[0]);
			}
		}
		//おしゃれ番付モード（2014-05-28：店で複数個の購入可能に変更された！）
		else
		{
			// Category purchase: the card's count, the saved dictionary and the coins change only
			// when coins cover the price.
			ShopItemInfo item = currentItemCard.GetComponent<ShopItemInfo>();
			int price = item.myPrice;
			int exchangedValue = item.exchangedValue;
			int maxStock = item.myMaxStock;
			string assetName = item.myAssetName;

			//所持数を1足して、ユーザーデータと照らし合わせて表示する
			if (DataManager.Instance.myCoin >= price)
			{
				exchangedValue++;
				item.exchangedValue = exchangedValue;

				//持っている数を記録して、セーブする
				Dictionary<string, int> nowDic = new Dictionary<string, int>();
				string key = string.Empty;
				switch (currentPanelNo)
				{
					case 1:
						nowDic = DataManager.Instance.DictMyTable;
						key = "DICT_MY_TABLE";
						break;
					case 2:
						nowDic = DataManager.Instance.DictMyChair;
						key = "DICT_MY_CHAIR";
						break;
					case 3:
						nowDic = DataManager.Instance.DictMyBed;
						key = "DICT_MY_BED";
						break;
					case 4:
						nowDic = DataManager.Instance.DictMyOther;
						key = "DICT_MY_OTHER";
						break;
					case 5:
						nowDic = DataManager.Instance.DictMyWall;
						key = "DICT_MY_WALL";
						break;
					case 6:
						nowDic = DataManager.Instance.DictMyFloor;
						key = "DICT_MY_FLOOR";
						break;
				}

				// The first purchase adds the asset with count 1, later ones add one; the whole
				// dictionary is then saved under the category key.
				if (!nowDic.ContainsKey(assetName))
				{
					nowDic[assetName] = 1;
				}
				else
				{
					nowDic[assetName]++;
				}
				PlayerPrefsEx.SetDictionary(key, nowDic);

				//家具の場合
				if (currentPanelNo <= 4)
				{
					//もし最大個数に達したらカードを消す
					if (exchangedValue >= maxStock)
					{
						// Example: with max stock 3, buying the third copy removes the card; the
						// CheckHasValue call at the end then refreshes the remaining count and the
						// full flag for the next SelectItem.
						Destroy(currentItemCard);
					}
				}
				else
				{
					//カード壁とカード床はカードを消す
					Destroy(currentItemCard);
				}

				//実績を解除して、買ったアイテムの値段をマイコインから引く
				DataManager.Instance.GetAchievement(3);
				DataManager.Instance.AddCoin(-item.myPrice);

				//残り所持金を表示する
				coinText.text = DataManager.Instance.myCoin + string.Empty;

				//効果音
				SoundManager.Instance.PlaySE(SoundManager.Instance.SE_coin);

				//ポップアップ画面を消す
				DisplayExchangeBox(false);

				//（ポップアップ変数：currentItem3D は ポップアップ画面を消すのと同時に消す）
				//（ポップアップ変数：currentItemcard は カードを消す 処理の後に消す）
				currentItemCard = null;

				//解析
				AnalyticsManager.Instance.SendEvent("Shop", assetName + "/" + exchangedValue + "tn/" + price, "PurchaseItem" + currentPanelNo, 1);


				//カテゴリカウント数を確認する
				CheckHasValue();
			}
			else
			{
				//もしコインが足りないなら
				iTween.ShakeScale(popUpPriceText.gameObject, iTween.Hash("y", 1.1, "time", 1));
				iTween.ShakeScale(myCoinUnit, iTween.Hash("y", 1.1, "time", 1));
				SoundManager.Instance.PlaySE(SoundManager.Instance.SE_duck[0]);
			}
		}
	}

	/// <summary>
	/// 課金確認パネルの表示切替
	/// </summary>
	public void DisplayPurchaseComfirmPanel(bool _open)
	{
		if (_open)
		{
			// Opening resets the panel to a loading state, with its popup background and OK button
			// hidden; closing only hides the panel.
			ShopScript.Instance.purchaseComfirmPanel.SetActive(true);
			ShopScript.Instance.purchaseComfirmPopupBG.SetActive(false);
			ShopScript.Instance.purchaseComfirmBtnOK.SetActive(false);
			ShopScript.Instance.purchaseComfirmText.text = "Loading...";
		}
		else
		{
			ShopScript.Instance.purchaseComfirmPanel.SetActive(false);
		}
	}
}
