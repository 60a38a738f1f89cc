// The small parts of the Room, Shop and Farm scenes, each called at the end of its scene's builder:
// the room's clock and its camera angle slider, the tap marks and pointing hands that let touches
// through to what they point at, the shop's scrolling background and its loading mark.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void RoomSmallParts(RoomScript room)
    {
        // the clock on the back wall, its face turned into the room; the hands turn about its axis
        Transform clock = Obj("Clock", room.box.transform, typeof(MeshRenderer)).transform;
        clock.localPosition = new Vector3(4, 6, 14.9f);
        clock.localEulerAngles = new Vector3(-90, 0, 0);
        Obj("HourHand", clock, typeof(MeshRenderer), typeof(ClockHandRotate)).GetComponent<ClockHandRotate>().isHour = true;
        Obj("MinuteHand", clock, typeof(MeshRenderer), typeof(ClockHandRotate));

        // the slider that tilts the camera as it climbs, and its reset button
        var camera = Camera.main.GetComponent<MoveCamera>();
        GameObject slider = UI("CamAngleSlider", room.roomPanel.transform, typeof(Slider), typeof(CamAngleChanger));
        slider.GetComponent<Slider>().maxValue = 10;
        slider.GetComponent<Slider>().value = camera.cameraAngle;
        slider.GetComponent<CamAngleChanger>()._MoveCamera = camera;
        UI("BtnResetAngle", room.roomPanel.transform, typeof(Image), typeof(Button))
            .GetComponent<Button>().onClick.AddListener(slider.GetComponent<CamAngleChanger>().ResetAngle);

        // the prologue's tap mark over the flower pot takes no touch: the tap reaches the flower
        room.tapMark.AddComponent<IgnoreTouch>();
    }

    static void ShopSmallParts(ShopScript shop)
    {
        shop.backGroundWall.AddComponent<UVScroll>();

        // while the coin purchase is asked for, a mark spins on its panel
        UI("LoadingMark", shop.purchaseComfirmPanel.transform, typeof(Image), typeof(LoadingRotation));
    }

    static void FarmSmallParts(FarmScript farm)
    {
        // the tutorial's hand over a flower takes no touch: the flower under it is pulled
        farm.hand_point.AddComponent<UIIgnoreHit>();
    }
}
