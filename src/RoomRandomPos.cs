using UnityEngine;

/// <summary>
/// Roomでコインや落とし物を置ける場所
/// </summary>
public class RoomRandomPos : MonoBehaviour
{
    public Vector3[] randomPos;
}
