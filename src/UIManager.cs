/*
 * Runs the screen UI around the current pockle: the slide-out menu, the food and furniture trays,
 * settings, the light button, and a three-tab pocket book of past generations, achievements and a
 * catalog. Most methods are button handlers that move panels with iTween and flip the isOpen
 * flags. Later calls branch on those flags, so an open call is expected to be paired with its
 * close. Each generation is kept as an 11-field comma-joined record in the PlayerPrefs string
 * array ARRAY_POCKLE_GENERATION. SetNowPockleData writes the current pockle's record,
 * SplitPockleGeneration cuts one apart, and ShowPage and GetNewPockleData read records back.
 * Shared game state lives in the DataManager, MainScript and SoundManager singletons, which this
 * class reads and writes directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Globalization;

/// <summary>
/// Reached through Instance, the same way this class reaches DataManager, MainScript, SoundManager
/// and the others; its scene references are public fields wired in the scene.
/// </summary>
public class UIManager : SingletonMonoBehaviour<UIManager>
{
    public Camera UICamera;

    [ReadOnly, Header("フラグ")]
    public bool isOpenFoodPanel;
    [ReadOnly]
    public bool isOpenItemPanel;
    [ReadOnly]
    public bool isOpenLight;
    [ReadOnly]
    public bool isOpenMenu;
    [ReadOnly]
    public bool isDragging;
    [ReadOnly, Header("変数")]
    public int pocketBookPage;
    /// <summary>
    /// Furniture tab now shown: 1 to 7, or 10 for the debug tab. 0 means none; RearrangeInterior
    /// sets it on close so the next ChangeInteriorPanel(1) is not skipped as a repeat.
    /// </summary>
    public int currentPanelNo;

    [Header("参照モデル")]
    public GameObject cardPrefab_3d;
    /// <summary>
    /// Card for wall and floor entries; the code expects a DragImage and a RectTransform on it.
    /// </summary>
    public GameObject cardPrefab_Image;
    /// <summary>
    /// Instantiated for the model on the pocket book's first tab and for every catalog slot.
    /// </summary>
    public GameObject pockleModel_UI;

    [Header("チュートリアル")]
    public GameObject hand_point;

    [Header("マテリアル")]
    public Material NotYetMat;

    [Header("ゲームオブジェクト")]
    public GameObject infoBox;
    public GameObject heartGoalObj;
    public GameObject BtnFullStomachBonus;
    public GameObject dontHaveText;
    public GameObject pockleInfo;
    public GameObject DebugTab;

    [Header("パネル")]
    public GameObject mainPanel;
    public GameObject rearrangePanel;
    public GameObject DragFoodPanel;
    public GameObject DragRearrangePanel;
    public GameObject pocketBookPanel;
    public GameObject levelupPanel;
    public GameObject acheivementPanel;
    public GameObject SettingPanel;
    public GameObject ConfirmNewPocklePopUp;

    [Header("メニュー")]
    public GameObject Menu_BG;
    public Image Btn_Menu;
    public GameObject Btn_Menu_Help;
    public GameObject Btn_Menu_Setting;
    public GameObject Btn_Menu_Movie;
    public GameObject Btn_Menu_Camera;
    public GameObject Btn_Menu_Birth;
    public GameObject Btn_Menu_Food;
    public GameObject Btn_Menu_Sleep;
    public GameObject Btn_Menu_Pocketbook;
    public GameObject Btn_Menu_Rearrange;

    [Header("遷移タブ"), Space(10)]
    public GameObject Btn_Farm;
    public GameObject Btn_Room;
    public GameObject Btn_Shop;
    [Space(10)]
    public GameObject Btn_Light;
    public Sprite lightOn;
    public Sprite lightOff;
    [Space(10)]
    public GameObject itemTabBox;
    /// <summary>
    /// ChangeInteriorPanel reads indexes 1 to 7 only, so element 0 is not touched there.
    /// </summary>
    public Image[] itemTab;

    [Header("録画")]
    public GameObject recordingMark;
    public GameObject btnStopRecording;

    public GameObject transitionTabs;

    [Header("格納ボックス")]
    public GameObject contentBox;
    public GameObject contentBox_Item;
    public GameObject scrollBox;
    public GameObject scrollBox_Item;

    [Header("設定")]
    public GameObject Btn_BGM;
    public GameObject Btn_SE;
    public Text myCodeText;
    public GameObject Toggle_Performance;
    public GameObject Btn_Watch_Movie;

    [Header("ドロップライン")]
    public GameObject dropLine;
    public GameObject closeLine;
    public GameObject dropLine_Interior;

    [Header("画像")]
    public Sprite openMenuImage;
    public Sprite cleseMenuImage;
    [ReadOnly]
    public Sprite[] foodSprite;

    [Header("ぽっくる一時格納")]
    [ReadOnly]
    public GameObject displaying_MyPockle;
    [ReadOnly]
    public GameObject[] displaying_ZukanPockle;

    [Header("おじぽ手帳")]
    public GameObject[] Tab_PocketBook;
    public GameObject BtnNext_PocketBook;
    public GameObject BtnBack_PocketBook;
    public GameObject pocklePos_normal;
    public GameObject pocklePos_confirm;
    public GameObject btnCall, btnNow;
    public GameObject confirmChangePocklePopUp;
    public Text confirmChangePockleText;
    /// <summary>
    /// Page counts for the three tabs. OpenPocketBook computes them each time the book opens, and
    /// FlipPage, DisplayArrow and ChangeTabPocketBook use them.
    /// </summary>
    private int maxPage_babybook, maxPage_achievement, maxPage_zukan;
    public Image pageDotModel;
    public GameObject pageDotBox;
    [ReadOnly]
    public List<Image> ListPageDot;
    /// <summary>
    /// Dots of pages not shown are black at 40% alpha; the shown page's dot is opaque white.
    /// </summary>
    Color inactiveDotColor = new Color(0, 0, 0, 0.4f);
    Color activeDotColor = new Color(1, 1, 1, 1);

    public GameObject pocklePage, achievementPage, zukanPage;
    //セクション：育成図鑑
    public Text pockleGenerationText;
    public Text pockleBirthDayText;
    public Text pockleNicknameText;
    public Text pocklePockleText;
    public Text pockleAgeText;
    public Text pockleLikeText;
    public Text pockleUnLikeText;
    public Text pockleSizeText;
    public Text pockleFeelingText;
    public Text snackPerText;
    public Text vegetablePerText;
    public Text sweetsPerText;
    public Image snackBar;
    public Image sweetsBar;
    public Image vegetableBar;
    public Image sizeImage;
    public Image feelingImage;

    //セクション：おじ表彰状
    public Text[] achievementListText;
    public Text getSpecialItemText;

    //セクション：おじポケ図鑑
    public GameObject[] zukanList;
    public GameObject pockleDetailBox;
    public GameObject detailPocklePos;
    public Text detailNameText;
    public Text detailCaptionText;
    public Text percentageText;
    public Sprite[] prePockleSprite;
    public Image prePockleImage;
    public Text prePockleText;

    [Header("レベルアップ画面")]
    public Text redBarText;
    public Text blueBarText;
    public Text yellowBarText;

    [Header("賞状画面")]
    public Text acheivement_subtitle;
    public Text acheivement_text;

    /// <summary>
    /// ごほうびボタン
    /// </summary>
    public void GetFullStomachBonus()
    {
        // Plays the coin sound, spawns 5 white hearts at the current pockle and shows an
        // interstitial ad. It then hides the button; nothing in this class shows it again.
        SoundManager.Instance.PlaySE(SoundManager.Instance.SE_coin);
        MainScript.Instance.CreateHeart(5, MainScript.Instance.myPockle.transform, Color.white);
        AdManager.Instance.ShowInters();
        this.BtnFullStomachBonus.SetActive(false);
    }

    /// <summary>
    /// インテリア画面開閉
    /// </summary>
    public void RearrangeInterior(bool open)
    {
        // Opening swaps the main panel for the rearrange panel. It snaps the food tray and info
        // box to their closed positions without a tween and clears isOpenFoodPanel to match, then
        // opens the card tray on tab 1.
        if (open)
        {
            SoundManager.Instance.PlayBGM(SoundManager.Instance.BGM_shop);
            CameraManager.Instance.MoveHome();
            DragFoodPanel.transform.localPosition = new Vector3(0, 100, 0);
            infoBox.transform.localPosition = new Vector3(190, -70, 0);
            isOpenFoodPanel = false;
            mainPanel.SetActive(false);
            rearrangePanel.SetActive(true);
            OpenItemPanel(true);
            // Builds tab 1 only if currentPanelNo is not already 1, which the close branch ensures
            // by resetting it to 0.
            ChangeInteriorPanel(1);

            GameObject pockle = MainScript.Instance.myPockle;
            // Animator and FollowObj are switched off on the current pockle, and on the previous
            // one when it exists, so they hold still while furniture is moved. The close branch
            // turns them back on the same way.
            pockle.GetComponent<Animator>().enabled = false;
            pockle.GetComponent<FollowObj>().enabled = false;

            if (MainScript.Instance.myPreviousPockle != null)
            {
                GameObject prePockle = MainScript.Instance.myPreviousPockle;
                prePockle.GetComponent<Animator>().enabled = false;
                prePockle.GetComponent<FollowObj>().enabled = false;
            }
        }
        else
        {
            // Closing destroys the furniture cards; item cards under contentBox_Item are left in
            // place.
            foreach (Transform n in contentBox.transform)
            {
                Destroy(n.gameObject);
            }

            // Music goes back to the sleep or main track depending on DataManager.isSleeping.
            if (DataManager.Instance.isSleeping)
            {
                SoundManager.Instance.PlayBGM(SoundManager.Instance.BGM_sleep);
            }
            else
            {
                SoundManager.Instance.PlayBGM(SoundManager.Instance.BGM_main);
            }

            CameraManager.Instance.MoveHome();
            // The tray is snapped to its closed place without a tween. isOpenItemPanel is cleared
            // to match, so the next OpenItemPanel(true) animates again.
            DragRearrangePanel.transform.position = new Vector3(0, 136, 10);
            isOpenItemPanel = false;
            mainPanel.SetActive(true);
            rearrangePanel.SetActive(false);

            GameObject pockle = MainScript.Instance.myPockle;
            pockle.GetComponent<Animator>().enabled = true;
            pockle.GetComponent<FollowObj>().enabled = true;

            if (MainScript.Instance.myPreviousPockle != null)
            {
                GameObject prePockle = MainScript.Instance.myPreviousPockle;
                prePockle.GetComponent<Animator>().enabled = true;
                prePockle.GetComponent<FollowObj>().enabled = true;
            }

            currentPanelNo = 0;
        }
    }

    //デバッグ用インテリアカードを生成
    public void ResourseFolderInterior(string name)
    {
        // Does nothing unless DataManager.isDebug is set. It builds one 3D card for the given
        // asset name with category "debug" and a fixed purchasedValue of 10. The card is placed
        // under contentBox the same way InstantiateCard places its cards.
        if (DataManager.Instance.isDebug)
        {
            string path = "Prefab/Debug/";
            string file = System.IO.Path.GetFileNameWithoutExtension(path);
            Debug.Log(file);
            GameObject cardObj = null;
            cardObj = Instantiate(cardPrefab_3d);
          
            cardObj.GetComponent<DragInterior>().myCategory = "debug";
            cardObj.GetComponent<DragInterior>().myAssetName = name;
            cardObj.GetComponent<DragInterior>().purchasedValue = 10;
                cardObj.transform.SetParent(contentBox.transform);
                cardObj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                cardObj.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
        }
    }

    //家具リストボタン
    public void ChangeInteriorPanel(int no)
    {
        // Pressing the tab already shown returns at once and nothing is rebuilt. currentPanelNo is
        // updated before any other work, including for the tabs that return early below.
        if (currentPanelNo == no)
        {
            return;
        }
        currentPanelNo = no;

        //タブ表示変更処理
        for (int i = 1; i <= 7; i++)
        {
            // The chosen tab is opaque and the other tabs are dimmed to 0.3. A number outside 1 to
            // 7, such as debug tab 10, dims all seven.
            itemTab[i].GetComponent<CanvasGroup>().alpha = (i == no) ? 1f : 0.3f;
        }

        //カード格納ボックスの種類
        scrollBox_Item.SetActive(no == 7);
        scrollBox.SetActive(no != 7);

        //家具カードを全破棄
        foreach (Transform n in contentBox.transform)
        {
            Destroy(n.gameObject);
        }

        //カード生成処理
        if (no == 7)
        {
            dontHaveText.SetActive(false);
            foreach (Transform n in contentBox_Item.transform)
            {
                iTween.ScaleFrom(n.gameObject, iTween.Hash(
                    "x", 0.5d, "y", 0.5d, "z", 0.5d,
                    "easeType", "easeOutBack",
                    "time", 0.3f
                ));
            }
            return;
        }

        //デバッグ時にフォルダからアセット取得
        if (DataManager.Instance.isDebug)
        {
            DebugTab.SetActive(true);
            if (no == 10)
            {
                for (int i = 0; i < DataManager.Instance.debugInteriorName.Length; i++)
                {
                    ResourseFolderInterior(DataManager.Instance.debugInteriorName[i]);
                }
                return;
            }
        }

        // Tabs 1 to 6 map to a category string and an owned-furniture dictionary of asset name to
        // value. Any other number leaves count at 0 and ends in the empty message below.
        int count = 0;
        Dictionary<string, int> tmpDict = new Dictionary<string, int>();
        string tmpString = string.Empty;

        switch (no)
        {
            case 1:
                tmpString = "table";
                count = DataManager.Instance.DictMyTable.Count;
                tmpDict = DataManager.Instance.DictMyTable;
                break;

            case 2:
                tmpString = "chair";
                count = DataManager.Instance.DictMyChair.Count;
                tmpDict = DataManager.Instance.DictMyChair;
                break;

            case 3:
                tmpString = "bed";
                count = DataManager.Instance.DictMyBed.Count;
                tmpDict = DataManager.Instance.DictMyBed;
                break;

            case 4:
                tmpString = "other";
                count = DataManager.Instance.DictMyOther.Count;
                tmpDict = DataManager.Instance.DictMyOther;
                break;

            case 5:
                tmpString = "wall";
                count = DataManager.Instance.DictMyWall.Count;
                tmpDict = DataManager.Instance.DictMyWall;
                break;

            case 6:
                tmpString = "floor";
                count = DataManager.Instance.DictMyFloor.Count;
                tmpDict = DataManager.Instance.DictMyFloor;
                break;
        }
        // An empty category shows dontHaveText growing from 0.6 to full size instead of any cards.
        if (count == 0)
        {
            dontHaveText.SetActive(true);
            dontHaveText.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            iTween.ScaleTo(dontHaveText, iTween.Hash(
                    "x", 1, "y", 1, "z", 1,
                    "easeType", "easeOutBack",
                    "time", 0.3f
                ));
            return;
        }
        dontHaveText.SetActive(false);
        // One card per dictionary entry, with the key as the asset name and the value passed on.
        // Cards follow the dictionary's enumeration order.
        foreach (KeyValuePair<string, int> n in tmpDict)
        {
            InstantiateCard(tmpString, n.Key, n.Value, contentBox);
        }
    }

    //インテリアデータをリセット
    public void ResetInterior()
    {
        // Deletes the saved furniture layout and the wall and floor textures, and empties
        // MainScript's placed-interior dictionary. It then reloads the Main scene, which starts
        // over with the cleared data.
        PlayerPrefs.DeleteKey("ARRAY_INTERIOR_SETTING");
        PlayerPrefs.DeleteKey("WALL_TEXTURE");
        PlayerPrefs.DeleteKey("FLOOR_TEXTURE");
        MainScript.Instance.DictSetInterior = new Dictionary<string, int>();
        SystemManager.Instance.ChangeScean("Main");
    }

    //インテリアカードを生成
    private void InstantiateCard(string _category, string _assetName, int _value, GameObject _contentBox)
    {
        // カードを生成してコンテントボックスに格納する
        GameObject obj = null;
        // An empty asset name makes no card. Furniture categories get a 3D DragInterior card
        // carrying the value; wall and floor get an image DragImage card, which takes no value.
        if (_assetName != string.Empty)
        {
            switch (_category)
            {
                case "table":
                case "chair":
                case "bed":
                case "other":
                    obj = Instantiate(cardPrefab_3d);
                    obj.GetComponent<DragInterior>().myCategory = _category;
                    obj.GetComponent<DragInterior>().myAssetName = _assetName;
                    obj.GetComponent<DragInterior>().purchasedValue = _value;
                    break;
                case "wall":
                case "floor":
                    obj = Instantiate(cardPrefab_Image);
                    obj.GetComponent<DragImage>().myCategory = _category;
                    obj.GetComponent<DragImage>().myAssetName = _assetName;
                    break;
            }

            // SetParent keeps the world transform, so scale and local position are reset to 1 and
            // 0 afterwards. The object is named after its asset.
            obj.transform.SetParent(_contentBox.transform);
            obj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            obj.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            obj.name = _assetName;
        }
    }

    /// <summary>
    /// ごはん箱開閉
    /// </summary>
    public void OpenFoodPanel()
    {
        // Toggles on isOpenFoodPanel. Opening moves the tray to local y -100, moves the info box
        // up to y 100 and hides the banner ad. Closing moves them back to 100 and -70; both
        // directions take 0.5 s with easeOutQuint.
        if (!isOpenFoodPanel)
        {
            // While COMPLETE_TUTORIAL_NUMBER is below 2 and the wand object exists, opening calls
            // the tutorial hook TextMethod.WandToGod.
            if (MainScript.Instance.god_wand != null && PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") < 2)
            {
                TextMethod.Instance.WandToGod();
            }

            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_heart);
            iTween.MoveTo(DragFoodPanel, iTween.Hash("x", 0, "y", -100, "easeType", "easeOutQuint", "Time", 0.5, "islocal", true));
            iTween.MoveTo(infoBox, iTween.Hash("x", 190, "y", 100, "easeType", "easeOutQuint", "Time", 0.5, "islocal", true));
            isOpenFoodPanel = true;
            AdManager.Instance.HideBanner();
        }
        else
        {
            // Closing also hides the tutorial hand pointer if it is showing.
            if (hand_point.activeSelf) hand_point.SetActive(false);
            iTween.MoveTo(DragFoodPanel, iTween.Hash("x", 0, "y", 100, "easeType", "easeOutQuint", "Time", 0.5, "islocal", true));
            iTween.MoveTo(infoBox, iTween.Hash("x", 190, "y", -70, "easeType", "easeOutQuint", "Time", 0.5, "islocal", true));
            isOpenFoodPanel = false;
        }
    }

    /// <summary>
    /// 家具カード開閉
    /// </summary>
    public void OpenItemPanel(bool open)
    {
        // Opening is ignored while the tray is already open, but closing always runs. The tab
        // strip moves with the tray, to y -340 when open and -500 when closed.
        if (open)
        {
            if (!isOpenItemPanel)
            {
                SoundManager.Instance.PlaySE(SoundManager.Instance.SE_heart);
                iTween.MoveTo(DragRearrangePanel, iTween.Hash("x", 0, "y", -100, "easeType", "easeOutQuint", "Time", 0.5, "islocal", true));
                isOpenItemPanel = true;
                iTween.MoveTo(itemTabBox, iTween.Hash("x", 0, "y", -340, "easeType", "easeOutQuint", "Time", 0.5, "islocal", true));
                AdManager.Instance.HideBanner();
            }
        }
        else
        {
            iTween.MoveTo(DragRearrangePanel, iTween.Hash("x", 0, "y", 100, "easeType", "easeOutQuint", "Time", 0.5, "islocal", true));
            isOpenItemPanel = false;
            iTween.MoveTo(itemTabBox, iTween.Hash("x", 0, "y", -500, "easeType", "easeOutQuint", "Time", 0.5, "islocal", true));
        }
    }

    /// <summary>
    /// 電球メニュー開閉
    /// </summary>
    public void OpenLight()
    {
        // Opening activates the button first so its slide to y 100 can be seen, and picks its
        // sprite for the sleep state.
        if (!isOpenLight)
        {
            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_heart);
            Btn_Light.SetActive(true);
            ChangeLightImage();
            iTween.MoveTo(Btn_Light, iTween.Hash("y", 100, "easeType", iTween.EaseType.easeOutBack, "Time", 0.5, "islocal", true));
            isOpenLight = true;
        }
        else
        {
            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_heart);
            // Closing slides the button back to y 0. Through iTween's oncomplete it then calls
            // HiddenGameObject on this object with Btn_Light, deactivating the button only once
            // the slide ends. The method is found by its name string, so renaming it breaks this.
            iTween.MoveTo(Btn_Light, iTween.Hash("y", 0,
                "easeType", "easeOutQuint",
                "Time", 0.5,
                "islocal", true,
                "oncomplete", "HiddenGameObject",
                "onCompleteTarget", gameObject,
                "oncompleteparams", Btn_Light
                ));
            isOpenLight = false;
        }
    }

    /// <summary>
    /// 電球メニューの画像切替
    /// </summary>
    public void ChangeLightImage()
    {
        // The off sprite is shown while DataManager.isSleeping is true, and the on sprite
        // otherwise.
        if (DataManager.Instance.isSleeping)
            Btn_Light.GetComponent<Image>().sprite = lightOff;
        else
            Btn_Light.GetComponent<Image>().sprite = lightOn;
    }

    //メニューボタン
    public void OpenMenu()
    {
        // Opening fans the buttons out. Four rise in a column to y 120, 210, 300 and 390; the
        // others slide left to x -150 through -720. Buttons farther out mostly get longer times,
        // so they arrive staggered. Closing tucks every button back over 0.5 s.
        if (!isOpenMenu)
        {
            // Under the same tutorial condition as OpenFoodPanel, opening calls
            // TextMethod.WandToBtnFood and closing calls WandToBtnMenu.
            if (MainScript.Instance.god_wand != null && PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") < 2)
            {
                TextMethod.Instance.WandToBtnFood();
            }
            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_heart);
            iTween.MoveTo(Btn_Menu_Movie, iTween.Hash("y", 390, "easeType", iTween.EaseType.easeOutBack, "Time", 0.8, "islocal", true));
            iTween.MoveTo(Btn_Menu_Help, iTween.Hash("y", 300, "easeType", iTween.EaseType.easeOutBack, "Time", 0.6, "islocal", true));
            iTween.MoveTo(Btn_Menu_Setting, iTween.Hash("y", 210, "easeType", iTween.EaseType.easeOutBack, "Time", 0.4, "islocal", true));
            iTween.MoveTo(Btn_Menu_Camera, iTween.Hash("y", 120, "easeType", iTween.EaseType.easeOutBack, "Time", 0.2, "islocal", true));
            
            // The birth button appears only when the current pockle is the latest generation and
            // its age is 10 or more. Generation 3 of 3 at age 10 shows it; generation 2 of 3 hides
            // it. The close branch tweens the button either way.
            if ((DataManager.Instance.nowPockleGeneration == DataManager.Instance.latestPockleGeneration) && (DataManager.Instance.myPockleAge >= 10))
            {
                Btn_Menu_Birth.SetActive(true);
                iTween.MoveTo(Btn_Menu_Birth, iTween.Hash("x", -720, "easeType", iTween.EaseType.easeOutBack, "Time", 0.9, "islocal", true));
            }
            else
            {
                Btn_Menu_Birth.SetActive(false);
            }
            iTween.MoveTo(Menu_BG, iTween.Hash("x", -650, "easeType", iTween.EaseType.easeOutQuad, "Time", 0.2, "islocal", true));
            iTween.MoveTo(Btn_Menu_Food, iTween.Hash("x", -510, "easeType", iTween.EaseType.easeOutBack, "Time", 0.8, "islocal", true));
            iTween.MoveTo(Btn_Menu_Sleep, iTween.Hash("x", -390, "easeType", iTween.EaseType.easeOutBack, "Time", 0.6, "islocal", true));
            iTween.MoveTo(Btn_Menu_Pocketbook, iTween.Hash("x", -270, "easeType", iTween.EaseType.easeOutBack, "Time", 0.4, "islocal", true));
            iTween.MoveTo(Btn_Menu_Rearrange, iTween.Hash("x", -150, "easeType", iTween.EaseType.easeOutBack, "Time", 0.2, "islocal", true));
        }
        else
        {
            if (MainScript.Instance.god_wand != null && PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") < 2)
            {
                TextMethod.Instance.WandToBtnMenu();
            }
            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_heart);
            iTween.MoveTo(Btn_Menu_Movie, iTween.Hash("y", -20, "easeType", iTween.EaseType.easeOutQuad, "Time", 0.5, "islocal", true));
            iTween.MoveTo(Btn_Menu_Help, iTween.Hash("y", -20, "easeType", iTween.EaseType.easeOutQuad, "Time", 0.5, "islocal", true));
            iTween.MoveTo(Btn_Menu_Setting, iTween.Hash("y", -20, "easeType", iTween.EaseType.easeOutQuad, "Time", 0.5, "islocal", true));
            iTween.MoveTo(Btn_Menu_Camera, iTween.Hash("y", -20, "easeType", iTween.EaseType.easeOutQuad, "Time", 0.5, "islocal", true));
            iTween.MoveTo(Btn_Menu_Birth, iTween.Hash("x", 50, "easeType", iTween.EaseType.easeOutQuad, "Time", 0.5, "islocal", true));
            iTween.MoveTo(Menu_BG, iTween.Hash("x", 0, "easeType", iTween.EaseType.easeOutQuad, "Time", 0.5, "islocal", true));
            iTween.MoveTo(Btn_Menu_Food, iTween.Hash("x", 50, "easeType", iTween.EaseType.easeOutQuad, "Time", 0.5, "islocal", true));
            iTween.MoveTo(Btn_Menu_Sleep, iTween.Hash("x", 50, "easeType", iTween.EaseType.easeOutQuad, "Time", 0.5, "islocal", true));
            iTween.MoveTo(Btn_Menu_Pocketbook, iTween.Hash("x", 50, "easeType", iTween.EaseType.easeOutQuad, "Time", 0.5, "islocal", true));
            iTween.MoveTo(Btn_Menu_Rearrange, iTween.Hash("x", 50, "easeType", iTween.EaseType.easeOutQuad, "Time", 0.5, "islocal", true));

            // Closing the menu also closes the light button if it is open, which plays a second
            // sound.
            if (isOpenLight) OpenLight();
        }
        // The sprite is picked from the flag before it flips: opening sets cleseMenuImage and
        // closing sets openMenuImage.
        Btn_Menu.sprite = (isOpenMenu) ? openMenuImage : cleseMenuImage;
        isOpenMenu = !isOpenMenu;
    }

    //新しいぽっくるボタン
    public void OpenConfirmNewPocklePanel(bool open)
    {
        // The popup's parent object is shown or hidden together with the popup. Only opening runs
        // SystemManager.PopUpPanel and hides the banner.
        if (open)
        {
            ConfirmNewPocklePopUp.transform.parent.gameObject.SetActive(true);
            SystemManager.PopUpPanel(ConfirmNewPocklePopUp, true);
            AdManager.Instance.HideBanner();
        }
        else
        {
            ConfirmNewPocklePopUp.transform.parent.gameObject.SetActive(false);
        }
    }
    
    //設定ボタン
    public void OpenSetting(bool _open)
    {
        if (_open)
        {
            // Opening hides the main panel, fades in the panel and slides TopBar in from y 412,
            // then pops up Contents. Both children are found by name, so renaming them in the
            // scene breaks this.
            StartCoroutine(SystemManager.FadeBlack(SettingPanel, 0.3f, 0.58f, true));
            mainPanel.SetActive(false);
            SettingPanel.SetActive(true);
            iTween.MoveFrom(SettingPanel.transform.FindChild("TopBar").gameObject, iTween.Hash("y", 412, "easeType", iTween.EaseType.linear, "Time", 0.2, "islocal", true));
            SystemManager.PopUpPanel(SettingPanel.transform.FindChild("Contents").gameObject, true);
            // Each button shows its saved state: full opacity when on and 0.3 when off, the same
            // rule the two toggle methods apply.
            Btn_BGM.GetComponent<CanvasGroup>().alpha = (PlayerPrefsEx.GetBool("SETTING_BGM")) ? 1f : 0.3f;
            Btn_SE.GetComponent<CanvasGroup>().alpha = (PlayerPrefsEx.GetBool("SETTING_SE")) ? 1f : 0.3f;
            // Shows the stored MY_CODE value after a fixed label.
            myCodeText.text = "お問い合わせコード：" + PlayerPrefs.GetString("MY_CODE");
            AdManager.Instance.HideBanner();
        }
        else
        {
            mainPanel.SetActive(true);
            SettingPanel.SetActive(false);
        }
    }

    //設定ボタン:BGMボタン
    public void ChangeBGMSetting()
    {
        // The saved flag is flipped first and then read back, so the branch below sees the new
        // state. Turning music on restarts the sleep or main track; turning it off stops playback.
        PlayerPrefsEx.SetBool("SETTING_BGM", !PlayerPrefsEx.GetBool("SETTING_BGM"));
        if (PlayerPrefsEx.GetBool("SETTING_BGM"))
        {
            if (DataManager.Instance.isSleeping)
            {
                SoundManager.Instance.PlayBGM(SoundManager.Instance.BGM_sleep);
            }
            else
            {
                SoundManager.Instance.PlayBGM(SoundManager.Instance.BGM_main);
            }
        }
        else
        {
            SoundManager.Instance.StopBGM();
        }
        Btn_BGM.GetComponent<CanvasGroup>().alpha = (PlayerPrefsEx.GetBool("SETTING_BGM")) ? 1f : 0.3f;
    }
    
    //設定ボタン:SEボタン
    public void ChangeSESetting()
    {
        // Only flips and saves the flag and updates the button; no sound is started or stopped
        // here.
        PlayerPrefsEx.SetBool("SETTING_SE", !PlayerPrefsEx.GetBool("SETTING_SE"));
        Btn_SE.GetComponent<CanvasGroup>().alpha = (PlayerPrefsEx.GetBool("SETTING_SE")) ? 1f : 0.3f;
    }

    //おじりんぷ手帳
    public void OpenPocketBook()
    {
        // Opens the book when the panel is inactive and closes it otherwise. Page counts are set
        // first because ChangeTabPocketBook and the dots depend on them.
        if (!pocketBookPanel.activeSelf)
        {
            maxPage_babybook = DataManager.Instance.latestPockleGeneration;
            // Ten achievements per page, so a sheet of 38 entries gives ceil(3.8) = 4 pages. The
            // catalog is fixed at ceil(52 / 6) = 9 pages of six slots.
            maxPage_achievement = Mathf.CeilToInt(DataManager.Instance.achieveSheet.sheets[0].list.Count / 10f);
            maxPage_zukan = Mathf.CeilToInt(52 / 6f);

            // One page dot is made per generation. Dots made at an earlier opening are kept and
            // reused.
            for (int n = ListPageDot.Count; n < DataManager.Instance.latestPockleGeneration; n++)
            {
                Image dotImage = Instantiate(pageDotModel);
                dotImage.transform.SetParent(pageDotBox.transform, false);
                ListPageDot.Add(dotImage);
            }
            // Past 20 dots, the grid spacing shrinks by 2/7 for each extra dot. For example, 27
            // dots give 20 - 7 * 2/7 = 18.
            if (ListPageDot.Count > 20)
            {
                float dotCount = ListPageDot.Count;
                Vector2 dotSpacing = new Vector2(20f - (dotCount - 20f) * (2f / 7f), 0f);
                pageDotBox.GetComponent<GridLayoutGroup>().spacing = dotSpacing;
            }
            // ChangeTabPocketBook(1) sets the page to the current generation again and then shows
            // that page.
            pocketBookPage = DataManager.Instance.nowPockleGeneration;
            ChangeTabPocketBook(1);
            StartCoroutine(SystemManager.FadeBlack(pocketBookPanel, 0.3f, 0.58f, true));
            mainPanel.SetActive(false);
            SystemManager.PopUpPanel(pocketBookPanel, true);
            AdManager.Instance.HideBanner();
        }
        else
        {
            // Closing first removes any running iTween on the heart image so its tween stops with
            // the book. It then destroys the displayed models and resets the page to 0.
            if (feelingImage.GetComponent<iTween>())
            {
                Destroy(feelingImage.GetComponent<iTween>());
            }
            ClearMonoPockle();
            ClearZukanPockle();
            pocketBookPage = 0;
            mainPanel.SetActive(true);
            SystemManager.PopUpPanel(pocketBookPanel, false);
        }
    }

    //おじりんぷ手帳：めくるボタン
    public void FlipPage(bool _next)
    {
        // The limit comes from whichever tab page is active, and maxPage is 0 if none is. At
        // either end the press does nothing and plays no sound.
        int minPage = 1, maxPage = 0;

        if (pocklePage.activeSelf)
        {
            maxPage = maxPage_babybook;
        }
        else if (achievementPage.activeSelf)
        {
            maxPage = maxPage_achievement;
        }
        else if (zukanPage.activeSelf)
        {
            maxPage = maxPage_zukan;
        }

        if (_next)
        {
            if (pocketBookPage != maxPage)
            {
                pocketBookPage++;
                // ShowPage gets direction 1 or -1 so it can grey the dot of the page just left and
                // slide the model in from that side.
                ShowPage(pocketBookPage, 1);
                SoundManager.Instance.PlaySE(SoundManager.Instance.SE_page);
            }
        }
        else
        {
            if (pocketBookPage != minPage)
            {
                pocketBookPage--;
                ShowPage(pocketBookPage, -1);
                SoundManager.Instance.PlaySE(SoundManager.Instance.SE_page);
            }
        }
    }

    //ぽっくる格納破棄
    public void ClearMonoPockle()
    {
        // Unity's bool test on an object is false for a destroyed object as well as for null, so
        // this can be called repeatedly.
        if (displaying_MyPockle)
        {
            Destroy(displaying_MyPockle);
            displaying_MyPockle = null;
        }
    }
    public void ClearZukanPockle()
    {
        // Only slots 1 to 6 are cleared, and each destroyed slot is set to null.
        for (int i = 1; i <= 6; i++)
        {
            if (displaying_ZukanPockle[i])
            {
                Destroy(displaying_ZukanPockle[i]);
                displaying_ZukanPockle[i] = null;
            }
        }
    }

    /// <summary>
    /// Switches the book to tab 1, 2 or 3. It resets the dots, models and detail view, refreshes
    /// the tab's summary text, and shows the tab's first page, which for tab 1 is the current
    /// generation.
    /// </summary>
    public void ChangeTabPocketBook(int _no)
    {
        //タブ表示変更処理
        for (int i = 1; i <= 3; i++)
        {
            // The selected tab is raised to local y 15 and the others sit at 0.
            int tabY = (i == _no) ? 15 : 0;
            iTween.MoveTo(Tab_PocketBook[i], iTween.Hash("y", tabY,
                "easeType", iTween.EaseType.easeOutBack,
                "Time", 0.4,
                "islocal", true
                ));
        }

        //ページのドットを非表示
        for (int i = 0; i < ListPageDot.Count; i++)
        {
            ListPageDot[i].color = inactiveDotColor;
        }

        //ページドットを作るか消すかを判断
        int maxPage = 0;
        switch (_no)
        {
            case 1: maxPage = maxPage_babybook; break;
            case 2: maxPage = maxPage_achievement; break;
            case 3: maxPage = maxPage_zukan; break;
        }
        // Dots are added until there is one per page of this tab, or the extra ones are hidden;
        // then the first maxPage dots are shown. For example, 12 dots with the 9-page catalog hide
        // dots 9 to 11 and show dots 0 to 8.
        if (ListPageDot.Count < maxPage)
        {
            for (int i = ListPageDot.Count; i < maxPage; i++)
            {
                Image dotImage = Instantiate(pageDotModel);
                dotImage.transform.SetParent(pageDotBox.transform, false);
                ListPageDot.Add(dotImage);
            }
        }
        else
        {
            for (int i = maxPage; i < ListPageDot.Count; i++)
            {
                ListPageDot[i].gameObject.SetActive(false);
            }
        }
        //指定の数のドットを表示
        for (int i = 0; i < maxPage; i++)
        {
            ListPageDot[i].gameObject.SetActive(true);
        }

        //前のポケのモデルデータを削除
        ClearMonoPockle();
        ClearZukanPockle();

        //おじポケ図鑑の詳細画面を非表示
        OpenZukanDetail(false);

        //パネル表示変更処理
        pocklePage.SetActive(_no == 1);
        // Only one tab page is left active. FlipPage, DisplayArrow and ShowPage decide what to do
        // by which page is active.
        achievementPage.SetActive(_no == 2);
        zukanPage.SetActive(_no == 3);

        //ページ番号を１枚目に合わせる
        pocketBookPage = 1;

        //パネル情報更新処理0
        switch (_no)
        {
            // Tab 1 opens on the current generation's page; tabs 2 and 3 stay on page 1.
            case 1:
                pocketBookPage = DataManager.Instance.nowPockleGeneration;
                break;
            case 2:
                //表彰状の獲得数をカウント
                int achievedCount = 0;
                // An achievement counts as earned when its getAchievement value is 2 or more.
                for (int i = 0; i < DataManager.Instance.getAchievement.Length; i++)
                {
                    if (DataManager.Instance.getAchievement[i] >= 2)
                    {
                        achievedCount++;
                    }
                }
                //あと何個で特別アイテムがもらえるかを計算
                int restCount = 0;
                // Below 30 earned, a special item comes every 5. So 12 earned gives 5 - 12 % 5 = 3
                // left, and 10 earned gives a full 5. From 30 to 36 the target is 37, so 33 earned
                // gives 4 left. At 37 or more the completion text is shown.
                if (achievedCount < 30)
                {
                    restCount = (5 - (achievedCount % 5));
                    getSpecialItemText.text = "現在" + achievedCount + "つ獲得" + "<color=red>" + "あと" + restCount + "つ" + "</color>" + "で特別アイテムゲット！";
                }
                else if (achievedCount < 37)
                {
                    restCount = 37 - achievedCount;
                    getSpecialItemText.text = "現在" + achievedCount + "つ獲得" + "<color=red>" + "あと" + restCount + "つ" + "</color>" + "で特別アイテムゲット！";
                }
                else
                {
                    getSpecialItemText.text = "<color=red>" + "表彰状コンプリート！" + "</color>";
                }
                break;
            case 3:
                //おじポケの獲得数をカウント
                int gotPockleCount = 0;
                // Any nonzero getPockle entry counts as owned. The share is floored against 53: 20
                // owned gives 20 / 53 * 100 = 37.7, shown as 37%.
                for (int i = 0; i < DataManager.Instance.getPockle.Length; i++)
                {
                    if (DataManager.Instance.getPockle[i] != 0)
                    {
                        gotPockleCount++;
                    }
                }
                //百分率
                percentageText.text = (Mathf.FloorToInt(((float)gotPockleCount / 53f) * 100)) + "%";
                break;
        }

        //1枚目を表示
        ShowPage(pocketBookPage, 0);
    }

    /// <summary>
    /// Finds the active tab's page count the same way FlipPage does. At each end it dims that arrow
    /// to alpha 0.2 and disables its Button component, while the arrow object itself stays active.
    /// </summary>
    public void DisplayArrow()
    {
        int minPage = 1, maxPage = 0;

        if (pocklePage.activeSelf)
        {
            maxPage = maxPage_babybook;
        }
        else if (achievementPage.activeSelf)
        {
            maxPage = maxPage_achievement;
        }
        else if (zukanPage.activeSelf)
        {
            maxPage = maxPage_zukan;
        }

        // The clamp writes back into pocketBookPage, keeping it within 1 and the tab's page count.
        pocketBookPage = Mathf.Clamp(pocketBookPage, minPage, maxPage);

        //次へボタン
        BtnNext_PocketBook.GetComponent<Image>().color = (pocketBookPage == maxPage) ? new Color(1, 1, 1, 0.2f) : Color.white;
        BtnNext_PocketBook.GetComponent<Button>().enabled = (pocketBookPage == maxPage) ? false : true;

        //戻るボタン
        BtnBack_PocketBook.GetComponent<Image>().color = (pocketBookPage == minPage) ? new Color(1, 1, 1, 0.2f) : Color.white;
        BtnBack_PocketBook.GetComponent<Button>().enabled = (pocketBookPage == minPage) ? false : true;
    }

    //特定ページ表示
    public void ShowPage(int _page, int _flip)
    {
        // The dot index is the page minus 1. After a forward flip, the page just left is
        // pocketBookPage - 1, whose dot is at pocketBookPage - 2. After a backward flip, it is
        // pocketBookPage + 1, whose dot is at pocketBookPage. Going from page 3 to 4 greys dot 2
        // and lights dot 3.
        if (_flip == 1)
        {
            ListPageDot[pocketBookPage - 2].color = inactiveDotColor;
        }
        else if (_flip == -1)
        {
            ListPageDot[pocketBookPage - 0].color = inactiveDotColor;
        }
        ListPageDot[pocketBookPage - 1].color = activeDotColor;

        // DisplayArrow clamps pocketBookPage only after the dots have been indexed with it.
        DisplayArrow();

        //パネル分けによるポケ生成処理
        if (pocklePage.activeSelf)
        {
            //ポケモデル生成
            int generation = 0, petPockleId = 0, age = 0, scoreSweets = 0, scoreSnack = 0, scoreVegetable = 0;
            float size = 0, feeling = 0;
            string nickneme = string.Empty, birthDay = string.Empty;
            string _name = string.Empty;
            string _nameRomaji = string.Empty;

            // The current generation is read from the live DataManager values, which can be newer
            // than its saved record. Any other generation is parsed from its stored record, in the
            // field order SetNowPockleData writes.
            if (_page == DataManager.Instance.nowPockleGeneration)
            {
                generation = PlayerPrefs.GetInt("NOW_POCKLE_GENERATION");
                petPockleId = DataManager.Instance.myPockleNo;
                nickneme = DataManager.Instance.myPockleNickName;
                birthDay = DataManager.Instance.myPockleBirthDay;
                age = DataManager.Instance.myPockleAge;
                size = DataManager.Instance.myPockleScale;
                scoreSnack = DataManager.Instance.mySnackPt;
                scoreVegetable = DataManager.Instance.myVegetablePt;
                scoreSweets = DataManager.Instance.mySweetsPt;
                feeling = DataManager.Instance.myLovePt;
                _name = DataManager.Instance.myPockleName_Ja;
                _nameRomaji = DataManager.Instance.myPockleName_En;
            }
            else
            {
                generation = _page;
                string[] arrayPockleGeneration = PlayerPrefsEx.GetStringArray("ARRAY_POCKLE_GENERATION");
                // The generation number is used directly as the index into the saved array.
                string[] dataSplit = SplitPockleGeneration(arrayPockleGeneration[generation]);

                petPockleId = int.Parse(dataSplit[1]);
                nickneme = dataSplit[2];
                birthDay = dataSplit[3];
                age = int.Parse(dataSplit[4]);
                size = float.Parse(dataSplit[5], CultureInfo.InvariantCulture);
                scoreSnack = int.Parse(dataSplit[6]);
                scoreVegetable = int.Parse(dataSplit[7]);
                scoreSweets = int.Parse(dataSplit[8]);
                feeling = float.Parse(dataSplit[9], CultureInfo.InvariantCulture);
                // The species names come from the Character sheet row at the stored pockle number.
                _name = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[petPockleId].Name_Ja;
                _nameRomaji = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[petPockleId].Name_En;
            }

            // The call button is offered for every generation except the current one, which shows
            // the now marker instead.
            if (generation == DataManager.Instance.nowPockleGeneration)
            {
                btnCall.SetActive(false);
                btnNow.SetActive(true);
            }
            else
            {
                btnCall.SetActive(true);
                btnNow.SetActive(false);
            }

            ClearMonoPockle();

            // A fresh UI model is built each time and textured by its romaji name. It is placed
            // under pocklePos_normal at z -70, turned 180 degrees about y and scaled by 100.
            displaying_MyPockle = Instantiate(pockleModel_UI);
            PockleManager.Instance.SelectTexture(displaying_MyPockle, _nameRomaji);
            displaying_MyPockle.transform.parent = pocklePos_normal.transform;
            displaying_MyPockle.transform.localPosition = new Vector3(0, 0, -70);
            displaying_MyPockle.transform.eulerAngles = new Vector3(0, 180, 0);
            displaying_MyPockle.transform.localScale = new Vector3(100, 100, 100);

            // MoveFrom slides the model in from x -100 after a backward flip or from 100 after a
            // forward one. Direction 0 shows it in place.
            if (_flip == -1)
            {
                iTween.MoveFrom(displaying_MyPockle, iTween.Hash(
                    "x", -100,
                    "easeType", iTween.EaseType.easeOutBack,
                    "time", 0.5f,
                    "islocal", true
                ));
            }

            else if (_flip == 1)
            {
                iTween.MoveFrom(displaying_MyPockle, iTween.Hash(
                "x", 100,
                "easeType", iTween.EaseType.easeOutBack,
                "time", 0.5f,
                "islocal", true
                ));
            }

            //体型
            sizeImage.gameObject.transform.localScale = new Vector3(size, size, size);

                // The heart scale is the love value divided by 100, so 150 gives 1.5, and
                // ScaleTween animates the heart to it. OpenPocketBook removes that tween when the
                // book closes.
                feelingImage.GetComponent<FeelingHeartScale>().scale = feeling / 100;
                feelingImage.GetComponent<FeelingHeartScale>().ScaleTween();

            //気持ちの色変更処理
            Color feelingColor = Color.white;
            // A love value of 0 or below tints the heart with the parsed hex colour; anything
            // above leaves it white.
            if (feeling <= 0)
            {
                Color.TryParseHexString("00CAFFFF", out feelingColor);
                feelingImage.color = feelingColor;
            }
            else
            {
                feelingImage.color = feelingColor;
            }

            pockleGenerationText.text = generation + "人目";
            pockleBirthDayText.text = birthDay;
            pockleNicknameText.text = nickneme;
            pocklePockleText.text = "" + _name;

            pockleAgeText.text = age + "さい";

            int likeId = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[petPockleId].LikeFood;
            // A food id of 15 or more shows a fixed "none" text; lower ids are looked up by index
            // in the Food sheet. The disliked food below follows the same rule.
            if (likeId >= 15)
            {
                pockleLikeText.text = "特になし";
            }
            else
            {
                pockleLikeText.text = "" + DataManager.Instance.foodSheet.sheets.Find(s => s.name.Equals("Food")).list[likeId].Name_Ja;
            }

            int unLikeId = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[petPockleId].DisLikeFood;
            if (unLikeId >= 15)
            {
                pockleUnLikeText.text = "特になし";
            }
            else
            {
                pockleUnLikeText.text = "" + DataManager.Instance.foodSheet.sheets.Find(s => s.name.Equals("Food")).list[unLikeId].Name_Ja;
            }
            // The size text is scale * 6 rounded up to one decimal: scale 1.23 gives ceil(73.8) /
            // 10 = 7.4.
            pockleSizeText.text = (Mathf.Ceil(size * 6 * 10) / 10) + "センチ";
            pockleFeelingText.text = GetFeeling(feeling);

            //食事データをUIに伝達
            ChangeFoodUI(scoreSweets, scoreSnack, scoreVegetable);
        }

        string name = string.Empty;

        // Row i of page p shows achievement id (p - 1) * 10 + i, so page 1 covers ids 1 to 10 and
        // id 0 is never listed. Rows whose id is not below the sheet's count are emptied and
        // hidden. With 38 entries, page 4 shows ids 31 to 37 and hides the last three rows.
        if (achievementPage.activeSelf)
        {
            ClearMonoPockle();

            int achieveCount = DataManager.Instance.achieveSheet.sheets[0].list.Count;
            for (int i = 1; i <= 10; i++)
            {
                int achievementId = (_page - 1) * 10 + i;
                if (achievementId < achieveCount)
                {
                    name = "？？？？？？";
                    // Earned rows get a white background, dark parsed-colour text and the real
                    // title. The others get a grey background, white text and a placeholder title.
                    if (DataManager.Instance.getAchievement[achievementId] >= 2)
                    {
                        name = DataManager.Instance.achieveSheet.sheets[0].list[achievementId].Title_Ja;
                        achievementListText[i].transform.parent.GetComponent<Image>().color = Color.white;
                        Color color = default(Color);
                        Color.TryParseHexString("#59391FFF", out color);
                        achievementListText[i].color = color;
                    }
                    else
                    {
                        achievementListText[i].transform.parent.GetComponent<Image>().color = Color.gray;
                        achievementListText[i].color = Color.white;
                    }

                    // The id is padded to two digits, so id 5 reads 05. AchievementInfo.myNo
                    // stores the id for the row.
                    achievementListText[i].text = achievementId.ToString("D2") + "." + name;
                    achievementListText[i].transform.parent.gameObject.SetActive(true);
                    achievementListText[i].transform.parent.GetComponent<AchievementInfo>().myNo = achievementId;
                }
                else
                {
                    achievementListText[i].text = string.Empty;
                    achievementListText[i].transform.parent.gameObject.SetActive(false);
                }
            }
        }

        // Slot i of page p shows character (p - 1) * 6 + i - 1. Page 1 covers characters 0 to 5
        // and page 9 covers 48 to 53.
        if (zukanPage.activeSelf)
        {

            ClearZukanPockle();

            //六角形ポジション毎の番号とId番号
            for (int i = 1; i <= 6; i++)
            {
                int _no = (_page - 1) * 6 + i - 1; //0から5までのlengthで呼び出す

                string _name = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[_no].Name_Ja;
                string _nameRomaji = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[_no].Name_En;

                // A character with no romaji name has its slot blanked and hidden, and no model is
                // made for it.
                if (string.IsNullOrEmpty(_nameRomaji))
                {
                    DebugManager.Log("データがありません");
                    zukanList[i].GetComponent<ZukanInfo>().noText.text = string.Empty;
                    zukanList[i].GetComponent<ZukanInfo>().nameText.text = string.Empty;
                    zukanList[i].SetActive(false);
                }
                else
                {
                    zukanList[i].SetActive(true);
                    //ポケモデル生成
                    displaying_ZukanPockle[i] = Instantiate(pockleModel_UI);

                    // Owned characters get their texture, their name and a white slot. Others get
                    // NotYetMat on the BODY child, a placeholder name and a grey slot.
                    if (DataManager.Instance.getPockle[_no] > 0)
                    {
                        PockleManager.Instance.SelectTexture(displaying_ZukanPockle[i], _nameRomaji);
                        zukanList[i].GetComponent<ZukanInfo>().nameText.text = "" + _name;

                        //獲得済みは白色
                        zukanList[i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                    }
                    else
                    {
                        displaying_ZukanPockle[i].transform.FindChild("BODY").GetComponent<Renderer>().material = NotYetMat;
                        zukanList[i].GetComponent<ZukanInfo>().nameText.text = "？？？？？？";

                        //未所持は灰色
                        zukanList[i].GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                    }

                    displaying_ZukanPockle[i].transform.parent = zukanList[i].transform;
                    displaying_ZukanPockle[i].transform.localPosition = new Vector3(0, -80, -70);
                    displaying_ZukanPockle[i].transform.eulerAngles = new Vector3(0, 180, 0);

                    // Owned models drop in from 50 above with a bounce of random length between
                    // 0.6 and 1.5 s. Owned and unowned models both end at scale 70.
                    if (DataManager.Instance.getPockle[_no] > 0)
                    {
                        float randomTime = UnityEngine.Random.Range(0.6f, 1.5f);
                        iTween.MoveFrom(displaying_ZukanPockle[i], iTween.Hash("x", 0, "y", 50, "easeType", iTween.EaseType.easeOutBounce, "Time", randomTime, "islocal", true));
                        displaying_ZukanPockle[i].transform.localScale = new Vector3(70, 70, 70);
                    }
                    else
                    {
                        displaying_ZukanPockle[i].transform.localScale = new Vector3(70, 70, 70);
                    }
                    displaying_ZukanPockle[i].name = _nameRomaji;
                    // ZukanInfo keeps the slot number and the character number shown in it.
                    zukanList[i].GetComponent<ZukanInfo>().noText.text = "No." + _no;
                    zukanList[i].GetComponent<ZukanInfo>().myPosNo = i;
                    zukanList[i].GetComponent<ZukanInfo>().myPockleNo = _no;
                }
            }
        }
    }

    //おじポケ図鑑：詳細を開く
    public void OpenZukanDetail(bool _open)
    {
        // While the detail box is open, the page arrows and the six slot models are hidden.
        // Closing brings them back, reapplies the end-of-range dimming through DisplayArrow and
        // destroys displaying_MyPockle.
        if (_open)
        {
            BtnNext_PocketBook.SetActive(false);
            BtnBack_PocketBook.SetActive(false);
        }
        else
        {
            BtnNext_PocketBook.SetActive(true);
            BtnBack_PocketBook.SetActive(true);
            DisplayArrow();
            ClearMonoPockle();
        }

        for (int i = 1; i <= 6; i++)
        {
            if (displaying_ZukanPockle[i])
            {
                displaying_ZukanPockle[i].SetActive(!_open);
            }
        }
        pockleDetailBox.SetActive(_open);
    }

    //愛情度の処理
    private string GetFeeling(float _lovePt)
    {
        // Bands are checked from the top and each bound is exclusive, so a value equal to a bound
        // falls into the band below: 100 is not above 100 and gets the above-95 text. Bands are 25
        // apart above 100, 5 apart from 0 to 100 and 10 apart below 0. Anything at or below -30
        // lands in the last band.
        string feelingText = string.Empty;
        if (_lovePt > 175) feelingText = "最愛";
        else if (_lovePt > 150) feelingText = "かんしゃ";
        else if (_lovePt > 125) feelingText = "かんどう";
        else if (_lovePt > 100) feelingText = "かんげき";
        else if (_lovePt > 95) feelingText = "しあわせ";
        else if (_lovePt > 90) feelingText = "きぼう";
        else if (_lovePt > 85) feelingText = "まんぞく";
        else if (_lovePt > 80) feelingText = "あんしん";
        else if (_lovePt > 75) feelingText = "よろこび";
        else if (_lovePt > 70) feelingText = "うれしい";
        else if (_lovePt > 65) feelingText = "たのしい";
        else if (_lovePt > 60) feelingText = "るんるん";
        else if (_lovePt > 55) feelingText = "ほっこり";
        else if (_lovePt > 50) feelingText = "ふつう";
        else if (_lovePt > 45) feelingText = "まあまあ";
        else if (_lovePt > 40) feelingText = "とまどい";
        else if (_lovePt > 35) feelingText = "ふあん";
        else if (_lovePt > 30) feelingText = "ゆううつ";
        else if (_lovePt > 25) feelingText = "ふきげん";
        else if (_lovePt > 20) feelingText = "ふゆかい";
        else if (_lovePt > 15) feelingText = "せつない";
        else if (_lovePt > 10) feelingText = "さみしい";
        else if (_lovePt > 5) feelingText = "かなしい";
        else if (_lovePt > 0) feelingText = "つらい";
        else if (_lovePt > -10) feelingText = "むなしい";
        else if (_lovePt > -20) feelingText = "しつぼう";
        else if (_lovePt > -30) feelingText = "ぜつぼう";
        else feelingText = "こどく";
        return feelingText;
    }

    //食事データをUIに伝達
    private void ChangeFoodUI(int _sweets, int _snack, int _vegetable)
    {
        // Each share is its score over the total of all three. With sweets 2, snack 1 and
        // vegetable 1, the total is 4, giving 25% snack, 25% vegetable and 50% sweets. A zero
        // score leaves its label text as it was.
        int all = _sweets + _snack + _vegetable;
        float snack = (float)_snack / (float)all;
        float vege = (float)_vegetable / (float)all;
        float sweets = (float)_sweets / (float)all;
        if (_snack != 0)
            snackPerText.text = Math.Floor(snack * 100) + "%";
        if (_vegetable != 0)
            vegetablePerText.text = Math.Floor(vege * 100) + "%";
        if (_sweets != 0)
            sweetsPerText.text = Math.Floor(sweets * 100) + "%";

        //円グラフを各要素の割合に基づいて展開する
        snackBar.fillAmount = snack;
        sweetsBar.fillAmount = sweets;

        //割合に基づいた円グラフの位置から数値ラベルをマッピングする
        float Spos = Mathf.Lerp(-180, 0, snack);
        float Fpos = Mathf.Lerp(180, 0, sweets);
        if (!float.IsNaN(Spos))
            snackPerText.transform.parent.transform.localPosition = new Vector3(Spos, 20, 0);
        if (!float.IsNaN(Fpos))
            sweetsPerText.transform.parent.transform.localPosition = new Vector3(Fpos, 20, 0);

        // When all three scores are 0, every share is 0 / 0, which is NaN. The labels are then not
        // moved and the vegetable ring is hidden.
        if (!float.IsNaN(Spos) && !float.IsNaN(Fpos))
        {
            vegetableBar.gameObject.SetActive(true);
            vegetablePerText.transform.parent.transform.localPosition = new Vector3(Mathf.Clamp(Spos + Fpos, -110, 110), 20, 0);
        }
        else
        {
            vegetableBar.gameObject.SetActive(false);
        }
    }

    //表彰状画面を閉じる
    public void CloseAchevementPanel()
    {
        // Closing over the pocket book brings its arrows back. Otherwise the method returns to the
        // main panel, fades the sleep or main music in over 2 s and plays a coin sound.
        SystemManager.PopUpPanel(acheivementPanel, false);
        if (pocketBookPanel.activeSelf)
        {
            BtnNext_PocketBook.SetActive(true);
            BtnBack_PocketBook.SetActive(true);
            DisplayArrow();
        }
        else
        {
            if (DataManager.Instance.isSleeping)
            {
                StartCoroutine(SoundManager.Instance.FadeInBGM(SoundManager.Instance.BGM_sleep, 2f));
            }
            else
            {
                StartCoroutine(SoundManager.Instance.FadeInBGM(SoundManager.Instance.BGM_main, 2f));
            }

            mainPanel.SetActive(true);

            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_coin);
            // No reward message is shown while MainScript.isEvolutionTime is set.
            if (MainScript.Instance.isEvolutionTime) return;
            //獲得した表彰状カウント
            int achievedCount = 0;
            for (int i = 0; i < DataManager.Instance.getAchievement.Length; i++)
            {
                if (DataManager.Instance.getAchievement[i] >= 2)
                {
                    achievedCount++;
                }
            }
            // Every fifth earned achievement shows the figure reward and sets TextManager's
            // startNo and textNo to 149. A count of 37 is not a multiple of 5, so the full set has
            // its own message branch.
            if (achievedCount % 5 == 0)
            {
                TextManager.Instance.DirectDeisplayText("神ぽっくる", "表彰状 " + achievedCount + "つ獲得おめでとのう！" + "\n" +
                                                                        "「おじレンジャーフィギュア」" + "\n" + "をプレゼントなのじゃ！");
                TextManager.Instance.startNo = 149;
                TextManager.Instance.textNo = 149;
                SoundManager.Instance.PlaySE(SoundManager.Instance.SE_coin);
            }
            else if (achievedCount == 37)
            {
                TextManager.Instance.DirectDeisplayText("神ぽっくる", "表彰状フルコンプおめでとのう！" + "\n" +
                                                                        "「おじレンジャーフィギュア」" + "\n" + "をプレゼントなのじゃ！");
                TextManager.Instance.startNo = 149;
                TextManager.Instance.textNo = 149;
                SoundManager.Instance.PlaySE(SoundManager.Instance.SE_coin);
            }
        }
    }

    /// <summary>
    /// ぽっくる交換の確認PUPUを開く
    /// </summary>
    public void OpenConfirmChangePocklePopUp(bool _open)
    {
        // Opening moves the displayed model under pocklePos_confirm at y -30 and builds the
        // question from the nickname already shown on the page. Closing puts the model back at its
        // normal place.
        if (_open)
        {
            if (displaying_MyPockle)
            {
                displaying_MyPockle.transform.parent = pocklePos_confirm.transform;
                displaying_MyPockle.transform.localPosition = new Vector3(0, -30, -70);
            }

            confirmChangePockleText.text = "「" + pockleNicknameText.text + "」を" + "\n" + "呼び出しますか？";
            confirmChangePocklePopUp.transform.parent.gameObject.SetActive(true);
            SystemManager.PopUpPanel(confirmChangePocklePopUp, true);
        }
        else
        {
            if (displaying_MyPockle)
            {
                displaying_MyPockle.transform.parent = pocklePos_normal.transform;
                displaying_MyPockle.transform.localPosition = new Vector3(0, 0, -70);
            }
            confirmChangePocklePopUp.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 新しいぽっくるを生成
    /// </summary>
    public void StartNewPockle()
    {
        // The current pockle's record is saved before the flag is set and the Room scene loads.
        SetNowPockleData();
        PlayerPrefsEx.SetBool("NEW_POCKLE_BIRTH_TIME", true);
        SystemManager.Instance.ChangeScean("Room");
    }

    /// <summary>
    /// ぽっくる交換
    /// </summary>
    public void ExchangePockle()
    {
        // Order matters here. The current pockle is written into the generation array first, so
        // its latest values are kept. Then the record of the page being viewed is loaded into
        // DataManager and PlayerPrefs, and the Main scene reloads.
        SetNowPockleData();
        GetNewPockleData(pocketBookPage);
        SystemManager.Instance.ChangeScean("Main");
    }

    /// <summary>
    /// 今のぽっくるのデータを保存
    /// </summary>
    public void SetNowPockleData()
    {
        string[] arrayPockleGeneration;
        // With no saved array, a 2-entry array with indexes 0 and 1 is made.
        if (PlayerPrefs.HasKey("ARRAY_POCKLE_GENERATION"))
        {
            arrayPockleGeneration = PlayerPrefsEx.GetStringArray("ARRAY_POCKLE_GENERATION");

            // The array is grown to LATEST_POCKLE_GENERATION + 1 entries so the generation number
            // can be used as the index. With latest 3, a 3-entry array becomes 4 entries.
            // Array.Resize keeps the existing records and leaves the new slots null.
            if (arrayPockleGeneration.Length < (PlayerPrefs.GetInt("LATEST_POCKLE_GENERATION") + 1))
            {
                //作成済みだが、最新ぽっくるを含んでいない場合、追加する
                Array.Resize(ref arrayPockleGeneration, PlayerPrefs.GetInt("LATEST_POCKLE_GENERATION") + 1);
                DebugManager.Log("最新ぽっくるをデータに追加するため、配列数を増やしました");
            }
            else
            {
                //作成済みかつ、最新ぽっくるを含んでいる場合、そのままにする
                DebugManager.Log("最新ぽっくるはデータに格納されていたので、配列数を保持");
            }
        }
        else
        {
            //未作成の場合、配列数を2に設定
            arrayPockleGeneration = new string[2];
            DebugManager.Log("配列データが存在していなかったため、配列を作成");
        }

        // Values come from PlayerPrefs, not DataManager, so the record holds what was last saved.
        int generation = PlayerPrefs.GetInt("NOW_POCKLE_GENERATION");
        int pockleNo = PlayerPrefs.GetInt("MY_POCKLE_NO");
        string nickname = PlayerPrefs.GetString("MY_POCKLE_NICKNAME");
        string birthDay = PlayerPrefs.GetString("MY_POCKLE_BIRTHDAY");
        int age = PlayerPrefs.GetInt("MY_POCKLE_AGE");
        float scale = PlayerPrefs.GetFloat("MY_POCKLE_SCALE");
        int snackPt = PlayerPrefs.GetInt("MY_SNACK_PT");
        int vegetablePt = PlayerPrefs.GetInt("MY_VEGETABLE_PT");
        int sweetsPt = PlayerPrefs.GetInt("MY_SWEETS_PT");
        float lovePt = PlayerPrefs.GetFloat("MY_LOVE_PT");
        int sleepPoint = PlayerPrefs.GetInt("SLEEP_POINT");

        // The nickname is joined in unescaped; SplitPockleGeneration joins a nickname that holds
        // commas back together. The floats are written with a dot whatever the device's culture.
        string str = generation + "," + pockleNo + "," + nickname + "," + birthDay + "," + age + "," + scale.ToString(CultureInfo.InvariantCulture) + "," + snackPt + "," + vegetablePt + "," + sweetsPt + "," + lovePt.ToString(CultureInfo.InvariantCulture) + "," + sleepPoint;

        // The record replaces any older one for the same generation, and the whole array is saved
        // back.
        arrayPockleGeneration[generation] = str;
        PlayerPrefsEx.SetStringArray("ARRAY_POCKLE_GENERATION", arrayPockleGeneration);
        DebugManager.Log("今のぽっくるのデータを保存：" + str);

    }

    /// <summary>
    /// 世代データを項目に分ける。A record has 11 fields and only the nickname (index 2) can hold a
    /// comma, so the pieces it was cut into are joined again and the later fields keep their indexes.
    /// </summary>
    public static string[] SplitPockleGeneration(string _data)
    {
        // With the nickname Mo,Chi, the split gives 12 pieces, so extra is 1. Pieces 2 and 3 are
        // joined into index 2, the 8 pieces from index 4 move down to index 3, and the array is
        // cut back to 11. A record with 11 or fewer pieces is returned as split.
        string[] dataSplit = _data.Split(',');
        int extra = dataSplit.Length - 11;
        if (extra > 0)
        {
            dataSplit[2] = string.Join(",", dataSplit, 2, extra + 1);
            Array.Copy(dataSplit, 3 + extra, dataSplit, 3, 8);
            Array.Resize(ref dataSplit, 11);
        }
        return dataSplit;
    }

    //ぽっくるを呼ぶ
    public void GetNewPockleData(int _generation)
    {
        // Parses the stored record for the given generation and copies every field into
        // DataManager, then looks up the species names in the Character sheet. It writes the same
        // values to the PlayerPrefs keys that SetNowPockleData reads, so both stores match.
        string[] arrayPockleGeneration = PlayerPrefsEx.GetStringArray("ARRAY_POCKLE_GENERATION");

        DebugManager.Log("次のぽっくるのデータを取得：" + arrayPockleGeneration[_generation]);

        string[] dataSplit = SplitPockleGeneration(arrayPockleGeneration[_generation]);

        DataManager.Instance.nowPockleGeneration = int.Parse(dataSplit[0]);
        DataManager.Instance.myPockleNo = int.Parse(dataSplit[1]);
        DataManager.Instance.myPockleNickName = dataSplit[2];
        DataManager.Instance.myPockleBirthDay = dataSplit[3];
        DataManager.Instance.myPockleAge = int.Parse(dataSplit[4]);
        DataManager.Instance.myPockleScale = float.Parse(dataSplit[5], CultureInfo.InvariantCulture);
        DataManager.Instance.mySnackPt = int.Parse(dataSplit[6]);
        DataManager.Instance.myVegetablePt = int.Parse(dataSplit[7]);
        DataManager.Instance.mySweetsPt = int.Parse(dataSplit[8]);
        DataManager.Instance.myLovePt = float.Parse(dataSplit[9], CultureInfo.InvariantCulture);
        DataManager.Instance.sleepPoint = int.Parse(dataSplit[10]);

        //ポケの種類
        DataManager.Instance.myPockleName_Ja = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[DataManager.Instance.myPockleNo].Name_Ja;
        DataManager.Instance.myPockleName_En = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[DataManager.Instance.myPockleNo].Name_En;

        //保存処理
        PlayerPrefs.SetInt("NOW_POCKLE_GENERATION", int.Parse(dataSplit[0]));
        PlayerPrefs.SetInt("MY_POCKLE_NO", int.Parse(dataSplit[1]));
        PlayerPrefs.SetString("MY_POCKLE_NICKNAME", dataSplit[2]);
        PlayerPrefs.SetString("MY_POCKLE_BIRTHDAY", dataSplit[3]);
        PlayerPrefs.SetInt("MY_POCKLE_AGE", int.Parse(dataSplit[4]));
        PlayerPrefs.SetFloat("MY_POCKLE_SCALE", float.Parse(dataSplit[5], CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt("MY_SNACK_PT", int.Parse(dataSplit[6]));
        PlayerPrefs.SetInt("MY_VEGETABLE_PT", int.Parse(dataSplit[7]));
        PlayerPrefs.SetInt("MY_SWEETS_PT", int.Parse(dataSplit[8]));
        PlayerPrefs.SetFloat("MY_LOVE_PT", float.Parse(dataSplit[9], CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt("SLEEP_POINT", int.Parse(dataSplit[10]));

        // The loaded pockle starts with hunger and loneliness at 0 and awake, and each of these is
        // saved at once.
        MainScript.Instance.hungryTime = 0;
        MainScript.Instance.SaveHungryData();

        MainScript.Instance.lonelyPoint = 0;
        MainScript.Instance.SaveLonelyData();

        DataManager.Instance.isSleeping = false;
        PlayerPrefsEx.SetBool("IS_SLEEP", false);
    }

    /// <summary>
    /// iTweenのoncomplete: 渡されたオブジェクトを隠す
    /// </summary>
    public void HiddenGameObject(GameObject _obj)
    {
        // Called as iTween's oncomplete from OpenLight. It must keep this name and its single
        // GameObject parameter.
        _obj.SetActive(false);
    }
}
