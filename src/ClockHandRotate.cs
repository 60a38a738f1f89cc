/*
 * Sets a clock hand's local Y angle from the system clock once, in Start, so the hand does not
 * move afterwards.
 */
using UnityEngine;

//時計の針を動かすスクリプト(モデルに直接仕込む)
public class ClockHandRotate : MonoBehaviour
{
    public bool isHour;

    public int Value;

    void Start()
    {
        if (isHour == true)
        {
            Value = System.DateTime.Now.Hour;
            // 30° per hour: hour 15 gives 450°, the same as 3 on a 12-hour dial.
            transform.localEulerAngles = new Vector3(0, (30 * Value), 0);
        }
        else
        {
            Value = System.DateTime.Now.Minute;
            transform.localEulerAngles = new Vector3(0, (6 * Value), 0);
        }
    }
}
