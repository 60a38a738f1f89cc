// The Main scene's menu and books: the menu buttons that slide out of the corner and the light
// button, the settings screen, the picture book (baby book, certificates, zukan and its detail box),
// the certificate pop-up, the new-pet and call-back pop-ups, the screenshot preview and the movie
// buttons (ScreenShotManager), and the room's lighting (WeatherManager).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    // a placeholder put in its place, with an Image and a Button doing `onClick`
    static GameObject MenuButton(GameObject go, Transform parent, float x, float y, UnityAction onClick)
    {
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        if (go.GetComponent<Image>() == null) go.AddComponent<Image>();
        if (onClick != null) go.AddComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    static T MenuPut<T>(T c, Transform parent, float x, float y) where T : Component
    {
        c.transform.SetParent(parent, false);
        c.transform.localPosition = new Vector3(x, y, 0);
        return c;
    }

    static Text MenuText(string name, Transform parent, float x, float y)
    {
        return MenuPut(UI(name, parent, typeof(Text)).GetComponent<Text>(), parent, x, y);
    }

    // the pet model the book shows: the rig SelectTexture dresses, without the walking parts
    static GameObject BookPetModel()
    {
        return EngineLoop.BuildAsset(() =>
        {
            var pet = new GameObject("PockleModel_UI", typeof(Animator));
            Obj("BODY", pet.transform, typeof(SkinnedMeshRenderer));
            Transform spine = Obj("spine", Obj("hips", Obj("metarig", pet.transform).transform).transform).transform;
            Obj("head", Obj("neck", spine).transform);
            Obj("hand", Obj("forearm.R", Obj("upper_arm.R", Obj("shoulder.R", spine).transform).transform).transform);
            return pet;
        });
    }

    static partial void MainMenu(UIManager ui, MainScript main)
    {
        var shot = Obj("ScreenShotManager").AddComponent<ScreenShotManager>();

        // the room's lighting: the sun and the room lamp, the four skies
        var weather = Obj("WeatherManager").AddComponent<WeatherManager>();
        weather.sunLight = Obj("SunLight", null, typeof(Light));
        weather.roomLight = Obj("RoomLight", null, typeof(Light));
        weather.SkyBoxMorning = new Material("SkyBoxMorning");
        weather.SkyBoxNoon = new Material("SkyBoxNoon");
        weather.SkyBoxSunset = new Material("SkyBoxSunset");
        weather.SkyBoxNight = new Material("SkyBoxNight");

        // the menu in the bottom right corner: four buttons rise from y -20 (Movie 390, Help 300,
        // Setting 210, Camera 120), five slide left from x 50 (Birth -720, Food -510, Sleep -390,
        // Pocketbook -270, Rearrange -150) over the Menu_BG; the light button rises over Sleep
        Transform menu = UI("Menu", ui.mainPanel.transform).transform;
        menu.position = new Vector3(Screen.width - 60, 60, 0);
        MenuButton(ui.Menu_BG, menu, 0, 0, null);
        MenuButton(ui.Btn_Menu_Movie, menu, 0, -20, shot.RecordMovie);
        MenuButton(ui.Btn_Menu_Help, menu, 0, -20, () => WebViewManager.Instance.OpenHelp());
        MenuButton(ui.Btn_Menu_Setting, menu, 0, -20, () => ui.OpenSetting(true));
        MenuButton(ui.Btn_Menu_Camera, menu, 0, -20, shot.TakePicture);
        MenuButton(ui.Btn_Menu_Birth, menu, 50, 0, () => ui.OpenConfirmNewPocklePanel(true));
        MenuButton(ui.Btn_Menu_Food, menu, 50, 0, ui.OpenFoodPanel);
        MenuButton(ui.Btn_Menu_Sleep, menu, 50, 0, ui.OpenLight);
        MenuButton(ui.Btn_Menu_Pocketbook, menu, 50, 0, ui.OpenPocketBook);
        MenuButton(ui.Btn_Menu_Rearrange, menu, 50, 0, () => ui.RearrangeInterior(true));
        Hidden(MenuButton(ui.Btn_Light, menu, -390, 0, main.SwitchSleep));
        MenuButton(ui.Btn_Menu.gameObject, menu, 0, 0, ui.OpenMenu);
        ui.Btn_Menu.sprite = ui.openMenuImage;

        // the info box under the top edge moves away while the food drawer is open
        Transform top = UI("InfoTop", ui.mainPanel.transform).transform;
        top.position = new Vector3(Screen.width / 2, Screen.height, 0);
        MenuPut(ui.infoBox.transform, top, 190, -70);

        // while recording: the blinking mark and the stop button
        Hidden(MenuPut(ui.recordingMark.transform, Canvas, 60, Screen.height - 60).gameObject);
        Hidden(MenuButton(ui.btnStopRecording, Canvas, Screen.width / 2, 80, shot.StopRecord));

        // the settings screen: sound switches, the player code, the recorded movie
        Transform contents = ui.SettingPanel.transform.Find("Contents");
        MenuButton(ui.Btn_BGM, contents, -100, 100, ui.ChangeBGMSetting).AddComponent<CanvasGroup>();
        MenuButton(ui.Btn_SE, contents, 100, 100, ui.ChangeSESetting).AddComponent<CanvasGroup>();
        MenuPut(ui.myCodeText.transform, contents, 0, -100);
        MenuButton(ui.Toggle_Performance, contents, 0, 0, null);
        MenuButton(ui.Btn_Watch_Movie, contents, 0, -200, shot.PlayMovie);
        Transform topBar = ui.SettingPanel.transform.Find("TopBar");
        MenuButton(UI("BtnClose", topBar), topBar, 300, 0, () => ui.OpenSetting(false));

        // the picture book, over the whole screen
        GameObject book = ui.pocketBookPanel;
        MenuPut(book.transform, Canvas, Screen.width / 2, Screen.height / 2).gameObject.AddComponent<Image>();
        for (int i = 1; i <= 3; i++)
        {
            int tab = i;
            MenuButton(ui.Tab_PocketBook[i], book.transform, -300 + 150 * i, 560, () => ui.ChangeTabPocketBook(tab));
        }
        MenuButton(ui.BtnNext_PocketBook, book.transform, 300, -500, () => ui.FlipPage(true));
        MenuButton(ui.BtnBack_PocketBook, book.transform, -300, -500, () => ui.FlipPage(false));
        MenuButton(UI("BtnClose", book.transform), book.transform, 320, 560, ui.OpenPocketBook);
        // what the book makes and fills itself are not placeholders
        foreach (Component c in new Component[] { ui.pageDotModel, ui.displaying_MyPockle.transform }) Object.DestroyImmediate(c.gameObject);
        foreach (GameObject go in ui.displaying_ZukanPockle) Object.DestroyImmediate(go);
        foreach (Text t in ui.achievementListText) Object.DestroyImmediate(t.gameObject);
        ui.pageDotModel = EngineLoop.BuildAsset(() => UI("PageDot", null, typeof(Image))).GetComponent<Image>();
        MenuPut(ui.pageDotBox.transform, book.transform, 0, -580).gameObject.AddComponent<GridLayoutGroup>().spacing = new Vector2(20, 0);
        ui.pockleModel_UI = BookPetModel();
        ui.displaying_MyPockle = null;
        ui.displaying_ZukanPockle = new GameObject[7];
        ui.ListPageDot = new List<Image>();

        // the baby book: the pet, its profile, the heart and the food pie
        Transform page = MenuPut(ui.pocklePage.transform, book.transform, 0, 0);
        MenuPut(ui.pocklePos_normal.transform, page, -150, 200);
        MenuButton(ui.btnCall, page, -150, 0, () => ui.OpenConfirmChangePocklePopUp(true));
        MenuButton(ui.btnNow, page, -150, 0, null);
        Text[] profile = { ui.pockleGenerationText, ui.pockleBirthDayText, ui.pockleNicknameText, ui.pocklePockleText, ui.pockleAgeText,
            ui.pockleLikeText, ui.pockleUnLikeText, ui.pockleSizeText, ui.pockleFeelingText };
        for (int i = 0; i < profile.Length; i++) MenuPut(profile[i], page, 150, 400 - 60 * i);
        MenuPut(ui.sizeImage, page, -250, -100);
        MenuPut(ui.feelingImage, page, -50, -100).gameObject.AddComponent<FeelingHeartScale>();
        Transform pie = UI("FoodPie", page).transform;
        pie.localPosition = new Vector3(0, -300, 0);
        foreach (Image bar in new[] { ui.vegetableBar, ui.snackBar, ui.sweetsBar }) MenuPut(bar, pie, 0, 0);
        foreach (Text per in new[] { ui.snackPerText, ui.vegetablePerText, ui.sweetsPerText }) MenuPut(per, UI(per.name + "Label", pie).transform, 0, 0);

        // the certificates: ten rows a page (index 0 unused), each opening its certificate
        page = MenuPut(ui.achievementPage.transform, book.transform, 0, 0);
        ui.achievementListText = new Text[11];
        for (int i = 1; i <= 10; i++)
        {
            GameObject row = UI("AchievementRow" + i, page, typeof(Image), typeof(AchievementInfo));
            row.transform.localPosition = new Vector3(0, 450 - 90 * i, 0);
            row.AddComponent<Button>().onClick.AddListener(row.GetComponent<AchievementInfo>().OpenAchevementPanel);
            ui.achievementListText[i] = MenuText("AchievementText" + i, row.transform, 0, 0);
        }
        MenuPut(ui.getSpecialItemText, page, 0, 460);

        // the zukan: six hex slots a page (index 0 unused), the share owned, the detail box
        page = MenuPut(ui.zukanPage.transform, book.transform, 0, 0);
        for (int i = 1; i <= 6; i++)
        {
            var info = ui.zukanList[i].AddComponent<ZukanInfo>();
            info.noText = MenuText("ZukanNo" + i, info.transform, 0, 60);
            info.nameText = MenuText("ZukanName" + i, info.transform, 0, -60);
            MenuButton(ui.zukanList[i], page, i % 2 == 1 ? -150 : 150, 400 - 130 * i, info.OpenDetail);
        }
        MenuPut(ui.percentageText, page, 250, 460);
        GameObject detail = MenuPut(ui.pockleDetailBox.transform, page, 0, 0).gameObject;
        detail.AddComponent<Image>();
        detail.AddComponent<RotateZukanPockle>();
        Hidden(detail);
        MenuPut(ui.detailPocklePos.transform, detail.transform, 0, 150);
        MenuPut(ui.detailNameText, detail.transform, 0, -100);
        MenuPut(ui.detailCaptionText, detail.transform, 0, -200);
        MenuPut(ui.prePockleImage, detail.transform, -200, -350);
        MenuPut(ui.prePockleText, detail.transform, 0, -350);

        // the pop-ups over the book and the room: a certificate, a new pet, calling a pet back
        GameObject certificate = MenuPut(ui.acheivementPanel.transform, Canvas, Screen.width / 2, Screen.height / 2).gameObject;
        certificate.AddComponent<Image>();
        MenuPut(ui.acheivement_subtitle, certificate.transform, 0, 200);
        MenuPut(ui.acheivement_text, certificate.transform, 0, 0);
        MenuButton(UI("BtnClose", certificate.transform), certificate.transform, 0, -300, ui.CloseAchevementPanel);

        Transform birth = Hidden(UI("ConfirmNewPockleBG", Canvas, typeof(Image))).transform;
        GameObject ask = MenuPut(ui.ConfirmNewPocklePopUp.transform, birth, Screen.width / 2, Screen.height / 2).gameObject;
        ask.AddComponent<Image>();
        MenuButton(UI("BtnYes", ask.transform), ask.transform, -120, -150, ui.StartNewPockle);
        MenuButton(UI("BtnNo", ask.transform), ask.transform, 120, -150, () => ui.OpenConfirmNewPocklePanel(false));

        Transform call = Hidden(UI("ConfirmChangePockleBG", Canvas, typeof(Image))).transform;
        ask = MenuPut(ui.confirmChangePocklePopUp.transform, call, Screen.width / 2, Screen.height / 2).gameObject;
        ask.AddComponent<Image>();
        MenuPut(ui.pocklePos_confirm.transform, ask.transform, 0, 100);
        MenuPut(ui.confirmChangePockleText, ask.transform, 0, -50);
        MenuButton(UI("BtnYes", ask.transform), ask.transform, -120, -150, ui.ExchangePockle);
        MenuButton(UI("BtnNo", ask.transform), ask.transform, 120, -150, () => ui.OpenConfirmChangePocklePopUp(false));

        // the screenshot preview: the photo in its frame, the share buttons; closing resumes
        shot.ScreenShotPanel = Hidden(UI("ScreenShotPanel", Canvas, typeof(Image))).GetComponent<Image>();
        Transform preview = shot.ScreenShotPanel.transform;
        preview.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        shot.ScreenShotFrame = UI("ScreenShotFrame", preview, typeof(Image)).GetComponent<Image>();
        shot.ScreenShotImage = UI("ScreenShotImage", shot.ScreenShotFrame.transform, typeof(Image)).GetComponent<Image>();
        MenuButton(UI("BtnShare", preview), preview, -200, -400, shot.ShareImage);
        MenuButton(UI("BtnTwitter", preview), preview, 0, -400, shot.ShareTwitter);
        MenuButton(UI("BtnInstagram", preview), preview, 200, -400, shot.ShareInstagram);
        MenuButton(UI("BtnClose", preview), preview, 0, 400, shot.TakePicture);
    }
}
