/*
 * Runs a typewriter-style novel dialogue box. DisplayText picks a starting row and opens the
 * panel. NextText reads that row's method, speaker and Japanese text from DataManager's novel
 * sheet for sheetNo, and Update then reveals the text one character at a time. textNo, nextText,
 * textLength and IsShowingText carry the state between these methods and across frames. Calling
 * NextText while text is still revealing finishes it instead of advancing. DirectDeisplayText
 * shows a given name and text without reading the sheet.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextManager : SingletonMonoBehaviour<TextManager>{

  // 専用の名前
  [Header("ゲームオブジェクト")]
  public GameObject NovelPanel;
  public GameObject NovelName_satoko;
  public GameObject NovelName_god;
  public GameObject NovelArrow;

  [Header("UIオブジェクト")]
  public Text NovelText;
  public Image NovelBackground;

  [Header("スプライト")]
  public Sprite God_BG, Satoko_BG, Other_BG;//ネームプレート

  [ReadOnlyAttribute][Header("可変データ")]//動的に保存されるデータ
  public int startNo, textNo, endNo, textLength;//メッセージのNo、終了時の段落数
  [ReadOnlyAttribute]
  public string nextName, nextText, nextMethod;
  [ReadOnlyAttribute]
  public bool IsShowingText;

  private float timer;//テキストを一文字ずつ表示するタイマー

  [Header("設定データ")]
  public int sheetNo;//現在のシーン番号

  /*********************************/
  /* ノベルパートの処理              */
  /*********************************/

  void Update () {

    // テキストが表示中であればテキストを切り替える
    if (IsShowingText) {
      timer += Time.deltaTime;

      // 一文字ずつ表示されるように
      if (timer > 0.04) {
        textLength++;
        NovelText.text = nextText.Substring(0, textLength);
        timer = 0;

        /*** 表示待ち、表示中フラグの切り替え ***/
        // テキスト表示が完了し、次のテキストを待つ。
        if (textLength >= nextText.Length) {
          // Tutorial text gets no next arrow.
          if (nextName != "tutorial") {
            NovelArrow.SetActive(true);
          }
          IsShowingText = false;

          // Row 0 is not advanced, which leaves textNo at 0 so the following NextText call closes
          // the panel.
          if (textNo == 0) {
          } else {
            // テキスト番号を切り替える
            textNo++;
          }
        }
      }
    }
  }

  /*********************************/
  /* ノベルパートの処理              */
  /*********************************/

  // 指定された段落のテキストを表示し始める処理
    public void DisplayText(int _start){
      startNo = _start;
      textNo = _start;
      NovelPanel.SetActive(true);
      NextText();
    }

    // 次のテキストを表示する処理
    public void NextText() {
      /*** テキストの終了 ***/
      if(textNo == 0 && IsShowingText == false){//最後のテキスト終了時にnextTextNo = 0になる
        CloseText();
        return;
      }

      /*** テキスト進行 ***/
      // ネクストアローを消灯
      NovelArrow.SetActive(false);

      iTween.MoveBy(NovelArrow, iTween.Hash("y", -0.2f, "easeType", "easeOutQuad", "loopType", "pingPong", "Time", 0.35f));

      // 現在のテキストを全て表示する
      if(IsShowingText == false) {
        if(textNo != startNo){
          // The first row of a passage opens silently; later rows play the send sound.
          SoundManager.Instance.PlaySE(SoundManager.Instance.SE_sendMessage);
        }
        NovelText.text = string.Empty;
        /*** エクセルから情報を取得 ***/
        //別メソッドを呼び出し
        nextMethod = DataManager.Instance.novelSheet.sheets[sheetNo].list[textNo].Method;
        if(nextMethod != string.Empty){
          // SendMessage calls a method of that name on this GameObject's components, and it runs
          // before this row's speaker and text are read.
          SendMessage(nextMethod);
        }
        // Appending string.Empty turns a null Character into an empty string, so the name
        // comparisons below still work.
        nextName = DataManager.Instance.novelSheet.sheets[sheetNo].list[textNo].Character + string.Empty;

        ChangeNovelName();

        nextText = DataManager.Instance.novelSheet.sheets[sheetNo].list[textNo].Text_Ja;
        //表示位置を決める
        if(nextName == "tutorial"){
          TextPos(2);
        }else if(nextName == "サトコ" || nextName == "神ぽっくる" || nextName == "？？？？"){
          TextPos(1);
        }else{
          TextPos(0);
        }

        // 表示テキストがなければノベルパートを終了
        if(nextText == string.Empty) {
          CloseText();
        } else {
          /*** テキストの表示処理 ***/
          // テキストの段落,　１文字だけ表示された状態で止める
          textLength = 0;
          if(nextName == "tutorial"){
            // Tutorial text starts one character short of full, so the next tick in Update shows
            // it whole.
            textLength = nextText.Length -1;
          }

          // テキストが表示中であることを示すフラグを立てる
          IsShowingText = true;
        }

      } else {
        // 現在表示中のテキストを表示しきる
        textLength = nextText.Length -1;
      }
    }

    /// <summary>
    /// Types 0 and 1 both place NovelBox at y -270, while type 2 centres it; any other value leaves
    /// it where it is.
    /// </summary>
    public void TextPos(int posType){// 0がメッセージ　1がサトコ　2が中央表示
      switch(posType){
      case 0:
        NovelPanel.transform.FindChild("NovelBox").transform.localPosition = new Vector3(0,-270f,0);
        break;
      case 1:
        NovelPanel.transform.FindChild("NovelBox").transform.localPosition = new Vector3(0,-270f,0);
        break;
      case 2:
        NovelPanel.transform.FindChild("NovelBox").transform.localPosition = new Vector3(0,0,0);
        break;
      }
    }

    private void ChangeNovelName(){
      if(nextName == "サトコ"){
        NovelName_satoko.SetActive(true);
        NovelName_god.SetActive(false);
        NovelBackground.sprite = Satoko_BG;
      }else if(nextName == "神ぽっくる"){
        NovelName_satoko.SetActive(false);
        NovelName_god.SetActive(true);
        NovelName_god.SetActive(true);
        NovelBackground.sprite = God_BG;
      }else if(nextName == "？？？？"){
        // The god plate is switched on and then off, so for this name both plates end up hidden
        // and the Other_BG background is used.
        NovelName_satoko.SetActive(false);
        NovelName_god.SetActive(true);
        NovelName_god.SetActive(false);
        NovelBackground.sprite = Other_BG;
      }else{
        NovelName_satoko.SetActive(false);
        NovelName_god.SetActive(false);
        NovelBackground.sprite = Other_BG;
      }
    }

    /// <summary>
    /// IsShowingText is not cleared here; both calls in NextText reach this only when it is already
    /// false.
    /// </summary>
    private void CloseText(){
      textLength = 0;
      startNo = 0;
      textNo = 0;
      endNo = 0;
      NovelPanel.SetActive(false);
    }


  /*********************************/
  /* ノベルパートの処理              */
  /*********************************/
  public void DirectDeisplayText(string _name,string _text){
    // Empty text is ignored, and a call made while text is still revealing is dropped. The sheet
    // counters are left alone, so with textNo at 0, as CloseText leaves it, the next NextText call
    // closes the panel.
    if(_text != string.Empty){
      NovelPanel.SetActive(true);
      if(IsShowingText == false) {
        NovelText.text = string.Empty;
        nextName = _name;
        ChangeNovelName();
        nextText = _text;
        TextPos(1);
        textLength = 0;
        if(nextName == "tutorial"){
          textLength = nextText.Length -1;
        }

        IsShowingText = true;
      }
    }
  }
}
