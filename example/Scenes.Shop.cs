// The Shop scene: the shop's god, the card grid with its tabs, the buy and sale popups and the coin
// purchase panel, the card prefabs, and the store's PurchaseManager.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Shop()
    {
        Common();
        var shop = Obj("Shop").AddComponent<ShopScript>();
        // Resources.Load gives null for a path it does not find, leaving that prefab field empty.
        shop.shopCardPrefab_AssetBundle = Resources.Load<GameObject>("Prefab/Shop/ShopCard");
        shop.shopCardPrefab_Resource = Resources.Load<GameObject>("Prefab/Shop/ShopCard_Item");
        shop.shopCardPrefab_CantExchange = Resources.Load<GameObject>("Prefab/Shop/ShopCard_CantExchange");
        shop.sellCardPrefab = Resources.Load<GameObject>("Prefab/Shop/SellCard");
        shop.godPosObj = Obj("GodPos");
        shop.godPosObj.transform.position = new Vector3(-2, 1, 3);
        shop.god = Obj("God", null, typeof(MeshRenderer));
        shop.backGroundWall = Obj("BackGroundWall", null, typeof(MeshRenderer));

        shop.ContentBox = UI("ContentBox", UI("ScrollView", Canvas, typeof(ScrollRect)).transform, typeof(GridLayoutGroup));
        shop.coinText = UI("CoinText", Canvas, typeof(Text)).GetComponent<Text>();
        shop.myCoinUnit = UI("CoinUnit", Canvas, typeof(Image));
        shop.categoryHasValueText = UI("CategoryHasValueText", Canvas, typeof(Text)).GetComponent<Text>();
        shop.changebuysellBtnImage = ShopButton("BtnChangeTradeSide", Canvas, shop.ChangeTradeSide).GetComponent<Image>();
        // Eight slots for tabs 1 to 7, so tab[n] is category n and slot 0 stays null.
        shop.tab = new Image[8];
        for (int i = 1; i <= 7; i++)
        {
            // A copy for each pass keeps each lambda's own number; capturing i would leave every
            // tab calling ChangeCategory(8) once the loop ends.
            int no = i;
            shop.tab[i] = ShopButton("Tab" + i, Canvas, () => shop.ChangeCategory(no)).GetComponent<Image>();
            shop.tab[i].gameObject.AddComponent<CanvasGroup>();
        }
        // The debug tab opens category 10 and starts hidden, as the coin purchase button does.
        shop.DebugTab = Hidden(ShopButton("DebugTab", Canvas, () => shop.ChangeCategory(10)));
        shop.btnPurchaseCoin = Hidden(ShopButton("BtnPurchaseCoin", Canvas, () => WebViewManager.Instance.OpenPurchase()));
        shop.BlackBackGround = UI("BlackBackGround", Canvas, typeof(Image));

        shop.exchangeBox = UI("ExchangeBox", Canvas, typeof(Image));
        // box is reused as the parent for each popup in turn: exchange, sale, purchase confirm.
        // Only the exchange box starts shown.
        Transform box = shop.exchangeBox.transform;
        shop.popUpItemBackImage = UI("PopUpItemBackImage", box, typeof(Image)).GetComponent<Image>();
        shop.popUpNameText = UI("PopUpNameText", box, typeof(Text)).GetComponent<Text>();
        shop.popUpPriceText = UI("PopUpPriceText", box, typeof(Text)).GetComponent<Text>();
        shop.popUpValueText = UI("PopUpValueText", box, typeof(Text)).GetComponent<Text>();
        // The popup images start hidden.
        shop.popUpImage = Hidden(UI("PopUpImage", box, typeof(RawImage))).GetComponent<RawImage>();
        shop.btnExchange = ShopButton("BtnExchange", box, shop.ExchangeItem).GetComponent<Image>();
        ShopButton("BtnClose", box, () => shop.DisplayExchangeBox(false));

        shop.saleBox = Hidden(UI("SaleBox", Canvas, typeof(Image)));
        box = shop.saleBox.transform;
        shop.popUpItemBackImage_sale = UI("PopUpItemBackImage_sale", box, typeof(Image)).GetComponent<Image>();
        shop.popUpNameText_sale = UI("PopUpNameText_sale", box, typeof(Text)).GetComponent<Text>();
        shop.popUpPriceText_sale = UI("PopUpPriceText_sale", box, typeof(Text)).GetComponent<Text>();
        shop.popUpValueText_sale = UI("PopUpValueText_sale", box, typeof(Text)).GetComponent<Text>();
        shop.popUpImage_sale = Hidden(UI("PopUpImage_sale", box, typeof(RawImage))).GetComponent<RawImage>();
        ShopButton("BtnSell", box, shop.SellItem);
        ShopButton("BtnClose_sale", box, () => shop.DisplaySaleBox(false));

        shop.purchaseComfirmPanel = Hidden(UI("PurchaseComfirmPanel", Canvas));
        box = shop.purchaseComfirmPanel.transform;
        shop.purchaseComfirmPopupBG = UI("PurchaseComfirmPopupBG", box, typeof(Image));
        shop.purchaseComfirmText = UI("PurchaseComfirmText", box, typeof(Text)).GetComponent<Text>();
        shop.purchaseComfirmBtnOK = ShopButton("PurchaseComfirmBtnOK", box, () => shop.DisplayPurchaseComfirmPanel(false));

        shop.blue_bg = new Texture2D(4, 4) { name = "blue_bg" };
        shop.pink_bg = new Texture2D(4, 4) { name = "pink_bg" };
        shop.buy_image = Blank("buy_image");
        shop.sell_image = Blank("sell_image");

        // PurchaseManager gets no fields set here.
        Obj("PurchaseManager").AddComponent<PurchaseManager>();
        ShopSmallParts(shop);
    }

    // A button of the shop and what its onClick calls
    static GameObject ShopButton(string name, Transform parent, UnityAction onClick)
    {
        // Host.Tap sends its click to this Button, which runs the onClick listener added here.
        GameObject b = UI(name, parent, typeof(Image), typeof(Button));
        b.GetComponent<Button>().onClick.AddListener(onClick);
        return b;
    }
}
