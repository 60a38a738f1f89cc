// The Room scene: the room with its TV, floor spots for drops and the visiting pet (RoomScript,
// RoomRandomPos), the camera that walks and flies (MoveCamera) and runs the escape mini-game
// (EscapeGame, its runner, hunters, coins and drinks), the stars, tickets and result panels, and
// the prologue's objects with the novel box.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    // a pet model PockleManager copies: the rig with the bones the scripts look up, moved by its
    // animator's root motion (a blend tree on Speed and Direction, scaled with the model; the states
    // of the `still` bools do not move)
    static GameObject RoomPockle(string name, float scale, float unitsPerSpeed, string[] still, params Type[] scripts)
    {
        return EngineLoop.BuildAsset(() =>
        {
            var pet = new GameObject(name, typeof(Animator), typeof(CharacterController));
            foreach (Type t in scripts) pet.AddComponent(t);
            pet.transform.localScale = Vector3.one * scale;
            var animator = pet.GetComponent<Animator>();
            animator.applyRootMotion = true;
            animator.runtimeAnimatorController = new RuntimeAnimatorController
            {
                name = name, speedParameter = "Speed", directionParameter = "Direction", unitsPerSpeed = unitsPerSpeed, degreesPerDirection = 720,
                stillParameters = still
            };
            var body = pet.GetComponent<CharacterController>();
            body.radius = 0.3f / scale;
            body.height = 2 / scale;
            Obj("BODY", pet.transform, typeof(SkinnedMeshRenderer));
            Transform spine = Obj("spine", Obj("hips", Obj("metarig", pet.transform).transform).transform).transform;
            Obj("nose", Obj("head", Obj("neck", spine).transform).transform);
            return pet;
        });
    }

    // a blank model with a collider, made as an asset
    static GameObject Model(string name, string tag, int layer, float scale, params Type[] components)
    {
        return EngineLoop.BuildAsset(() =>
        {
            var go = new GameObject(name, components) { tag = tag, layer = layer };
            go.transform.localScale = Vector3.one * scale;
            return go;
        });
    }

    static GameObject RoomButton(string name, Transform parent, UnityAction onClick)
    {
        GameObject b = UI(name, parent, typeof(Image), typeof(Button));
        b.GetComponent<Button>().onClick.AddListener(onClick);
        return b;
    }

    static Text RoomText(string name, Transform parent)
    {
        return UI(name, parent, typeof(Text)).GetComponent<Text>();
    }

    static void RoomPath(RoomScript room, string name, params Vector3[] nodes)
    {
        var path = Obj(name, room.prologueBox.transform).AddComponent<iTweenPath>();
        path.pathName = name;
        path.nodes.AddRange(nodes);
    }

    static void Room()
    {
        Common();
        // the camera rig the player walks and flies; the camera also follows the escape game's runner
        GameObject cam = Camera.main.gameObject;
        Transform rig = Obj("CameraRig", null, typeof(Rigidbody)).transform;
        rig.GetComponent<Rigidbody>().useGravity = false;
        rig.position = new Vector3(0, 2, -8);
        cam.transform.SetParent(rig, false);
        cam.transform.localPosition = Vector3.zero;
        cam.AddComponent<MoveCamera>().cameraAngle = 5;
        var escape = cam.AddComponent<EscapeGame>();
        escape.enabled = false;

        // the room (scaled by MY_ROOM_SCALE): the floor (layer Floor), the walls (taps pass them: layer
        // Ignore Raycast, which the escape camera keeps inside), the TV with its advert
        var room = Obj("Room").AddComponent<RoomScript>();
        room.box = Obj("RoomBox");
        GameObject floor = Obj("Floor", room.box.transform, typeof(BoxCollider), typeof(MeshRenderer));
        floor.tag = "Floor";
        floor.layer = 8;
        floor.GetComponent<BoxCollider>().center = new Vector3(0, -0.5f, 0);
        floor.GetComponent<BoxCollider>().size = new Vector3(30, 1, 30);
        for (int i = 0; i < 4; i++)
        {
            GameObject wall = Obj("Wall" + i, room.box.transform, typeof(BoxCollider), typeof(MeshRenderer));
            wall.layer = 2;
            wall.transform.localPosition = Quaternion.Euler(0, 90 * i, 0) * new Vector3(0, 5, 15.5f);
            wall.transform.localEulerAngles = new Vector3(0, 90 * i, 0);
            wall.GetComponent<BoxCollider>().size = new Vector3(32, 10, 1);
        }
        GameObject tv = Obj("TVScreen", room.box.transform, typeof(BoxCollider), typeof(MeshRenderer), typeof(WebImageTexture));
        tv.tag = "TVScreen";
        tv.transform.localPosition = new Vector3(0, 4, 14.8f);
        tv.GetComponent<BoxCollider>().size = new Vector3(5, 3, 0.2f);
        tv.GetComponent<WebImageTexture>().URL = "";
        room.box_cloth = Obj("BoxCloth", room.box.transform, typeof(MeshRenderer));

        // floor spots for the starting coins and the visitor's gifts, and what is dropped there
        room.gameObject.AddComponent<RoomRandomPos>().randomPos = new[]
        {
            new Vector3(-3, 0, -2), new Vector3(-1.5f, 0, 1), new Vector3(0, 0, -3), new Vector3(1, 0, 2.5f),
            new Vector3(2.5f, 0, -1), new Vector3(3.5f, 0, 3), new Vector3(-2.5f, 0, 3.5f), new Vector3(0.5f, 0, 0)
        };
        room.dropItemBox = Obj("DropItemBox");
        room.drop_1coin_Model = Model("drop_1coin", "DropItem", 0, 0.3f, typeof(BoxCollider), typeof(MeshRenderer), typeof(Rigidbody), typeof(DropItemInfo));
        room.drop_1coin_Model.GetComponent<DropItemInfo>().itemName = "coin";
        room.drop_10coin_Model = Model("drop_10coin", "DropItem", 0, 0.4f, typeof(BoxCollider), typeof(MeshRenderer), typeof(Rigidbody), typeof(DropItemInfo));
        room.drop_10coin_Model.GetComponent<DropItemInfo>().itemName = "10coin";
        foreach (GameObject drop in new[] { room.drop_1coin_Model, room.drop_10coin_Model })
            drop.GetComponent<BoxCollider>().size = new Vector3(1, 0.2f, 1);
        room.DropItemText_prefab = EngineLoop.BuildAsset(() => new GameObject("DropItemText", typeof(RectTransform), typeof(Text)));
        room.UICamera = UICamera();

        // the pets: the visitor walks freely; the escape game's runner and hunters (layer 13)
        var pockles = Obj("PockleManager").AddComponent<PockleManager>();
        pockles.pockleBox = Obj("PockleBox");
        room.freewalk_model = RoomPockle("freewalk", 1, 2, new[] { "Sleep", "Sit", "Relax" }, typeof(freewalk));
        escape.escaperModel = RoomPockle("Escaper", 0.1f, 2, new[] { "Tumble" }, typeof(EscaperScript));
        escape.escaperModel.GetComponent<EscaperScript>().sweatParticle = EngineLoop.BuildAsset(() => Hidden(Obj("Sweat", escape.escaperModel.transform, typeof(ParticleSystem))));
        escape.hunterModel = RoomPockle("Hunter", 0.1f, 2, new string[0], typeof(HunterScript));
        escape.hunterModel.layer = 13;
        escape.coin_model = Model("coin", "Coin", 10, 0.2f, typeof(SphereCollider), typeof(MeshRenderer), typeof(Rigidbody), typeof(CoinScript));
        escape.drink_model = Model("drink", "Drink", 10, 0.3f, typeof(BoxCollider), typeof(MeshRenderer), typeof(Rigidbody), typeof(drinkScropt));
        escape.drink_model.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
        escape.coinBox = Obj("CoinBox");
        escape.pointer = Hidden(Obj("Pointer", null, typeof(MeshRenderer)));
        escape.touchableLayer = 1 << 8;
        escape.camAvoidLayer = 1 << 2;
        escape.pointerRange = 3;

        // the prologue: the god, the flower pot the player sprays (its flower is tagged Flower) where
        // the camera is put for it, the baby that comes out of it, the soil washed by each spray
        room.prologueBox = Obj("PrologueBox");
        room.god_model = EngineLoop.CreateAsset("god");
        room.god_model.AddComponent<Animator>();
        room.particle_spray = EngineLoop.BuildAsset(() => new GameObject("spray", typeof(ParticleSystem)));
        room.flowerPot = Obj("FlowerPot", null, typeof(Animator), typeof(FlowerAnimation));
        room.flowerPot.transform.position = new Vector3(12.5f, 0, 9);
        var flower = room.flowerPot.GetComponent<FlowerAnimation>();
        flower.Leaf_R = Obj("Leaf_R", room.flowerPot.transform, typeof(Animator));
        flower.Leaf_L = Obj("Leaf_L", room.flowerPot.transform, typeof(Animator));
        flower.Pistil = Obj("Pistil", room.flowerPot.transform, typeof(Animator));
        flower.FlowerLeaf = new[] { Obj("FlowerLeaf", room.flowerPot.transform, typeof(Animator)) };
        flower.Sepal = new[] { Obj("Sepal", room.flowerPot.transform, typeof(Animator)) };
        flower.Baby = room.baby = Obj("Baby", room.flowerPot.transform, typeof(Animator));
        GameObject bud = Obj("Flower", room.flowerPot.transform, typeof(BoxCollider), typeof(MeshRenderer));
        bud.tag = "Flower";
        bud.transform.localPosition = new Vector3(0, 0.5f, 0);
        room.flowerCol = bud.GetComponent<BoxCollider>();
        room.mudMat = new Material("mud");
        Obj("Mud", room.flowerPot.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>().material = room.mudMat;
        // the pot's clip plays while it is sprayed (a second a spray): the bud grows, blooms, the baby
        // comes out
        room.flowerPot.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
        {
            name = "FlowerPot",
            events = new[]
            {
                new AnimationEvent { time = 2, functionName = "SurprisedGrowth" },
                new AnimationEvent { time = 3.5f, functionName = "BloomFlower" },
                new AnimationEvent { time = 4.5f, functionName = "ApperPockle" }
            }
        };
        // the paths of the prologue: the camera to the god, to the pot and up it, the baby and the
        // camera into the room
        Vector3 atGod = new Vector3(3.4f, 1.8f, 1.5f), atPot = new Vector3(9.2f, 3.98f, 9);
        RoomPath(room, "CamToGod", new Vector3(10, 6, -10), new Vector3(7, 4, -5), atGod);
        RoomPath(room, "CamToFlower", atGod, new Vector3(6.5f, 3, 5.5f), atPot);
        RoomPath(room, "CamToFlowerTop", atPot, new Vector3(9.4f, 4.4f, 9), new Vector3(9.6f, 4.8f, 9));
        RoomPath(room, "BabyToBox", new Vector3(12.5f, 0.5f, 9), new Vector3(10, 3, 6), Vector3.zero);
        RoomPath(room, "CamToBox", atPot, new Vector3(6, 4, 2), new Vector3(0, 3, -6));

        var weather = Obj("WeatherManager").AddComponent<WeatherManager>();
        weather.sunLight = Obj("SunLight", null, typeof(Light));
        weather.roomLight = Obj("RoomLight", null, typeof(Light));

        // the room's buttons and counters
        room.roomPanel = UI("RoomPanel", Canvas);
        room.btnGame = RoomButton("BtnGame", room.roomPanel.transform, () => room.OpenSelecetGame(true));
        room.btnOperation = RoomButton("BtnOperation", room.roomPanel.transform, () => WebViewManager.Instance.OpenHelp_Room());
        RoomButton("BtnMain", room.roomPanel.transform, () => SystemManager.Instance.ChangeScean("Main"));
        room.btnAddTicket = Hidden(RoomButton("BtnAddTicket", room.roomPanel.transform, () => room.OpenAddTicketPanel(true)));
        room.myCoinText = RoomText("MyCoinText", room.roomPanel.transform);
        room.presentText = RoomText("PresentText", room.roomPanel.transform);
        Hidden(room.presentText.gameObject);

        // the stars and tickets (the top bar), and the escape game's score in their place
        room.top_bar = UI("TopBar", Canvas);
        room.starUnit = UI("StarUnit", room.top_bar.transform);
        room.gameCountStar = new Image[3];
        for (int i = 0; i < 3; i++) room.gameCountStar[i] = UI("Star" + i, room.starUnit.transform, typeof(Image)).GetComponent<Image>();
        room.gameCountText = RoomText("GameCountText", room.starUnit.transform);
        room.gameTicketUnit = UI("GameTicketUnit", room.top_bar.transform);
        room.ticketIcon = UI("TicketIcon", room.gameTicketUnit.transform, typeof(Image)).GetComponent<Image>();
        room.gameTicketText = RoomText("GameTicketText", room.gameTicketUnit.transform);
        room.scoreUnit = UI("ScoreUnit", room.top_bar.transform);
        room.getCoinText = RoomText("GetCoinText", room.scoreUnit.transform);
        room.bestScoreUnit = UI("BestScoreUnit", room.top_bar.transform);
        room.bestCoinText = RoomText("BestCoinText", room.bestScoreUnit.transform);

        // the escape game's own buttons and marks
        room.escapePanel = Hidden(UI("EscapePanel", Canvas));
        RoomButton("BtnPause", room.escapePanel.transform, room.PauseGame);
        escape.btnDash = RoomButton("BtnDash", room.escapePanel.transform, escape.UseDashItem);
        escape.dangerMark = new GameObject[5];
        for (int i = 0; i < 5; i++) escape.dangerMark[i] = Hidden(UI("DangerMark" + i, room.escapePanel.transform, typeof(Image)));
        escape.explainPanel = Hidden(UI("ExplainPanel", Canvas, typeof(CanvasGroup)));
        room.countDownUnit = Hidden(UI("CountDownUnit", room.escapePanel.transform));

        // the panels: choosing the game, a ticket for an advert, the result, the pause
        room.BlackBackGround = Hidden(UI("BlackBackGround", Canvas, typeof(Image)));
        room.selectGamePanel = Hidden(UI("SelectGamePanel", Canvas));
        GameObject play = RoomButton("BtnPlay", room.selectGamePanel.transform, room.PlayEscapeGame);
        room.useTicketIcon = UI("UseTicketIcon", play.transform, typeof(Image));
        RoomButton("BtnClose", room.selectGamePanel.transform, () => room.OpenSelecetGame(false));
        room.addTicketPanel = Hidden(UI("AddTicketPanel", Canvas));
        RoomButton("BtnWatchMovie", room.addTicketPanel.transform, room.WatchMovie);
        RoomButton("BtnClose", room.addTicketPanel.transform, () => room.OpenAddTicketPanel(false));
        room.resultPopUp = Hidden(UI("ResultPopUp", Canvas));
        room.resultGetCoinText = RoomText("ResultGetCoinText", room.resultPopUp.transform);
        room.resultBestCoinText = RoomText("ResultBestCoinText", room.resultPopUp.transform);
        room.resultMyCoinText = RoomText("ResultMyCoinText", room.resultPopUp.transform);
        GameObject retry = RoomButton("BtnRetry", room.resultPopUp.transform, room.RetryGame);
        room.retryTicketIcon = UI("RetryTicketIcon", retry.transform, typeof(Image));
        RoomButton("BtnReturnRoom", room.resultPopUp.transform, room.ReturnRoom);
        RoomButton("BtnSkip", room.resultPopUp.transform, room.SkipCoinCount);
        room.pausePopUp = Hidden(UI("PausePopUp", Canvas));
        RoomButton("BtnResume", room.pausePopUp.transform, room.ResumeGame);
        RoomButton("BtnRetire", room.pausePopUp.transform, room.RetireGame);

        // the prologue's UI: the tap mark over the flower, the naming choices (TextMethod's)
        room.tapMark = Hidden(UI("TapMark", Canvas, typeof(Image)));
        // over the flower as the camera shows it from the pot (the end of "CamToFlower")
        room.tapMark.transform.position = new Vector3(Screen.width / 2, 530, 0);
        room.selectNameBox = Hidden(UI("SelectNameBox", Canvas));
        TextMethod story = Novel(0).GetComponent<TextMethod>();
        room.godSelectText = RoomText("Text", RoomButton("BtnGodSelect", room.selectNameBox.transform, story.GodSelectName).transform);
        room.selfSelectText = RoomText("Text", RoomButton("BtnSelfSelect", room.selectNameBox.transform, story.SelfSelectName).transform);
        room.decideText = RoomText("Text", RoomButton("BtnDecide", room.selectNameBox.transform, story.DecideName).transform);
        RoomSmallParts(room);
    }
}
