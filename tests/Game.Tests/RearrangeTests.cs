/*
 * Drives the rearranging mode of the Main scene through the Host and Launch harness, checking what
 * the player sees and what ends up in PlayerPrefs. Each test first calls Enter, which seeds a
 * save, loads Main and opens rearranging. It then taps or drags cards and pieces. At turns a piece
 * into a screen point for Host, while Placed, Layout and Cards read back the live pieces, the
 * saved layout string and the cards in the content box. Most tests end by checking that
 * EngineLoop.Errors stayed empty, so any error logged during the run fails them.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RearrangeTests
{
    // A player with this save (e.g. the furniture owned) enters Main and opens rearranging
    static UIManager Enter(string save = null, System.Action prefs = null)
    {
        // Launch.Start hands back the save that Restart relaunches, and prefs runs between the
        // two, so the keys it sets are already stored when Main loads.
        save = Launch.Start(save);
        if (prefs != null) prefs();
        Launch.Restart(save);
        Host.Load("Main");
        Host.Wait(1);
        // the pet, which furniture may not overlap, stands in the back corner
        MainScript.Instance.myPockle.transform.position = new Vector3(3, 0, 3);
        // RearrangeInterior takes its flag as the string "true"; the first test closes the mode
        // with the same call and "false".
        Host.Call("UIManager.UIManager.RearrangeInterior", "true");
        Host.Wait(1);
        return UIManager.Instance;
    }

    // where a piece of furniture is on the screen
    static string At(GameObject go)
    {
        // The collider's bounds centre is used rather than the transform position, so a drag
        // starts on the middle of the visible piece.
        Vector3 p = Camera.main.WorldToScreenPoint(go.GetComponent<Collider>().bounds.center);
        // Invariant culture keeps a dot as the decimal mark, so the "x,y" string holds exactly one
        // comma even when a test runs under de-DE.
        return p.x.ToString(CultureInfo.InvariantCulture) + "," + p.y.ToString(CultureInfo.InvariantCulture);
    }

    static void Own(string key, string name, int count)
    {
        // Stores a one-entry dictionary under key, so the player owns only this asset, with this
        // count, in that category.
        PlayerPrefsEx.SetDictionary(key, new Dictionary<string, int> { { name, count } });
    }

    // a long press on a piece, then a drag: a touch on the tab bar first brings the camera from the
    // home view to the nearest view a touch keeps (CameraManager.maxDist), where the piece is pressed
    static void Hold(GameObject piece, string to)
    {
        Host.Tap(UIManager.Instance.itemTab[7].gameObject);
        Host.Drag(At(piece), to, 0, 1f);
        // This is the same 0.6 s the placement tests wait before they read the saved layout.
        Host.Wait(0.6f);
    }

    /// <summary>
    /// Unity objects compare equal to null once destroyed, so this filter drops both empty and
    /// removed slots of myInterior.
    /// </summary>
    static GameObject[] Placed() { return MainScript.Instance.myInterior.Where(o => o != null).ToArray(); }
    static string Layout() { return PlayerPrefs.GetString(DataManager.ARRAY_INTERIOR_SETTING); }
    /// <summary>
    /// Card names come in child order of contentBox; the tests compare them only for emptiness.
    /// </summary>
    static string[] Cards(UIManager ui) { return ui.contentBox.transform.Cast<Transform>().Select(t => t.name).ToArray(); }

    [Fact]
    public void Rearranging_plays_the_shop_music_and_freezes_the_pet_until_it_closes()
    {
        // Opening the mode swaps the music to BGM_shop, stops the pet's Animator and FollowObj,
        // hides mainPanel and sets currentPanelNo to 1; closing must undo each of these.
        UIManager ui = Enter();
        GameObject pet = MainScript.Instance.myPockle;
        Assert.Equal("BGM_shop", SoundManager.Instance.audioBGM.clip.name);
        Assert.False(pet.GetComponent<Animator>().enabled);
        Assert.False(pet.GetComponent<FollowObj>().enabled);
        Assert.True(ui.rearrangePanel.activeSelf);
        Assert.False(ui.mainPanel.activeSelf);
        Assert.True(ui.isOpenItemPanel);
        Assert.Equal(1, ui.currentPanelNo);

        Host.Call("UIManager.UIManager.RearrangeInterior", "false");
        Assert.Equal("BGM_main", SoundManager.Instance.audioBGM.clip.name);
        Assert.True(pet.GetComponent<Animator>().enabled);
        Assert.True(pet.GetComponent<FollowObj>().enabled);
        Assert.False(ui.rearrangePanel.activeSelf);
        Assert.True(ui.mainPanel.activeSelf);
        Assert.Equal(0, ui.currentPanelNo);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void Each_tab_lists_a_card_per_owned_asset_or_says_none_is_owned()
    {
        // Owning a table and a wallpaper, the panel opens on the table tab, so only the table
        // shows as a card.
        UIManager ui = Enter(null, () => { Own(DataManager.DICT_MY_TABLE, "table_01", 2); Own(DataManager.DICT_MY_WALL, "wall_01", 1); });
        DragInterior table = Assert.Single(ui.contentBox.GetComponentsInChildren<DragInterior>());
        // purchasedValue carries the bought count, here 2, next to the category and asset name.
        Assert.Equal(new[] { "table", "table_01", "2" }, new[] { table.myCategory, table.myAssetName, table.purchasedValue + "" });
        Assert.False(ui.dontHaveText.activeSelf);

        // Nothing is owned for tab 2, so the list is empty and dontHaveText appears in its place.
        Host.Call("UIManager.UIManager.ChangeInteriorPanel", "2");
        Assert.Empty(Cards(ui));
        Assert.True(ui.dontHaveText.activeSelf);

        Host.Call("UIManager.UIManager.ChangeInteriorPanel", "5");
        DragImage wall = Assert.Single(ui.contentBox.GetComponentsInChildren<DragImage>());
        Assert.Equal("wall_01", wall.name);
        // Tabs 1 to 7 are read in order, so the fifth value is tab 5: the chosen tab is at full
        // alpha and the rest are dimmed to 0.3.
        Assert.Equal(new[] { 0.3f, 0.3f, 0.3f, 0.3f, 1f, 0.3f, 0.3f }, Enumerable.Range(1, 7).Select(i => ui.itemTab[i].GetComponent<CanvasGroup>().alpha));
        // Choosing the tab already shown keeps the same card object, so the list is not rebuilt.
        Host.Call("UIManager.UIManager.ChangeInteriorPanel", "5");
        Assert.Same(wall, Assert.Single(ui.contentBox.GetComponentsInChildren<DragImage>()));

        // Tab 7 swaps scrollBox for scrollBox_Item and shows no cards here.
        Host.Call("UIManager.UIManager.ChangeInteriorPanel", "7");
        Assert.Empty(Cards(ui));
        Assert.True(ui.scrollBox_Item.activeSelf);
        Assert.False(ui.scrollBox.activeSelf);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void A_furniture_card_dropped_in_the_room_places_as_many_pieces_as_were_bought_and_saves_them()
    {
        UIManager ui = Enter(null, () => Own(DataManager.DICT_MY_TABLE, "table_01", 2));
        MainScript main = MainScript.Instance;
        // Drags the card named table_01 from the list to a point on the room floor.
        Host.Drag("table_01", "375,600");
        GameObject piece = Assert.Single(Placed());
        Assert.Same(main.InteriorBox.transform, piece.transform.parent);
        Assert.Equal("Interior", piece.tag);
        InteriorInfo info = piece.GetComponent<InteriorInfo>();
        Assert.Equal(new[] { "table", "table_01" }, new[] { info.myCategory, info.myAssetName });
        Assert.True(Launch.Played("SE_put"));
        Host.Wait(0.6f);
        // A placed piece is saved as six comma-separated fields: category, asset name, 0, x and z
        // at one decimal, with 0.0 between them.
        Assert.Equal("table,table_01,0," + piece.transform.position.x.ToString("f1") + ",0.0," + piece.transform.position.z.ToString("f1"), Layout());
        // interiorValueText counts the pieces standing in the room.
        Assert.Equal("1", main.interiorValueText.text);

        Host.Drag("table_01", "200,600");
        // Two tables are owned and both are out after this drop, so the third drop adds nothing
        // and the count, the dictionary and the two layout records all stay at 2.
        Host.Drag("table_01", "550,600");
        Host.Wait(0.6f);
        Assert.Equal(2, Placed().Length);
        Assert.Equal(2, main.DictSetInterior["table_01"]);
        Assert.Equal(2, Layout().Split('|').Length);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void A_piece_put_outside_the_room_is_removed_and_one_moved_by_long_press_is_saved_where_it_stands()
    {
        string save = Launch.NewSave();
        Enter(save, () => Own(DataManager.DICT_MY_TABLE, "table_01", 2));
        Host.Drag("table_01", "300,650");
        Host.Drag("table_01", "450,690");
        Host.Wait(0.6f);
        Host.Call("UIManager.UIManager.ChangeInteriorPanel", "7");
        GameObject[] pieces = Placed();

        AudioSource.playedAtPoint.Clear();
        // Dropped at the right edge, outside the room, the piece is destroyed, so Unity's bool
        // conversion of pieces[1] is false. SE_pon plays and the count falls from 2 to 1.
        Hold(pieces[1], "740,690");
        Assert.False(pieces[1]);
        Assert.True(Launch.Played("SE_pon"));
        Assert.Equal(1, MainScript.Instance.DictSetInterior["table_01"]);
        Assert.Equal("1", MainScript.Instance.interiorValueText.text);

        Hold(pieces[0], "150,650");
        Vector3 moved = pieces[0].transform.position;
        // A drag towards the left of the screen lands the table between x = -5 and -2.
        Assert.InRange(moved.x, -5f, -2f);
        // a table keeps to the grid: a 1-unit piece is centred on a half unit
        Assert.Equal(new[] { 0.5f, 0.5f }, new[] { moved.x - Mathf.Floor(moved.x), moved.z - Mathf.Floor(moved.z) });
        // The layout now holds only the moved table's record, followed by a pipe.
        Assert.Equal("table,table_01,0," + moved.x.ToString("f1") + ",0.0," + moved.z.ToString("f1") + "|", Layout());

        // Relaunching the same save must rebuild the table at the exact stored position, with a
        // count of 1.
        Launch.Restart(save);
        Host.Load("Main");
        Host.Wait(1);
        Assert.Equal(moved, Assert.Single(Placed()).transform.position);
        Assert.Equal(1, MainScript.Instance.DictSetInterior["table_01"]);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void A_piece_saved_on_a_device_writing_decimal_commas_comes_back_where_it_stood()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma; six comma-separated fields prove that x and z were
        // not saved as "1,5", and the reload puts the piece back where it stood. The finally block
        // restores the culture for the other tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            string save = Launch.NewSave();
            Enter(save, () => Own(DataManager.DICT_MY_TABLE, "table_01", 1));
            Host.Drag("table_01", "375,600");
            Host.Wait(0.6f);
            Vector3 placed = Assert.Single(Placed()).transform.position;
            Assert.Equal(6, Layout().Split(',').Length);
            Launch.Restart(save);
            Host.Load("Main");
            Host.Wait(1);
            Assert.Equal(placed, Assert.Single(Placed()).transform.position);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void A_wallpaper_card_shows_its_texture_and_dropped_in_the_room_dresses_the_wall_again_on_the_next_entry()
    {
        string save = Launch.NewSave();
        UIManager ui = Enter(save, () => { Own(DataManager.DICT_MY_WALL, "wall_01", 1); Own(DataManager.DICT_MY_FLOOR, "floor_02", 1); });
        Host.Call("UIManager.UIManager.ChangeInteriorPanel", "5");
        Host.Wait(0.5f);
        // After half a second on tab 5, the wallpaper card's RawImage preview is active and has a
        // texture.
        RawImage preview = Launch.Find<DragImage>("wall_01").rawImage;
        Assert.True(preview.gameObject.activeSelf);
        Assert.NotNull(preview.texture);

        // Dropping the wallpaper card in the room sets the wall material's texture and stores the
        // asset name under WALL_TEXTURE; the floor card on tab 6 does the same under
        // FLOOR_TEXTURE.
        Host.Drag("wall_01", "375,600");
        Host.Wait(0.2f);
        Assert.NotNull(MainScript.Instance.wallpaperMat.mainTexture);
        Assert.Equal("wall_01", PlayerPrefs.GetString(DataManager.WALL_TEXTURE));
        Host.Call("UIManager.UIManager.ChangeInteriorPanel", "6");
        Host.Drag("floor_02", "375,600");
        Host.Wait(0.2f);
        Assert.Equal("floor_02", PlayerPrefs.GetString(DataManager.FLOOR_TEXTURE));

        // Main must rebuild both materials from the stored names alone.
        Launch.Restart(save);
        Host.Load("Main");
        Host.Wait(0.5f);
        Assert.NotNull(MainScript.Instance.wallpaperMat.mainTexture);
        Assert.NotNull(MainScript.Instance.floorpaperMat.mainTexture);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void A_long_press_on_reset_deletes_the_layout_wall_and_floor_and_reloads_Main_empty_and_a_tap_does_not()
    {
        Enter(null, () =>
        {
            // One saved layout record, whose third field is 90, yields exactly one piece.
            PlayerPrefs.SetString(DataManager.ARRAY_INTERIOR_SETTING, "table,table_01,90,1.0,0.0,1.0|");
            PlayerPrefs.SetString(DataManager.WALL_TEXTURE, "wall_01");
            PlayerPrefs.SetString(DataManager.FLOOR_TEXTURE, "floor_01");
        });
        Assert.Single(Placed());

        // a tap on the reset button does nothing, a long press resets the room once
        Host.Tap(Host.Find("Btn_Menu"));
        Host.Tap(Host.Find("Btn_Menu_Rearrange"));
        Host.Tap(Host.Find("BtnResetInterior"));
        Host.Wait(1);
        // After a mere tap the layout key is still there.
        Assert.True(PlayerPrefs.HasKey(DataManager.ARRAY_INTERIOR_SETTING));
        // A drag from the button onto itself is a press held in place.
        Host.Drag("BtnResetInterior", "BtnResetInterior", 0, 1);
        Host.Wait(2);
        // The long press deletes all three keys and reloads Main, which comes up with no pieces,
        // an empty InteriorBox and no wallpaper texture.
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.False(PlayerPrefs.HasKey(DataManager.ARRAY_INTERIOR_SETTING));
        Assert.False(PlayerPrefs.HasKey(DataManager.WALL_TEXTURE));
        Assert.False(PlayerPrefs.HasKey(DataManager.FLOOR_TEXTURE));
        Assert.Empty(MainScript.Instance.myInterior);
        Assert.Equal(0, MainScript.Instance.InteriorBox.transform.childCount);
        Assert.Null(MainScript.Instance.wallpaperMat.mainTexture);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void The_room_grows_by_a_box_extension_within_its_bounds_and_the_music_comes_back()
    {
        // From a stored scale of 1.4, one extension adds 0.1: the stored scale becomes 1.5 at once
        // and both touch limits become 9. The music stops and SE_twinkle plays; 3.2 s later
        // RoomBox has reached 1.5 and BGM_main plays again.
        Enter(null, () => PlayerPrefs.SetFloat(DataManager.MY_ROOM_SCALE, 1.4f));
        Host.Call("DataManager.DataManager.ChangeRoomScale", "true");
        Assert.Equal(1.5f, PlayerPrefs.GetFloat(DataManager.MY_ROOM_SCALE), 3);
        Assert.Equal(9f, TouchManager.Instance.maxAreaX, 3);
        Assert.Equal(9f, TouchManager.Instance.maxAreaZ, 3);
        Assert.False(SoundManager.Instance.audioBGM.isPlaying);
        Assert.True(Launch.Played("SE_twinkle"));
        Host.Wait(3.2f);
        Assert.Equal(1.5f, MainScript.Instance.RoomBox.transform.localScale.x, 3);
        Assert.True(SoundManager.Instance.audioBGM.isPlaying);
        Assert.Equal("BGM_main", SoundManager.Instance.audioBGM.clip.name);

        // At 1.5 a further extension leaves the scale unchanged, so 1.5 is the upper bound. A
        // shrink then takes 0.1 off, back to 1.4.
        Host.Call("DataManager.DataManager.ChangeRoomScale", "true");
        Assert.Equal(1.5f, PlayerPrefs.GetFloat(DataManager.MY_ROOM_SCALE), 3);
        Host.Wait(3.2f);
        Host.Call("DataManager.DataManager.ChangeRoomScale", "false");
        Host.Wait(3.2f);
        Assert.Equal(1.4f, PlayerPrefs.GetFloat(DataManager.MY_ROOM_SCALE), 3);
        Assert.Equal(1.4f, MainScript.Instance.RoomBox.transform.localScale.x, 3);
        Assert.Empty(EngineLoop.Errors);
    }
}
