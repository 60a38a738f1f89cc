using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartsTests
{
    static void NoErrors()
    {
        Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n", EngineLoop.Errors.Select(e => e.ToString())));
    }

    // a player past the tutorial (or on a new save, in the prologue) enters the Room
    static RoomScript Room(bool tutorialDone)
    {
        string save = Launch.Start();
        if (tutorialDone) PlayerPrefs.SetInt("COMPLETE_TUTORIAL_NUMBER", 3);
        Launch.Restart(save);
        Host.Load("Room");
        Host.Wait(0.5f);
        return RoomScript.Instance;
    }

    static void Enter(Action prefs = null)
    {
        string save = Launch.Start();
        if (prefs != null) prefs();
        Launch.Restart(save);
        Host.Load("Main");
        Host.Wait(1);
    }

    static AttachZukanCard Card(int no)
    {
        return ZukanManager.Instance.cardBox.GetComponentsInChildren<AttachZukanCard>().Single(c => c.myNo == no);
    }

    static List<UIVertex> Drawn(Text text) { return text.canvasRenderer.vertices; }

    [Fact]
    public void The_room_clock_shows_the_hour_and_the_minute()
    {
        DateTime before = DateTime.Now;
        Room(true);
        DateTime after = DateTime.Now;
        var hour = Launch.Find<ClockHandRotate>("HourHand");
        var minute = Launch.Find<ClockHandRotate>("MinuteHand");
        Assert.Contains(hour.Value, new[] { before.Hour, after.Hour });
        Assert.Contains(minute.Value, new[] { before.Minute, after.Minute });
        // 30 degrees an hour (hour 15 is 450, the same as 90) and 6 a minute
        Assert.Equal(30 * hour.Value % 360, hour.transform.localEulerAngles.y, 1);
        Assert.Equal(6 * minute.Value, minute.transform.localEulerAngles.y, 1);
    }

    [Fact]
    public void The_walls_fade_in_as_the_camera_draws_back()
    {
        Enter();
        // the camera drawn back by hand (the zoom itself stops nearer)
        CameraManager.Instance.enabled = false;
        Renderer wall = MainScript.Instance.RoomBox.transform.Cast<Transform>().First(t => t.name == "Wall").GetComponent<Renderer>();
        foreach (var z in new[] { (23f, 0f), (38f, 0.5f), (53f, 1f) })
        {
            Camera.main.transform.localPosition = new Vector3(0, 0, -z.Item1);
            Host.Wait(0.1f);
            Assert.Equal(z.Item2, wall.material.color.a, 3);
        }
    }

    [Fact]
    public void The_angle_slider_tilts_the_room_camera_and_resets_to_2()
    {
        Room(true);
        var camera = Camera.main.GetComponent<MoveCamera>();
        Assert.Equal(5, camera.cameraAngle);
        Host.Call("CamAngleSlider.Slider.set_value", "8");
        Assert.Equal(8, camera.cameraAngle);
        Host.Tap(Host.Find("BtnResetAngle"));
        Assert.Equal(2, camera.cameraAngle);
        Assert.Equal(2, Launch.Find<Slider>("CamAngleSlider").value);
    }

    [Fact]
    public void A_tap_on_the_prologue_tap_mark_reaches_the_flower_under_it()
    {
        RoomScript room = Room(false);
        // the story shows the flower pot and takes the camera to it, then the tap mark over its flower
        room.flowerPot.SetActive(true);
        Host.Call("TextManager.TextMethod.CamToFlower");
        Host.Wait(5.5f);
        Host.Tap(room.tapMark);
        Assert.InRange(room.flowerPot.GetComponent<FlowerAnimation>().timer, 0.9f, 1);
        NoErrors();
    }

    [Fact]
    public void The_card_texts_draw_an_eight_way_outline_and_spaced_letters()
    {
        Launch.Start();
        Host.Load("Zukan");
        Host.Wait(0.2f);
        AttachZukanCard card = Card(0);

        // the name: eight shadow copies around the letters, the letters last
        List<UIVertex> name = Drawn(card.pockleNameText);
        int n = 4 * card.pockleNameText.text.Length;
        Assert.Equal(9 * n, name.Count);
        var offsets = new[] { new Vector3(-1, 1), new Vector3(-1, 0), new Vector3(-1, -1), new Vector3(0, 1), new Vector3(0, -1),
            new Vector3(1, 1), new Vector3(1, 0), new Vector3(1, -1) };
        for (int k = 0; k < 8; k++)
            for (int i = 0; i < n; i++)
                Assert.Equal(name[8 * n + i].position + offsets[k], name[k * n + i].position);

        // the caption (13 letters, size 20, spacing 10, centred): each letter moved 2 further than the
        // one before it, the row pulled back by 12, from where it stands without the spacing; its
        // shadow copies first
        List<UIVertex> caption = Drawn(card.pockleCaptionText);
        Assert.Equal(2 * 4 * 13, caption.Count);
        card.pockleCaptionText.GetComponent<LetterSpacing>().enabled = false;
        Host.Wait(0.1f);
        List<UIVertex> plain = Drawn(card.pockleCaptionText);
        for (int c = 0; c < 13; c++)
        {
            Assert.Equal(plain[52 + 4 * c].position + new Vector3(2 * c - 12, 0, 0), caption[52 + 4 * c].position);
            Assert.Equal(caption[52 + 4 * c].position + new Vector3(1, -1), caption[4 * c].position);
        }
    }

    [Fact]
    public void The_bonus_button_cycles_its_hue_at_fixed_saturation_and_value()
    {
        // a meal fills the pet, which brings out the bonus button
        Enter(() => PlayerPrefs.SetString(DataManager.LAST_MEAL_TIME, DateTime.UtcNow.AddHours(-1).Ticks.ToString()));
        Host.Drag("FoodCard9", "100,300");
        Host.Wait(20);
        Image bonus = UIManager.Instance.BtnFullStomachBonus.GetComponent<Image>();
        Assert.True(bonus.gameObject.activeSelf);
        Color c = bonus.color;
        // back from RGB: saturation 50, value 255, and the hue gives the same colour again
        Assert.InRange(c.s(), 49, 50);
        Assert.Equal(255, c.v());
        Assert.Equal(ColorHSV.FromHsv(c.h(), 50, 255), c);
        // half a second later the hue has fallen by 90 (2 seconds a turn)
        Host.Wait(0.5f);
        Assert.InRange((c.h() - bonus.color.h() + 360) % 360, 89, 91);
    }

    [Fact]
    public void The_zukan_shows_a_card_for_every_pet_owned_or_not()
    {
        Launch.Start();
        Host.Load("Zukan");
        Host.Wait(0.2f);
        Assert.Equal(53, ZukanManager.Instance.cardBox.transform.childCount);
        Assert.Equal(1, DataManager.Instance.getPockle[0]);
        Assert.Equal(0, DataManager.Instance.getPockle[5]);
        foreach (var pet in new[] { (0, "No.0 あかちゃんぽっくる", "うまれたばかりのぽっくる。"), (5, "No.5 ぽっくる05", "ぽっくる05。おとなのぽっくる。") })
        {
            AttachZukanCard card = Card(pet.Item1);
            Assert.Equal(pet.Item2, card.pockleNameText.text);
            Assert.Equal(pet.Item3, card.pockleCaptionText.text);
            Assert.True(card.pockleModel.activeSelf);
            Assert.NotNull(card.pockleModel.transform.Find("BODY").GetComponent<Renderer>().material.mainTexture);
        }
        NoErrors();
    }
}
