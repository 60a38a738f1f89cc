/*
 * Makes a soap bubble from pointer input in three phases that share the bubble field across
 * frames. A press whose ray hits FloorLayer within 100 units spawns the bubble prefab. Holding
 * grows it, and releasing gives it a small random push. The bubble is then forgotten, so the next
 * press starts a new one.
 */
using UnityEngine;

public class ToyCreator : MonoBehaviour
{
    private RaycastHit hit;
    private Ray ray;
    [SerializeField] public LayerMask FloorLayer;
    private GameObject bubble;
    private float bubbleScale;

    //プレイヤーのタッチ操作でシャボン玉を作って飛ばす
    void Update()
    {
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        //シャボン玉生成
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit, 100, FloorLayer))
        {
            //Rayと床面の交点を始点にしてシャボン玉を生み出す
            float yrad = Camera.main.transform.parent.eulerAngles.x * Mathf.Deg2Rad;
            // The main camera must have a parent, whose x pitch sets the pull-back distance. For
            // example, a pitch of 30 degrees gives sin 0.5, so the length is 6. The point then
            // moves 6 units back along the view ray toward the camera.
            float length = 3 / Mathf.Sin(yrad);
            Vector3 ShabonPos = hit.point;
            ShabonPos -= Vector3.Normalize(hit.point - Camera.main.transform.position) * length;
            // Clamping x and z to -6..6 and fixing y at 3 keeps every new bubble over the play
            // area at a set height.
            ShabonPos.x = Mathf.Clamp(ShabonPos.x, -6, 6);
            ShabonPos.y = 3;
            ShabonPos.z = Mathf.Clamp(ShabonPos.z, -6, 6);
            string path = "Prefab/Toy/bubble";
            if (Resources.Load(path))
            {
                bubble = Instantiate(Resources.Load(path)) as GameObject;
                bubble.transform.position = ShabonPos;
                // The hold branch below also runs in the press frame, so the first scale applied
                // is 1 plus that frame's delta time.
                bubbleScale = 1;
            }
        }


        //シャボン玉を大きくする
        if (Input.GetMouseButton(0))
        {
            if (bubble)
            {
                // Scale grows by 1 per second held. For example, holding for 2 seconds takes the
                // bubble from 1 to about 3.
                bubbleScale += 1f * Time.deltaTime;
                bubble.transform.localScale = new Vector3(bubbleScale, bubbleScale,　bubbleScale);
            }
        }


        //シャボン玉を飛ばす
        if (Input.GetMouseButtonUp(0))
        {
            if (bubble)
            {
                //ランダムな方向にちょっとだけ吹き飛ばす
                float xx = Random.Range(-0.2f, 0.2f);
                float yy = Random.Range(-0.2f, 0.2f);
                float zz = Random.Range(-0.2f, 0.2f);
                // Each force component is a random value from -0.2 to 0.2. The prefab must carry a
                // Rigidbody, or this call throws.
                bubble.GetComponent<Rigidbody>().AddForce(new Vector3(xx, yy, zz));
            }
            // The reference is cleared on every release, even when no bubble exists, so a hold
            // never continues growing an earlier bubble.
            bubble = null;
        }

    }
}
