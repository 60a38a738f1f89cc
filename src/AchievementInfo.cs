/*
 * Shows the award panel for achievement myNo only once its getAchievement state is 2 or more,
 * filling it from row myNo of the first sheet and hiding the pocket book's next and back buttons.
 */
using UnityEngine;

public class AchievementInfo : MonoBehaviour {
	public int myNo;

	public void OpenAchevementPanel(){
		if (DataManager.Instance.getAchievement [myNo] >= 2) {
			string name = DataManager.Instance.achieveSheet.sheets[0].list [myNo].Title_Ja;
			string cap = DataManager.Instance.achieveSheet.sheets[0].list [myNo].Caption_Ja;
			UIManager.Instance.acheivement_subtitle.text = "【No." + myNo + " " + name + "】";
			UIManager.Instance.acheivement_text.text = "あなたは\n" + cap + "\nそれをたたえここに表彰しますのじゃ";
			SystemManager.PopUpPanel (UIManager.Instance.acheivementPanel, true);
			UIManager.Instance.BtnNext_PocketBook.SetActive (false);
			UIManager.Instance.BtnBack_PocketBook.SetActive (false);
		}
	}
}
