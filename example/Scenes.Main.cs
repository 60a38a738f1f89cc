// The Main scene: the room with the pet, its HUD (UIManager), touch and camera handling.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    // the pet model the scene's PockleManager copies: a rig with the bones the scripts look up
    public static GameObject PetModel()
    {
        // Every call builds a separate model; Main uses one for the HUD and one for MainScript.
        return EngineLoop.BuildAsset(() =>
        {
            var pet = new GameObject("PockleModel", typeof(Animator), typeof(CharacterController), typeof(FollowObj));
            pet.GetComponent<CharacterController>().center = new Vector3(0, 1, 0);
            Obj("BODY", pet.transform, typeof(SkinnedMeshRenderer));
            // The chain metarig/hips/spine/neck/head/nose matches the paths FollowObj looks up for
            // the sleep balloon and zzz particles; renaming a bone leaves those lookups empty.
            Transform spine = Obj("spine", Obj("hips", Obj("metarig", pet.transform).transform).transform).transform;
            Obj("nose", Obj("head", Obj("neck", spine).transform).transform);
            Obj("hand", Obj("forearm.R", Obj("upper_arm.R", Obj("shoulder.R", spine).transform).transform).transform);
            var follow = pet.GetComponent<FollowObj>();
            // The balloon and zzz objects are what FollowObj copies when the pet falls asleep.
            follow.balloonModel = new GameObject("Balloon", typeof(SphereCollider), typeof(MeshRenderer), typeof(BalloonSize)) { tag = "Balloon" };
            follow.particle_zzz = new GameObject("zzz", typeof(ParticleSystem));
            return pet;
        });
    }

    static void Main()
    {
        // Common runs before Camera.main is read.
        Common();
        GameObject cam = Camera.main.gameObject;
        Transform rig = Obj("CameraRig").transform;
        cam.transform.SetParent(rig, false);
        // The rig sits 3 up and tilts 20 degrees down, and the camera sits 8 back along the rig's
        // local z, so it looks down at the floor's center from the front.
        cam.transform.localPosition = new Vector3(0, 0, -8);
        rig.position = new Vector3(0, 3, 0);
        rig.eulerAngles = new Vector3(20, 0, 0);
        var camera = cam.AddComponent<CameraManager>();
        camera.UICamera = UICamera();

        // the room
        GameObject room = Obj("RoomBox");
        var floor = Obj("Floor", room.transform, typeof(BoxCollider), typeof(MeshRenderer));
        floor.tag = "Floor";
        // Layer 8 here and the mask 1 << 8, which is 256, on TouchManager below must name the same
        // layer.
        floor.layer = 8;
        floor.GetComponent<BoxCollider>().size = new Vector3(20, 1, 20);
        // A 20 × 1 × 20 box lowered by half its height puts its top face at y = 0, the height
        // FollowObj settles the pet on.
        floor.transform.localPosition = new Vector3(0, -0.5f, 0);
        var touch = Obj("TouchManager").AddComponent<TouchManager>();
        touch.floorlayer = 1 << 8;
        touch.particle_spray = EngineLoop.BuildAsset(() => new GameObject("spray", typeof(ParticleSystem)));
        touch.outOfAreaMat = new Material("outOfArea");
        Wire(touch, Canvas, "touchObj");
        Hidden(touch.holdMark);
        Hidden(touch.handMark);

        var pockles = Obj("PockleManager").AddComponent<PockleManager>();
        pockles.pockleBox = Obj("PockleBox");

        // the HUD
        var ui = Obj("UIManager").AddComponent<UIManager>();
        ui.UICamera = camera.UICamera;
        Transform top = UI("Top", Canvas).transform;
        // Top sits at the top center of the screen; DragFoodPanel is 100 above it, dropLine 300
        // below the top edge, closeLine 300 above the bottom and heartGoalObj 100 in from the top
        // left corner.
        top.position = new Vector3(Screen.width / 2, Screen.height, 0);
        ui.mainPanel = UI("mainPanel", Canvas);
        ui.DragFoodPanel = UI("DragFoodPanel", top);
        ui.DragFoodPanel.transform.localPosition = new Vector3(0, 100, 0);
        ui.dropLine = UI("dropLine", Canvas);
        ui.dropLine.transform.position = new Vector3(Screen.width / 2, Screen.height - 300, 0);
        ui.closeLine = UI("closeLine", Canvas);
        ui.closeLine.transform.position = new Vector3(Screen.width / 2, 300, 0);
        ui.heartGoalObj = UI("heartGoalObj", ui.mainPanel.transform);
        ui.heartGoalObj.transform.position = new Vector3(100, Screen.height - 100, 0);
        ui.pockleModel_UI = PetModel();
        ui.SettingPanel = UI("SettingPanel", Canvas, typeof(Image));
        UI("TopBar", ui.SettingPanel.transform);
        UI("Contents", ui.SettingPanel.transform);
        ui.foodSprite = new Sprite[15];
        // Fifteen blank sprites, food0 to food14.
        for (int i = 0; i < 15; i++) ui.foodSprite[i] = Blank("food" + i);
        Wire(ui, ui.mainPanel.transform);
        // Hidden runs after Wire(ui, …), so it acts on whatever the fields hold by then.
        foreach (GameObject panel in new[] { ui.rearrangePanel, ui.pocketBookPanel, ui.levelupPanel, ui.acheivementPanel, ui.SettingPanel,
            ui.ConfirmNewPocklePopUp, ui.confirmChangePocklePopUp, ui.BtnFullStomachBonus, ui.hand_point })
            Hidden(panel);

        // the food cards
        GameObject list = UI("FoodList", ui.DragFoodPanel.transform, typeof(ScrollRect));
        GameObject cards = UI("FoodCards", list.transform, typeof(InfiniteScroll), typeof(foodCardCreater));
        GameObject card = UI("FoodCard", cards.transform, typeof(Image), typeof(DragFood));
        card.transform.localPosition = new Vector3(0, -50, 0);
        Wire(card.GetComponent<DragFood>(), card.transform);
        var scroll = cards.GetComponent<InfiniteScroll>();
        // The one card is the prototype from which InfiniteScroll makes 15 items.
        scroll.itemPrototype = (RectTransform)card.transform;
        scroll.instantiateItemCount = 15;

        // the pet, its food and hearts
        var main = Obj("MainScript").AddComponent<MainScript>();
        main.pockleModel = PetModel();
        main.RoomBox = room;
        main.FoodBox = Obj("FoodBox");
        main.InteriorBox = Obj("InteriorBox");
        main.heartBox = UI("HeartBox", Canvas);
        main.heartModel = EngineLoop.BuildAsset(() =>
        {
            var heart = new GameObject("Heart", typeof(RectTransform));
            heart.AddComponent<Image>();
            heart.AddComponent<HeartScript>();
            return heart;
        });
        main.harvestValueText = UI("harvestValueText", UI("HarvestBadge", ui.mainPanel.transform).transform, typeof(Text)).GetComponent<Text>();
        main.wallpaperMat = new Material("wallpaper");
        main.floorpaperMat = new Material("floorpaper");
        Wire(main, ui.mainPanel.transform, "myPockle", "myInterior");
        // Set after Wire, so these stay null whatever Wire assigned.
        main.god = null;
        main.god_wand = null;

        // the parts each area of the scene adds (Scenes.Main.<Area>.cs)
        MainTouch(ui, main, touch);
        MainRearrange(ui, main, touch);
        MainMenu(ui, main);
        MainStory(ui, main);
        MainServices(ui, main);
        MainSmallParts(ui, main);
    }

    /// <summary>
    /// Partial methods with no implementing part are removed along with their calls, so Main builds
    /// without any area file.
    /// </summary>
    static partial void MainTouch(UIManager ui, MainScript main, TouchManager touch);
    static partial void MainRearrange(UIManager ui, MainScript main, TouchManager touch);
    static partial void MainMenu(UIManager ui, MainScript main);
    static partial void MainStory(UIManager ui, MainScript main);
    static partial void MainServices(UIManager ui, MainScript main);
    static partial void MainSmallParts(UIManager ui, MainScript main);

    // a camera over the canvas that maps canvas positions to the same screen points
    static Camera UICamera()
    {
        var c = Obj("UICamera", null, typeof(Camera)).GetComponent<Camera>();
        c.orthographic = true;
        // The size is half the screen height and the camera centers on the screen middle, so a
        // canvas point (x, y) lands on screen pixel (x, y); at 1920 × 1080 the size 540 spans y 0
        // to 1080 around (960, 540).
        c.orthographicSize = Screen.height / 2f;
        c.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -10);
        return c;
    }
}
