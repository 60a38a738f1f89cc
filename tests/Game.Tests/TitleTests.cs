/*
 * Checks the title scene's launch work: making and keeping the save, resetting the daily flags,
 * loading catalogs from bundled files, the kept copy or a local server, the server's switches for
 * ads and news, the title music and preloading, and the move to the next scene. Each test launches
 * with Launch.Start, edits PlayerPrefs, then calls Launch.Restart on the same save so the title
 * runs again on the edited values. Server tests point the game at a folder from Launch.Server and
 * rewrite its files between launches. Setting internetReachability to NotReachable makes the title
 * skip the network.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests
{
    [Fact]
    public void First_launch_makes_the_save_and_later_launches_keep_it()
    {
        string save = Launch.Start();
        Host.Wait(0.1f);
        string code = PlayerPrefs.GetString(DataManager.MY_CODE);
        // The code is eight lowercase letters or digits, and it must come back unchanged after the
        // restart below.
        Assert.Matches("^[0-9a-z]{8}$", code);
        Assert.Equal(0.7f, PlayerPrefs.GetFloat(DataManager.MY_ROOM_SCALE));
        int[] food = PlayerPrefsEx.GetIntArray(DataManager.ARRAY_FOOD_VALUE);
        Assert.Equal(15, food.Length);
        // Fifteen food slots start with only four filled, 1 + 1 + 2 + 1 = 5 in all.
        Assert.Equal(new[] { 1, 1, 2, 1 }, new[] { food[4], food[9], food[13], food[14] });
        Assert.Equal(5, food.Sum());
        Assert.Equal(1, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_GET_POCKLE)[0]);
        DataManager data = DataManager.Instance;
        // One achievement flag is kept per row of the achievement sheet.
        Assert.Equal(data.achieveSheet.sheets[0].list.Count, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_GET_ACHIEVEMENT).Length);
        Assert.Equal(data.characterSheet.sheets[0].list[0].Name_En, data.myPockleName_En);
        Assert.True(PlayerPrefsEx.GetBool(DataManager.SETTING_BGM) && PlayerPrefsEx.GetBool(DataManager.SETTING_SE));

        // After this change slot 0 reads 3 on relaunch, which shows the existing save was loaded
        // rather than made again.
        PlayerPrefsEx.ExchangeIntArray(DataManager.ARRAY_FOOD_VALUE, 0, 3);
        Launch.Restart(save);
        Host.Wait(0.1f);
        Assert.Equal(code, PlayerPrefs.GetString(DataManager.MY_CODE));
        Assert.Equal(3, DataManager.Instance.foodValue[0]);

        // the next scene's own DataManager and CSVManager give way to the first ones
        DataManager first = DataManager.Instance;
        CSVManager csv = CSVManager.Instance;
        Host.Call("Title.TitleScript.TransitNextScean");
        Host.Wait(1);
        Assert.Equal("Room", Application.loadedLevelName);
        // Assert.Single fails on a duplicate and returns the lone instance, so this checks both
        // that the new scene's copy was removed and that the survivor is the first one.
        Assert.Same(first, Assert.Single(UnityEngine.Object.FindObjectsOfType<DataManager>()));
        Assert.Same(csv, Assert.Single(UnityEngine.Object.FindObjectsOfType<CSVManager>()));
    }

    [Fact]
    public void A_new_day_resets_the_night_and_morning_flags()
    {
        string save = Launch.Start();
        // day % 28 + 1 lies in 1 to 28, e.g. 31 gives 4, so it can never equal the yyyyMMdd number
        // the title stores and always counts as a new day.
        PlayerPrefs.SetInt(DataManager.FLAG_DAY, DateTime.Now.Day % 28 + 1);
        PlayerPrefsEx.SetBool(DataManager.FLAG_NIGHT_MESSAGE, true);
        PlayerPrefsEx.SetBool(DataManager.FLAG_MORNING_MESSAGE, true);
        Launch.Restart(save);
        Assert.Equal(int.Parse(DateTime.Now.ToString("yyyyMMdd")), PlayerPrefs.GetInt(DataManager.FLAG_DAY));
        Assert.False(PlayerPrefsEx.GetBool(DataManager.FLAG_NIGHT_MESSAGE));
        Assert.False(PlayerPrefsEx.GetBool(DataManager.FLAG_MORNING_MESSAGE));

        // the same day keeps them
        PlayerPrefsEx.SetBool(DataManager.FLAG_NIGHT_MESSAGE, true);
        Launch.Restart(save);
        Assert.True(PlayerPrefsEx.GetBool(DataManager.FLAG_NIGHT_MESSAGE));
    }

    [Fact]
    public void Catalogs_come_from_the_resources_then_the_kept_copy_then_the_server()
    {
        string server = Launch.Server();
        string save = Launch.Start(null, Launch.Url(server));
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Wait(0.1f);
        CSVManager csv = CSVManager.Instance;
        string bundled = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/CSV/Shop_Table.csv"));
        // The bundled file is split on newlines after CRLF is normalised, and blank lines are
        // dropped, to match the list line for line.
        Assert.Equal(bundled.Replace("\r\n", "\n").Split('\n').Where(l => l != "").ToList(), csv.shopTableList);
        Assert.All(new[] { csv.nameList, csv.roomInteriorList, csv.shopChairList, csv.shopBedList, csv.shopOtherList, csv.shopWallList, csv.shopFloorList }, Assert.NotEmpty);

        // a later launch, still offline, reads the copy kept in the save
        PlayerPrefs.SetString(DataManager.CSV_SHOP_TABLE, "ASSETNAME,NAME_JA\nkept_01,のこり,x,x,x,50,1,1\n");
        Launch.Restart(save, Launch.Url(server));
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Wait(0.1f);
        csv = CSVManager.Instance;
        Assert.Equal(new[] { "ASSETNAME,NAME_JA", "kept_01,のこり,x,x,x,50,1,1" }, csv.shopTableList);
        // The lookup returns the name from column 1, the price from column 5 and one further
        // column; an unknown asset name gets the fixed fallback triple instead.
        Assert.Equal(new[] { "のこり", "50", "1" }, csv.FindNamePriceFromAssetName("table", "kept_01"));
        Assert.Equal(new[] { "廃番商品", "4000", "0" }, csv.FindNamePriceFromAssetName("table", "gone_99"));
        Assert.Equal("のこり", csv.GetText("table", 1, CSVManager.NAME_JA));

        // online, the server's file replaces the list and is kept
        File.WriteAllText(Path.Combine(server, "CSV/Shop_Table.csv"), "ASSETNAME\nserver_01,サーバー,x,x,x,70,2,1\n");
        Launch.Restart(save, Launch.Url(server));
        Host.Wait(0.1f);
        Assert.Equal(new[] { "ASSETNAME", "server_01,サーバー,x,x,x,70,2,1" }, CSVManager.Instance.shopTableList);
        // The server's text is also written back into the save, so a later offline launch reads
        // it.
        Assert.StartsWith("ASSETNAME\nserver_01", PlayerPrefs.GetString(DataManager.CSV_SHOP_TABLE));
    }

    [Fact]
    public void Server_checks_set_the_server_ads_news_and_recording()
    {
        string server = Launch.Server();
        // A file holding "1" turns the matching switch on.
        File.WriteAllText(Path.Combine(server, "CSV/Server.csv"), "1");
        File.WriteAllText(Path.Combine(server, "CSV/EveryPlay/Android.csv"), "1");
        string save = Launch.Start(null, Launch.Url(server));
        Host.Wait(0.1f);
        Assert.True(CSVManager.Instance.isAmazonServer);
        Assert.True(CSVManager.Instance.isEnableEveryPlay);
        Assert.Equal(File.ReadAllText(Path.Combine(server, "CSV/Ad_Android.csv")), PlayerPrefs.GetString(DataManager.CSV_AD_NUMBER));
        // On the first launch the news panel stays closed.
        Assert.False(Host.Find("WebPanel").activeSelf);

        File.WriteAllText(Path.Combine(server, "CSV/Ad_Android.csv"), "banner,admob\nsmart,none\ninters,adfuri\nmovie,unity\n");
        // Raising the news number one above the saved value makes the next launch open the news
        // panel.
        File.WriteAllText(Path.Combine(server, "CSV/NewInfo.csv"), (int.Parse(PlayerPrefs.GetString(DataManager.CSV_NEWINFO)) + 1).ToString());
        Launch.Restart(save, Launch.Url(server));
        Host.Wait(0.1f);
        DataManager data = DataManager.Instance;
        // The ad file's rows map in order to banner, smart banner, interstitial and movie.
        Assert.Equal(new[] { "admob", "none", "adfuri", "unity" }, new[] { data.ad_banner, data.ad_smartbanner, data.ad_inters, data.ad_movie });
        Assert.True(Host.Find("WebPanel").activeSelf);
        Assert.Equal("新着情報", Host.Find("WebViewTitle").GetComponent<UnityEngine.UI.Text>().text);

        // offline, none of them runs
        Launch.Start(null, Launch.Url(server));
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Wait(0.1f);
        Assert.False(CSVManager.Instance.isAmazonServer || CSVManager.Instance.isEnableEveryPlay);
        Assert.False(PlayerPrefs.HasKey(DataManager.CSV_AD_NUMBER));
    }

    [Fact]
    public void The_title_plays_music_fades_in_and_preloads_the_saved_furniture()
    {
        string save = Launch.Start();
        // The logo's start position is taken first: it is moved during the fade-in and must be
        // back there after three seconds.
        Vector3 logoAt = Host.Find("Logo").transform.localPosition;
        Host.Wait(0.1f);
        AudioSource bgm = Launch.Find<AudioSource>("BGM");
        Assert.True(bgm.isPlaying);
        Assert.Equal("BGM_title", bgm.clip.name);
        Assert.NotEqual(logoAt, Host.Find("Logo").transform.localPosition);
        Host.Wait(3);
        Assert.Equal(logoAt, Host.Find("Logo").transform.localPosition);
        Assert.False(Host.Find("ColorCover").activeSelf);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<TitlePreLoadInterior>());

        // Entries are split by "|", one is empty and table_01 appears twice, yet one preloader per
        // distinct asset is expected.
        PlayerPrefs.SetString(DataManager.ARRAY_INTERIOR_SETTING, "table,table_01,0,0,0,0|chair,chair_01,0,0,90,0||table,table_01,0,0,0,0");
        PlayerPrefsEx.SetBool(DataManager.SETTING_BGM, false);
        Launch.Restart(save);
        Host.Wait(0.1f);
        Assert.False(Launch.Find<AudioSource>("BGM").isPlaying);
        Assert.Equal(new[] { "chair_01", "table_01" }, UnityEngine.Object.FindObjectsOfType<TitlePreLoadInterior>().Select(p => p.myAssetName).OrderBy(n => n));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void Tap_to_start_goes_to_Room_for_a_new_player_and_Main_after_the_tutorial()
    {
        string save = Launch.Start();
        Host.Wait(0.5f);
        // The message lists the logged errors if any occurred.
        Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n", EngineLoop.Errors));
        Host.Call("Title.TitleScript.TransitNextScean");
        Assert.True(Launch.Played("SE_duck2"));
        Assert.True(Host.Find("Transition").activeSelf);
        Host.Wait(0.4f);
        // At 0.4 s the fade is still running on Title; Room is loaded by 0.8 s and the title
        // script is gone.
        Assert.Equal("Title", Application.loadedLevelName);
        Host.Wait(0.4f);
        Assert.Equal("Room", Application.loadedLevelName);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<TitleScript>());

        PlayerPrefs.SetInt(DataManager.COMPLETE_TUTORIAL_NUMBER, 1);
        // The stored resolution is applied as the screen height on launch, along with a 60 fps
        // frame rate.
        PlayerPrefs.SetInt(DataManager.SETTING_RESOLUTION, 667);
        Launch.Restart(save);
        Host.Wait(0.1f);
        Assert.Equal(667, Screen.height);
        Assert.Equal(60, Application.targetFrameRate);
        Host.Call("Title.TitleScript.TransitNextScean");
        Host.Wait(1);
        // With stage 1 saved, the same transition goes to Main instead of Room.
        Assert.Equal("Main", Application.loadedLevelName);
    }
}
