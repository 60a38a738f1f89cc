/*
 * Covers the Main scene's menus with a second-generation pet: the menu and light buttons, settings
 * for music and sounds, sleep, the picture book's three tabs, certificate pop-ups, starting or
 * calling back a pet, screenshots and movie recording. Second builds the save, archives a first
 * pet as a comma-separated record and reopens Main, so every test starts from the same two
 * generations. Actions go through Host.Call with an object.component.method name and string
 * arguments. Results are read back from UIManager fields and PlayerPrefs, after waits that let the
 * slide and fade animations finish.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// The archived record of generation 1, in the field order the call-back test reads back:
    /// generation, pet number, nickname, birthday, age, scale, the snack, vegetable and sweets
    /// counts, love points and sleep points. The counts 3, 4 and 5 total 12, which the book shows
    /// as 25%, 33% and 41%, each share rounded down.
    /// </summary>
    const string FirstPet = "1,5,Kome,2023年1月2日,7,0.9,3,4,5,-5,80";

    // Main with a second-generation pet "Mugi" of the given age; the first one is archived
    static UIManager Second(int age, Action save = null, string server = null)
    {
        // Launch.Start returns the save directory that the restart below reopens, optionally
        // against a given server.
        string dir = Launch.Start(null, server);
        PlayerPrefs.SetInt(DataManager.COMPLETE_TUTORIAL_NUMBER, 6);
        // Latest and current generation are both 2, so the book opens on page 2. The generation
        // array is indexed by generation number, which leaves index 0 empty.
        PlayerPrefs.SetInt(DataManager.LATEST_POCKLE_GENERATION, 2);
        PlayerPrefs.SetInt(DataManager.NOW_POCKLE_GENERATION, 2);
        PlayerPrefs.SetInt(DataManager.MY_POCKLE_NO, 1);
        PlayerPrefs.SetString(DataManager.MY_POCKLE_NICKNAME, "Mugi");
        PlayerPrefs.SetInt(DataManager.MY_POCKLE_AGE, age);
        PlayerPrefsEx.SetStringArray(DataManager.ARRAY_POCKLE_GENERATION, new[] { "", FirstPet });
        // Runs after the defaults so a test can overwrite any of them, including the generation
        // array, before the restart loads them.
        if (save != null) save();
        Launch.Restart(dir, server);
        Host.Load("Main");
        Host.Wait(1);
        return UIManager.Instance;
    }

    /// <summary>
    /// Seconds before now, in ticks (10^7 per second), as the decimal string the save stores.
    /// </summary>
    static string Ago(int seconds) { return (DateTime.UtcNow.Ticks - seconds * 10000000L).ToString(); }

    [Fact]
    public void The_menu_slides_its_buttons_out_and_back_with_the_light_and_the_food_drawer()
    {
        // Age 9 is one short of the age at which the new-pet button appears; at age 10 it shows.
        UIManager ui = Second(9);
        // OpenMenu toggles: the first call slides the buttons out, and the second brings them
        // back.
        Host.Call("UIManager.UIManager.OpenMenu");
        Host.Wait(1);
        Assert.True(ui.isOpenMenu);
        Assert.Equal(300, ui.Btn_Menu_Help.transform.localPosition.y, 1);
        Assert.Equal(-510, ui.Btn_Menu_Food.transform.localPosition.x, 1);
        Assert.False(ui.Btn_Menu_Birth.activeSelf);
        Assert.Same(ui.cleseMenuImage, ui.Btn_Menu.sprite);
        // The light button opens from inside the menu and rises to y = 100 with the lit sprite.
        Host.Call("UIManager.UIManager.OpenLight");
        Host.Wait(1);
        Assert.Equal(100, ui.Btn_Light.transform.localPosition.y, 1);
        Assert.Same(ui.lightOn, ui.Btn_Light.GetComponent<Image>().sprite);

        // closing the menu takes the light button with it
        Host.Call("UIManager.UIManager.OpenMenu");
        Host.Wait(1);
        Assert.False(ui.isOpenMenu || ui.isOpenLight || ui.Btn_Light.activeSelf);
        Assert.Equal(-20, ui.Btn_Menu_Help.transform.localPosition.y, 1);
        Assert.Equal(50, ui.Btn_Menu_Food.transform.localPosition.x, 1);
        Assert.Same(ui.openMenuImage, ui.Btn_Menu.sprite);

        // OpenFoodPanel also toggles. The drawer and the info box move in opposite directions, and
        // the second call reverses both.
        Host.Call("UIManager.UIManager.OpenFoodPanel");
        Host.Wait(1);
        Assert.Equal(-100, ui.DragFoodPanel.transform.localPosition.y, 1);
        Assert.Equal(100, ui.infoBox.transform.localPosition.y, 1);
        Host.Call("UIManager.UIManager.OpenFoodPanel");
        Host.Wait(1);
        Assert.False(ui.isOpenFoodPanel);
        Assert.Equal(100, ui.DragFoodPanel.transform.localPosition.y, 1);
        Assert.Equal(-70, ui.infoBox.transform.localPosition.y, 1);
    }

    [Fact]
    public void Settings_show_the_player_code_and_switch_music_and_sounds()
    {
        UIManager ui = Second(3);
        AudioSource bgm = SoundManager.Instance.audioBGM;
        // The string argument chooses between opening (true) and closing (false) the panel.
        Host.Call("UIManager.UIManager.OpenSetting", "true");
        Assert.True(ui.SettingPanel.activeSelf && !ui.mainPanel.activeSelf);
        Assert.Equal("お問い合わせコード：" + PlayerPrefs.GetString(DataManager.MY_CODE), ui.myCodeText.text);

        // Each ChangeBGMSetting call flips the saved flag. Off fades the button to 0.3, and on
        // restarts the main theme.
        Host.Call("UIManager.UIManager.ChangeBGMSetting");
        Assert.False(PlayerPrefsEx.GetBool(DataManager.SETTING_BGM));
        Assert.Equal(0.3f, ui.Btn_BGM.GetComponent<CanvasGroup>().alpha);
        Host.Call("UIManager.UIManager.ChangeBGMSetting");
        Assert.True(bgm.isPlaying);
        Assert.Same(SoundManager.Instance.BGM_main, bgm.clip);
        Host.Call("UIManager.UIManager.ChangeBGMSetting");
        Assert.False(bgm.isPlaying);

        // a loop started before sounds are switched off still stops
        SoundManager.Instance.PlayStopSE(SoundManager.Instance.SE_spray, true);
        Host.Call("UIManager.UIManager.ChangeSESetting");
        Assert.False(PlayerPrefsEx.GetBool(DataManager.SETTING_SE));
        SoundManager.Instance.PlayStopSE(SoundManager.Instance.SE_spray, false);
        Assert.False(SoundManager.Instance.audioSE.isPlaying);
        Assert.Equal(0.3f, ui.Btn_SE.GetComponent<CanvasGroup>().alpha);
        Host.Call("UIManager.UIManager.OpenSetting", "false");
        Assert.True(ui.mainPanel.activeSelf && !ui.SettingPanel.activeSelf);

        // with both off, going to sleep plays neither its switch nor its music
        Host.Call("MainScript.MainScript.SwitchSleep");
        Assert.False(Launch.Played("SE_switch") || bgm.isPlaying);
        // Turning sounds back on lets the menu's heart sound play again.
        Host.Call("UIManager.UIManager.ChangeSESetting");
        Host.Call("UIManager.UIManager.OpenMenu");
        Assert.True(Launch.Played("SE_heart"));
    }

    [Fact]
    public void The_light_button_puts_the_pet_to_sleep_and_wakes_it_and_the_sleep_points_follow()
    {
        UIManager ui = Second(3);
        Color night;
        // Parsed once here so the ambient light can be compared with it exactly.
        ColorUtility.TryParseHtmlString("#45A3FFFF", out night);
        Host.Call("UIManager.UIManager.OpenMenu");
        Host.Call("UIManager.UIManager.OpenLight");
        Host.Call("MainScript.MainScript.SwitchSleep");
        Host.Wait(0.1f);
        Assert.True(DataManager.Instance.isSleeping && PlayerPrefsEx.GetBool(DataManager.IS_SLEEP));
        Assert.True(MainScript.Instance.myPockle.GetComponent<FollowObj>().isSleep);
        Assert.Same(ui.lightOff, ui.Btn_Light.GetComponent<Image>().sprite);
        Assert.False(WeatherManager.Instance.roomLight.activeSelf);
        Assert.Equal(night, RenderSettings.ambientLight);
        Assert.Same(SoundManager.Instance.BGM_sleep, SoundManager.Instance.audioBGM.clip);

        // 150 s asleep give two points, the 30 s left over count on
        string save = Application.persistentDataPath;
        PlayerPrefs.SetInt(DataManager.SLEEP_POINT, 50);
        PlayerPrefs.SetString(DataManager.LAST_BED_TIME, Ago(150));
        // Sleep points are settled at launch, before Main loads. 150 s holds two whole 60 s steps,
        // so 50 + 2 = 52, and the bed time moves forward by 120 s so the remaining 30 s still
        // count.
        Launch.Restart(save);
        Assert.Equal(52, PlayerPrefs.GetInt(DataManager.SLEEP_POINT));
        Assert.InRange(DateTime.UtcNow.Ticks - long.Parse(PlayerPrefs.GetString(DataManager.LAST_BED_TIME)), 29 * 10000000L, 31 * 10000000L);

        Host.Load("Main");
        Host.Wait(1);
        // The pet is still asleep from the first half, so this call wakes it.
        Host.Call("MainScript.MainScript.SwitchSleep");
        Assert.False(DataManager.Instance.isSleeping || PlayerPrefsEx.GetBool(DataManager.IS_SLEEP));
        Assert.True(WeatherManager.Instance.roomLight.activeSelf);
        Assert.NotEqual(night, RenderSettings.ambientLight);
        Assert.Same(UIManager.Instance.lightOn, UIManager.Instance.Btn_Light.GetComponent<Image>().sprite);

        // 1300 s awake cost two
        PlayerPrefs.SetString(DataManager.LAST_BED_TIME, Ago(1300));
        // Awake, the same launch step subtracts: the 52 left above drops by two to 50.
        Launch.Restart(save);
        Assert.Equal(50, PlayerPrefs.GetInt(DataManager.SLEEP_POINT));
    }

    [Fact]
    public void The_picture_book_shows_each_generation_the_certificates_and_the_zukan()
    {
        UIManager ui = Second(3, () =>
        {
            PlayerPrefs.SetFloat(DataManager.MY_LOVE_PT, 120);
            var owned = new int[70];
            owned[0] = owned[1] = owned[5] = 1;
            PlayerPrefsEx.SetIntArray(DataManager.ARRAY_GET_POCKLE, owned);
            var earned = new int[38];
            earned[2] = earned[3] = 2;
            PlayerPrefsEx.SetIntArray(DataManager.ARRAY_GET_ACHIEVEMENT, earned);
        });
        Host.Call("UIManager.UIManager.OpenPocketBook");
        Assert.True(ui.pocketBookPanel.activeSelf && !ui.mainPanel.activeSelf);
        // The book opens on the current generation's page.
        Assert.Equal(2, ui.pocketBookPage);
        // Mugi's scale of 0.5 shows as 3 cm, and Kome's 0.9 below shows as 5.4 cm, six times the
        // scale in both cases.
        Assert.Equal(new[] { "2人目", "Mugi", "こどもぽっくる1", "3さい", "3センチ", "かんげき" }, new[] { ui.pockleGenerationText.text,
            ui.pockleNicknameText.text, ui.pocklePockleText.text, ui.pockleAgeText.text, ui.pockleSizeText.text, ui.pockleFeelingText.text });
        // The current pet's page shows the now badge in place of the call-back button.
        Assert.True(ui.btnNow.activeSelf && !ui.btnCall.activeSelf);
        Assert.Equal(1.2f, ui.feelingImage.GetComponent<FeelingHeartScale>().scale, 3);

        // the first generation comes from its record
        Host.Call("UIManager.UIManager.FlipPage", "false");
        Assert.Equal(new[] { "1人目", "Kome", "ぽっくる05", "7さい", "5.4センチ", "むなしい" }, new[] { ui.pockleGenerationText.text,
            ui.pockleNicknameText.text, ui.pocklePockleText.text, ui.pockleAgeText.text, ui.pockleSizeText.text, ui.pockleFeelingText.text });
        Assert.Equal(new Color(0, 0xCA / 255f, 1, 1), ui.feelingImage.color);
        Assert.Equal(new[] { "25%", "33%", "41%" }, new[] { ui.snackPerText.text, ui.vegetablePerText.text, ui.sweetsPerText.text });
        Assert.Equal(0.25f, ui.snackBar.fillAmount, 3);
        Assert.True(ui.btnCall.activeSelf);
        // Page 1 is the first, so its back button is disabled and a second backward flip leaves
        // the page at 1.
        Assert.False(ui.BtnBack_PocketBook.GetComponent<Button>().enabled);
        Host.Call("UIManager.UIManager.FlipPage", "false");
        Assert.Equal(1, ui.pocketBookPage);

        // certificates: the earned ones titled, ten to a page, up to id 37 on page 4
        Host.Call("UIManager.UIManager.ChangeTabPocketBook", "2");
        // Unearned entries keep their number but hide the title behind placeholders on a grey
        // plate.
        Assert.Equal("01.？？？？？？", ui.achievementListText[1].text);
        Assert.Equal(Color.gray, ui.achievementListText[1].transform.parent.GetComponent<Image>().color);
        Assert.Equal("02." + DataManager.Instance.achieveSheet.sheets[0].list[2].Title_Ja, ui.achievementListText[2].text);
        // Two earned certificates leave three to go before the special item at five.
        Assert.Equal("現在2つ獲得<color=red>あと3つ</color>で特別アイテムゲット！", ui.getSpecialItemText.text);
        // Four flips from page 1 would reach page 5 but stop at 4, the last page. Its slots 0 to 7
        // are used and slot 8 is hidden.
        for (int i = 0; i < 4; i++) Host.Call("UIManager.UIManager.FlipPage", "true");
        Assert.Equal(4, ui.pocketBookPage);
        Assert.True(ui.achievementListText[7].transform.parent.gameObject.activeSelf);
        Assert.False(ui.achievementListText[8].transform.parent.gameObject.activeSelf);
        Assert.False(ui.BtnNext_PocketBook.GetComponent<Button>().enabled);

        // the zukan: owned pets shown, the others greyed; the detail box of an owned one
        Host.Call("UIManager.UIManager.ChangeTabPocketBook", "3");
        Assert.Equal("5%", ui.percentageText.text);
        Assert.Equal("こどもぽっくる1", ui.zukanList[2].GetComponent<ZukanInfo>().nameText.text);
        Assert.Equal("？？？？？？", ui.zukanList[3].GetComponent<ZukanInfo>().nameText.text);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), ui.zukanList[3].GetComponent<Image>().color);
        // Unowned pets are also drawn with the NotYet material on their BODY.
        Assert.Same(ui.NotYetMat, ui.displaying_ZukanPockle[3].transform.Find("BODY").GetComponent<Renderer>().material);
        // OpenDetail does nothing for an unowned entry. For an owned one it opens the box and
        // hides the page arrows until a tap closes it.
        Host.Call("zukanList3.ZukanInfo.OpenDetail");
        Assert.False(ui.pockleDetailBox.activeSelf);
        Host.Call("zukanList2.ZukanInfo.OpenDetail");
        Assert.True(ui.pockleDetailBox.activeSelf && !ui.BtnNext_PocketBook.activeSelf);
        Assert.Equal("No.1 こどもぽっくる1", ui.detailNameText.text);
        Assert.Equal("Pockle01", ui.displaying_MyPockle.name);
        Host.Tap(ui.pockleDetailBox);
        Assert.False(ui.pockleDetailBox.activeSelf);
        Assert.True(ui.BtnNext_PocketBook.activeSelf && ui.BtnBack_PocketBook.activeSelf);
        // Nine flips reach page 9, where slot 6 is left empty.
        for (int i = 0; i < 9; i++) Host.Call("UIManager.UIManager.FlipPage", "true");
        Assert.Equal(9, ui.pocketBookPage);
        Assert.False(ui.zukanList[6].activeSelf);

        // the page dots of an earlier opening are used again
        int dots = ui.ListPageDot.Count;
        // The first call closes the book because it is open, and the second reopens it.
        Host.Call("UIManager.UIManager.OpenPocketBook");
        Assert.True(ui.mainPanel.activeSelf && !ui.pocketBookPanel.activeSelf);
        Host.Call("UIManager.UIManager.OpenPocketBook");
        Assert.Equal(dots, ui.ListPageDot.Count);
        Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n", EngineLoop.Errors));
    }

    [Fact]
    public void A_certificate_pops_up_in_Main_and_every_fifth_brings_the_gods_reward_line()
    {
        UIManager ui = Second(3, () =>
        {
            var earned = new int[38];
            earned[2] = earned[3] = earned[4] = 2;
            PlayerPrefsEx.SetIntArray(DataManager.ARRAY_GET_ACHIEVEMENT, earned);
        });
        var sheet = DataManager.Instance.achieveSheet.sheets[0].list;
        // GetAchievement records state 1 at once. About 1.3 s later the panel opens and marks the
        // certificate as 2.
        Host.Call("DataManager.DataManager.GetAchievement", "6");
        Assert.Equal(1, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_GET_ACHIEVEMENT)[6]);
        Host.Wait(1.3f);
        Assert.True(ui.acheivementPanel.activeSelf && !ui.mainPanel.activeSelf);
        Assert.Equal("【No.6 " + sheet[6].Title_Ja + "】", ui.acheivement_subtitle.text);
        Assert.Equal("あなたは\n" + sheet[6].Caption_Ja + "\nそれをたたえここに表彰しますのじゃ", ui.acheivement_text.text);
        Assert.Equal(2, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_GET_ACHIEVEMENT)[6]);
        Assert.True(Launch.Played("SE_acheivement"));
        Host.Call("UIManager.UIManager.CloseAchevementPanel");
        Assert.True(ui.mainPanel.activeSelf && !ui.acheivementPanel.activeSelf);
        // Closing the fourth certificate brings no line from the god.
        Assert.False(TextManager.Instance.NovelPanel.activeSelf);

        // the fifth
        Host.Call("DataManager.DataManager.GetAchievement", "7");
        Host.Wait(1.3f);
        Host.Call("UIManager.UIManager.CloseAchevementPanel");
        Assert.True(TextManager.Instance.NovelPanel.activeSelf);
        Assert.StartsWith("表彰状 5つ獲得", TextManager.Instance.nextText);
        Assert.Equal(149, TextManager.Instance.textNo);
    }

    [Fact]
    public void A_new_pet_archives_the_current_one_and_the_Room_starts_the_birth()
    {
        // At age 10 the new-pet button shows in the menu.
        UIManager ui = Second(10);
        Host.Call("UIManager.UIManager.OpenMenu");
        Assert.True(ui.Btn_Menu_Birth.activeSelf);
        Host.Call("UIManager.UIManager.OpenConfirmNewPocklePanel", "true");
        Assert.True(ui.ConfirmNewPocklePopUp.activeInHierarchy);
        Host.Call("UIManager.UIManager.StartNewPockle");
        // The current pet is appended as generation 2's record: number 1, Mugi, no birthday, age
        // 10, scale 0.5, three zero counts, love 50 and sleep 100.
        Assert.Equal(new[] { "", FirstPet, "2,1,Mugi,,10,0.5,0,0,0,50,100" }, PlayerPrefsEx.GetStringArray(DataManager.ARRAY_POCKLE_GENERATION));
        Host.Wait(1.5f);
        Assert.Equal("Room", Application.loadedLevelName);
        // The Room scene picks up the birth flag on arrival and clears the saved one.
        Assert.True(UnityEngine.Object.FindObjectOfType<RoomScript>().isNewPockleBirthTime);
        Assert.False(PlayerPrefsEx.GetBool(DataManager.NEW_POCKLE_BIRTH_TIME));
    }

    [Fact]
    public void Calling_back_an_earlier_pet_archives_this_one_and_Main_comes_back_with_it_awake()
    {
        UIManager ui = Second(3, () =>
        {
            PlayerPrefsEx.SetBool(DataManager.IS_SLEEP, true);
            PlayerPrefs.SetString(DataManager.LAST_MEAL_TIME, Ago(7200));
            PlayerPrefs.SetString(DataManager.LAST_PETTING_TIME, Ago(7200));
        });
        Host.Call("UIManager.UIManager.OpenPocketBook");
        Host.Call("UIManager.UIManager.FlipPage", "false");
        Host.Call("UIManager.UIManager.OpenConfirmChangePocklePopUp", "true");
        Assert.Equal("「Kome」を\n呼び出しますか？", ui.confirmChangePockleText.text);
        Assert.Same(ui.pocklePos_confirm.transform, ui.displaying_MyPockle.transform.parent);
        Host.Call("UIManager.UIManager.ExchangePockle");
        // Mugi is archived at index 2 with its age of 3 and the same defaults a new record gets.
        Assert.Equal("2,1,Mugi,,3,0.5,0,0,0,50,100", PlayerPrefsEx.GetStringArray(DataManager.ARRAY_POCKLE_GENERATION)[2]);
        Assert.Equal(1, PlayerPrefs.GetInt(DataManager.NOW_POCKLE_GENERATION));
        // Kome's fields come back from its record: number 5, nickname, age 7, scale 0.9, love -5
        // and sleep 80.
        Assert.Equal(new object[] { 5, "Kome", 7, 0.9f, -5f, 80 }, new object[] { PlayerPrefs.GetInt(DataManager.MY_POCKLE_NO),
            PlayerPrefs.GetString(DataManager.MY_POCKLE_NICKNAME), PlayerPrefs.GetInt(DataManager.MY_POCKLE_AGE),
            PlayerPrefs.GetFloat(DataManager.MY_POCKLE_SCALE), PlayerPrefs.GetFloat(DataManager.MY_LOVE_PT), PlayerPrefs.GetInt(DataManager.SLEEP_POINT) });
        Assert.Equal("Pockle05", DataManager.Instance.myPockleName_En);

        Host.Wait(1.5f);
        MainScript main = MainScript.Instance;
        Assert.Equal("Pockle05", main.myPockle.name);
        // Main reloads with hunger and loneliness reset and the pet awake, whatever Mugi's state
        // was.
        Assert.InRange(main.hungryTime, 0, 3);
        Assert.Equal(0, main.lonelyPoint);
        Assert.False(DataManager.Instance.isSleeping || PlayerPrefsEx.GetBool(DataManager.IS_SLEEP));
        Assert.False(main.myPockle.GetComponent<FollowObj>().isSleep);
    }

    [Fact]
    public void An_earlier_pet_whose_nickname_holds_a_comma_is_shown_and_called_back_whole()
    {
        // The saved nickname holds a comma, which would add an extra field if the record were cut
        // at every comma. The shown age and the restored birthday, age and sleep points show that
        // the later fields stay in place.
        UIManager ui = Second(3, () => PlayerPrefsEx.SetStringArray(DataManager.ARRAY_POCKLE_GENERATION, new[] { "", FirstPet.Replace("Kome", "Ko,me") }));
        Host.Call("UIManager.UIManager.OpenPocketBook");
        Host.Call("UIManager.UIManager.FlipPage", "false");
        Assert.Equal(new[] { "Ko,me", "7さい" }, new[] { ui.pockleNicknameText.text, ui.pockleAgeText.text });
        Host.Call("UIManager.UIManager.OpenConfirmChangePocklePopUp", "true");
        Host.Call("UIManager.UIManager.ExchangePockle");
        Assert.Equal(new object[] { "Ko,me", "2023年1月2日", 7, 80 }, new object[] { PlayerPrefs.GetString(DataManager.MY_POCKLE_NICKNAME),
            PlayerPrefs.GetString(DataManager.MY_POCKLE_BIRTHDAY), PlayerPrefs.GetInt(DataManager.MY_POCKLE_AGE), PlayerPrefs.GetInt(DataManager.SLEEP_POINT) });
    }

    [Fact]
    public void A_screenshot_is_saved_and_shown_with_time_stopped_and_can_be_shared()
    {
        UIManager ui = Second(3);
        ScreenShotManager shot = ScreenShotManager.Instance;
        // TakePicture hides the main panel first, and the file and preview appear after a short
        // wait.
        Host.Call("ScreenShotManager.ScreenShotManager.TakePicture");
        Assert.False(ui.mainPanel.activeSelf);
        Host.Wait(0.2f);
        string path = Application.persistentDataPath + "/screenshot/image.png";
        Assert.True(File.Exists(path));
        Assert.NotNull(shot.ScreenShotImage.sprite);
        // The preview is 337 by 600 and the frame is 10 larger each way.
        Assert.Equal(new Vector2(337, 600), shot.ScreenShotImage.rectTransform.sizeDelta);
        Assert.Equal(new Vector2(347, 610), shot.ScreenShotFrame.rectTransform.sizeDelta);
        Assert.True(shot.ScreenShotPanel.gameObject.activeSelf);
        // Time stops while the preview is shown; the second TakePicture below closes it and
        // restores a scale of 1.
        Assert.Equal(0, Time.timeScale);

        // All three share calls go through SocialConnector with the same text, link and saved
        // image path.
        Host.Call("ScreenShotManager.ScreenShotManager.ShareImage");
        Host.Call("ScreenShotManager.ScreenShotManager.ShareTwitter");
        Host.Call("ScreenShotManager.ScreenShotManager.ShareInstagram");
        Assert.Equal(3, SocialConnector.shareCount);
        Assert.Equal(new[] { "【Android/iPhoneアプリ】おじぽっくる育成BOX #おじぽ育成", "http://app.example/share", path },
            new[] { SocialConnector.sharedText, SocialConnector.sharedUrl, SocialConnector.sharedImagePath });

        Host.Call("ScreenShotManager.ScreenShotManager.TakePicture");
        Assert.Equal(1, Time.timeScale);
        Assert.True(ui.mainPanel.activeSelf && !shot.ScreenShotPanel.gameObject.activeSelf);

        // the next picture's preview releases the first one's sprite and texture
        Sprite first = shot.ScreenShotImage.sprite;
        Host.Call("ScreenShotManager.ScreenShotManager.TakePicture");
        Host.Wait(0.2f);
        // Unity objects compare false once destroyed, so !first and !first.texture show that both
        // were freed.
        Assert.True(shot.ScreenShotImage.sprite && !first && !first.texture);
    }

    [Fact]
    public void A_movie_is_recorded_only_where_the_server_allows_it_and_stops_on_a_second_call_or_a_pause()
    {
        UIManager ui = Second(3);
        // Without a server flag, both movie buttons stay hidden.
        Assert.False(ui.Btn_Menu_Movie.activeSelf || ui.Btn_Watch_Movie.activeSelf);

        string server = Launch.Server();
        // A server whose Android movie CSV holds 1 enables recording, and Second is run again
        // against it.
        File.WriteAllText(Path.Combine(server, "CSV/EveryPlay/Android.csv"), "1");
        ui = Second(3, null, Launch.Url(server));
        Assert.True(ui.Btn_Menu_Movie.activeSelf && ui.Btn_Watch_Movie.activeSelf);
        Host.Call("UIManager.UIManager.OpenMenu");
        Host.Call("ScreenShotManager.ScreenShotManager.RecordMovie");
        // Recording starts after a delay. The menu closes at once, the recorder is on by 0.7 s,
        // and the recording mark is gone by 1.75 s while the stop button stays.
        Assert.False(ui.isOpenMenu || Everyplay.IsRecording());
        Host.Wait(0.7f);
        Assert.True(Everyplay.IsRecording() && ui.recordingMark.activeSelf && ui.btnStopRecording.activeSelf);
        Assert.False(ui.transitionTabs.activeSelf);
        Host.Wait(1.05f);
        Assert.False(ui.recordingMark.activeSelf);

        // A second RecordMovie call stops the recording, brings the tabs back and plays the clip
        // once; PlayMovie plays it again.
        Host.Call("ScreenShotManager.ScreenShotManager.RecordMovie");
        Assert.False(Everyplay.IsRecording() || ui.recordingMark.activeSelf || ui.btnStopRecording.activeSelf);
        Assert.True(ui.transitionTabs.activeSelf);
        Assert.Equal(1, Everyplay.playCount);
        Host.Call("ScreenShotManager.ScreenShotManager.PlayMovie");
        Assert.Equal(2, Everyplay.playCount);

        // going to the background stops it too
        Host.Call("ScreenShotManager.ScreenShotManager.RecordMovie");
        Host.Wait(0.7f);
        // Sent by hand, as Unity does when the app pauses.
        ScreenShotManager.Instance.SendMessage("OnApplicationPause", true);
        Assert.False(Everyplay.IsRecording() || ui.btnStopRecording.activeSelf);
    }
}
