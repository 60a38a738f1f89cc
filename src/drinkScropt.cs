/*
 * While touching a Floor-tagged collider, jumps to a random local x and z within ±6 ×
 * myPockleScale, with y set to 0.
 */
using UnityEngine;

public class drinkScropt : MonoBehaviour {
	void OnCollisionStay(Collision hit){
		switch(hit.gameObject.tag){
			case "Floor":
				float pocklemag = DataManager.Instance.myPockleScale;
				transform.localPosition = new Vector3(UnityEngine.Random.Range(-6f*pocklemag, 6f*pocklemag), 0, UnityEngine.Random.Range(-6f*pocklemag, 6f*pocklemag));
				break;
		}
	}
}
