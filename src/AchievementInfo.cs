using UnityEngine;

/// <summary>
/// Opens an achievement's detail panel when its state is 2 or higher.
/// </summary>
public class AchievementInfo : MonoBehaviour {
	public int myNo;

	public void OpenAchevementPanel(){
		if (SingletonMonoBehaviour<DataManager>.Instance.getAchievement [myNo] >= 2) {
			string name = SingletonMonoBehaviour<DataManager>.Instance.achieveSheet.sheets[0].list [myNo].Title_Ja;
			string cap = SingletonMonoBehaviour<DataManager>.Instance.achieveSheet.sheets[0].list [myNo].Caption_Ja;
			SingletonMonoBehaviour<UIManager>.Instance.acheivement_subtitle.text = "【No." + myNo + " " + name + "】";
			SingletonMonoBehaviour<UIManager>.Instance.acheivement_text.text = "あなたは\n" + cap + "\nそれをたたえここに表彰しますのじゃ";
			SystemManager.PopUpPanel (SingletonMonoBehaviour<UIManager>.Instance.acheivementPanel, true);
			SingletonMonoBehaviour<UIManager>.Instance.BtnNext_PocketBook.SetActive (false);
			SingletonMonoBehaviour<UIManager>.Instance.BtnBack_PocketBook.SetActive (false);
		}
	}
}
