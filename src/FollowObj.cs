/*
 * Moves and animates the pet in Main. Each frame it reads the sleep flag, eases the animator's
 * Speed, lowers the pet to the floor once released and walks toward a target object or floor
 * point, eating the object on arrival. Once a second Per1Sec rolls one number that may start a
 * walk, a sit or a rest, adds or removes the sleep balloon and zzz particles on named bones, and
 * copies the mood flags to the animator. Touched plays a sound and a touch animation.
 */
using UnityEngine;

/// <summary>
/// Mainシーンのポックルの移動。TargetObj(食べ物やアイテム)があればそこへ歩いて食べ、
/// なければfreewalkと同じく床のランダムな場所へ歩く。TargetPosが0なら止まっている
/// </summary>
[RequireComponent(typeof(Animator))]
public class FollowObj : MonoBehaviour
{
    protected Animator animator;
    CharacterController controller;

    private float SpeedDampTime = 0.25f;		// 速度調整用

    [Header("ターゲット")]
    public GameObject TargetObj;
    public Vector3 TargetPos = new Vector3(0, 0, 0);
    [Header("スピード")]
    public float moveSpeed;
    [Header("Long Action")]
    public bool isRelax;
    public bool isSit;
    public bool isJoy;
    public bool isSleep;
    public bool isPickUp;
    public bool isFront;    //カメラの方を向いているか
    [Header("パーツ")]
    public GameObject headObj;
    public GameObject bodyObj;
    public GameObject wingObj;
    public GameObject handObj;
    [Header("睡眠")]
    public GameObject balloon;
    public GameObject balloonModel;
    public GameObject zzzParticleObj;
    public GameObject particle_zzz;

    public float eatDistance = 1.0f;    //食べられる距離(床の上で)

    float timer;
    int timerRand;

    void Start()
    {
        animator = GetComponent<Animator>();
        controller = GetComponent<CharacterController>();
        // A moveSpeed left at 0 gets a random one from 0.1 to 0.5.
        if (moveSpeed == 0)
        {
            moveSpeed = Random.Range(0.1f, 0.5f);
        }
    }

    void Update()
    {
        isSleep = DataManager.Instance.isSleeping;
        // The pet faces the camera when the camera lies in front of it, a positive dot product.
        isFront = Vector3.Dot(transform.forward, Camera.main.transform.position - transform.position) > 0;

        bool isMoving = !isSleep && !isPickUp && (TargetObj != null || TargetPos != new Vector3(0, 0, 0));
        // Speed eases toward its value over 0.25 s instead of jumping.
        animator.SetFloat("Speed", isMoving ? moveSpeed : 0, SpeedDampTime, Time.deltaTime);

        timer -= Time.deltaTime;
        // timer starts at 0, so Per1Sec runs on the first frame; it is reset to 1, not topped up,
        // so long frames lose their overshoot.
        if (timer <= 0)
        {
            timer = 1f;
            Per1Sec();
        }

        //持ち上げが終わったら床に下りる
        if (!isPickUp && transform.position.y > 0)
        {
            // Falls 10 units a second, clamped at 0: from y = 1 at 60 frames a second that takes
            // about 6 frames.
            transform.position = new Vector3(transform.position.x, Mathf.Max(transform.position.y - 10f * Time.deltaTime, 0), transform.position.z);
        }

        if (!isMoving) return;

        if (TargetObj != null)
        {
            // Height is ignored: a target held in the air is eaten once the pet stands under it
            // within eatDistance.
            if (FloorDistance(TargetObj.transform.position) <= eatDistance)
            {
                Eat(TargetObj);
            }
            else
            {
                GoToTargetPos(TargetObj.transform.position);
            }
        }
        else
        {
            GoToTargetPos(TargetPos);
        }
    }

