/*
 * Keeps this camera at a fixed offset from myPockle every frame. It does nothing while myPockle is
 * unset or destroyed, and it never changes the camera's rotation.
 */
using UnityEngine;

//図鑑のポケットモン周回カメラの移動
public class RenderCamMove : MonoBehaviour
{
    private Transform _Transform;
    public GameObject myPockle;
    public Vector3 offset;

    void Start()
    {
        _Transform = GetComponent<Transform>();
    }

    void Update()
    {
        if (myPockle)
        {
            //ポケットモン周辺を巡回するようにする
            _Transform.position = myPockle.transform.position + offset;
        }
    }
}
