/*
 * On pointer down over this object, turns off camera movement by clearing CameraManager's
 * enableMoveCam flag; nothing in this class turns it back on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//ドラックと競合させないこと前提の行動のためのクラス
public class unDraggableArea : MonoBehaviour, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        //カメラの操作を禁止
        CameraManager.Instance.enableMoveCam = false;
    }
}
