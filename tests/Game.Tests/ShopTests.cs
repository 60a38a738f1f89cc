/*
 * Plays the shop scene through the test host: entering with a given level, coin count and saved
 * strings, switching tabs and trade sides, buying, selling and buying coin packs. Enter writes the
 * setup into a fresh save, relaunches from it and loads Shop. It keeps that save in a field so a
 * test can relaunch from it later. Cards reads the content box in child order, and the other
 * helpers read results back from the UI and PlayerPrefs. Owned items are saved as strings of
 * |name:count pairs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Set by Enter and reused by Restart to relaunch from the same save.
    /// </summary>
    string save;

    // A player of that level and coins (and these saved strings) who goes into the Shop
    ShopScript Enter(int level, int coin, params string[] prefs)
    {
        save = Launch.Start();
        PlayerPrefs.SetInt(DataManager.MY_LEVEL, level);
        PlayerPrefs.SetInt(DataManager.MY_COIN, coin);
        // The extra arguments are read as key and value pairs and saved as strings. An odd count
        // throws on the missing value.
        for (int i = 0; i < prefs.Length; i += 2) PlayerPrefs.SetString(prefs[i], prefs[i + 1]);
        Launch.Restart(save);
        Application.LoadLevel("Shop");
        // Half a second lets the shop build its first category, with card models streamed in,
        // before the instance is read.
        Host.Wait(0.5f);
        return ShopScript.Instance;
    }

    static void Tap(string button)
    {
        Host.Tap(Host.Find(button));
        // The 0.2 seconds after each tap let the shop finish rebuilding its cards.
        Host.Wait(0.2f);
    }

    static string[] Cards() { return ShopScript.Instance.ContentBox.transform.Cast<Transform>().Select(t => t.name).ToArray(); }
    static string Label() { return ShopScript.Instance.categoryHasValueText.text; }
    static int Coins() { return PlayerPrefs.GetInt(DataManager.MY_COIN); }

    [Fact]
    public void Entering_streams_the_table_cards_with_their_models_badges_and_locks()
    {
        ShopScript shop = Enter(3, 1000, DataManager.DICT_MY_TABLE, "|table_01:2");
        Assert.Equal("BGM_shop", Launch.Find<AudioSource>("BGM").clip.name);
        Assert.Equal("1000", shop.coinText.text);
        // Only the first category tab is at full alpha; the others are dimmed to 0.3.
        Assert.Equal(new[] { 1f, .3f, .3f, .3f, .3f, .3f, .3f }, shop.tab.Skip(1).Select(t => t.GetComponent<CanvasGroup>().alpha));
        // At level 3 only the first two tables get cards. The rest sit behind one locked over5
        // card that states the level it needs.
        Assert.Equal(new[] { "table_01", "table_02", "over5" }, Cards());
        Assert.Equal(4, shop.createdNo);
        ShopItemInfo owned = Launch.Find<ShopItemInfo>("table_01"), fresh = Launch.Find<ShopItemInfo>("table_02");
        // The saved count of 2 reaches the owned card, and its model sits under the card on layer
        // 5, Unity's UI layer. Only the card not yet owned gets the new badge.
        Assert.Equal(2, owned.exchangedValue);
        Assert.True(owned.isLoadedAssetBundle && fresh.isLoadedAssetBundle);
        Assert.Same(owned.transform, owned.myItem3D.transform.parent);
        Assert.Equal(5, owned.myItem3D.layer);
        Assert.False(owned.NewInfo.activeSelf);
        Assert.True(fresh.NewInfo.activeSelf);
        Assert.Equal("300", fresh.priceText.text);
        Assert.Equal("レベル5から\n買えるのじゃ", Launch.Find<ShopItemInfo_CantExchange>("over5").infoText.text);
        // The label counts what can still be bought: 2 tables owned plus 18 left makes 20, and
        // later 1 wallpaper owned plus 19 left makes 20 too.
        Assert.Equal("【テーブル】はあと 18コ 買えるのじゃ", Label());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void Tabs_and_the_sell_side_show_the_right_cards()
    {
        ShopScript shop = Enter(3, 0, DataManager.DICT_MY_TABLE, "|table_01:2", DataManager.DICT_MY_WALL, "|wall_01:1");
        Tap("Tab5");
        Assert.Equal(new[] { "wall_02", "over5" }, Cards());
        Assert.NotNull(Launch.Find<ShopItemInfo>("wall_02").Image.GetComponent<RawImage>().texture);
        Assert.Equal("【かべがみ】はあと 19コ 買えるのじゃ", Label());
        Transform first = shop.ContentBox.transform.GetChild(0);
        Tap("Tab5");
        // Tapping the open tab again keeps the very same card objects, so nothing is rebuilt.
        Assert.Same(first, shop.ContentBox.transform.GetChild(0));

        Tap("Tab7");
        // The item tab lays out one column of item cards with their own prices, and it hides the
        // category label.
        Assert.Equal(new[] { "box_extention", "ojinamin", "ojinaminEX" }, Cards());
        Assert.Equal(new[] { 100, 1000, 3000 }, shop.ContentBox.GetComponentsInChildren<ShopItemInfo_Item>().Select(i => i.myPrice));
        Assert.Equal(1, shop.ContentBox.GetComponent<GridLayoutGroup>().constraintCount);
        Assert.False(shop.categoryHasValueText.gameObject.activeSelf);

        // the sell side has no item tab, so it opens on the tables
        Tap("BtnChangeTradeSide");
        // The sell side lists only owned items with their counts, hides the item tab and switches
        // the background.
        Assert.Equal(1, shop.currentPanelNo);
        Assert.False(shop.tab[7].gameObject.activeSelf);
        Assert.Equal("pink_bg", shop.backGroundWall.GetComponent<Renderer>().material.mainTexture.name);
        Assert.Equal(new[] { "table_01" }, Cards());
        Assert.Equal("x 2", Launch.Find<SellItemInfo>("table_01").valueText.text);
        Assert.Equal("【テーブル】は合計 2コ 持ってるのじゃ", Label());
        Tap("Tab2");
        // An empty category shows no cards and a label of its own.
        Assert.Empty(Cards());
        Assert.Equal("【いす】はまだ持ってないようじゃ", Label());

        Tap("BtnChangeTradeSide");
        Assert.True(shop.tab[7].gameObject.activeSelf);
        // Going back to buying restores the item tab and stays on the chair category last opened
        // on the sell side.
        Assert.Equal(new[] { "chair_01", "chair_02", "over5" }, Cards());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void Buying_takes_the_coins_saves_the_copy_and_removes_the_card_at_its_stock()
    {
        ShopScript shop = Enter(3, 400, DataManager.DICT_MY_TABLE, "|table_01:2");
        Host.Tap(Host.Find("table_01"));
        Assert.True(shop.exchangeBox.activeSelf);
        // The popup shows the name, the price and the count against a stock of 3, and the model
        // moves under the popup image.
        Assert.Equal(new[] { "まるいテーブル", "100", "所持数2/3" }, new[] { shop.popUpNameText.text, shop.popUpPriceText.text, shop.popUpValueText.text });
        Assert.Same(shop.popUpItemBackImage.transform, shop.currentItem3D.transform.parent);
        Host.Tap(Host.Find("BtnExchange"));
        Assert.False(shop.exchangeBox.activeSelf);
        // 400 − 100 leaves 300, which is saved and shown. The count of 3 reaches the stock, so the
        // table_01 card goes, achievement 3 is set and the label drops to 17.
        Assert.Equal(300, Coins());
        Assert.Equal("300", shop.coinText.text);
        Assert.Equal("|table_01:3", PlayerPrefs.GetString(DataManager.DICT_MY_TABLE));
        Assert.Equal(3, DataManager.Instance.DictMyTable["table_01"]);
        Assert.Equal(1, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_GET_ACHIEVEMENT)[3]);
        Assert.Equal(new[] { "table_02", "over5" }, Cards());
        Assert.Equal("【テーブル】はあと 17コ 買えるのじゃ", Label());

        // a wallpaper's card goes with its first copy
        Host.Call("Shop.ShopScript.ChangeCategory", "5");
        Host.Wait(0.2f);
        Host.Tap(Host.Find("wall_02"));
        // Wallpapers show a texture instead of a model. Buying wall_02 spends the last 300, and
        // with a stock of one its card is removed.
        Assert.Same(Launch.Find<ShopItemInfo>("wall_02").myItemTex, shop.popUpImage.texture);
        Host.Call("Shop.ShopScript.ExchangeItem");
        Assert.Equal(0, Coins());
        Assert.Equal("|wall_02:1", PlayerPrefs.GetString(DataManager.DICT_MY_WALL));
        Assert.Equal(new[] { "wall_01", "over5" }, Cards());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void Too_few_coins_or_a_full_category_change_nothing_and_a_present_is_free()
    {
        ShopScript shop = Enter(3, 50, DataManager.DICT_MY_OTHER, "|other_01:39");
        Host.Call("Shop.ShopScript.ChangeCategory", "4");
        Host.Wait(0.2f);
        // In this category the locked card sits between the cards, with other_04 after it.
        Assert.Equal(new[] { "other_02", "over4", "other_04" }, Cards());
        Host.Tap(Host.Find("other_02"));
        // The price turns red against 50 coins. Buying then only plays SE_duck0 and leaves the
        // coins, the save and the popup as they were.
        Assert.Equal(Color.red, shop.popUpPriceText.color);
        Host.Call("Shop.ShopScript.ExchangeItem");
        Assert.True(Launch.Played("SE_duck0"));
        Assert.True(shop.exchangeBox.activeSelf);
        Assert.Equal(50, Coins());
        Assert.Equal("|other_01:39", PlayerPrefs.GetString(DataManager.DICT_MY_OTHER));
        Host.Tap(Host.Find("BtnClose"));

        // A present costs nothing: taking it keeps the 50 coins, saves one copy, drops its card
        // and brings the category to 39 + 1.
        Assert.Equal("プレゼント", Launch.Find<ShopItemInfo>("other_04").priceText.text);
        Host.Tap(Host.Find("other_04"));
        Assert.Equal("プレゼント", shop.popUpPriceText.text);
        Host.Call("Shop.ShopScript.ExchangeItem");
        Assert.Equal(50, Coins());
        Assert.Equal(1, DataManager.Instance.DictMyOther["other_04"]);
        Assert.Equal(new[] { "other_02", "over4" }, Cards());

        // forty in the category: no more popups
        Assert.Equal("【ざっか】はこれ以上持てないようじゃ", Label());
        // The sound log is cleared so that SE_duck0 can only come from this tap, which now opens
        // no popup.
        AudioSource.playedAtPoint.Clear();
        Host.Tap(Host.Find("other_02"));
        Assert.False(shop.exchangeBox.activeSelf);
        Assert.True(Launch.Played("SE_duck0"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void Items_are_bought_on_tab_7_and_the_box_extension_stops_at_8()
    {
        ShopScript shop = Enter(1, 30000, DataManager.ARRAY_ITEM_VALUE, "0,0,0,0,6,0,0,0,0,0");
        Host.Call("Shop.ShopScript.ChangeCategory", "7");
        ShopItemInfo_Item box = Launch.Find<ShopItemInfo_Item>("box_extention");
        // With 6 saved in slot 4, the box extension costs 10000 and its popup shows that count.
        Assert.Equal(10000, box.myPrice);
        Host.Tap(Host.Find("box_extention"));
        Assert.Equal("所持数 6", shop.popUpValueText.text);
        // two of them spent on the room, and one taken back from 1.0
        PlayerPrefs.SetFloat(DataManager.MY_ROOM_SCALE, 0.9f);
        // The popup count is read afresh on each tap, so the room scale is changed before
        // reopening.
        Host.Tap(Host.Find("box_extention"));
        Assert.Equal("所持数 4", shop.popUpValueText.text);
        Host.Call("Shop.ShopScript.ExchangeItem");
        // After one buy the next level costs 15000. After the second buy, slot 4 holds 8 and the
        // box_extention card is gone.
        Assert.Equal("15000", box.priceText.text);
        Assert.Equal("ボックス拡張 → LV9", box.myName_Ja);
        Host.Tap(Host.Find("box_extention"));
        Host.Call("Shop.ShopScript.ExchangeItem");
        Host.Tap(Host.Find("ojinamin"));
        Host.Call("Shop.ShopScript.ExchangeItem");
        // 30000 less 10000, 15000 and 1000 for one ojinamin leaves 4000, and ojinamin is counted
        // in slot 1.
        Assert.Equal(30000 - 10000 - 15000 - 1000, Coins());
        Assert.Equal(new[] { 0, 1, 0, 0, 8, 0, 0, 0, 0, 0 }, PlayerPrefsEx.GetIntArray(DataManager.ARRAY_ITEM_VALUE));
        Assert.Equal(new[] { "ojinamin", "ojinaminEX" }, Cards());

        // Leaving the tab and coming back rebuilds it, still without the box card.
        Host.Call("Shop.ShopScript.ChangeCategory", "1");
        Host.Call("Shop.ShopScript.ChangeCategory", "7");
        Assert.Equal(new[] { "ojinamin", "ojinaminEX" }, Cards());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void Selling_pays_a_quarter_and_forgets_the_placed_copy_and_the_wallpaper_in_use()
    {
        // Two placed table_01 entries and wall_02 as the room's wallpaper are saved so the sale
        // can be checked against them.
        ShopScript shop = Enter(3, 0, DataManager.DICT_MY_TABLE, "|table_01:2", DataManager.DICT_MY_WALL, "|wall_02:1|wall_01:1",
            DataManager.WALL_TEXTURE, "wall_02", DataManager.ARRAY_INTERIOR_SETTING, "chair,chair_01,0,0,0,0|table,table_01,0,0,0,0|table,table_01,1,0,0,0");
        Host.Call("Shop.ShopScript.ChangeTradeSide");
        Host.Wait(0.1f);
        Host.Tap(Host.Find("table_01"));
        Assert.True(shop.saleBox.activeSelf);
        // Selling pays a quarter of the price, so 100 gives 25, and the count drops to 1.
        Assert.Equal(new[] { "まるいテーブル", "25", "所持数2/3" }, new[] { shop.popUpNameText_sale.text, shop.popUpPriceText_sale.text, shop.popUpValueText_sale.text });
        Host.Tap(Host.Find("BtnSell"));
        Assert.Equal(25, Coins());
        Assert.Equal("|table_01:1", PlayerPrefs.GetString(DataManager.DICT_MY_TABLE));
        Assert.Equal("x 1", Launch.Find<SellItemInfo>("table_01").valueText.text);
        // Only the first placed table_01 entry is blanked, which leaves an empty slot between the
        // pipes. The chair and the second table stay.
        Assert.Equal("chair,chair_01,0,0,0,0||table,table_01,1,0,0,0", PlayerPrefs.GetString(DataManager.ARRAY_INTERIOR_SETTING));

        Host.Call("Shop.ShopScript.ChangeCategory", "5");
        Host.Wait(0.1f);
        Host.Tap(Host.Find("wall_02"));
        Host.Call("Shop.ShopScript.SellItem");
        // wall_02 pays 75, a quarter of its 300. Selling the wallpaper in use deletes the
        // WALL_TEXTURE key, and the card goes with the last copy.
        Assert.Equal(25 + 75, Coins());
        Assert.Equal("|wall_01:1", PlayerPrefs.GetString(DataManager.DICT_MY_WALL));
        Assert.False(PlayerPrefs.HasKey(DataManager.WALL_TEXTURE));
        Assert.Equal(new[] { "wall_01" }, Cards());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void The_last_copy_sold_in_a_category_stays_sold_on_the_next_launch()
    {
        Enter(1, 0, DataManager.DICT_MY_BED, "|bed_01:1");
        Host.Call("Shop.ShopScript.ChangeTradeSide");
        Host.Call("Shop.ShopScript.ChangeCategory", "3");
        Host.Wait(0.1f);
        Host.Tap(Host.Find("bed_01"));
        Host.Call("Shop.ShopScript.SellItem");
        // Selling the only bed deletes the whole key. After a relaunch from the same save the
        // dictionary is empty and the 50 coins paid remain.
        Assert.False(PlayerPrefs.HasKey(DataManager.DICT_MY_BED));
        Launch.Restart(save);
        Assert.Empty(DataManager.Instance.DictMyBed);
        Assert.Equal(50, DataManager.Instance.myCoin);
    }

    [Fact]
    public void A_coin_pack_closes_unpaid_and_adds_its_coins_once_the_store_reports_it_purchased()
    {
        ShopScript shop = Enter(1, 100);
        // The purchase button is hidden on entry, and it stays hidden on a second visit because
        // the store loads only once a launch.
        Assert.False(shop.btnPurchaseCoin.activeSelf);
        // the store loads once a launch: on a second visit the button stays hidden too
        Application.LoadLevel("Shop");
        Host.Wait(0.5f);
        shop = ShopScript.Instance;
        Assert.False(shop.btnPurchaseCoin.activeSelf);
        Host.Call("WebViewManager.WebViewManager.OpenPurchase");
        // A purchase message closes the page and shows the confirm panel as Loading.... While the
        // store state isn't Purchased, the panel closes after 0.1 seconds with no coins added.
        Launch.Find<UniWebView>("WebViewManager").ReceivedMessage("uniwebview://purchase5000coin");
        Assert.False(WebViewManager.Instance.webPanel.activeSelf);
        Assert.True(shop.purchaseComfirmPanel.activeSelf);
        Assert.Equal("Loading...", shop.purchaseComfirmText.text);
        Host.Wait(0.1f);
        Assert.False(shop.purchaseComfirmPanel.activeSelf);
        Assert.Equal(100, Coins());

        // Once the store reports Purchased, the 28000 pack is added to the 100 held, making 28100.
        // The OK popup appears, SE_coin plays and the sale is tracked with the player's code.
        IOSInAppPurchaseManager.Instance.purchaseState = InAppPurchaseState.Purchased;
        Host.Call("WebViewManager.WebViewManager.OpenPurchase");
        Host.Call("WebViewManager.UniWebView.ReceivedMessage", "uniwebview://purchase28000coin");
        Assert.Equal(28100, Coins());
        Assert.Equal("28100", shop.coinText.text);
        Assert.StartsWith("おじコインが 28000枚", shop.purchaseComfirmText.text);
        Assert.True(shop.purchaseComfirmPopupBG.activeSelf && shop.purchaseComfirmBtnOK.activeSelf);
        Assert.True(Launch.Played("SE_coin"));
        Assert.Contains("event PurchaseUser_Android " + PlayerPrefs.GetString(DataManager.MY_CODE) + " 28000Coin 1", CGoogleAnalytics.tracked);
        // Tapping OK closes the confirm panel.
        Host.Tap(Host.Find("PurchaseComfirmBtnOK"));
        Assert.False(shop.purchaseComfirmPanel.activeSelf);
        Assert.Empty(EngineLoop.Errors);
    }
}
