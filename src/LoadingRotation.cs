/*
 * Spins the object about the world z axis by -360 degrees per second (-90 × 4).
 */
using UnityEngine;

public class LoadingRotation : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(new Vector3(0, 0, -90) * Time.deltaTime * 4, Space.World);
    }
}
