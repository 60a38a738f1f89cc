/*
 * Mirrors a Slider into MoveCamera.cameraAngle; ResetAngle sets the slider to 2, which reaches the
 * camera through that listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class CamAngleChanger : MonoBehaviour {

	public MoveCamera _MoveCamera;

	// Use this for initialization
	void Start () {
		Slider slider = GetComponent<Slider>();
		slider.onValueChanged.AddListener((value) => {
			_MoveCamera.cameraAngle = value;
		});
	}

	public void ResetAngle ()
	{
		GetComponent<Slider>().value = 2;
	}
	
}
