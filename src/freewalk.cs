/*
 * Wanders a character around the origin by steering its Animator. Update feeds a damped Speed,
 * calls Per1Sec once a second and, while a target is set, eases Direction toward it. Per1Sec draws
 * one random number each second that decides new targets, idle actions and one-off triggers. It
 * also spawns or removes the sleep balloon and particles and pushes the action flags to the
 * Animator. A zero TargetPos means no target.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class freewalk : MonoBehaviour {

	protected Animator animator;
	protected AnimatorStateInfo stateInfo;		// アニメーター現在の状態

	/// <summary>
	/// Damp times, in seconds, handed to SetFloat for the Speed and Direction parameters.
	/// </summary>
	private float SpeedDampTime = 0.25f;		// 速度調整用
	private float DirectionDampTime = 0.25f;	// 振り向き遷移の速度調整用

	[Header("ターゲット")]
	public Vector3 TargetPos = new Vector3(0, 0, 0);
	[Header("スピード")]
	public float moveSpeed;
	[Header("Long Action")]
	public bool isSleep;
	public bool isJoy;
	public bool isSit;
	public bool isRelax;//目覚めているのも別にリラックス状態でもいい
	public GameObject balloon;
	public GameObject balloonModel;
	public GameObject zzzParticleObj;
	public GameObject particle_zzz;

	/// <summary>
	/// Starts at 0, so Per1Sec runs on the first Update and then once a second.
	/// </summary>
	float timer;
	int timerRand;

	void Start () {
		animator = GetComponent<Animator> ();
		// The int overload of Random.Range excludes the upper bound, so x and z fall in -5 to 4. A
		// draw of 0 and 0 equals the no-target vector.
		TargetPos = new Vector3(Random.Range(-5, 5), 0, Random.Range(-5, 5));
		if (moveSpeed == 0) {
			moveSpeed = Random.Range(0.1f, 0.5f);
		}
	}


	void UpdateAction() {
		animator.SetBool ("Sleep", isSleep);
		animator.SetBool ("Sit", isSit);
		animator.SetBool ("Joy", isJoy);
		animator.SetBool ("Relax", isRelax);
		// Sleep clears relax and sit only after the bools were sent, so the Animator gets the
		// cleared values on the next call, a second later.
		if (isSleep) {
			isRelax = false;
			isSit = false;
		}
	}


	// Update is called once per frame
	void Update () {
		if (animator) {
			//アニメーション　遷移フラグ
			animator.SetFloat ("Speed", moveSpeed, SpeedDampTime, Time.deltaTime);
			timer -= Time.deltaTime;
			if (timer <= 0) {
				timer = 1f;
				Per1Sec ();
			}
			if (TargetPos != new Vector3 (0, 0, 0)) {
				GoToTargetPos (TargetPos);
			}
		}
	}



	void Per1Sec()
	{ timerRand=Random.Range (0, 100);


		if (isSleep) {
			if (balloon == null) {
				// The balloon hangs on the nose bone and the zzz effect on the head bone. Each is
				// made once and destroyed when isSleep turns false.
				balloon = Instantiate(balloonModel);
				balloon.transform.parent = transform.Find ("metarig/hips/spine/neck/head/nose").gameObject.transform;
				balloon.transform.position = transform.Find ("metarig/hips/spine/neck/head/nose").gameObject.transform.position;
				balloon.transform.eulerAngles = transform.eulerAngles;
				balloon.transform.localScale = new Vector3 (0, 0, 0);
			}

			//zzz
			if (zzzParticleObj == null) {
				zzzParticleObj = Instantiate (particle_zzz);
				zzzParticleObj.transform.parent = transform.Find ("metarig/hips/spine/neck/head").gameObject.transform;
				zzzParticleObj.transform.position = transform.Find ("metarig/hips/spine/neck/head").gameObject.transform.position;
				zzzParticleObj.transform.localEulerAngles = new Vector3 (0, 0, 0);
				zzzParticleObj.transform.localScale = new Vector3 (1, 1, 1);
			}
		} else {
			if (balloon) {
				Destroy (balloon);
			}
			if (zzzParticleObj) {
				Destroy (zzzParticleObj);
			}
		}



		if (TargetPos == new Vector3(0, 0, 0)) {
			moveSpeed = 0;
			// Values 0 to 10 cover 11 of the 100 draws, so an idle character picks a new target
			// with an 11% chance each second.
			if (timerRand <= 10) {
				TargetPos = new Vector3 (Random.Range (-5, 5), 0, Random.Range (-5, 5));
				moveSpeed = Random.Range (0.1f, 0.5f);
			}
		} else {
			// Arrival is tested on the XZ plane within 1 unit. Clearing the target stops steering,
			// and the next second sets moveSpeed to 0.
			if (Vector3.Distance (new Vector3 (transform.position.x, 0, transform.position.z), TargetPos) <= 1) {
				TargetPos = new Vector3 (0, 0, 0);
			}
		}

		// Each of the values 1 to 4 has a 1% chance per second. Relax and sit exclude each other.
		switch (timerRand) {
		case 1:
			if (!isSit) {
				isRelax = true;
			}
			break;
		case 2:
			if (!isRelax) {
				isSit = true;
			}
			break;
		case 3:
			animator.SetTrigger ("Jump");
			break;
		case 4:
			animator.SetTrigger ("Dive");
			break;
		}
		UpdateAction ();
	}

	public void Touched()
	{
		SoundManager.Instance.PlaySE (SoundManager.Instance.SE_duck [Random.Range (0, 5)]);
		//止まっていたら
		if (animator.GetFloat ("Speed") <= 0.1f) {
			int rand = Random.Range (1, 7);
			animator.SetInteger ("Touch", rand);
		} else {
			int rand = Random.Range (11, 13);
			animator.SetInteger ("Touch", rand);
		}
	}



	void GoToTargetPos(Vector3 _pos)
	{
		Vector3 forward = animator.rootRotation * Vector3.forward;
		Vector3 toTarget = (_pos - animator.rootPosition).normalized;

		// A positive dot product means the target is ahead. Then Direction is the y of the cross
		// product, positive for a target on the right: facing +z with the target on +x gives 1.
		// For a target behind, Direction goes to +1 or -1.
		if (Vector3.Dot(forward, toTarget) > 0) {
			animator.SetFloat("Direction", Vector3.Cross(forward, toTarget).y, DirectionDampTime, Time.deltaTime);
		} else {
			animator.SetFloat("Direction", Vector3.Cross(forward, toTarget).y>0? 1: -1, DirectionDampTime, Time.deltaTime);
		}
	}


	void  SelectRelaxAction()
	{
		// RelaxNo gets 1 to 4 here, and QuitRelax sets it back to 0.
		int rand = Random.Range (1, 5);
		animator.SetInteger ("RelaxNo", rand);
	}

	void QuitRelax()
	{
		animator.SetInteger ("RelaxNo", 0);
	}


	void TumbleSound()
	{
		SoundManager.Instance.PlaySE(SoundManager.Instance.SE_poka);
	}

	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		switch (hit.gameObject.tag) {
		case "Interior":
			break;
		}
	}
}
