using UnityEngine;

/// <summary>
/// ゆっくりローテート
/// </summary>
public class RotateItem : MonoBehaviour {
	private Transform _Transform;

	// Use this for initialization
	void Start () {
		_Transform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Turns 30 degrees per second around the y axis, independent of frame rate.
		_Transform.Rotate(0f, 30 * Time.deltaTime, 0);
	}
}
