// Stand-in for IT_Gesture, the input gesture plugin: raises onDraggingE from mouse drags with the
// left button (index 0) or the right (index 1), and onPinchE from drags with the middle button (the
// vertical move as the pinch's magnitude); onMFDraggingE is never raised: there is no multi-touch here.
using UnityEngine;

public delegate void DragHandler(DragInfo dragInfo);
public delegate void PinchHandler(PinchInfo pinchInfo);

public class DragInfo
{
	public bool isMouse;
	public int index;
	public Vector2 delta;

	public DragInfo(bool isMouse, int index, Vector2 delta)
	{
		this.isMouse = isMouse;
		this.index = index;
		this.delta = delta;
	}
}

public class PinchInfo
{
	public float magnitude;
}

public static class IT_Gesture
{
	static DragHandler dragging;
	static IT_GestureDriver driver;

	public static event DragHandler onDraggingE
	{
		add { StartDriver(); dragging += value; }
		remove { dragging -= value; }
	}
	public static event DragHandler onMFDraggingE;
	public static event PinchHandler onPinchE;

	public static float GetDPIFactor()
	{
		return 1f;
	}

	static void StartDriver()
	{
		if (driver != null) return;
		GameObject go = new GameObject("IT_Gesture");
		Object.DontDestroyOnLoad(go);
		driver = go.AddComponent<IT_GestureDriver>();
	}

	internal static void Drag(DragInfo dragInfo)
	{
		if (dragging != null) dragging(dragInfo);
	}

	internal static void Pinch(PinchInfo pinchInfo)
	{
		if (onPinchE != null) onPinchE(pinchInfo);
	}
}

// Each frame a button stays held and the mouse has moved, raises a drag of that delta with the
// button as its index, or with the middle button a pinch.
public class IT_GestureDriver : MonoBehaviour
{
	bool[] held = new bool[3];
	Vector3 last;

	void Update()
	{
		Vector3 pos = Input.mousePosition;
		for (int b = 0; b < held.Length; b++)
		{
			if (Input.GetMouseButton(b))
			{
				if (held[b] && pos != last && b == 2) IT_Gesture.Pinch(new PinchInfo { magnitude = pos.y - last.y });
				else if (held[b] && pos != last) IT_Gesture.Drag(new DragInfo(true, b, new Vector2(pos.x - last.x, pos.y - last.y)));
				held[b] = true;
			}
			else held[b] = false;
		}
		last = pos;
	}
}
