// The Main scene's story parts: the novel box on the Main sheet, the god who shows the tutorial
// (his hand is the wand TextMethod points with) and the buttons to the farm, the room and the shop
// that the wand points at.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void MainStory(UIManager ui, MainScript main)
    {
        Novel(1);

        main.god = Obj("god", null, typeof(Animator));
        Transform spine = Obj("spine", Obj("hips", Obj("metarig", main.god.transform).transform).transform).transform;
        Obj("hand", Obj("forearm.R", Obj("upper_arm.R", Obj("shoulder.R", spine).transform).transform).transform);
        main.god.transform.position = new Vector3(1.5f, 1.5f, -3);
        main.god.transform.eulerAngles = new Vector3(0, 180, 0);

        GameObject[] buttons = { ui.Btn_Farm, ui.Btn_Room, ui.Btn_Shop };
        string[] scenes = { "Farm", "Room", "Shop" };
        for (int i = 0; i < buttons.Length; i++)
        {
            string scene = scenes[i];
            MenuButton(buttons[i], ui.mainPanel.transform, 80 + 150 * i, 200, () => SystemManager.Instance.ChangeScean(scene));
        }
    }
}
