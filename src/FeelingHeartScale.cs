/*
 * Pulses an object about a base scale: it sets the scale, then iTween ping-pongs it to 1.2 times
 * that, 0.5 seconds each way, without end.
 */
using UnityEngine;

/// <summary>
/// 図鑑の気持ちハートを、大きさscaleを中心に拍動させる
/// </summary>
public class FeelingHeartScale : MonoBehaviour
{
    public float scale = 1f;

    public void ScaleTween()
    {
        transform.localScale = new Vector3(scale, scale, scale);
        iTween.ScaleTo(gameObject, iTween.Hash(
            "x", scale * 1.2f, "y", scale * 1.2f, "z", scale * 1.2f,
            "time", 0.5f,
            "easeType", iTween.EaseType.easeInOutQuad,
            "loopType", iTween.LoopType.pingPong
            ));
    }
}
