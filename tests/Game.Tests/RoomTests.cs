/*
 * Drives the Room scene through the Host and Launch harness: entering, camera moves, picking up
 * drops, visits from an earlier generation's pet, the escape round, advert tickets and the TV
 * screen. Enter builds a save past the tutorial, lets a test set its prefs and loads Room,
 * optionally against a given server. Visitor seeds an earlier pet, Play starts a round, and
 * ToRunner and Catch steer field objects and a hunter onto the runner. Play time is kept as
 * FULL_GAME_TIME, the UTC ticks at which all three stars are back; each star is worth 900 s, so a
 * spent star pushes that moment 900 s later.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class RoomTests
{
    // a save past the tutorial, with what `prefs` sets, launched and taken to the Room
    static string Enter(Action prefs = null, string server = null)
    {
        // The same server goes to Start and Restart, so the relaunched Room talks to it.
        string save = Launch.Start(null, server);
        // The tutorial number is set before prefs runs, so a test can still change it.
        PlayerPrefs.SetInt(DataManager.COMPLETE_TUTORIAL_NUMBER, 6);
        if (prefs != null) prefs();
        Launch.Restart(save, server);
        Host.Load("Room");
        Host.Wait(0.5f);
        return save;
    }

    // a second generation whose first pet (that character, nicknamed モモ) is due to visit
    static void Visitor(int character)
    {
        // Generation 2 is the latest. Index 0 of the generation array is left empty, and index 1
        // holds generation 1's record, with the character number as its second field and モモ as its
        // third.
        PlayerPrefs.SetInt(DataManager.LATEST_POCKLE_GENERATION, 2);
        PlayerPrefsEx.SetStringArray(DataManager.ARRAY_POCKLE_GENERATION, new[] { "", "1," + character + ",モモ,2020/01/01,10,0.5,0,0,0,50,100" });
    }

    static string Text(string name) { return Launch.Find<Text>(name).text; }
    /// <summary>
    /// Current UTC time plus seconds, in ticks, the form in which the time keys are stored as
    /// strings.
    /// </summary>
    static long Ticks(double seconds) { return DateTime.UtcNow.AddSeconds(seconds).Ticks; }
    static DropItemInfo[] Drops(string item) { return Host.Find("DropItemBox").GetComponentsInChildren<DropItemInfo>().Where(d => d.itemName == item).ToArray(); }
    /// <summary>
    /// The visiting pet is the first child of PockleBox.
    /// </summary>
    static GameObject Visiting() { return Host.Find("PockleBox").transform.GetChild(0).gameObject; }

    // a drop picked up where nothing else lies over it
    static void PickUp(DropItemInfo drop)
    {
        // The pet is sent to a far corner and the drop to an open spot, so the tap hits only the
        // drop.
        Visiting().transform.position = new Vector3(-9, 0, -9);
        drop.transform.position = new Vector3(0, 0.01f, 5);
        Host.Tap(drop.gameObject);
    }

    // a round set up, after the star's animation; its runner starts two seconds later
    static EscapeGame Play()
    {
        Host.Call("Room.RoomScript.PlayEscapeGame");
        Host.Wait(1.1f);
        return Camera.main.GetComponent<EscapeGame>();
    }

    // something of the field put where the runner runs
    static void ToRunner(EscapeGame game, string name)
    {
        // Puts the named object 0.05 ahead of the runner; the 0.07 s wait lets the runner collect
        // it.
        game.coinBox.transform.Find(name).position = game.myPockle.transform.position + game.myPockle.transform.forward * 0.05f;
        Host.Wait(0.07f);
    }

    // a hunter keeps to the runner until its step touches it
    static void Catch(EscapeGame game)
    {
        Transform hunter = Host.Find("OjiRangerRed").transform;
        // For at most 600 frames the hunter is put on the runner's x and z, until the runner
        // tumbles; the round must have stopped after that.
        for (int i = 0; i < 600 && !game.myPockle.GetComponent<EscaperScript>().isTumble; i++)
        {
            Vector3 at = game.myPockle.transform.position;
            hunter.position = new Vector3(at.x, 0, at.z);
            EngineLoop.Step();
        }
        Assert.False(game.isPlayingGame);
    }

    [Fact]
    public void Entering_shows_the_interiors_the_starting_coins_the_stars_and_tickets()
    {
        Enter(() =>
        {
            PlayerPrefs.SetInt(DataManager.MY_COIN, 30);
            // Index 2 of the item values holds the tickets, shown as "x2". With full time 1000 s
            // ahead, one 900 s star plus 100 s is still owed, so one star shows, one play is left
            // and the timer counts down from 01:40.
            PlayerPrefsEx.SetIntArray(DataManager.ARRAY_ITEM_VALUE, new[] { 0, 0, 2, 0, 0, 0, 0, 0, 0, 0 });
            PlayerPrefs.SetString(DataManager.FULL_GAME_TIME, Ticks(1000).ToString());
        });
        Host.Find("room_shelf(Clone)");
        Host.Find("room_window(Clone)");
        Vector3[] spots = Launch.Find<RoomRandomPos>("Room").randomPos;
        DropItemInfo[] coins = Drops("coin");
        Assert.Equal(5, coins.Length);
        // Each of the five coins lies within 1e-4 of one RoomRandomPos spot lifted by 0.01.
        Assert.All(coins, c => Assert.Contains(spots, p => Vector3.Distance(p + new Vector3(0, 0.01f, 0), c.transform.position) < 1e-4f));
        RoomScript room = RoomScript.Instance;
        Assert.Equal(1, room.playValue);
        Assert.Matches("^01:[0-4][0-9]$", Text("GameCountText"));
        Assert.Equal(new[] { true, false, false }, room.gameCountStar.Select(s => s.gameObject.activeSelf));
        Assert.Equal("x2", Text("GameTicketText"));
        Assert.Equal("30", Text("MyCoinText"));

        // fifteen minutes on a star is back; past the full time all three are
        DataManager.Instance.fullGameTime -= 900 * TimeSpan.TicksPerSecond;
        Host.Wait(1);
        Assert.Equal(new[] { true, true, false }, room.gameCountStar.Select(s => s.gameObject.activeSelf));
        DataManager.Instance.fullGameTime = Ticks(-1);
        Host.Wait(1);
        Assert.Equal("MAX", Text("GameCountText"));
        Assert.All(room.gameCountStar, s => Assert.True(s.gameObject.activeSelf));
    }

    [Fact]
    public void Dragging_walks_and_turns_holding_flies_inside_the_room_and_a_tap_reaches_the_pet()
    {
        Enter(() => Visitor(5));
        Transform rig = Host.Find("CameraRig").transform;
        Vector3 at = rig.position;
        // A vertical drag moves the rig forward without changing its height, a sideways drag turns
        // it between 1 and 90 degrees, and a press in place moves it between 0.05 and 1 but leaves
        // boolHold off once released.
        Host.Drag("100,600", "100,800");
        Assert.True(rig.position.z > at.z + 0.1f && rig.position.y == at.y);
        Host.Drag("100,600", "300,600");
        Assert.InRange(rig.eulerAngles.y, 1, 90);
        at = rig.position;
        Host.Drag("100,600", "100,600");
        Assert.InRange(Vector3.Distance(at, rig.position), 0.05f, 1);
        Assert.False(Camera.main.GetComponent<MoveCamera>().boolHold);
        // Even a long drag started near the far corner keeps the rig within 10.5 on x and z.
        rig.position = new Vector3(10, 2, 10);
        Host.Drag("100,600", "100,1300");
        Assert.True(rig.position.x <= 10.5f && rig.position.z <= 10.5f);

        // With the rig placed facing the pet, a tap plays SE_duck0 and sets the Animator's Touch
        // integer.
        rig.position = new Vector3(0, 2, -8);
        rig.rotation = Quaternion.identity;
        GameObject pet = Visiting();
        Host.Tap(pet);
        Assert.True(Launch.Played("SE_duck0"));
        Assert.NotEqual(0, pet.GetComponent<Animator>().GetInteger("Touch"));
    }

    [Fact]
    public void Picking_up_drops_adds_coins_and_food_and_counts_the_gifts()
    {
        Enter(() => { Visitor(3); PlayerPrefs.SetInt(DataManager.MY_COIN, 5); });
        DropItemInfo food = Drops("food")[0];
        // Visitor(3) drops food with id 3. Picking it up adds one to ARRAY_FOOD_VALUE[3], counts
        // one gift and shows the food's name.
        Assert.Equal(3, food.id);
        PickUp(food);
        Assert.Equal(1, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_FOOD_VALUE)[3]);
        Assert.Equal(1, PlayerPrefs.GetInt(DataManager.GET_DROP_ITEM_VALUE));
        Assert.Equal("<color=#FFB83AFF>「 ポップコーン 」</color><size=30>発見！</size>", Text("DropItemText(Clone)"));

        // A coin raises the coins from 5 to 6 on screen and in prefs, but the gift count stays at
        // 1.
        PickUp(Drops("coin")[0]);
        Assert.Equal(6, PlayerPrefs.GetInt(DataManager.MY_COIN));
        Assert.Equal("6", Text("MyCoinText"));
        Assert.Equal(1, PlayerPrefs.GetInt(DataManager.GET_DROP_ITEM_VALUE));
    }

    [Fact]
    public void An_earlier_pet_walks_in_with_three_gifts_and_what_is_left_stays_for_the_day()
    {
        string save = Enter(() => Visitor(49));
        GameObject pet = Visiting();
        // Character 49 arrives as Momotaro and is kept as myPreviousPockle. The visit is stamped
        // "day,hour" and generation 1 is stored as the visitor.
        Assert.Equal("Momotaro", pet.name);
        Assert.Same(pet, RoomScript.Instance.myPreviousPockle);
        Assert.Equal(DateTime.Now.Day + "," + DateTime.Now.Hour, PlayerPrefs.GetString(DataManager.PREVIOUS_POCKLE_DATE));
        Assert.Equal(1, PlayerPrefs.GetInt(DataManager.PREVIOUS_POCKLE_GENERATION));
        Assert.Equal("「モモ」& コイン10枚x3個 出現中", Text("PresentText"));
        Vector3 at = pet.transform.position;
        // Waits up to 30 s for the pet to start walking.
        for (int i = 0; i < 30 && pet.transform.position == at; i++) Host.Wait(1);
        Assert.NotEqual(at, pet.transform.position);

        // A 10coin drop adds 10 to an empty purse, and the count in PresentText falls from 3 to 2.
        PickUp(Drops("10coin")[0]);
        Assert.Equal(10, PlayerPrefs.GetInt(DataManager.MY_COIN));
        Assert.Equal(1, PlayerPrefs.GetInt(DataManager.GET_DROP_ITEM_VALUE));
        Assert.Equal("「モモ」& コイン10枚x2個 出現中", Text("PresentText"));

        // The same save, relaunched that day, brings back the same pet and only the two drops
        // still lying there.
        Launch.Restart(save);
        Host.Load("Room");
        Host.Wait(0.1f);
        Assert.Equal("Momotaro", Visiting().name);
        Assert.Equal(2, Drops("10coin").Length);
    }

    [Fact]
    public void No_visitor_for_a_first_generation_or_outside_its_hours_and_a_new_day_brings_new_gifts()
    {
        // A first generation has no earlier pet, so PockleBox stays empty and PresentText is
        // hidden.
        Enter(() => PlayerPrefs.SetInt(DataManager.LATEST_POCKLE_GENERATION, 1));
        Assert.Equal(0, Host.Find("PockleBox").transform.childCount);
        Assert.False(Host.Find("PresentText").activeSelf);

        // A stamp with today's day and the next hour, (Hour + 1) % 24, for example 23 to 0, keeps
        // the pet away.
        Enter(() => { Visitor(3); PlayerPrefs.SetString(DataManager.PREVIOUS_POCKLE_DATE, DateTime.Now.Day + "," + (DateTime.Now.Hour + 1) % 24); });
        Assert.Equal(0, Host.Find("PockleBox").transform.childCount);

        Enter(() =>
        {
            Visitor(3);
            // Day % 28 + 1 never equals today, for example 5 gives 6 and 28 gives 1. Such a stale
            // stamp is rewritten to today and the gift count is reset from 3 to 0.
            PlayerPrefs.SetString(DataManager.PREVIOUS_POCKLE_DATE, (DateTime.Now.Day % 28 + 1) + ",0");
            PlayerPrefs.SetInt(DataManager.GET_DROP_ITEM_VALUE, 3);
        });
        Assert.StartsWith(DateTime.Now.Day + ",", PlayerPrefs.GetString(DataManager.PREVIOUS_POCKLE_DATE));
        Assert.Equal(0, PlayerPrefs.GetInt(DataManager.GET_DROP_ITEM_VALUE));
    }

    [Fact]
    public void An_escape_round_spends_a_star_collects_coins_and_drinks_and_ends_at_a_hunters_touch()
    {
        Enter(() => PlayerPrefs.SetInt(DataManager.MY_COIN, 50));
        EscapeGame game = Play();
        Assert.False(Camera.main.GetComponent<MoveCamera>().enabled);
        // A round seats god and the five rangers in this order, lays out 120 coins and 8 drinks,
        // and sets achievement 16; the runner starts 2 s later.
        Assert.Equal(new[] { "god", "OjiRangerRed", "OjiRangerBlue", "OjiRangerYellow", "OjiRangerGreen", "OjiRangerPink" },
            Host.Find("PockleBox").transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal(120, game.coinBox.transform.Cast<Transform>().Count(t => t.name == "coin"));
        Assert.Equal(8, game.coinBox.transform.Cast<Transform>().Count(t => t.name == "drink"));
        Assert.Equal(1, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_GET_ACHIEVEMENT)[16]);
        Host.Wait(2);
        Assert.True(game.isPlayingGame && Host.Find("EscapePanel").activeSelf);

        EscaperScript runner = game.myPockle.GetComponent<EscaperScript>();
        // A press in place on the screen gives the runner a target.
        Host.Drag("375,200", "375,200");
        Assert.NotEqual(Vector3.zero, runner.TargetPos);
        ToRunner(game, "coin");
        Assert.True(game.getCoin > 0);
        Assert.Equal(game.getCoin + "", Text("GetCoinText"));
        ToRunner(game, "drink");
        // A drink sets the runner's speed-up and a speed of 10. The dash item then adds about 5 s
        // of boost and hides its button.
        Assert.True(runner.isSpeedUp && runner.moveSpeed == 10);
        float boost = runner.SpeedUpTime;
        Host.Call("Main Camera.EscapeGame.UseDashItem");
        Assert.InRange(runner.SpeedUpTime - boost, 4.9f, 5);
        Assert.False(game.btnDash.activeSelf);

        Catch(game);
        int got = game.getCoin;
        Assert.True(runner.isTumble);
        // The tumble ends the round: the best score becomes the round's coins, the purse becomes
        // 50 plus them, and a star is spent, putting full time 890 to 900 s ahead.
        Assert.Equal(got, PlayerPrefs.GetInt(DataManager.MY_BEST_ESCAPE_COIN));
        Assert.Equal(50 + got, PlayerPrefs.GetInt(DataManager.MY_COIN));
        Assert.InRange((long.Parse(PlayerPrefs.GetString(DataManager.FULL_GAME_TIME)) - DateTime.UtcNow.Ticks) / TimeSpan.TicksPerSecond, 890, 900);
        // The result pop-up opens after 4.1 s; SkipCoinCount jumps its counter to the new total.
        Host.Wait(4.1f);
        Assert.True(Host.Find("ResultPopUp").activeSelf);
        Assert.Equal("+ " + got, Text("ResultGetCoinText"));
        Host.Wait(2);
        Host.Call("Room.RoomScript.SkipCoinCount");
        Host.Wait(0.3f);
        Assert.Equal(50 + got + "", Text("ResultMyCoinText"));

        // ReturnRoom gives back camera control and leaves the purse as it was, so the coins are
        // credited only once.
        Host.Call("Room.RoomScript.ReturnRoom");
        Host.Wait(1);
        Assert.True(Camera.main.GetComponent<MoveCamera>().enabled);
        Assert.Equal(50 + got, PlayerPrefs.GetInt(DataManager.MY_COIN));
    }

    [Fact]
    public void A_finished_round_credits_its_coins_once_grants_by_score_and_sends_the_scale()
    {
        Enter(() => PlayerPrefs.SetInt(DataManager.MY_COIN, 50));
        EscapeGame game = Play();
        // With the field cleared and the score forced to 77, only achievement 28 of 27 to 30 is
        // granted, and analytics records the 77 points with 5 on GetCoin.
        foreach (Transform coin in game.coinBox.transform) UnityEngine.Object.Destroy(coin.gameObject);
        game.getCoin = 77;
        Catch(game);
        Assert.False(Host.Find("BtnPause").activeInHierarchy);
        int[] got = PlayerPrefsEx.GetIntArray(DataManager.ARRAY_GET_ACHIEVEMENT);
        Assert.Equal(new[] { 0, 1, 0, 0 }, new[] { got[27], got[28], got[29], got[30] });
        Assert.Contains("event Game 77pt GetCoin 5", CGoogleAnalytics.tracked);
        Host.Call("Room.RoomScript.ReturnRoom");
        Host.Wait(1);
        // 50 + 77 = 127 after returning, counted once.
        Assert.Equal(127, PlayerPrefs.GetInt(DataManager.MY_COIN));
    }

    [Fact]
    public void A_retried_round_can_be_paused_and_retired_and_credits_what_it_collected_once()
    {
        Enter(() => PlayerPrefs.SetInt(DataManager.MY_COIN, 50));
        EscapeGame game = Play();
        Catch(game);
        int first = game.getCoin;
        long full = long.Parse(PlayerPrefs.GetString(DataManager.FULL_GAME_TIME));
        Host.Wait(4.1f);
        // A retry resets the score, seats the six characters again and spends another star, so
        // full time grows by exactly 900 s while the ticket count stays 0.
        Host.Call("Room.RoomScript.RetryGame");
        Host.Wait(1.1f);
        Assert.Equal(0, game.getCoin);
        Assert.Equal(6, Host.Find("PockleBox").transform.childCount);
        Host.Wait(2);
        Assert.True(game.isPlayingGame);

        ToRunner(game, "coin");
        Host.Tap(Host.Find("BtnPause"));
        // Paused for a second, the runner does not move; resuming sets timeScale back to 1.
        Vector3 at = game.myPockle.transform.position;
        Host.Wait(1);
        Assert.True(Host.Find("PausePopUp").activeSelf);
        Assert.Equal(at, game.myPockle.transform.position);
        Host.Tap(Host.Find("BtnResume"));
        Assert.Equal(1, Time.timeScale);
        int second = game.getCoin;
        Assert.True(second > 0);

        // retired with a running hunter against the pet: the round ends there, nothing catches it after
        Host.Tap(Host.Find("BtnPause"));
        HunterScript hunter = Host.Find("OjiRangerRed").GetComponent<HunterScript>();
        // With a hunter at full speed standing on the pet, retiring must end the round without
        // errors. Room reloads and both rounds' coins, first and second, are added once.
        hunter.moveSpeed = EscapeGame.speed_hunter;
        hunter.transform.position = new Vector3(at.x, 0, at.z);
        Host.Tap(Host.Find("BtnRetire"));
        Host.Wait(1);
        Assert.Empty(EngineLoop.Errors);
        Assert.Equal("Room", Application.loadedLevelName);
        Assert.Equal(50 + first + second, PlayerPrefs.GetInt(DataManager.MY_COIN));
        Assert.Equal(full + 900 * TimeSpan.TicksPerSecond, long.Parse(PlayerPrefs.GetString(DataManager.FULL_GAME_TIME)));
        Assert.Equal(0, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_ITEM_VALUE)[2]);
    }

    [Fact]
    public void With_no_star_left_an_advert_gives_a_ticket_every_thirty_minutes()
    {
        Enter(() =>
        {
            // Full time 2700 s ahead is three stars owed, so no play is left, and an advert
            // watched 60 s ago hides the ticket button. Playing then only plays SE_duck0 and
            // shakes the star with iTween.
            PlayerPrefs.SetString(DataManager.FULL_GAME_TIME, Ticks(2700).ToString());
            PlayerPrefs.SetString(DataManager.LAST_WATCH_MOVIE_AD_TIME, Ticks(-60).ToString());
        });
        RoomScript room = RoomScript.Instance;
        Assert.Equal(0, room.playValue);
        Assert.False(room.btnAddTicket.activeSelf);
        Host.Call("Room.RoomScript.PlayEscapeGame");
        Assert.True(Launch.Played("SE_duck0"));
        Assert.NotNull(room.starUnit.GetComponent<iTween>());

        // 1801 s since the last advert is past thirty minutes, so the button returns. Watching
        // shows one advert, adds one ticket and stamps the advert time as now.
        DataManager.Instance.lastWatchMovieAdTime = Ticks(-1801);
        Host.Wait(1);
        Assert.True(room.btnAddTicket.activeSelf);
        Host.Call("Room.RoomScript.PlayEscapeGame");
        Assert.True(room.addTicketPanel.activeSelf);
        Host.Call("Room.RoomScript.WatchMovie");
        Assert.Single(Advertisement.shown);
        Assert.Equal(1, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_ITEM_VALUE)[2]);
        Assert.InRange(DateTime.UtcNow.Ticks - long.Parse(PlayerPrefs.GetString(DataManager.LAST_WATCH_MOVIE_AD_TIME)), 0, 10 * TimeSpan.TicksPerSecond);
        Host.Wait(1);
        Assert.False(room.btnAddTicket.activeSelf || room.addTicketPanel.activeSelf);
        Assert.Equal("x1", Text("GameTicketText"));
    }

    [Fact]
    public void The_tv_shows_an_advert_from_the_server_and_a_tap_opens_its_page()
    {
        Enter();
        GameObject tv = Host.Find("TVScreen");
        // The image from the server is 4 pixels wide, and a tap opens its URL in the web view
        // titled CM.
        Assert.Equal(4, tv.GetComponent<Renderer>().material.mainTexture.width);
        Assert.Equal("about:blank", tv.GetComponent<WebImageTexture>().URL);
        Host.Tap(tv);
        Assert.Equal("about:blank", Launch.Find<UniWebView>("WebViewManager").url);
        Assert.Equal("CM", Text("WebViewTitle"));

        // switched off, or the image missing, the screen stays as it is
        string server = Launch.Server();
        File.WriteAllText(Path.Combine(server, "TVscreen/switch.html"), "off");
        Enter(null, Launch.Url(server));
        tv = Host.Find("TVScreen");
        Assert.Null(tv.GetComponent<Renderer>().material.mainTexture);
        Host.Tap(tv);
        Assert.False(Host.Find("WebPanel").activeSelf);
        File.WriteAllText(Path.Combine(server, "TVscreen/switch.html"), "on");
        File.Delete(Path.Combine(server, "TVscreen/tv_screen_android/img1.jpg"));
        Enter(null, Launch.Url(server));
        Assert.Null(Host.Find("TVScreen").GetComponent<Renderer>().material.mainTexture);
        Assert.Equal("about:blank", Host.Find("TVScreen").GetComponent<WebImageTexture>().URL);
    }
}