    /// <summary>
    /// 毎秒の判断。freewalkと同じく0..99の乱数1回で決める
    /// </summary>
    void Per1Sec()
    {
        timerRand = Random.Range(0, 100);

        if (isSleep)
        {
            isRelax = false;
            isSit = false;
            // The null checks keep it to one balloon and one particle object per sleep; the bone
            // paths need the rig PetModel builds.
            if (balloon == null && balloonModel != null)
            {
                balloon = Instantiate(balloonModel);
                balloon.transform.parent = transform.Find("metarig/hips/spine/neck/head/nose").gameObject.transform;
                balloon.transform.position = balloon.transform.parent.position;
                balloon.transform.eulerAngles = transform.eulerAngles;
                balloon.transform.localScale = new Vector3(0, 0, 0);
            }
            if (zzzParticleObj == null && particle_zzz != null)
            {
                zzzParticleObj = Instantiate(particle_zzz);
                zzzParticleObj.transform.parent = transform.Find("metarig/hips/spine/neck/head").gameObject.transform;
                zzzParticleObj.transform.position = zzzParticleObj.transform.parent.position;
            }
        }
        else
        {
            // A destroyed object tests false, so the next sleep makes new ones.
            if (balloon)
            {
                Destroy(balloon);
            }
            if (zzzParticleObj)
            {
                Destroy(zzzParticleObj);
            }
        }

        //食べ物やアイテムに向かっている間は寄り道しない
        if (TargetObj == null && !isSleep && !isPickUp)
        {
            if (TargetPos == new Vector3(0, 0, 0))
            {
                // Rolls 0 to 10 start a walk, 11 chances in 100 each second, to a point within
                // ±(maxAreaX − 1) on x and z.
                if (timerRand <= 10)
                {
                    float area = TouchManager.Instance.maxAreaX - 1;
                    TargetPos = new Vector3(Random.Range(-area, area), 0, Random.Range(-area, area));
                    moveSpeed = Random.Range(0.1f, 0.5f);
                    isRelax = false;
                    isSit = false;
                }
            }
            else if (FloorDistance(TargetPos) <= 1)
            {
                // Within 1 unit of the point the walk ends and the pet stands.
                TargetPos = new Vector3(0, 0, 0);
            }

            // Rolls 1 and 2 also passed the walk check, which cleared both flags first: a roll of
            // 1 while standing picks a point and then sets isRelax in the same second.
            switch (timerRand)
            {
                case 1:
                    if (!isSit) isRelax = true;
                    break;
                case 2:
                    if (!isRelax) isSit = true;
                    break;
            }
        }

        // The animator gets these flags only here, so changes by other code show at the next
        // once-a-second check.
        animator.SetBool("Sleep", isSleep);
        animator.SetBool("Sit", isSit);
        animator.SetBool("Joy", isJoy);
        animator.SetBool("Relax", isRelax);
    }

    float FloorDistance(Vector3 _pos)
    {
        return Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(_pos.x, 0, _pos.z));
    }

    /// <summary>
    /// 向きを変えながら床の上を目標へ歩く
    /// </summary>
    void GoToTargetPos(Vector3 _pos)
    {
        Vector3 dir = new Vector3(_pos.x - transform.position.x, 0, _pos.z - transform.position.z);
        // Closer than 0.01 it neither turns nor moves, which also keeps LookRotation off a zero
        // vector.
        if (dir.sqrMagnitude < 0.0001f) return;
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), 360f * Time.deltaTime);
        Vector3 move = dir.normalized * moveSpeed * Time.deltaTime;
        if (controller != null)
        {
            // Moving through the CharacterController lets colliders stop the pet.
            controller.Move(move);
        }
        else
        {
            transform.position += move;
        }
    }

    /// <summary>
    /// たどり着いた食べ物やアイテムを食べる
    /// </summary>
    void Eat(GameObject _target)
    {
        // Cleared first, so the next frame stops walking toward it; the target is scored, FoodInfo
        // before ItemInfo, but not removed here.
        TargetObj = null;
        if (_target.GetComponent<FoodInfo>())
        {
            _target.GetComponent<FoodInfo>().AddPoint();
        }
        else if (_target.GetComponent<ItemInfo>())
        {
            _target.GetComponent<ItemInfo>().AddPoint();
        }
    }

    public void Touched()
    {
        // The index 0 to 4 needs at least five clips in SE_duck.
        SoundManager.Instance.PlaySE(SoundManager.Instance.SE_duck[Random.Range(0, 5)]);
        //止まっていたら
        if (animator.GetFloat("Speed") <= 0.1f)
        {
            animator.SetInteger("Touch", Random.Range(1, 7));
        }
        else
        {
            animator.SetInteger("Touch", Random.Range(11, 13));
        }
    }
}
