using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ServicesTests
{
    // a save past the tutorial, in the scene given
    static void Enter(string scene)
    {
        // Start returns the save it made. The prefs are written into that save and Restart reloads
        // from it, so the managers read the finished tutorial and generation 1 at start-up instead
        // of first-launch values.
        string save = Launch.Start();
        PlayerPrefs.SetInt(DataManager.COMPLETE_TUTORIAL_NUMBER, 5);
        PlayerPrefs.SetInt(DataManager.NOW_POCKLE_GENERATION, 1);
        PlayerPrefs.SetInt(DataManager.LATEST_POCKLE_GENERATION, 1);
        Launch.Restart(save);
        Host.Load(scene);
        // One second of engine time lets the scene's Start and first Updates run before the test
        // looks at it.
        Host.Wait(1);
    }

    /// <summary>
    /// This is looked up on each use because closing a page removes the UniWebView component, after
    /// which it reads null.
    /// </summary>
    static UniWebView View { get { return WebViewManager.Instance.GetComponent<UniWebView>(); } }

    // what the open page sends back
    static void Message(string path)
    {
        // The message reaches the view as the page would send it. One frame is then stepped so the
        // handling runs before the asserts.
        View.ReceivedMessage("uniwebview://" + path);
        EngineLoop.Step();
    }

    static AdfurikunUtility Adfuri { get { return Launch.Find<AdfurikunUtility>("AdfurikunUtility"); } }

    static void NoErrors()
    {
        // The failure message lists every logged error, so a failing run shows what went wrong and
        // not just the count.
        Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n", EngineLoop.Errors.Select(e => e.ToString())));
    }

    [Fact]
    public void A_page_opens_over_Main_with_its_title_and_url_and_closes_back_to_the_main_panel()
    {
        Enter("Main");
        WebViewManager web = WebViewManager.Instance;
        Host.Call("WebViewManager.WebViewManager.OpenHelp");
        Assert.Equal("ヘルプ", web.webViewTitle.text);
        Assert.Equal("https://www.mivanix.example/ojipockle2/Webview/help", View.url);
        // Opening a page both shows the view and swaps the web panel in for the main panel.
        Assert.True(View.isShowing && web.webPanel.activeSelf);
        Assert.False(UIManager.Instance.mainPanel.activeSelf);

        // The view is kept in a local before closing, because View is looked up again and reads
        // null once the component is gone.
        UniWebView view = View;
        Host.Call("WebViewManager.WebViewManager.CloseWebView");
        Assert.False(web.webPanel.activeSelf || view.isShowing);
        Assert.True(View == null);
        Assert.True(UIManager.Instance.mainPanel.activeSelf);

        Host.Call("WebViewManager.WebViewManager.OpenHelp_Room");
        Assert.Equal("https://www.mivanix.example/ojipockle2/Webview/help_room", View.url);
        // The view's own back key closes the page the same way CloseWebView does, and brings the
        // main panel back.
        Host.Call("WebViewManager.UniWebView.BackKey");
        Assert.False(web.webPanel.activeSelf);
        Assert.True(UIManager.Instance.mainPanel.activeSelf);
        Host.Call("WebViewManager.WebViewManager.OpenReview");
        // The review entry leaves the in-app view and opens the store page as a URL, so it is read
        // from the recorded opened URLs.
        Assert.Equal("https://play.google.com/store/apps/details?id=net.mivanix.ojipockle2", Application.openedURLs.Last());
        NoErrors();
    }

    [Fact]
    public void Page_messages_close_the_view_set_the_resolution_and_clear_the_cache_and_unknown_ones_do_nothing()
    {
        Launch.Start();
        Host.Wait(1);
        Host.Call("WebViewManager.WebViewManager.OpenNewInfo");
        // Unknown paths, back and reload all leave the page open. showeveryplay shows the recorder
        // while the view keeps showing.
        Message("nothing?a=1");
        Message("back");
        Message("reload");
        Message("showeveryplay");
        Assert.True(View.isShowing && Everyplay.shown);
        Message("close");
        Assert.False(WebViewManager.Instance.webPanel.activeSelf);

        Host.Call("WebViewManager.WebViewManager.OpenCredit");
        // The resolution messages store the chosen height, with 0 meaning the default of 1334. The
        // screen change lands only after a wait, and at 750 high the width drops to 421.
        Message("resolution750");
        Host.Wait(1.5f);
        Assert.Equal(750, PlayerPrefs.GetInt(DataManager.SETTING_RESOLUTION));
        Assert.Equal(750, Screen.height);
        Assert.Equal(421, Screen.width);

        Host.Call("WebViewManager.WebViewManager.OpenCredit");
        Message("resolutiondefault");
        Host.Wait(1.5f);
        Assert.Equal(0, PlayerPrefs.GetInt(DataManager.SETTING_RESOLUTION));
        Assert.Equal(1334, Screen.height);

        Host.Call("WebViewManager.WebViewManager.OpenCredit");
        // Clearing the cache closes the page at once and, after the wait, sends the game back to
        // the Title scene.
        Message("deletecache");
        Assert.True(Caching.cleaned);
        Assert.False(WebViewManager.Instance.webPanel.activeSelf);
        Host.Wait(1.5f);
        Assert.Equal("Title", Application.loadedLevelName);
        NoErrors();
    }

    [Fact]
    public void Adverts_go_to_the_network_DataManager_names()
    {
        Enter("Main");
        AdManager ads = AdManager.Instance;
        DataManager data = DataManager.Instance;
        // Main's Update set up the custom-size banner in the top right corner
        Assert.Equal("YOUR_ADFURIKUN_APP_ID", Adfuri.customSizeAppId);
        // The expected x is the screen width less the banner's 320 width, offset by 0.5.
        Assert.Equal(Screen.width - 320 + 0.5f, Adfuri.customSizeX);

        // DataManager's network name picks the advert SDK on each call. adfuri uses the
        // custom-size banner, while admob builds a new BannerView carrying a request.
        data.ad_banner = "adfuri";
        ads.ShowBanner();
        Assert.True(Adfuri.customSizeShown && ads.isDisplayBanner);
        data.ad_banner = "admob";
        ads.ShowBanner();
        BannerView banner = Assert.Single(BannerView.made);
        Assert.True(banner.isShowing && banner.request != null);
        Assert.Equal(AdSize.Banner, banner.adSize);
        // A smart banner named iad still goes through a second BannerView of smart size.
        // HideBanner then hides every banner shown so far.
        data.ad_smartbanner = "iad";
        ads.ShowSmartBanner();
        Assert.Equal(AdSize.SmartBanner, BannerView.made[1].adSize);
        ads.HideBanner();
        Assert.False(Adfuri.customSizeShown || banner.isShowing || BannerView.made[1].isShowing);
        // With none, the smart banner stays hidden.
        data.ad_smartbanner = "none";
        ads.ShowSmartBanner();
        Assert.False(BannerView.made[1].isShowing);

        // The admob interstitial is built and shown once. With adfuri the shown count reads 0, and
        // a close without the quit flag leaves the app running.
        data.ad_inters = "admob";
        ads.ShowInters();
        Assert.True(Assert.Single(InterstitialAd.made).shown);
        data.ad_inters = "adfuri";
        ads.ShowInters();
        Assert.Equal(0, Adfuri.intersShown);
        Adfuri.CloseIntersAd(false);
        Assert.False(Application.quitRequested);

        // Unity Ads is shown with a null placement, and a Finished result plays SE_twinkle.
        ads.SetUnityAdsID();
        ads.ShowUnityAds();
        Assert.Equal(new string[] { null }, Advertisement.shown);
        Host.Call("Advertisement.AdvertisementView.End", "Finished");
        Assert.True(Launch.Played("SE_twinkle"));
        NoErrors();
    }

    [Fact]
    public void The_ad_switch_saves_the_ad_file_of_the_server()
    {
        Launch.Start();
        Host.Wait(0.5f);
        // The text AdSwitch fetched is saved unchanged under TEXT_AD, and the server's file begins
        // with a banner row.
        Assert.Equal(Launch.Find<AdSwitch>("AdSwitch").text_ad, PlayerPrefs.GetString("TEXT_AD"));
        Assert.StartsWith("banner,", PlayerPrefs.GetString("TEXT_AD"));
    }

    [Fact]
    public void The_back_key_on_the_Main_home_screen_shows_the_exit_ad_whose_custom_close_quits()
    {
        Enter("Main");
        // On the home screen with nothing open, Escape shows the exit interstitial. Only its close
        // with true quits.
        Host.Key(KeyCode.Escape);
        Assert.Equal(1, Adfuri.intersShown);
        Assert.False(Application.quitRequested);
        Host.Call("AdfurikunUtility.AdfurikunUtility.CloseIntersAd", "true");
        Assert.True(Application.quitRequested);
        NoErrors();
    }

    [Fact]
    public void The_back_key_in_Main_closes_the_open_panels_one_at_a_time()
    {
        Enter("Main");
        UIManager ui = UIManager.Instance;
        Host.Call("UIManager.UIManager.OpenMenu");
        Host.Call("UIManager.UIManager.OpenFoodPanel");
        Host.Call("UIManager.UIManager.OpenLight");
        Host.Call("UIManager.UIManager.OpenSetting", "true");
        Host.Call("WebViewManager.WebViewManager.OpenHelp");
        // Each Escape closes only the topmost layer. The page goes first, then the setting panel,
        // which needs time to shut, then the menu together with its food and light panels.
        Host.Key(KeyCode.Escape);
        Assert.False(WebViewManager.Instance.webPanel.activeSelf);
        Assert.True(ui.SettingPanel.activeSelf);
        Host.Key(KeyCode.Escape);
        Host.Wait(0.5f);
        Assert.False(ui.SettingPanel.activeSelf);
        Assert.True(ui.isOpenMenu);
        Host.Key(KeyCode.Escape);
        Assert.False(ui.isOpenMenu || ui.isOpenFoodPanel || ui.isOpenLight);

        Host.Call("ScreenShotManager.ScreenShotManager.TakePicture");
        Host.Key(KeyCode.Escape);
        Assert.False(ScreenShotManager.Instance.ScreenShotPanel.gameObject.activeSelf);
        Host.Call("UIManager.UIManager.OpenPocketBook");
        Host.Key(KeyCode.Escape);
        Assert.False(ui.pocketBookPanel.activeSelf);
        // In rearrange mode the first Escape closes the item panel and keeps the rearrange panel.
        // A second Escape leaves the mode.
        Host.Call("UIManager.UIManager.RearrangeInterior", "true");
        Host.Key(KeyCode.Escape);
        Assert.True(ui.rearrangePanel.activeSelf && !ui.isOpenItemPanel);
        Host.Key(KeyCode.Escape);
        Assert.False(ui.rearrangePanel.activeSelf);
        // The count still reads -1, not the 1 the exit advert set in the earlier test, so no press
        // here fell through to it.
        Assert.Equal(-1, Adfuri.intersShown);
        NoErrors();
    }

    [Fact]
    public void The_back_key_closes_a_page_in_Title_and_Shop_and_otherwise_goes_back_to_Main()
    {
        Launch.Start();
        Host.Wait(1);
        Host.Call("WebViewManager.WebViewManager.OpenHelp");
        Host.Key(KeyCode.Escape);
        Assert.False(WebViewManager.Instance.webPanel.activeSelf);

        // The finished tutorial is written straight into the running save, ahead of the scene
        // loads below.
        PlayerPrefs.SetInt(DataManager.COMPLETE_TUTORIAL_NUMBER, 5);
        foreach (string scene in new[] { "Shop", "Room", "Farm" })
        {
            Host.Load(scene);
            Host.Wait(1);
            // Farm isn't checked for a page. In the other scenes the first Escape closes the page,
            // and only the next one returns to Main.
            if (scene != "Farm")
            {
                Host.Call("WebViewManager.WebViewManager.OpenHelp");
                Host.Key(KeyCode.Escape);
                Assert.False(WebViewManager.Instance.webPanel.activeSelf);
            }
            Host.Key(KeyCode.Escape);
            Host.Wait(1);
            Assert.Equal("Main", Application.loadedLevelName);
        }
        NoErrors();
    }

    [Fact]
    public void Analytics_records_the_session_the_scene_and_the_games_events()
    {
        Launch.Start();
        Host.Wait(0.1f);
        // Within the first 0.1 seconds the session is opened, the Title view is recorded and the
        // session is closed again.
        Assert.Equal(new[] { "session start", "appview Title", "session end" }, CGoogleAnalytics.tracked);
        Host.Load("Main");
        Host.Wait(1);
        Assert.Contains("appview Main", CGoogleAnalytics.tracked);
        DataManager.Instance.GetAchievement(3);
        // Getting an achievement sends an event with the achievement number and a value of 1.
        Assert.Equal("event Master No.3 Achievement 1", CGoogleAnalytics.tracked.Last());
    }

    [Fact]
    public void In_debug_mode_the_Debug_scene_comes_over_the_scene_with_every_character_and_a_swiped_camera()
    {
        Launch.Start();
        Host.Wait(0.1f);
        // The debug flag is set after start-up and before Main loads, so the debug content comes
        // on top of Main, which stays the loaded level.
        DataManager.Instance.isDebug = true;
        Host.Load("Main");
        Host.Wait(1);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.NotNull(MainScript.Instance);
        Transform box = Host.Find("DebugPockleBox").transform;
        // Each character gets its own child, 56 in all, with its body texture and a wing attached
        // under the rig's spine.
        Assert.Equal(56, box.childCount);
        Transform pet = box.GetChild(5);
        Assert.Equal("Pockle05", pet.name);
        Assert.Equal(new Vector3(1.5f, -2.5f, 0), pet.localPosition);
        Assert.Equal("tex", pet.Find("BODY").GetComponent<Renderer>().material.mainTexture.name);
        Assert.NotNull(pet.Find("metarig/hips/spine/wing(Clone)"));

        Transform rig = Host.Find("DebugCameraRig").transform;
        Vector3 from = rig.position;
        // A downward drag moves the camera rig forward along z, and a sideways drag turns it about
        // y.
        Host.Drag("375,600", "375,900");
        Assert.True(rig.position.z > from.z);
        Host.Drag("300,600", "500,600");
        Assert.True(rig.eulerAngles.y > 1);
    }
}
