/*
 * Grows the balloon to three times the pet's stored scale and then pulses it, while copying the
 * world rotation of the pet's nose bone. The nose is looked up in Start and looked up again in
 * Update until a pet exists, so the balloon can be spawned before the pet.
 */
using UnityEngine;

//ポケルの鼻の向きに合わせて膨らむ風船
public class BalloonSize : MonoBehaviour
{
    GameObject myPockleNose;

    void Start()
    {
        // Example: with myPockleScale 0.5, the first tween grows to 1.5 over 3 seconds after a
        // 1-second delay, and the second ping-pongs the scale toward 1 over 1.5 seconds each way.
        float maxScale = DataManager.Instance.myPockleScale * 3f;
        float growTime = DataManager.Instance.myPockleScale * 6f;
        iTweenExtention.SerialPlay(gameObject, new object[]
        {
            new iTweenAction(iTween.ScaleTo),
            iTween.Hash("x", maxScale, "y", maxScale, "z", maxScale, "time", growTime, "easeType", "easeInOutQuad", "delay", 1),
            new iTweenAction(iTween.ScaleTo),
            iTween.Hash("x", 1, "y", 1, "z", 1, "loopType", "pingPong", "time", growTime / 2f, "easeType", "easeInOutQuad")
        });

        if (MainScript.Instance.myPockle)
        {
            myPockleNose = MainScript.Instance.myPockle.transform.Find("metarig/hips/spine/neck/head/nose").gameObject;
            transform.eulerAngles = myPockleNose.transform.eulerAngles;
        }
    }

    void Update()
    {
        if (myPockleNose == null)
        {
            if (MainScript.Instance.myPockle)
            {
                myPockleNose = MainScript.Instance.myPockle.transform.Find("metarig/hips/spine/neck/head/nose").gameObject;
            }
        }
        else
        {
            // Only rotation is copied, not parenting, so the balloon keeps its own position and
            // turns with the nose.
            transform.eulerAngles = myPockleNose.transform.eulerAngles;
        }
    }
}
