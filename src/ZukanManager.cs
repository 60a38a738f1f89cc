/*
 * Sets up the picture-book scene on start: it plays the main BGM and creates 53 cards from
 * cardModel under cardBox. Each card gets its index 0 to 52 as myNo before the card's own Start
 * reads its character row.
 */
using UnityEngine;

public class ZukanManager : SingletonMonoBehaviour<ZukanManager>
{
    public GameObject pockleModel;　//配置するポケットモンの姿
    public GameObject pockleBox;　//ポケットモンの姿の保管庫（歩行の邪魔にならないように移動させる場所）
    public GameObject cardModel;　//配置する図鑑カードのもと
    public GameObject cardBox;　//図鑑カードの保管庫
    
	void Start () 
    {
        //BGM開始
        SoundManager.Instance.PlayBGM(SoundManager.Instance.BGM_main);

        //CSVの項目の数だけポケットモンとカードを作成してパネル上に配置する
        for (int i = 0; i < 53; i++)
        {
            GameObject cloneCard = Instantiate(cardModel);
            cloneCard.transform.SetParent(this.cardBox.transform);
            // SetParent keeps the world scale by default, so the local scale is reset to match the
            // parent.
            cloneCard.transform.localScale = new Vector3(1, 1, 1);
            // This is set in the same frame as the instantiate, before the card's Start reads the
            // row.
            cloneCard.GetComponent<AttachZukanCard>().myNo = i;
        }
    }
}
