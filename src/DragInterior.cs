using UnityEngine;

/// <summary>
/// 模様替えの家具カード
/// </summary>
public class DragInterior : MonoBehaviour
{
    public string myCategory;
    public string myAssetName;
    public int purchasedValue;
}
