/*
 * Flies a heart from near its spawn point to the UI heart goal, then adds a point. The flight time
 * is random between 1 and 2.5 seconds. A sound plays and DataManager adds a point when that time
 * is up, and the heart is destroyed half a second later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HeartScript : MonoBehaviour
{
    private float rand;

    void Start()
    {
        MoveToLevelGage();
    }

    void MoveToLevelGage()
    {
        Vector3[] path;
        path = new Vector3[2];

        //ポケモンのハートからスタート
        float xx = transform.position.x + Random.Range(-10, 10);
        float yy = transform.position.y + Random.Range(-10, 10);
        // The path start is set with z = 0, so the heart flies in the plane of the UI goal.
        path[0].Set(xx,yy,0);

        //経験値ゲージにゴール
        Vector3 goalPos = UIManager.Instance.heartGoalObj.transform.position;
        path[1].Set(goalPos.x, goalPos.y, 0);

        // The same random duration drives both the tween time and the Invoke delay below, so the
        // point is added when the flight ends.
        rand = Random.Range(1f, 2.5f);

        iTween.MoveTo(this.gameObject, iTween.Hash("path", path, "time",rand , "easetype", iTween.EaseType.easeOutQuad));
        Invoke("DeleteHeart", rand);
    }

    void DeleteHeart()
    {
        SoundManager.Instance.PlaySE(SoundManager.Instance.SE_get);
        //ポイント加算
        DataManager.Instance.AddPoint();
        //ハート削除
        Destroy(this.gameObject, 0.5f);
    }
}
