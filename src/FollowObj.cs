using UnityEngine;

/// <summary>
/// Mainシーンのポックルの移動
/// </summary>
public class FollowObj : MonoBehaviour
{
    public GameObject TargetObj;
    public Vector3 TargetPos;
    public float moveSpeed;

    public bool isRelax;
    public bool isSit;
    public bool isJoy;
    public bool isSleep;
    public bool isPickUp;
    public bool isFront;

    public GameObject headObj;
    public GameObject bodyObj;
    public GameObject wingObj;
    public GameObject handObj;

    public void Touched()
    {
    }
}
