using UnityEngine;

//オブジェクトを捨てるゾーン
public class DestroyZone : MonoBehaviour
{
    private void OnCollisionEnter(Collision other)
    {
        DebugManager.LogWarning( other.gameObject.name + "を削除(DESTROY ZONE)");
        Destroy(other.gameObject);

        // Clears the pet's follow target when it is the destroyed object, so FollowObj keeps no
        // reference to it. This only happens in Main.
        if (Application.loadedLevelName == "Main" && MainScript.Instance.myPockle.GetComponent<FollowObj>().TargetObj == other.gameObject)
        {
            MainScript.Instance.myPockle.GetComponent<FollowObj>().TargetObj = null;
            MainScript.Instance.myPockle.GetComponent<FollowObj>().TargetPos = new Vector3(0, 0, 0);
        }
    }
}
