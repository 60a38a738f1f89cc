// The Main scene's small parts: the walls that fade in as the camera draws back, the rearrange grid
// under TouchManager, the full-stomach bonus button shining in rainbow colours, the food drawer
// that keeps the camera still, the tutorial hand that lets touches through, and the button held
// down to reset the room's furniture.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void MainSmallParts(UIManager ui, MainScript main)
    {
        foreach (Transform wall in main.RoomBox.transform)
            if (wall.name == "Wall") wall.gameObject.AddComponent<WallTransparent>();

        Obj("Grid", Object.FindObjectOfType<TouchManager>().transform, typeof(Grid));

        if (ui.BtnFullStomachBonus.GetComponent<Image>() == null) ui.BtnFullStomachBonus.AddComponent<Image>();
        ui.BtnFullStomachBonus.AddComponent<RainbowColor>();

        ui.DragFoodPanel.transform.Find("FoodList").gameObject.AddComponent<unDraggableArea>();

        ui.hand_point.AddComponent<UIIgnoreHit>();

        // a long press (not a tap) on it deletes the saved layout, wall and floor
        GameObject reset = UI("BtnResetInterior", ui.rearrangePanel.transform, typeof(Image), typeof(LongPressEventTrigger));
        reset.transform.position = new Vector3(80, Screen.height - 80, 0);
        reset.GetComponent<LongPressEventTrigger>().onLongPress.AddListener(ui.ResetInterior);
    }
}
