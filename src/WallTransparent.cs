/*
 * Fades a wall in as the main camera moves away along its local z axis: transparent at 23 units or
 * closer, rising to an alpha of 1 at 53.
 */
using UnityEngine;

public class WallTransparent : MonoBehaviour {
    public Color color;
    public float alpha;
	// Use this for initialization
	void Start () {
        color = transform.GetComponent<Renderer>().material.GetColor("_Color");
    }

    // Update is called once per frame
    void Update () {
        // Recomputes only when the distance changes. Example: z of -38 gives alpha (38-23)/30 =
        // 0.5.
        if(alpha != Mathf.Abs(Camera.main.transform.localPosition.z))
        {
            alpha = Mathf.Abs(Camera.main.transform.localPosition.z);
            if (alpha <= 23f)
            {
                color.a = 0;
            }
            else
            {
                color.a = (alpha - 23f) / 30f;
            }
            GetComponent<Renderer>().material.color = color;
        }
	}
}
