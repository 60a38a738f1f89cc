/*
 * Opens the detail view for one catalogue entry. If this pet number is unlocked, it fills the
 * detail box with the name and caption from the "Character" sheet, shows which earlier form it
 * grows from, and instantiates a textured UI model under the detail anchor. A locked entry only
 * plays a sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZukanInfo : MonoBehaviour
{
    public int myPosNo;

    public int myPockleNo;

    public Text noText;
    public Text nameText;

    public void OpenDetail()
    {
        // A positive getPockle value for this number unlocks the entry.
        if (DataManager.Instance.getPockle[myPockleNo] > 0)
        {
            string myJapaneseName = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[myPockleNo].Name_Ja;
            string myEnglishName = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[myPockleNo].Name_En;
            string myCaption = DataManager.Instance.characterSheet.sheets.Find(s => s.name.Equals("Character")).list[myPockleNo].Caption_Ja;

            UIManager.Instance.pockleDetailBox.SetActive(true);
            UIManager.Instance.detailNameText.text = "No." + myPockleNo + " " + myJapaneseName;
            UIManager.Instance.detailCaptionText.text = "" + myCaption;

            //孵化前のポケルから成長する場合pockledetailの窓の下半分に表示されるもの
            if (myPockleNo >= 1 && myPockleNo < 45)
            {
                int prePockleNo = 0;
                if (myPockleNo >= 1 && myPockleNo < 5)
                {
                    prePockleNo = 0;
                }
                else if (myPockleNo >= 5 && myPockleNo < 15)
                {
                    prePockleNo = 1;
                }
                else if (myPockleNo >= 15 && myPockleNo < 25)
                {
                    prePockleNo = 2;
                }
                else if (myPockleNo >= 25 && myPockleNo < 35)
                {
                    prePockleNo = 3;
                }
                else if (myPockleNo >= 35 && myPockleNo < 45)
                {
                    prePockleNo = 4;
                }
                UIManager.Instance.prePockleImage.gameObject.SetActive(true);
                UIManager.Instance.prePockleImage.sprite = UIManager.Instance.prePockleSprite[prePockleNo];
                UIManager.Instance.prePockleText.gameObject.SetActive(true);
                // This name comes from sheets[0] by index, while the names above come from the
                // sheet found by the name "Character".
                UIManager.Instance.prePockleText.text = DataManager.Instance.characterSheet.sheets[0].list[prePockleNo].Name_Ja + "\nから成長";
            }
            else //それ以外の時は非表示
            {
                UIManager.Instance.prePockleImage.gameObject.SetActive(false);
                UIManager.Instance.prePockleText.gameObject.SetActive(false);
            }
            UIManager.Instance.OpenZukanDetail(true);
            // RotateZukanPockle turns whatever displaying_MyPockle holds, so the new model becomes
            // the one that rotates.
            UIManager.Instance.displaying_MyPockle = Instantiate(UIManager.Instance.pockleModel_UI);//ゲーム内の予備ポケル
            PockleManager.Instance.SelectTexture(UIManager.Instance.displaying_MyPockle, myEnglishName);
            // Setting transform.parent keeps the world transform, so local position, rotation and
            // scale are set afterwards.
            UIManager.Instance.displaying_MyPockle.transform.parent = UIManager.Instance.detailPocklePos.transform;
            UIManager.Instance.displaying_MyPockle.transform.localPosition = new Vector3(0, -80, -200);
            UIManager.Instance.displaying_MyPockle.transform.eulerAngles = new Vector3(0, 120, 0);
            UIManager.Instance.displaying_MyPockle.transform.localScale = new Vector3(150, 150, 150);
            UIManager.Instance.displaying_MyPockle.name = myEnglishName;
        }
        else
        {
            // A locked entry plays the first duck sound and opens nothing.
            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_duck[0]);
        }
    }
}
