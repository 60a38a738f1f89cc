// The Farm scene: five plots whose food ripens on a timer, the farm camera on its pivot, the plots'
// UI, the fertilizer panel, and the novel box and god model of the farm tutorial.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Farm()
    {
        Common();
        // the camera orbits a pivot in the middle of the field; FarmScript zooms it in to z -13
        GameObject cam = Camera.main.gameObject;
        Transform pivot = Obj("CamParent").transform;
        pivot.eulerAngles = new Vector3(30, 0, 0);
        cam.transform.SetParent(pivot, false);
        cam.transform.localPosition = new Vector3(0, 0, -13);
        cam.AddComponent<FarmCameraManager>();

        var farm = Obj("Farm").AddComponent<FarmScript>();
        Obj("TouchManager").AddComponent<Farm_TouchManager>();
        farm.UICamera = UICamera();
        farm.normal = Blank("normal");
        farm.snack_finish = Blank("snack_finish");
        farm.vegetable_finish = Blank("vegetable_finish");
        farm.sweets_finish = Blank("sweets_finish");

        // each plot: a bud, and the flower pulled to harvest (named and tagged "Flower"); its slot
        // UI shows the time left and the bar
        farm.flowerBox = Obj("FlowerBox");
        Transform slots = UI("Slots", Canvas).transform;
        farm.flower = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            var plot = Obj("Plot" + i, farm.flowerBox.transform).AddComponent<FlowerScript>();
            plot.transform.localPosition = new Vector3(-4 + 2 * i, 0, 0);
            plot.mySlotNo = i;
            Obj("Tsubomi", plot.transform, typeof(MeshRenderer));
            GameObject flower = Hidden(Obj("Flower", plot.transform, typeof(MeshRenderer), typeof(BoxCollider), typeof(Rigidbody), typeof(AudioSource)));
            flower.tag = "Flower";
            flower.GetComponent<AudioSource>().clip = new AudioClip { name = "flower" };
            plot.mySlot = UI("Slot" + i, slots);
            UI("Bar", plot.mySlot.transform, typeof(Image));
            UI("Time", plot.mySlot.transform, typeof(Text));
            farm.flower[i] = plot.gameObject;
        }

        // the farm's buttons; the ones to Room and Shop are dimmed for a newborn first pet
        farm.farmPanel = UI("FarmPanel", Canvas);
        FarmButton("Btn_Main", farm.farmPanel.transform).onClick.AddListener(() => SystemManager.Instance.ChangeScean("Main"));
        Button room = FarmButton("Btn_Room", farm.farmPanel.transform);
        room.onClick.AddListener(() => SystemManager.Instance.ChangeScean("Room"));
        farm.Btn_Room = room.gameObject;
        Button shop = FarmButton("Btn_Shop", farm.farmPanel.transform);
        shop.onClick.AddListener(() => SystemManager.Instance.ChangeScean("Shop"));
        farm.Btn_Shop = shop.gameObject;

        // fertilizer: the button with the count, and the panel that uses one
        Button open = FarmButton("Btn_Fertilizer", Canvas);
        open.onClick.AddListener(() => farm.OpenFertilizerPanel(true));
        farm.fertilizerBtn = open.gameObject;
        farm.fertilizerValueText = UI("Value", open.transform, typeof(Text)).GetComponent<Text>();
        farm.FertilizerPanel = Hidden(UI("FertilizerPanel", Canvas, typeof(Image)));
        Transform popUp = UI("PopUp", farm.FertilizerPanel.transform).transform;
        farm.fertilizerValueText_PopUp = UI("Value", popUp, typeof(Text)).GetComponent<Text>();
        Button use = FarmButton("Btn_Use", popUp);
        use.gameObject.AddComponent<CanvasGroup>();
        use.onClick.AddListener(farm.PromoteHarvestTime);
        farm.useBtn = use.gameObject;
        FarmButton("Btn_Close", popUp).onClick.AddListener(() => farm.OpenFertilizerPanel(false));

        // the tutorial: the god comes from its model; the hand points at the flowers
        farm.hand_point = Hidden(UI("hand_point", Canvas, typeof(Image)));
        farm.god_model = EngineLoop.CreateAsset("god");
        farm.god_model.AddComponent<GodFloatSky>();
        Novel(2);
        FarmSmallParts(farm);
    }

    static Button FarmButton(string name, Transform parent)
    {
        return UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
    }
}
