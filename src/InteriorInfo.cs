/*
 * Holds placement data for an interior object and switches its physics while it is dragged. Picked
 * items get gravity and a collider only when not held. For other items, ishitOtherObj records
 * whether the held object overlaps anything tagged Interior, Pockle or Food.
 */
using UnityEngine;

public class InteriorInfo : MonoBehaviour
{
	/// <summary>
	/// Filled in by AssetBundleManager after instantiation.
	/// </summary>
	[ReadOnly] public string myCategory;
	[ReadOnly] public string myAssetName;

	[Header("縦横")]
	public float ScaleX;
	public float ScaleZ;

	[Header("高さ")]
	public float ScaleY;

	public Material originalMat;

	public bool ishitOtherObj;
	public bool isGrid;
	public bool isPick;
	public bool isSpecial;

	Rigidbody _Rigidbody;

	void Awake(){
		// Renderer.material returns this renderer's own instance, so the stored material is not
		// shared with other objects.
		originalMat = GetComponent<Renderer>().material;
	}

	void Update(){

		if(isPick){

			// The first frame it is picked with a Rigidbody, the body becomes non-kinematic and
			// fully unconstrained; later frames only toggle gravity and collider.
			if(GetComponent<Rigidbody>() != null){

				if(_Rigidbody == null){
					_Rigidbody = GetComponent<Rigidbody>();
					_Rigidbody.isKinematic = false;
					_Rigidbody.constraints = RigidbodyConstraints.None;
				}

				//もし自分がタッチしているオブジェクトなら
				if(TouchManager.Instance.touchObj == gameObject){
					
					//もし重力が生きてるなら
					if(_Rigidbody.useGravity){
						//重力の影響を止める
						_Rigidbody.useGravity = false;
					}
					
					//もしコライダーが生きてるなら
					if(_Rigidbody.gameObject.GetComponent<Collider>().enabled){
						//コライダーを止める
						_Rigidbody.gameObject.GetComponent<Collider>().enabled = false;
					}
					
				}else{
					
					//もし重力が止まってるなら
					if(!_Rigidbody.useGravity){
						//重力の影響を受ける
						_Rigidbody.useGravity = true;
					}
					
					//もしコライダーが止まってるなら
					if(!_Rigidbody.gameObject.GetComponent<Collider>().enabled){
						//コライダーを起動する
						_Rigidbody.gameObject.GetComponent<Collider>().enabled = true;
					}
				}
			}
		}
	}

	void OnTriggerEnter(Collider col){
		
		// Picked items skip overlap tracking.
		if(isPick) return;

		//もし自分がタッチしているオブジェクトなら
		if(TouchManager.Instance.touchObj == gameObject){
			if(col.tag == "Interior" || col.tag == "Pockle" || col.tag == "Food"){
				ishitOtherObj = true;
			}
		}
	}
	
	void OnTriggerStay(Collider col){
		
		if(isPick) return;
		
		//もし自分がタッチしているオブジェクトなら
		if(TouchManager.Instance.touchObj == gameObject){
			if(col.tag == "Interior" || col.tag == "Pockle" || col.tag == "Food"){
				ishitOtherObj = true;
			}
		}
	}
	
	void OnTriggerExit(Collider col){

		if(isPick) return;
		
		//もし自分がタッチしているオブジェクトなら
		if(TouchManager.Instance.touchObj == gameObject){
			if(col.tag == "Interior" || col.tag == "Pockle" || col.tag == "Food"){
				// Cleared on any exit, even if another overlapping object is still inside.
				ishitOtherObj = false;
			}
		}
	}
}
