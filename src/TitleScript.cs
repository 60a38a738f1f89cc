/*
 * Drives the title screen. On start it plays the title BGM, fades the cover away and drops the
 * logo in with a bounce. When a saved interior setting exists, it also creates one preload object
 * per distinct interior asset. TransitNextScean picks the next scene from tutorial progress.
 */
using UnityEngine;
using System.Collections.Generic;

public class TitleScript : MonoBehaviour {
  /*** GameObject ***/

   public GameObject  logo;

   public GameObject  ColorCover; //フェード用GameObject

   List<string> assetPath;
   //タイトル、シーンを抜けるまでの間の処理

   void Start () {
     /*** BGM再生 ***/
    SoundManager.Instance.PlayBGM(SoundManager.Instance.BGM_title);
     //コルーチンでフェードイン処理を呼び出しfalseで明けていく演出
     StartCoroutine( SystemManager.FadeImage( ColorCover,1.5f,0.0f, false ));

    //イージングの設定
    iTween.MoveFrom(logo, iTween.Hash("y", 600, "easeType", iTween.EaseType.easeOutBounce, "Time", 2, "islocal", true, "delay", 0.5));

    //起動時インテリア全体データ生成//======================
    if (PlayerPrefs.HasKey("ARRAY_INTERIOR_SETTING")) {

       PreLoadInterior();

    }
    //==========================================================

   }



   public void TransitNextScean () {
     SoundManager.Instance.PlaySE(SoundManager.Instance.SE_duck[2]);
     // GetInt returns 0 for a missing key, so a player with no recorded tutorial progress goes to
     // Room.
     if(PlayerPrefs.GetInt ("COMPLETE_TUTORIAL_NUMBER") >= 1){
       SystemManager.Instance.ChangeScean("Main");
     }else{
       SystemManager.Instance.ChangeScean("Room");
     }
  }

  void PreLoadInterior () {
    assetPath = new List<string> ();
    if (PlayerPrefs.HasKey ("ARRAY_INTERIOR_SETTING")) {//ARRAY_INTERIORがあるときだけ発動
			// Entries are separated by '|' and each holds a category and then an asset name
			// separated by ','; any fields after the second are not used here.
			string[] data = PlayerPrefs.GetString ("ARRAY_INTERIOR_SETTING").Split ('|');
			for (int i = 0; i < data.Length; i++) {

				// A trailing or doubled '|' gives empty entries, which are skipped.
				if (data[i] == "") {
	    			DebugManager.Log("空白のため飛ばす");
					continue;
  			  }

				string[] goodsInfo = data[i].Split (',');
				string category = goodsInfo [0];
				string assetName = goodsInfo [1];
        //リストに指定アドレスの情報が既にあれば新規アセットじゃないため生成を飛ばす、新規だった場合リストに情報を追加

        string targetAssetPath = category+ "/" + assetName;

         bool skip = false;
        // Linear scan of the paths already queued; for example, 'Chair,A|Chair,A|Desk,B' creates
        // two preload objects.
        for(int j=0;j < assetPath.Count;j++){
          if(targetAssetPath == assetPath[j]){
            DebugManager.Log("同一アセットのため省略"+ targetAssetPath);
            skip = true;
          }
        }

        if(!skip){
          assetPath.Add (targetAssetPath);
          // Each new object gets a TitlePreLoadInterior component with the entry's category and
          // asset name set on it.
          GameObject preLoadSetter = new GameObject("preload:"+ assetName );
          preLoadSetter.AddComponent<TitlePreLoadInterior>().myCategory = category;
          preLoadSetter.GetComponent<TitlePreLoadInterior>().myAssetName = assetName;
        }



  		}

    }
  }

}
