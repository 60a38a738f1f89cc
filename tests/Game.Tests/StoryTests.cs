/*
 * Drives the game's scripted story with simulated taps, sprays, drags and waits, then checks the
 * text manager's line numbers, scene objects, played sounds and saved preferences after each step.
 * The helpers build on one another: Begin makes a save at a chosen tutorial stage and enters the
 * next scene from the title, and ToGod, ToFlower and ToNames chain in that order to reach the
 * naming screen. Next, Complete, Spray and Press each stand for one player action. The tests share
 * the TextManager and PlayerPrefs singletons, so each test starts its own save before touching
 * them. The fixed waits must outlast each animation or camera move before the next check reads its
 * result.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryTests
{
    /// <summary>
    /// Reads the singleton on every access, so after a scene load it returns the new scene's
    /// manager rather than an earlier instance.
    /// </summary>
    static TextManager Text { get { return TextManager.Instance; } }
    /// <summary>
    /// Reads the stored tutorial progress straight from PlayerPrefs, so it shows what the game
    /// saved, not in-memory state; an unset key reads as 0.
    /// </summary>
    static int Stage { get { return PlayerPrefs.GetInt(DataManager.COMPLETE_TUTORIAL_NUMBER); } }

    // a tap on the novel box: a typing line is finished by a tap first
    static void Next(int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            // IsShowingText is checked again on every round, so Next(3) can cost up to six taps
            // when each line is still typing.
            if (Text.IsShowingText) Complete();
            Host.Tap(Host.Find("NovelPanel"));
        }
    }

    static void Complete()
    {
        Host.Tap(Host.Find("NovelPanel"));
        // The short wait gives the text box a frame to show the whole line before the caller reads
        // NovelText or NovelArrow.
        Host.Wait(0.1f);
    }

    static void Spray(int times)
    {
        for (int i = 0; i < times; i++) Host.Tap(Host.Find("Flower"));
        // Waits one second per spray plus half a second, e.g. Spray(3) waits 3.5 s, so each
        // spray's animation can finish before the caller asserts.
        Host.Wait(times + 0.5f);
    }

    static void Press(string button) { Host.Tap(Host.Find(button)); }

    // a save at that tutorial stage (and what `prefs` sets), started and tapped into its scene
    static string Begin(int stage, Action prefs = null)
    {
        string save = Launch.Start();
        // The stage is written after Start and before Restart, so the relaunched title reads it;
        // the prefs callback runs at the same point for the same reason.
        PlayerPrefs.SetInt(DataManager.COMPLETE_TUTORIAL_NUMBER, stage);
        if (prefs != null) prefs();
        // Relaunching the same save makes the values written above take effect, as on a real
        // restart.
        Launch.Restart(save);
        Host.Wait(1);
        // Calls the title's transition directly instead of tapping, and the 2 s wait covers the
        // fade that TitleTests shows takes about 0.8 s.
        Host.Call("Title.TitleScript.TransitNextScean");
        Host.Wait(2);
        return save;
    }

    // the prologue from a new save: the first lines, then the camera flies to the god (text 18)
    static void ToGod()
    {
        Begin(0);
        Next(3);
        // The 7.1 s covers the camera's flight to the god, after which the story stands at text
        // 18.
        Host.Wait(7.1f);
    }

    // the god's lines, then the camera goes to the flower pot
    static void ToFlower()
    {
        Next(4);
        // The 5.1 s covers the camera's move to the flower pot before the first spray.
        Host.Wait(5.1f);
    }

    // sprayed until the baby is born (text 44), then carried into the room: text 52 and the names
    static void ToNames()
    {
        // Follows the first test's steps exactly: three sprays and two lines, two more sprays, 1.5
        // s for the birth, three lines, 8.1 s for the carry into the room and two lines to open
        // the name box.
        Spray(3);
        Next(2);
        Spray(2);
        Host.Wait(1.5f);
        Next(3);
        Host.Wait(8.1f);
        Next(2);
    }

    [Fact]
    public void The_prologue_flies_to_the_god_grows_the_flower_and_brings_the_baby_into_the_room()
    {
        ToGod();
        RoomScript room = RoomScript.Instance;
        // The story moves the camera's parent rather than the camera, so the rig's position is
        // what the test compares against fixed points within 1e-3.
        Transform rig = Camera.main.transform.parent;
        Assert.Equal(18, Text.startNo);
        Assert.True(room.flowerPot.activeSelf && Launch.Played("SE_shock"));
        Host.Wait(1);
        Assert.True(Vector3.Distance(new Vector3(3.4f, 1.8f, 1.5f), rig.position) < 1e-3f);

        ToFlower();
        // The god is parented to the rig, so it travels with the camera on the flight.
        Assert.Same(rig, room.god.transform.parent);
        Assert.Equal("BGM_god", SoundManager.Instance.audioBGM.clip.name);
        Assert.True(Vector3.Distance(new Vector3(9.2f, 3.98f, 9), rig.position) < 1e-3f);
        Assert.True(room.tapMark.activeSelf);

        // three sprays: the mud washes off and the bud shoots up (text 41)
        Spray(3);
        Assert.Equal(41, Text.startNo);
        // A red channel below 0.9 is the sign that the mud material changed on the third spray.
        Assert.True(room.mudMat.color.r < 0.9f && Launch.Played("SE_spray"));
        Next(2);
        // After two lines the panel closes, which lets the next taps reach the flower instead of
        // the text box.
        Assert.False(Text.NovelPanel.activeSelf);
        Spray(2);
        Assert.True(room.flowerPot.GetComponent<FlowerAnimation>().Pistil.activeSelf);
        Host.Wait(1.5f);
        Assert.True(room.baby.activeSelf && Launch.Played("SE_twinkle"));
        Assert.Equal(44, Text.startNo);
        Assert.Equal("BGM_baby", SoundManager.Instance.audioBGM.clip.name);
        // The flower's collider is off once the baby appears, so further taps on the pot no longer
        // count as sprays.
        Assert.False(room.flowerCol.enabled);

        Next(3);
        Assert.True(room.box.activeSelf);
        Host.Wait(8.1f);
        Assert.True(room.baby.transform.position.magnitude < 1e-3f);
        Assert.Equal(52, Text.startNo);
        Assert.True(Launch.Played("SE_throw"));
        // EngineLoop.Errors gathers errors logged during the run, so an empty list means no step
        // raised one.
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void Naming_refuses_an_empty_or_long_name_offers_the_gods_and_saves_the_new_pet()
    {
        ToGod();
        ToFlower();
        ToNames();
        RoomScript room = RoomScript.Instance;
        // The decide text's parent stays hidden while the player is still choosing how to name the
        // pet.
        Assert.True(room.selectNameBox.activeSelf && !room.decideText.transform.parent.gameObject.activeSelf);

        // an empty name: back to the choice
        Press("BtnSelfSelect");
        Next();
        // An empty entry gives the refusal line, and the tap after it returns to the choice.
        Host.Type("");
        Assert.StartsWith("文字が入力されていない", Text.nextText);
        Next();
        Assert.True(room.selectNameBox.activeSelf);

        // the god's name comes from the Name catalog
        Press("BtnGodSelect");
        Next();
        // The test accepts any catalog name, so it does not depend on which entry the god's button
        // picks.
        Assert.Contains(CSVManager.Instance.nameList, n => room.decideText.text == "「" + n + "」に決定");

        // nine characters are too many, eight will do
        Press("BtnSelfSelect");
        Next();
        Host.Type("あいうえおかきくけ");
        Assert.StartsWith("むぅ、すこし名前が長い", Text.nextText);
        Next();
        Host.Type("あいうえおかきく");
        Assert.Equal("「あいうえおかきく」でいいんじゃな？", Text.nextText);
        Next();
        Press("BtnDecide");
        Assert.True(Launch.Played("SE_coin"));
        // The values below are what a decided name writes; the -1 defaults make a missing key fail
        // instead of reading as a valid 0.
        Assert.Equal("あいうえおかきく", PlayerPrefs.GetString(DataManager.MY_POCKLE_NICKNAME));
        Assert.Equal(1, PlayerPrefs.GetInt(DataManager.LATEST_POCKLE_GENERATION));
        Assert.Equal(1, PlayerPrefs.GetInt(DataManager.NOW_POCKLE_GENERATION));
        Assert.Equal(0, PlayerPrefs.GetInt(DataManager.MY_POCKLE_NO, -1));
        Assert.Equal(0, PlayerPrefs.GetInt(DataManager.MY_POCKLE_AGE, -1));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat(DataManager.MY_POCKLE_SCALE));
        Assert.Equal(100, PlayerPrefs.GetInt(DataManager.SLEEP_POINT));
        // The birthday is built without zero padding, so a single-digit month or day stays one
        // digit in the stored text.
        Assert.Equal(DateTime.Now.Year + "年" + DateTime.Now.Month + "月" + DateTime.Now.Day + "日", PlayerPrefs.GetString(DataManager.MY_POCKLE_BIRTHDAY));
        Assert.True(PlayerPrefs.HasKey("TIME_GROW_START"));

        // on to the pet's room: the first stage of the tutorial is done
        Next(2);
        Host.Wait(1);
        Assert.Equal("Main", Application.loadedLevelName);
        // Stage 1 is saved only after the move to Main, so reading it here also checks the order
        // of the two.
        Assert.Equal(1, Stage);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void The_Main_tutorial_points_the_wand_through_feeding_and_takes_the_player_to_the_Farm()
    {
        // Stage 1 enters Main at text 1 with the main panel hidden until the first lines are read.
        Begin(1);
        MainScript main = MainScript.Instance;
        UIManager ui = UIManager.Instance;
        Assert.Equal(1, Text.startNo);
        Assert.False(ui.mainPanel.activeSelf);

        Next(2);
        Assert.True(ui.mainPanel.activeSelf);
        // The wand is parented to the camera, so it stays in view while the player works the menu.
        Assert.Same(Camera.main.transform, main.god_wand.transform.parent);
        Press("Btn_Menu");
        Assert.True(ui.isOpenMenu);
        Press("Btn_Menu_Food");
        Assert.Null(main.god_wand);
        // Finding the hand through its full bone path checks that the god's rig still holds the
        // forearm above the hand.
        Assert.Equal("forearm.R", main.god.transform.Find("metarig/hips/spine/shoulder.R/upper_arm.R/forearm.R/hand").parent.name);
        Host.Wait(0.6f);
        Assert.True(ui.hand_point.activeSelf);
        // hungryTime is taken before the drag so that a lower value after ten seconds shows the
        // dropped food was eaten.
        int hungry = main.hungryTime;
        // Drop points are given as "x,y" screen coordinates.
        Host.Drag("FoodCard4", "100,300");
        Host.Wait(10);
        Assert.True(main.hungryTime < hungry);

        Next();
        // WalkRun set on the animator shows the pet has started moving after this line.
        Assert.True(main.myPockle.GetComponent<Animator>().GetBool("WalkRun"));
        Next();
        Assert.Same(Camera.main.transform, main.god_wand.transform.parent);
        Next();
        Host.Wait(1.1f);
        Assert.True(main.god == null && Launch.Played("SE_throw"));

        // the farm opens at stage 2, which only the scripted move sets
        Next();
        Host.Wait(1);
        Assert.Equal("Farm", Application.loadedLevelName);
        Assert.Equal(2, Stage);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void Harvesting_in_the_Farm_the_Main_tour_and_the_Rooms_lines_finish_the_tutorial_stage_by_stage()
    {
        // Instead of Begin, this sets stage 2 and loads Farm directly, so the title's transition
        // is skipped.
        string save = Launch.Start();
        PlayerPrefs.SetInt(DataManager.COMPLETE_TUTORIAL_NUMBER, 2);
        Host.Load("Farm");
        Host.Wait(1.2f);
        Next(2);
        Assert.True(FarmScript.Instance.hand_point.activeSelf);
        // Each of the five plots is dragged to the same point; only after the last one does the
        // story reach text 81 and hide the pointing hand.
        for (int i = 0; i < 5; i++) Host.Drag("FlowerBox/Plot" + i + "/Flower", "375,1300");
        Assert.Equal(81, Text.startNo);
        Assert.False(FarmScript.Instance.hand_point.activeSelf);

        Next(2);
        Host.Wait(1);
        // Leaving the farm saves stage 3 and opens Main at text 10, the second Main tour.
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Equal(3, Stage);
        MainScript main = MainScript.Instance;
        UIManager ui = UIManager.Instance;
        Assert.Equal(10, Text.startNo);
        Next();
        // Each Next here advances one step: the wand appears, the menu opens, the menu closes and
        // the wand goes, three lines keep it gone, and the last line saves stage 4.
        Assert.True(ui.mainPanel.activeSelf && main.god_wand != null);
        Next();
        Assert.True(ui.isOpenMenu);
        Next();
        Assert.True(!ui.isOpenMenu && main.god_wand == null);
        Next(3);
        Assert.Null(main.god_wand);
        Next();
        Assert.Equal(4, Stage);
        Host.Wait(1.1f);
        Assert.True(main.god == null);

        // the Room's lines: the game button pulses, then the help button; stage 5
        Host.Load("Room");
        Host.Wait(0.5f);
        RoomScript room = RoomScript.Instance;
        Assert.Equal(180, Text.startNo);
        // The Room's lines start idle: nothing typing, no arrow, and the box back at its centre.
        Assert.False(Text.IsShowingText || Text.NovelArrow.activeSelf);
        Assert.Equal(Vector3.zero, Text.NovelPanel.transform.Find("NovelBox").localPosition);
        Next();
        // An iTween component on a button marks its pulse; its removal marks that the pulse has
        // stopped.
        Assert.NotNull(room.btnGame.GetComponent<iTween>());
        Next();
        Assert.True(room.btnGame.GetComponent<iTween>() == null && room.btnOperation.GetComponent<iTween>() != null);
        Next(2);
        Assert.Null(room.btnOperation.GetComponent<iTween>());
        Assert.Equal(5, Stage);

        // with an earlier pet visiting, the visitor's lines; stage 6
        PlayerPrefs.SetInt(DataManager.LATEST_POCKLE_GENERATION, 2);
        // Index 1 holds the earlier pet's record as comma-separated fields, and index 0 is left
        // empty; the later generation count set above is what makes the Room show the visitor's
        // lines.
        PlayerPrefsEx.SetStringArray(DataManager.ARRAY_POCKLE_GENERATION, new[] { "", "1,5,モモ,2020/01/01,10,0.5,0,0,0,50,100" });
        // Restart relaunches on the edited save so the Room reads the visitor data on load.
        Launch.Restart(save);
        Host.Load("Room");
        Host.Wait(0.5f);
        Assert.Equal(190, Text.startNo);
        Next(2);
        Assert.Equal(6, Stage);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void The_text_box_types_completes_on_a_tap_and_shows_the_speakers_plate()
    {
        Launch.Start();
        Host.Load("Room");
        Host.Wait(0.3f);
        TextManager text = Text;
        string line = text.nextText;
        // After 0.3 s the box holds at least one character and fewer than the whole line, which
        // proves the text is still typing.
        Assert.InRange(text.NovelText.text.Length, 1, line.Length - 1);
        Assert.StartsWith(text.NovelText.text, line);
        Assert.False(text.NovelArrow.activeSelf);
        Assert.True(text.NovelName_satoko.activeSelf && !text.NovelName_god.activeSelf);
        Assert.Equal("Satoko_BG", text.NovelBackground.sprite.name);

        // a tap shows the rest; a one-off line waits until a line is done
        Complete();
        Assert.Equal(line, text.NovelText.text);
        Assert.True(text.NovelArrow.activeSelf);
        // Completing the first line has moved textNo on to 2.
        Assert.Equal(2, text.textNo);
        Next();
        Assert.False(text.NovelName_satoko.activeSelf || text.NovelName_god.activeSelf);
        Assert.Equal("Other_BG", text.NovelBackground.sprite.name);
        text.DirectDeisplayText("神ぽっくる", "ほっほっほ");
        // While a line is still typing, the one-off call leaves nextText on the story's line.
        Assert.Equal("……おーい、おーい", text.nextText);
        Complete();
        text.DirectDeisplayText("神ぽっくる", "ほっほっほ");
        Host.Wait(0.5f);
        // Once the line is done, the same call shows the one-off text in full within half a
        // second, with the god's plate and background.
        Assert.Equal("ほっほっほ", text.NovelText.text);
        Assert.True(text.NovelName_god.activeSelf);
        Assert.Equal("God_BG", text.NovelBackground.sprite.name);
    }

    [Fact]
    public void A_new_pets_birth_grows_a_new_flower_names_the_baby_and_starts_the_next_generation()
    {
        // Sets up a generation-1 pet aged 10 with a nickname, so the new birth has an earlier pet
        // to move into the generation list.
        Begin(6, () =>
        {
            PlayerPrefs.SetInt(DataManager.MY_POCKLE_AGE, 10);
            PlayerPrefs.SetInt(DataManager.LATEST_POCKLE_GENERATION, 1);
            PlayerPrefs.SetInt(DataManager.NOW_POCKLE_GENERATION, 1);
            PlayerPrefs.SetString(DataManager.MY_POCKLE_NICKNAME, "ピピ");
        });
        // Starts the new birth directly, and the game answers by loading Room with the birth flag
        // set.
        Host.Call("UIManager.UIManager.StartNewPockle");
        Host.Wait(1);
        Assert.Equal("Room", Application.loadedLevelName);
        Assert.True(RoomScript.Instance.isNewPockleBirthTime);
        Assert.StartsWith("新しい種を植えておいたから", Text.nextText);
        // a tap finishes the god's line, the next one closes it
        Complete();
        Assert.True(Text.NovelPanel.activeSelf && Text.NovelText.text == Text.nextText);
        Next();
        Spray(3);
        Assert.StartsWith("すごいすごい！", Text.nextText);
        Next();
        Spray(2);
        Host.Wait(1.5f);
        Assert.Equal(160, Text.startNo);
        Next();
        Host.Wait(8.1f);
        Next(2);
        Press("BtnGodSelect");
        Next();
        Press("BtnDecide");
        // textNo 82 after deciding shows the naming lines for the new pet have begun.
        Assert.Equal(82, Text.textNo);
        Next(2);
        Host.Wait(1);

        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Equal(2, PlayerPrefs.GetInt(DataManager.NOW_POCKLE_GENERATION));
        // The old pet's record is stored at index 1 and begins with 1, 0 and its nickname.
        Assert.StartsWith("1,0,ピピ,", PlayerPrefsEx.GetStringArray(DataManager.ARRAY_POCKLE_GENERATION)[1]);
        Assert.Contains(PlayerPrefs.GetString(DataManager.MY_POCKLE_NICKNAME), CSVManager.Instance.nameList);
        Assert.Equal(0, PlayerPrefs.GetInt(DataManager.MY_POCKLE_AGE));
        // The birth flag is cleared once the new generation has started, so the next launch does
        // not repeat the birth.
        Assert.False(PlayerPrefsEx.GetBool("NEW_POCKLE_BIRTH_TIME"));
        Assert.True(MainScript.Instance.god == null);
        Assert.Empty(EngineLoop.Errors);
    }
}
