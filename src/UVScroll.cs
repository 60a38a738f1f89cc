/*
 * Scrolls the main texture diagonally by moving its offset with time, wrapping the offset at 1.
 */
using UnityEngine;
//2Dオブジェクトの画像をスクロールさせるスクリプト
public class UVScroll : MonoBehaviour {
    Renderer texRenderer;
    public float scrollSpeed = 0.1f;	//スクロール速度

    void Start()
    {
        texRenderer = transform.GetComponent<Renderer>();
    }

    void Update()
    {
        // Example: scrollSpeed 0.1 at 12 seconds gives 1.2, wrapped to 0.2, so the offset is (0.2,
        // -0.2).
        float y = Mathf.Repeat(Time.time * scrollSpeed, 1f);
        Vector3 offset = new Vector3(y, -y, 0);
        //マテリアルのオフセットを変化させる
        texRenderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
    }
}
