// The Debug scene, loaded over a scene when DataManager.isDebug is set: the grid of every character
// (DebugShowWindow fills the box in front of the camera) and the camera on a rig that swipes move
// (DebugMoveCamera).
using UnityEngine;

public static partial class Scenes
{
    static void Debug()
    {
        var window = Obj("DebugShowWindow").AddComponent<DebugShowWindow>();
        window.pockleModel = PetModel();
        window.pockleBox = Obj("DebugPockleBox");
        window.pockleBox.transform.position = new Vector3(-10, 4, 10);

        Transform rig = Obj("DebugCameraRig").transform;
        rig.position = new Vector3(0, 1, -5);
        GameObject cam = Obj("DebugCamera", rig, typeof(Camera), typeof(DebugMoveCamera));
        cam.tag = "MainCamera";
        cam.GetComponent<DebugMoveCamera>().cameraAngle = 2;
    }
}
