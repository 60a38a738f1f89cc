/*
 * A collectible coin spins while it is rendered. The first AddCoin call plays a sound, hides the
 * coin, raises the EscapeGame counter on the main camera, destroys the coin and may spawn another.
 * While it touches a Floor-tagged object, it keeps jumping to random spots.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class CoinScript : MonoBehaviour {
	private Transform _Transform;
	/// <summary>
	/// Guards AddCoin so that repeated calls before destruction count the coin only once.
	/// </summary>
	private bool isTouched;
	static Dictionary<string,int> lv;
	void Start(){
		_Transform = this.transform;	
		//	回転X角固定
		this.transform.eulerAngles = new Vector3(90,0,Random.Range(0f,360f));
	}
	/// <summary>
	/// Runs once per camera that renders the object, so the coin turns only while visible.
	/// </summary>
	void OnWillRenderObject() {
		_Transform.Rotate (0,0,60 * Time.deltaTime);
	}
	public void AddCoin(){
		if (!isTouched) {
			isTouched = true;
			SoundManager.Instance.PlaySE(SoundManager.Instance.SE_coin);
			//	コライダ無効
			GetComponent<Collider> ().enabled = false;
			//	見た目を消して消滅
			GetComponent<Renderer> ().enabled = false;
			//	押したら1加算
			Camera.main.GetComponent<EscapeGame> ().getCoin++;
			//	表示反映
			Camera.main.GetComponent<EscapeGame> ().UpdateCoinCount ();
			//	破棄
			Destroy (this.gameObject);
			//	新しいコインを生成する
			if (Random.Range (0, 2) == 0) {
				// Random.Range(0, 2) returns 0 or 1, so a replacement spawns half the time.
				Camera.main.GetComponent<EscapeGame> ().CreateCoin ();
			}
		}
	}

	// 床に触れ続けていると位置をランダムで変更する
	void OnCollisionStay(Collision hit)
	{ 
		switch (hit.gameObject.tag) {
		case "Floor":
			//	ポケットによって生成場所を変化する
			float PocleScale =DataManager.Instance.myPockleScale;
			// With a scale of 0.5, X and Z fall in -3..3 and the height stays at 0.2.
			transform.localPosition = new Vector3(Random.Range(-6*PocleScale,6*PocleScale),0.2f,Random.Range(-6*PocleScale,6*PocleScale)); 
			break;
		}
	}
}
