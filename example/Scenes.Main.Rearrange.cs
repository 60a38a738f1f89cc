// The Main scene's rearranging parts: the rearrange panel with its item panel (the card lists and
// the tabs), the furniture card (DragInterior) and the wall/floor card (DragImage), the line below
// which a card is dropped into the room, the room scale buttons of the item tab, and the room's
// wall and floor showing the wallpaper and floor materials.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void MainRearrange(UIManager ui, MainScript main, TouchManager touch)
    {
        // no earlier pet visits Main: rearranging freezes only the pet
        main.myPreviousPockle = null;

        // the panel that replaces the main panel; its item panel hangs from the top of the screen
        ui.rearrangePanel.transform.SetParent(Canvas, false);
        Transform top = UI("RearrangeTop", ui.rearrangePanel.transform).transform;
        top.position = new Vector3(Screen.width / 2, Screen.height, 0);
        ui.DragRearrangePanel.transform.SetParent(top, false);
        ui.DragRearrangePanel.transform.localPosition = new Vector3(0, 100, 0);
        ui.scrollBox.transform.SetParent(ui.DragRearrangePanel.transform, false);
        ui.scrollBox.AddComponent<ScrollRect>();
        ui.contentBox.transform.SetParent(ui.scrollBox.transform, false);
        ui.scrollBox_Item.transform.SetParent(ui.DragRearrangePanel.transform, false);
        ui.scrollBox_Item.AddComponent<ScrollRect>();
        ui.contentBox_Item.transform.SetParent(ui.scrollBox_Item.transform, false);
        ui.dontHaveText.transform.SetParent(ui.DragRearrangePanel.transform, false);
        ui.dontHaveText.AddComponent<Text>().text = "まだ持っていません";
        Hidden(ui.dontHaveText);
        ui.DebugTab.transform.SetParent(ui.rearrangePanel.transform, false);
        Hidden(ui.DebugTab);

        // the tabs (1-7 are used)
        ui.itemTabBox.transform.SetParent(top, false);
        ui.itemTabBox.transform.localPosition = new Vector3(0, -500, 0);
        foreach (Image tab in ui.itemTab)
        {
            tab.transform.SetParent(ui.itemTabBox.transform, false);
            tab.gameObject.AddComponent<CanvasGroup>();
        }
        for (int i = 1; i <= 7; i++)
        {
            int no = i;
            ui.itemTab[i].gameObject.AddComponent<Button>().onClick.AddListener(() => ui.ChangeInteriorPanel(no));
        }
        // closing the panel, as the back key does
        MenuButton(UI("BtnClose", top), top, 300, -600, () => ui.RearrangeInterior(false));

        // the item tab's cards: a box extension is spent to widen the room, or taken back
        GameObject up = UI("BoxScaleUp", ui.contentBox_Item.transform, typeof(Image), typeof(Button));
        up.GetComponent<Button>().onClick.AddListener(() => DataManager.Instance.ChangeRoomScale(true));
        GameObject down = UI("BoxScaleDown", ui.contentBox_Item.transform, typeof(Image), typeof(Button));
        down.GetComponent<Button>().onClick.AddListener(() => DataManager.Instance.ChangeRoomScale(false));

        // a card dragged below this line puts its furniture, wallpaper or floor into the room
        ui.dropLine_Interior.transform.SetParent(Canvas, false);
        ui.dropLine_Interior.transform.position = new Vector3(Screen.width / 2, Screen.height - 300, 0);

        // the cards UIManager copies into the lists
        ui.cardPrefab_3d = EngineLoop.BuildAsset(() => UI("Card3D", null, typeof(Image), typeof(DragInterior)));
        ui.cardPrefab_Image = EngineLoop.BuildAsset(() =>
        {
            GameObject card = UI("CardImage", null, typeof(Image), typeof(DragImage));
            card.GetComponent<DragImage>().rawImage = Hidden(UI("RawImage", card.transform, typeof(RawImage))).GetComponent<RawImage>();
            return card;
        });

        // the room's walls and floor wear the wallpaper and the floor material
        main.RoomBox.transform.Find("Floor").GetComponent<MeshRenderer>().sharedMaterial = main.floorpaperMat;
        foreach (float angle in new[] { 0f, 90f, 180f, 270f })
        {
            GameObject wall = Obj("Wall", main.RoomBox.transform, typeof(MeshRenderer));
            wall.GetComponent<MeshRenderer>().sharedMaterial = main.wallpaperMat;
            wall.transform.localEulerAngles = new Vector3(0, angle, 0);
            wall.transform.localPosition = Quaternion.Euler(0, angle, 0) * new Vector3(0, 5, 7);
        }
    }
}
