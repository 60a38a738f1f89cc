/*
 * Turns the displayed pet model in the detail view. It spins slowly while no mouse button is held
 * and follows horizontal drags while held, and a release that moved less than 10 pixels calls
 * OpenZukanDetail(false). Drag state comes from EventSystem callbacks, while positions are read
 * from Input directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//振り返るゾーン(ローテーションmonobehavierだとうまく動かなかったから)
public class RotateZukanPockle : MonoBehaviour, IEventSystemHandler,IBeginDragHandler,IDragHandler,IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    float beginPosX;
    public bool rotatng;
    float dragDistanceX;

    public void OnPointerDown(PointerEventData eventData)
    {
        
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // Example: press at x 300 and release at x 306 differ by 6, so it counts as a tap.
        if (Mathf.Abs(beginPosX - Input.mousePosition.x) < 10)
        {
            UIManager.Instance.OpenZukanDetail(false);
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            beginPosX = Input.mousePosition.x;
        }
        if (Input.GetMouseButton(0))
        {
            if (rotatng)
            {
                // The turn each frame depends on distance from the press point, not on movement
                // since the last frame: holding 100 pixels left of it turns the model 2° every
                // frame.
                dragDistanceX = beginPosX - Input.mousePosition.x;
                UIManager.Instance.displaying_MyPockle.transform.Rotate(0, dragDistanceX / 50, 0);
            }
        }
        else
        {
            UIManager.Instance.displaying_MyPockle.transform.Rotate(0, 0.5f, 0);
        }
    }

    //drag用の関数
    public void OnBeginDrag(PointerEventData eventData)
    {
        rotatng = true;
    }

    public void OnDrag(PointerEventData eventData)
    {

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        rotatng = false;
        beginPosX = 0;
    }
}
