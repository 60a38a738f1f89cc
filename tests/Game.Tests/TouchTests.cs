/*
 * Enters the Main scene on a fresh save and applies simulated taps, drags, held presses, wheel
 * moves and multi-finger drags, then checks the pet's animator and FollowObj state, the camera
 * rig, love and loneliness values, spawned toys and saved achievements. EnterMain runs an optional
 * setup against DataManager before loading Main and stores the pet in a static field that the
 * helpers and tests share, so every test calls it before using the pet. Lonely builds on EnterMain
 * by back-dating the last stroke and spending the first tap on the camera lock.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Touching the pet and the things in the Main room (TouchManager, ToyCreator, DestroyZone, CameraManager)
public class TouchTests
{
    /// <summary>
    /// Shared by every test and overwritten by each EnterMain, so it always points at the current
    /// scene's pet.
    /// </summary>
    static GameObject pet;

    static void EnterMain(Action<DataManager> setUp = null)
    {
        Launch.Start();
        // The setup runs before Main loads, so the scene reads the changed values when it starts.
        if (setUp != null) setUp(DataManager.Instance);
        Host.Load("Main");
        Host.Wait(1);
        pet = MainScript.Instance.myPockle;
    }

    // the pet last stroked that many seconds ago, and the camera locked on it by a first tap
    static void Lonely(long seconds)
    {
        // One second is 10,000,000 ticks, so this stores a stroke time that many seconds back; 610
        // s gives a lonely point of 1 and 15,300 s gives 25 in the tests below.
        EnterMain(data => PlayerPrefs.SetString(DataManager.LAST_PETTING_TIME, (DateTime.UtcNow.Ticks - seconds * 10000000L).ToString()));
        Host.Tap(pet);
        Host.Wait(1);
    }

    static void NoErrors()
    {
        Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n", EngineLoop.Errors.Select(e => e.ToString())));
    }

    static void Feed(int foodId, int times)
    {
        // Every drag drops one card of that food at the same screen point.
        for (int i = 0; i < times; i++) Host.Drag("FoodCard" + foodId, "375,500");
    }

    [Fact]
    public void A_first_tap_locks_the_camera_on_the_pet_the_next_one_makes_it_react_and_stand()
    {
        EnterMain();
        FollowObj follow = pet.GetComponent<FollowObj>();
        Host.Tap(pet);
        Assert.Same(pet, CameraManager.Instance.camTarget);
        // The first tap only locks the camera, so the Touch value stays 0.
        Assert.Equal(0, pet.GetComponent<Animator>().GetInteger("Touch"));

        Host.Wait(1);
        // Forcing a sitting state lets the second tap prove that reacting also makes the pet
        // stand.
        follow.isSit = true;
        Host.Tap(pet);
        Assert.NotEqual(0, pet.GetComponent<Animator>().GetInteger("Touch"));
        Assert.False(follow.isSit);
        Assert.Contains(AudioSource.playedAtPoint, c => c.name.StartsWith("SE_duck"));

        // asleep, it only says its first duck sound
        DataManager.Instance.isSleeping = true;
        // Touch is reset and the sound log cleared so that only this tap's sounds are counted.
        pet.GetComponent<Animator>().SetInteger("Touch", 0);
        Host.Wait(0.1f);
        AudioSource.playedAtPoint.Clear();
        Host.Tap(pet);
        Assert.Equal(new[] { "SE_duck0" }, AudioSource.playedAtPoint.Select(c => c.name));
        Assert.Equal(0, pet.GetComponent<Animator>().GetInteger("Touch"));
        NoErrors();
    }

    [Fact]
    public void Stroking_a_lonely_pet_gives_love_and_a_heart_and_the_first_petting_achievement()
    {
        Lonely(610);
        Assert.Equal(1, MainScript.Instance.lonelyPoint);
        float love = DataManager.Instance.myLovePt;

        // 15 moves of 10 px: 12 strokes earn the reward at this loneliness
        Host.Drag(pet.name, "375,200");
        Assert.True(Launch.Played("SE_petting"));
        Assert.Equal(0, MainScript.Instance.lonelyPoint);
        // One reward adds 0.1 love, compared to three decimal places.
        Assert.Equal(love + 0.1f, DataManager.Instance.myLovePt, 3);
        Assert.Single(MainScript.Instance.heartBox.transform.Cast<Transform>());
        Assert.Equal(1, PlayerPrefs.GetInt("ACHIEVEMENT_PETTING_COUNT"));
        Assert.NotEqual(0, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_GET_ACHIEVEMENT)[2]);
        // The stroke time is refreshed to within 10 s (100,000,000 ticks) of now.
        Assert.InRange(DateTime.UtcNow.Ticks - Convert.ToInt64(PlayerPrefs.GetString(DataManager.LAST_PETTING_TIME)), 0, 100000000L);

        // no longer lonely: the hand dims and nothing more is given
        Host.Drag(pet.name, "375,200");
        // The second drag finds loneliness at 0, so the hand only dims to 0.4 alpha and no love or
        // count is added.
        Assert.Equal(0.4f, TouchManager.Instance.handMark.GetComponent<Image>().color.a, 3);
        Assert.Equal(love + 0.1f, DataManager.Instance.myLovePt, 3);
        Assert.Equal(1, PlayerPrefs.GetInt("ACHIEVEMENT_PETTING_COUNT"));
        NoErrors();
    }

    [Fact]
    public void Each_petting_reward_lowers_loneliness_by_one_though_the_strokes_outlast_the_gauges_second()
    {
        Lonely(15300);
        Assert.Equal(25, MainScript.Instance.lonelyPoint);
        float love = DataManager.Instance.myLovePt;

        for (int i = 0; i < 5; i++) Host.Drag(pet.name, "375,200");
        // Five drags give five rewards: 25 - 5 = 20 loneliness and 5 × 0.1 = 0.5 love.
        Assert.Equal(20, MainScript.Instance.lonelyPoint);
        Assert.Equal(love + 0.5f, DataManager.Instance.myLovePt, 3);
        NoErrors();
    }

    [Fact]
    public void A_long_press_lifts_the_pet_it_follows_the_finger_inside_the_room_and_is_set_down()
    {
        EnterMain();
        // The fourth argument makes the press long enough to lift the pet before it is dragged.
        Host.Drag(pet.name, "100,300", 0, 1);
        Assert.True(Launch.Played("SE_liftUp"));
        Assert.False(pet.GetComponent<FollowObj>().isPickUp);
        Vector3 at = pet.transform.position;
        Assert.True(at.y > 3, "carried at height 4: " + at);
        // The drop point lies outside the room, so the pet is held at the room's edge, z =
        // -maxAreaZ.
        Assert.Equal(-TouchManager.Instance.maxAreaZ, at.z, 3);
        Host.Wait(1);
        // A second after release the pet has come back down to the floor.
        Assert.Equal(0, pet.transform.position.y);
        NoErrors();
    }

    [Fact]
    public void A_dropped_food_is_carried_and_twenty_of_one_food_earn_their_group_achievement()
    {
        EnterMain(data => data.foodValue[5] = 20);
        // FollowObj is switched off so the pet does not go after the food before it is dragged.
        pet.GetComponent<FollowObj>().enabled = false;
        Feed(5, 1);
        // Sending the camera home first makes the drag point land on the floor where the food
        // lies.
        Host.Call("Main Camera.CameraManager.MoveHome");
        Host.Wait(2);
        GameObject food = Host.Find("tomato(Clone)");
        Vector3 from = food.transform.position;
        Host.Drag("tomato(Clone)", "600,500");
        Assert.True(Vector3.Distance(from, food.transform.position) > 1, "moved from " + from + " to " + food.transform.position);
        Feed(5, 18);
        // After 1 + 18 = 19 tomatoes no achievement is set; the twentieth sets only index 13.
        Assert.Equal(0, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_GET_ACHIEVEMENT)[13]);

        Feed(5, 1);
        int[] got = PlayerPrefsEx.GetIntArray(DataManager.ARRAY_GET_ACHIEVEMENT);
        Assert.Equal(new[] { 0, 1, 0 }, new[] { got[12], got[13], got[14] });
        NoErrors();
    }

    [Fact]
    public void Twenty_mixed_foods_earn_no_achievement()
    {
        EnterMain(data => { data.foodValue[5] = 19; data.foodValue[4] = 1; });
        pet.GetComponent<FollowObj>().enabled = false;
        Feed(5, 19);
        Feed(4, 1);
        // Nineteen of one food and one of another reach a total of 20, yet no achievement is set,
        // so the count is kept per food.
        Assert.Equal(20, MainScript.Instance.currentFoodValue);
        int[] got = PlayerPrefsEx.GetIntArray(DataManager.ARRAY_GET_ACHIEVEMENT);
        Assert.Equal(new[] { 0, 0, 0 }, new[] { got[12], got[13], got[14] });
    }

    [Fact]
    public void The_pet_follows_a_carried_item_and_eats_it()
    {
        EnterMain(data => data.itemValue[1] = 2);
        FollowObj follow = pet.GetComponent<FollowObj>();
        GameObject item = Host.Find("ojinamin");
        Host.Tap(item);
        // Tapping an item makes it the pet's target at speed 1.
        Assert.Same(item, follow.TargetObj);
        Assert.Equal(1, follow.moveSpeed);
        Host.Wait(8);
        Assert.True(item == null);
        // Once eaten, the item's stock drops from 2 to 1 and the point total reads 150.
        Assert.Equal(1, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_ITEM_VALUE)[1]);
        Assert.Equal(150, PlayerPrefs.GetInt(DataManager.MY_POINT));
        NoErrors();
    }

    [Fact]
    public void A_bubble_blown_on_the_floor_grows_while_held_and_carried_out_of_the_room_is_removed()
    {
        EnterMain();
        FollowObj follow = pet.GetComponent<FollowObj>();
        // A press held on the floor blows a bubble that grows while held and leaves the press with
        // some speed.
        Host.Drag("375,600", "375,600", 0, 5);
        GameObject bubble = Host.Find("bubble(Clone)");
        Assert.Equal("Toy", bubble.tag);
        Assert.Equal(3, bubble.transform.position.y);
        Assert.InRange(bubble.transform.localScale.x, 6, 7);
        Assert.NotEqual(Vector3.zero, bubble.GetComponent<Rigidbody>().velocity);

        Host.Drag("bubble(Clone)", "375,100");
        // Dragging the bubble off the room removes it, and the pet's target object and position
        // are cleared with it.
        Assert.True(bubble == null);
        Assert.Null(follow.TargetObj);
        Assert.Equal(Vector3.zero, follow.TargetPos);
        NoErrors();
    }

    [Fact]
    public void Tapping_the_sleep_balloon_pops_it_for_an_achievement()
    {
        // isSleeping is set before the scene loads, so the balloon appears within the two-second
        // wait.
        EnterMain(data => data.isSleeping = true);
        Host.Wait(2);
        GameObject balloon = pet.GetComponent<FollowObj>().balloon;
        Assert.Equal("Balloon", balloon.tag);
        Host.Tap(balloon);
        Assert.True(Launch.Played("SE_breakBalloon"));
        Assert.True(balloon == null);
        Assert.NotEqual(0, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_GET_ACHIEVEMENT)[5]);
        NoErrors();
    }

    [Fact]
    public void Spraying_the_flower_pot_plays_its_sound_runs_its_animation_and_sprays()
    {
        EnterMain();
        var pot = Launch.Find<FlowerAnimation>("FlowerPot");
        Host.Tap(Host.Find("Flower"));
        Assert.True(Launch.Played("SE_spray"));
        // Right after the tap the timer sits just under 1; after two seconds it has run out and
        // the animator is off again.
        Assert.InRange(pot.timer, 0.9f, 1);
        Assert.True(pot.GetComponent<Animator>().enabled);
        Assert.Equal(20, Launch.Find<ParticleSystem>("spray(Clone)").maxParticles);
        Host.Wait(2);
        Assert.False(pot.GetComponent<Animator>().enabled);
        NoErrors();
    }

    [Fact]
    public void The_camera_orbits_pans_zooms_and_goes_home_but_not_while_the_pet_is_stroked()
    {
        EnterMain();
        Transform rig = Camera.main.transform.parent;
        // A one-finger drag to the right turns the rig's yaw to between 10 and 180 degrees.
        Host.Drag("375,600", "600,600");
        Assert.InRange(rig.eulerAngles.y, 10, 180);
        // With the third argument at 1 the same drag pans the rig, and at 2 it pinches to zoom the
        // camera back out.
        Host.Drag("375,600", "375,900", 1);
        Assert.True(rig.position.x < -1, "panned: " + rig.position);
        float dist = Camera.main.transform.localPosition.z;
        Host.Wheel(0.1f);
        Host.Wait(0.5f);
        Assert.True(Camera.main.transform.localPosition.z > dist + 0.3f);
        dist = Camera.main.transform.localPosition.z;
        Host.Drag("375,600", "375,700", 2);
        Host.Wait(0.5f);
        Assert.True(Camera.main.transform.localPosition.z < dist - 0.3f, "pinched: " + dist + " -> " + Camera.main.transform.localPosition.z);
        Host.Call("Main Camera.CameraManager.MoveHome");
        Host.Wait(3);
        // Home is the rig at the origin, pitched 40 degrees, with the camera 24 units back.
        Assert.Equal(new Vector3(0, 0, 0), rig.position);
        Assert.Equal(40, rig.eulerAngles.x, 1);
        Assert.Equal(-24, Camera.main.transform.localPosition.z, 1);

        Host.Tap(pet);
        Host.Wait(1);
        Host.Drag(pet.name, "700,500");
        // While the pet is being stroked the drag leaves orbitSpeedY at 0, so the camera does not
        // turn.
        Assert.Equal(0, CameraManager.Instance.orbitSpeedY);
        NoErrors();
    }
}
