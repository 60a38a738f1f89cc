using UnityEngine;

//浮く空に浮かぶオブジェクトに付けるスクリプト
public class GodFloatSky : MonoBehaviour {
    public float floatValue;

	void Update () 
	{
		// Moves up by floatValue and back, two seconds each way. The same tween asked for again each
		// frame gives way to the one already running, so a single loop runs.
		iTween.MoveBy(gameObject, iTween.Hash("y", floatValue, "easeType", "easeInOutQuad", "loopType", "pingPong", "time", 2));
	}
}
