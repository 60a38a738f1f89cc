/*
 * Button whose canvas raycast filter returns false for every screen point, so UI raycasts skip its
 * graphics.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class IgnoreTouch : Button ,ICanvasRaycastFilter{
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        return false;
    }


}
