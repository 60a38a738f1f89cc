using UnityEngine;

/// <summary>
/// Draws a 3-unit red line forward from half a unit above the object, visible in the Scene view
/// only.
/// </summary>
public class DubugForwordRazer : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		//レイ用に少し位置をずらす
		Vector3 pos1 = this.transform.position;
		pos1.y = this.transform.position.y + .5f;

		Vector3 pos2 = pos1 + this.transform.forward*3;
		Debug.DrawLine (pos1, pos2, Color.red);
	}
}
