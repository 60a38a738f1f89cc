/*
 * Raises onLongPress once per press when the pointer stays down longer than interval seconds. A
 * pointer-down stamps the start time and re-arms the trigger, and Update checks the elapsed time
 * each frame. Releasing the pointer, or leaving the object, cancels a press that has not fired
 * yet.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class LongPressEventTrigger : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	public float interval = 0.4f;            // 長押しを認識する時間（秒数）
	public UnityEvent onLongPress = new UnityEvent();

	private bool isPointerDown;
	private bool isPressed;
	private float timePressStarted;

	void Update()
	{
		// ボタンを押していて、かつまだ長押しと認識していない場合
		if (isPointerDown && !isPressed)
		{
			// 押し続けたと判定できる時間を経過しているかを確認
			if (Time.time - timePressStarted > interval)
			{
				// 経過していれば、押し続けていると判定する
				isPressed = true;                   // 押し続けている判定
				onLongPress.Invoke();
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// 押し始めた時間
		timePressStarted = Time.time;
		isPointerDown = true;
		isPressed = false;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// 押していない
		isPointerDown = false;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		// ボタンの外に出たら押していないと判定する
		isPointerDown = false;
	}
}
