/*
 * Drives the Farm scene through the test host and checks what it stores in PlayerPrefs and what it
 * shows on screen. Each test builds a save with Launch.Start, may write prefs, restarts so they
 * load, then opens Farm and acts with taps, drags, wheel turns and named calls. Plant times and
 * goals are DateTime ticks, so they are checked as ranges taken around the action. Plots and their
 * Flower children are found by the scene names Plot0 to Plot4.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FarmTests
{
    /// <summary>
    /// DateTime ticks in one second, at 100 ns each. Plant times and goals are in ticks, while plot
    /// intervals are in seconds.
    /// </summary>
    const long Second = 10000000L;

    // A new save with the farm tutorial done and the keys `keys` sets, launched again to load them;
    // then the Farm
    static void Farm(Action keys = null)
    {
        string save = Launch.Start();
        // Runs before the restart so the reload reads what it writes. The tutorial number set next
        // overrides any value keys gives it.
        if (keys != null) keys();
        PlayerPrefs.SetInt(DataManager.COMPLETE_TUTORIAL_NUMBER, 3);
        Launch.Restart(save);
        Host.Load("Farm");
        Host.Wait(0.1f);
    }

    static FlowerScript Plot(int i) { return Launch.Find<FlowerScript>("Plot" + i); }
    static GameObject Flower(int i) { return Plot(i).transform.Find("Flower").gameObject; }
    static long Now { get { return DateTime.UtcNow.Ticks; } }

    [Fact]
    public void Entering_the_farm_makes_and_keeps_the_plots_food_and_zooms_in()
    {
        // Prefs are set on the running save without a restart here, so the fertilizer count of 2
        // reaches the screen as x2 through DataManager.
        Launch.Start();
        PlayerPrefs.SetInt(DataManager.COMPLETE_TUTORIAL_NUMBER, 3);
        DataManager.Instance.AddFertilizer(2);
        Host.Load("Farm");
        Host.Wait(0.1f);
        int[] ids = PlayerPrefsEx.GetIntArray(DataManager.ARRAY_FOOD_ID);
        Assert.Equal(5, ids.Length);
        // Slot i picks one of three ids spaced five apart; slot 2, for example, gets 2, 7 or 12.
        for (int i = 0; i < 5; i++) Assert.Contains(ids[i], new[] { i, i + 5, i + 10 });
        // The camera starts farther out than z = -16 and eases in to -13 within about 1.2 s.
        Assert.True(Camera.main.transform.localPosition.z < -16);
        Host.Wait(1.2f);
        Assert.Equal(-13f, Camera.main.transform.localPosition.z, 2);
        Assert.Equal("BGM_main", SoundManager.Instance.audioBGM.clip.name);
        Assert.True(FarmScript.Instance.farmPanel.activeSelf && FarmScript.Instance.fertilizerBtn.activeSelf);
        Assert.Equal("x2", FarmScript.Instance.fertilizerValueText.text);

        // Loading again must reuse the stored ids rather than draw new ones.
        Host.Load("Farm");
        Host.Wait(0.1f);
        Assert.Equal(ids, FarmScript.Instance.foodID);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void Before_the_farm_tutorial_is_done_the_god_speaks_text_75()
    {
        Launch.Start();
        PlayerPrefs.SetInt(DataManager.COMPLETE_TUTORIAL_NUMBER, 2);
        Host.Load("Farm");
        Host.Wait(0.1f);
        Assert.False(FarmScript.Instance.farmPanel.activeSelf || FarmScript.Instance.fertilizerBtn.activeSelf);
        Assert.Equal(75, TextManager.Instance.startNo);
        Assert.True(TextManager.Instance.NovelPanel.activeSelf);
        Assert.Equal(0.3f, FarmScript.Instance.god.GetComponent<GodFloatSky>().floatValue);
    }

    [Fact]
    public void Plots_count_down_their_interval_and_bloom_when_ripe()
    {
        long now = Now;
        Farm(() =>
        {
            // Slot 0 was planted 36000 s ago and slot 3 600 s ago; the others were planted just
            // now. With intervals of 60 and 1800, slot 0 is long ripe. Slot 3 has 1800 - 600 =
            // 1200 s left, shown as 20 min 0 s, and its bar is 600 / 1800 = 1/3 full.
            PlayerPrefsEx.SetLongArray(DataManager.ARRAY_PLANT_TIME, new[] { now - 36000 * Second, now, now, now - 600 * Second, now });
            PlayerPrefsEx.SetIntArray(DataManager.ARRAY_FOOD_ID, new[] { 5, 1, 12, 3, 14 });
        });
        Text time3 = Plot(3).mySlot.transform.Find("Time").GetComponent<Text>();
        Assert.Equal("20分0秒", time3.text);
        Assert.Equal(1 / 3f, Plot(3).mySlot.transform.Find("Bar").GetComponent<Image>().fillAmount, 2);
        Assert.Equal(new[] { 60, 300, 600, 1800, 3600 }, Enumerable.Range(0, 5).Select(i => Plot(i).myInterval));
        Assert.False(Flower(3).activeSelf);

        // slot 0 is ripe: its vegetable blooms
        FlowerScript plot = Plot(0);
        Assert.True(plot.isFinish && Flower(0).activeSelf && !plot.transform.Find("Tsubomi").gameObject.activeSelf);
        // Once a plot is ripe, its Time label shows the food's name instead of a countdown.
        Assert.Equal("トマト", plot.mySlot.transform.Find("Time").GetComponent<Text>().text);
        Assert.Equal(ColorHSV.FromHsv(100, 240, 255), Flower(0).GetComponent<Renderer>().material.color);
        Assert.Same(FarmScript.Instance.vegetable_finish, plot.mySlot.transform.Find("Bar").GetComponent<Image>().sprite);
        Assert.True(Launch.Played("SE_pon"));
    }

    [Fact]
    public void Pulling_a_ripe_flower_harvests_and_replants_it()
    {
        // Fifteen food counters, all zero except id 14 at 18, so the whole stock totals 18.
        var food = new int[15];
        food[14] = 18;
        Farm(() =>
        {
            PlayerPrefsEx.SetIntArray(DataManager.ARRAY_FOOD_VALUE, food);
            PlayerPrefsEx.SetIntArray(DataManager.ARRAY_FOOD_ID, new[] { 0, 1, 2, 3, 14 });
        });
        AudioSource.playedAtPoint.Clear();

        long before = Now;
        Host.Drag("FlowerBox/Plot4/Flower", "375,1300");
        // 18 + 1: one pull adds one to the counter of that plot's food.
        Assert.Equal(19, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_FOOD_VALUE)[14]);
        // The plot starts over: its plant time becomes the moment of the pull and it is given an
        // id again, which may differ.
        Assert.InRange(PlayerPrefsEx.GetLongArray(DataManager.ARRAY_PLANT_TIME)[4], before, Now);
        int id = PlayerPrefsEx.GetIntArray(DataManager.ARRAY_FOOD_ID)[4];
        Assert.Equal(id, Plot(4).myFoodID);
        Assert.False(Plot(4).isFinish || Flower(4).activeSelf);
        Assert.True(Launch.Played("SE_pon"));
        Assert.Equal(0, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_GET_ACHIEVEMENT)[23]);

        // the 20th food earns achievement 23
        Host.Drag("FlowerBox/Plot0/Flower", "375,1300");
        // The first pull left 19 in stock and this pull makes 20, which turns achievement 23 from
        // 0 to 1.
        Assert.Equal(1, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_GET_ACHIEVEMENT)[23]);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void An_unripe_flower_is_not_pulled_and_a_released_one_is_flung()
    {
        long now = Now;
        // Plot 0 is freshly planted and plot 1 was planted 36000 s ago, so only plot 1 is ripe.
        Farm(() => PlayerPrefsEx.SetLongArray(DataManager.ARRAY_PLANT_TIME, new[] { now, now - 36000 * Second, now, now, now }));
        int[] food = PlayerPrefsEx.GetIntArray(DataManager.ARRAY_FOOD_VALUE);
        Host.Drag("FlowerBox/Plot0/Flower", "375,1300");
        Assert.Equal(food, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_FOOD_VALUE));
        Assert.Equal(now, PlayerPrefsEx.GetLongArray(DataManager.ARRAY_PLANT_TIME)[0]);

        // pressed and released without pulling: flung, not harvested
        Host.Tap(Flower(1));
        // A speed above 9 shows the flower was thrown off rather than pulled out, and it stays
        // ripe.
        Assert.True(Flower(1).GetComponent<Rigidbody>().velocity.magnitude > 9);
        Assert.True(Launch.Played("flower"));
        Assert.True(Plot(1).isFinish);
        Assert.Equal(food, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_FOOD_VALUE));
    }

    [Fact]
    public void Fertilizer_ripens_every_plot_in_five_seconds()
    {
        long now = Now;
        Farm(() =>
        {
            PlayerPrefsEx.SetLongArray(DataManager.ARRAY_PLANT_TIME, new[] { now, now, now, now, now });
            // All plots are planted now, and the item array holds one unit at index 3, which the
            // fertilizer button counts.
            PlayerPrefsEx.SetIntArray(DataManager.ARRAY_ITEM_VALUE, new[] { 0, 0, 0, 1, 0, 0, 0, 0, 0, 0 });
        });
        Host.Tap(Host.Find("Btn_Fertilizer"));
        // Alpha 1 marks the use button as usable while stock remains; 0.3 below marks it empty.
        Assert.Equal(1f, FarmScript.Instance.useBtn.GetComponent<CanvasGroup>().alpha);
        Host.Tap(Host.Find("Btn_Use"));
        long after = Now;
        Assert.Equal(0, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_ITEM_VALUE)[3]);
        long[] saved = PlayerPrefsEx.GetLongArray(DataManager.ARRAY_PLANT_TIME);
        for (int i = 0; i < 5; i++)
        {
            // Two clocks move. The scene's goalTime lands 5 s after the use, while the saved plant
            // time is moved back by a whole interval so it reads as ripe at the moment of use. For
            // example, with interval 60 used at T, the save holds T - 60 s and goalTime is T + 5
            // s.
            Assert.InRange(Plot(i).goalTime - 5 * Second, now, after);
            Assert.InRange(saved[i] + Plot(i).myInterval * Second, now, after);
        }
        Assert.True(Launch.Played("SE_twinkle"));
        Assert.False(FarmScript.Instance.FertilizerPanel.activeSelf);
        Assert.Equal("x0", FarmScript.Instance.fertilizerValueText.text);

        // with none left: the duck, and nothing changes
        Host.Tap(Host.Find("Btn_Fertilizer"));
        Assert.Equal(0.3f, FarmScript.Instance.useBtn.GetComponent<CanvasGroup>().alpha);
        Host.Tap(Host.Find("Btn_Use"));
        Assert.True(Launch.Played("SE_duck0"));
        Assert.Equal(saved, PlayerPrefsEx.GetLongArray(DataManager.ARRAY_PLANT_TIME));
        Assert.Equal(0, DataManager.Instance.itemValue[3]);
    }

    [Fact]
    public void The_farm_camera_orbits_pans_and_zooms_within_its_limits()
    {
        Farm();
        Host.Wait(1.2f);
        Transform pivot = Camera.main.transform.parent;
        // An upward swipe tilts the pivot. After it settles, the pitch stops at 70 degrees, and
        // the sideways part of the swipe turns the yaw.
        Host.Drag("375,1300", "700,200");
        Host.Wait(3);
        Assert.Equal(70f, pivot.eulerAngles.x, 1);
        Assert.NotEqual(0f, pivot.eulerAngles.y);

        // pulling a flower does not move the camera
        Quaternion held = pivot.rotation;
        Host.Drag("FlowerBox/Plot2/Flower", "100,100");
        Host.Wait(1);
        Assert.InRange(Quaternion.Angle(held, pivot.rotation), 0, 1);

        // This form of drag pans: the pivot leaves the origin but stays on the ground plane at y =
        // 0.
        Host.Drag("375,600", "0,900", 1);
        Assert.NotEqual(Vector3.zero, pivot.position);
        Assert.Equal(0f, pivot.position.y);
        // Five wheel steps each way reach the zoom limits: z = -15 out and z = -3 in.
        Host.Wheel(-5);
        Host.Wait(2);
        Assert.Equal(-15f, Camera.main.transform.localPosition.z, 2);
        Host.Wheel(5);
        Host.Wait(2);
        Assert.Equal(-3f, Camera.main.transform.localPosition.z, 2);
    }
}
