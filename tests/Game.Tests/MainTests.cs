/*
 * Checks the Main room scene: what it restores from a save, how hunger and loneliness grow while
 * the player is away, and how dropped food is eaten for points. Tests write prefs, restart the
 * save so they load, open Main and wait for animations and eating to finish. Times are stored as
 * DateTime tick strings, built here by Ago.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainTests
{
    /// <summary>
    /// Converts hours to ticks. One hour is 3600 s times 10^7 ticks, so Ago(3) is the current tick
    /// count less 108000000000, written as the decimal string the save keeps.
    /// </summary>
    static string Ago(double hours) { return (DateTime.UtcNow.Ticks - (long)(hours * 36000000000L)).ToString(); }

    // drags a food card down into the room, away from the pet
    static void Feed(int foodId)
    {
        Host.Drag("FoodCard" + foodId, "100,300");
    }

    [Fact]
    public void Entering_Main_brings_back_the_pet_the_room_and_the_gauges()
    {
        string save = Launch.Start();
        PlayerPrefs.SetFloat(DataManager.MY_POCKLE_SCALE, 0.8f);
        PlayerPrefs.SetInt(DataManager.MY_POINT, 150);
        PlayerPrefsEx.SetBool(DataManager.IS_SLEEP, true);
        PlayerPrefsEx.SetVector3(DataManager.MY_POCKLE_SLEEP_POS, new Vector3(1, 0, 2));
        PlayerPrefs.SetString(DataManager.ARRAY_INTERIOR_SETTING, "table,table_01,0,0,90,0|");
        PlayerPrefs.SetString(DataManager.WALL_TEXTURE, "wall_01");
        Launch.Restart(save);
        Host.Load("Main");
        Host.Wait(1.5f);
        MainScript main = MainScript.Instance;
        DataManager data = DataManager.Instance;
        Assert.Equal(data.myPockleName_En, main.myPockle.name);
        Assert.Equal(0.8f, main.myPockle.transform.localScale.x, 3);
        // A sleeping pet is placed at its saved sleep position.
        Assert.Equal(new Vector3(1, 0, 2), main.myPockle.transform.position);
        Assert.Equal("table_01", Assert.Single(main.myInterior, o => o != null).name);
        Assert.Equal(1, main.DictSetInterior["table_01"]);
        Assert.NotNull(main.wallpaperMat.mainTexture);
        // 150 points fill half the gauge, so the cap at this level is 300.
        Assert.Equal(0.5f, main.myPointSlot.fillAmount, 2);
        Assert.Equal("150", main.pointText.text);
        Assert.Equal("5", main.harvestValueText.text);
        Assert.True(main.harvestValueText.transform.parent.gameObject.activeSelf);
        Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n", EngineLoop.Errors.Select(e => e.ToString())));
    }

    [Fact]
    public void Hunger_and_loneliness_grow_with_the_time_away_within_their_bounds()
    {
        string save = Launch.Start();
        PlayerPrefs.SetString(DataManager.LAST_MEAL_TIME, Ago(3));
        PlayerPrefs.SetString(DataManager.LAST_PETTING_TIME, Ago(2));
        Launch.Restart(save);
        Host.Load("Main");
        Host.Wait(0.1f);
        MainScript main = MainScript.Instance;
        // Three hours away give 10800 s of hunger, give or take the load time. The gauge shows
        // what is left of 24000: 1 - 10800 / 24000 = 0.55.
        Assert.InRange(main.hungryTime, 10790, 10810);
        Assert.Equal(1 - 10800f / 24000, main.hungrySlot.fillAmount, 2);
        // Two hours without petting give 12 of the 30 loneliness points, which is a 0.4 gauge.
        Assert.Equal(12, main.lonelyPoint);
        Assert.Equal(12f / 30, main.lonelySlot.fillAmount, 3);

        PlayerPrefs.SetString(DataManager.LAST_MEAL_TIME, Ago(30));
        PlayerPrefs.SetString(DataManager.LAST_PETTING_TIME, Ago(30));
        Launch.Restart(save);
        Host.Load("Main");
        Host.Wait(0.1f);
        // Thirty hours away reach both caps: 24000 s of hunger and 30 loneliness points.
        Assert.Equal(24000, MainScript.Instance.hungryTime);
        Assert.Equal(30, MainScript.Instance.lonelyPoint);

        // a starving pet eats without the full stomach's love penalty and achievement
        float love = DataManager.Instance.myLovePt;
        Feed(4);
        Host.Wait(20);
        // Food 4 takes 4800 s off hunger: 24000 - 4800 = 19200. Up to 30 s more may pass while the
        // pet walks over and eats.
        Assert.InRange(MainScript.Instance.hungryTime, 24000 - 4800, 24000 - 4800 + 30);
        Assert.Equal(love, DataManager.Instance.myLovePt);
        Assert.Equal(0, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_GET_ACHIEVEMENT)[15]);
    }

    [Fact]
    public void A_dropped_food_is_eaten_for_points_and_fills_the_stomach()
    {
        string save = Launch.Start();
        PlayerPrefs.SetString(DataManager.LAST_MEAL_TIME, Ago(2));
        // the pet stands off the room's centre, where a food dropped above no floor falls
        PlayerPrefsEx.SetVector3(DataManager.MY_POCKLE_SLEEP_POS, new Vector3(2, 0, -2));
        Launch.Restart(save);
        Host.Load("Main");
        Host.Wait(0.5f);
        MainScript main = MainScript.Instance;
        // The fresh save holds one of food 4, so the second drop below has nothing to give.
        Assert.Equal("1", Host.Find("FoodCard4").GetComponent<DragFood>().uiValue.text);
        Feed(4);
        Assert.Equal(1, main.currentFoodValue);
        GameObject food = Assert.Single(main.FoodBox.transform.Cast<Transform>()).gameObject;
        Assert.Equal("cookie(Clone)", food.name);
        // The dropped food becomes the pet's follow target, which is how the pet walks over to eat
        // it.
        Assert.Same(food, main.myPockle.GetComponent<FollowObj>().TargetObj);
        Assert.Equal("0", Host.Find("FoodCard4").GetComponent<DragFood>().uiValue.text);

        Host.Wait(20);
        Assert.Equal(0, main.currentFoodValue);
        Assert.Equal(0, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_FOOD_VALUE)[4]);
        Assert.Equal(40, PlayerPrefs.GetInt(DataManager.MY_POINT));
        Assert.Equal(1, PlayerPrefs.GetInt(DataManager.MY_SNACK_PT));
        // Two hours of hunger (7200 s) minus 4800 leaves 2400. The last meal time is rewritten to
        // now less that hunger, about 2400 s ago.
        Assert.InRange(main.hungryTime, 7200 - 4800, 7200 - 4800 + 30);
        Assert.InRange(DateTime.UtcNow.Ticks - Convert.ToInt64(PlayerPrefs.GetString(DataManager.LAST_MEAL_TIME)), 2300 * 10000000L, 2500 * 10000000L);

        // no stock left: nothing drops
        Feed(4);
        Assert.Equal(0, main.currentFoodValue);
        Assert.Empty(main.FoodBox.transform.Cast<Transform>());
    }

    [Fact]
    public void At_most_twenty_foods_lie_on_the_floor()
    {
        Launch.Start();
        DataManager.Instance.foodValue[0] = 30;
        Host.Load("Main");
        Host.Wait(0.2f);
        // With following switched off the pet never eats, so the count on the floor only grows.
        MainScript.Instance.myPockle.GetComponent<FollowObj>().enabled = false;
        // Only 20 of the 21 drops land, and stock falls from 30 to 10, so the drop past the limit
        // takes no food.
        for (int i = 0; i < 21; i++) Feed(0);
        Assert.Equal(20, MainScript.Instance.currentFoodValue);
        Assert.Equal(20, MainScript.Instance.FoodBox.transform.childCount);
        Assert.Equal(10, DataManager.Instance.foodValue[0]);
    }

    [Fact]
    public void Points_at_the_cap_level_up_and_a_full_stomach_gives_its_bonus()
    {
        string save = Launch.Start();
        // Points start at 280 of the 300 cap. Food 9 brings 40, making 320, so the pet reaches
        // level 1 with 320 - 300 = 20 carried over and a new cap of 340.
        PlayerPrefs.SetInt(DataManager.MY_POINT, 280);
        PlayerPrefs.SetString(DataManager.LAST_MEAL_TIME, Ago(1));
        Launch.Restart(save);
        Host.Load("Main");
        Host.Wait(0.5f);
        UIManager ui = UIManager.Instance;
        Feed(9);
        Host.Wait(20);
        Assert.Equal(1, PlayerPrefs.GetInt(DataManager.MY_LEVEL));
        Assert.Equal(1, PlayerPrefs.GetInt(DataManager.MY_POCKLE_AGE));
        Assert.Equal(340, DataManager.Instance.maxMyPoint);
        Assert.Equal(20, PlayerPrefs.GetInt(DataManager.MY_POINT));
        Assert.True(ui.levelupPanel.activeSelf);
        Assert.True(Launch.Played("SE_levelup"));
        Assert.Equal("1", ui.blueBarText.text);

        // the meal took the stomach from hungry to full: the bonus button shows once
        Assert.True(ui.BtnFullStomachBonus.activeSelf);
        int points = DataManager.Instance.myPoint;
        // Host.Call names a scene object, a component and a method; here it is the bonus button's
        // handler.
        Host.Call("UIManager.UIManager.GetFullStomachBonus");
        Assert.False(ui.BtnFullStomachBonus.activeSelf);
        Host.Wait(3);
        // The bonus arrives after a delay: 5 points on top of the total after the level-up.
        Assert.Equal(points + 5, DataManager.Instance.myPoint);
        Assert.False(ui.BtnFullStomachBonus.activeSelf);
        Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n", EngineLoop.Errors.Select(e => e.ToString())));
    }
}
