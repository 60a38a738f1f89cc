using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class SystemManager : SingletonMonoBehaviour<SystemManager>
{

    public GameObject Transition;

    private CanvasGroup _CanvasGroup;                 //透明度調整のためのコンポーネント

    private void Update()
    {

#if UNITY_EDITOR || UNITY_ANDROID
        // Androidの「戻る」、ESCキーが押された時
        if ( Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.LeftArrow))
        {
            switch (Application.loadedLevelName)
            {
               // ------------- タイトル --------------------
                case "Title":
                    if(WebViewManager.Instance.webPanel.activeSelf) {
                        // WEBビューを閉じる
                        WebViewManager.Instance.CloseWebView();
                    }
                    break;
             // ------------- ホーム --------------------
                case "Main":
                    if (PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") < 4) {
                        // ゲームが始動していない内は処理しない

                    } else {
                        if (WebViewManager.Instance.webPanel.activeSelf)
                        {
                            // WEBビューを閉じる
                            WebViewManager.Instance.CloseWebView();
                        }
                        else if (UIManager.Instance.SettingPanel.activeSelf)
                    {
                        UIManager.Instance.OpenSetting(false);
                    }
                    else if (ScreenShotManager.Instance.ScreenShotPanel.gameObject.activeSelf)
                    {
                        // スクショを閉じる
                        ScreenShotManager.Instance.TakePicture();

                    }
                    else if (UIManager.Instance.pocketBookPanel.activeSelf)
                    {
                        // 他のパネルが開いていない状況であれば図鑑を閉じる
                        UIManager.Instance.CloseAchevementPanel();
                        UIManager.Instance.OpenPocketBook();
                    }
                    else if(UIManager.Instance.rearrangePanel.activeSelf) {
                        if (UIManager.Instance.isOpenItemPanel)
                        {
                            // アイテムパネルを閉める
                            UIManager.Instance.OpenItemPanel(false);
                        }
                        else {
                            // 模様替えを閉める
                            UIManager.Instance.RearrangeInterior(false);
                        }

                    }
                    else if (UIManager.Instance.isOpenMenu)
                    {

                        if (UIManager.Instance.isOpenFoodPanel) {
                            UIManager.Instance.OpenFoodPanel();
                        }
                        if (UIManager.Instance.isOpenLight) {
                            UIManager.Instance.OpenLight();
                        }

                        // 体幹ポケがいるメイン画面で戻るボタンが押されたら、メニュをを閉める
                        UIManager.Instance.OpenMenu();
                    }
                    else
                    {
                        // ダイヤログを表示させずゲームを終了する場合を変更。
                        AdManager.Instance.ShowIntersFinishAdfuri();
                    }
                    }
                    break;
             // ------------- 家画面 --------------------
                case "Room":

                    if (PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") < 5)
                    {
                        // ゲームが始動していない内は処理しない

                    }
                    else
                    {
                        if (WebViewManager.Instance.webPanel.activeSelf)
                        {
                            // WEBビューを閉じる
                            WebViewManager.Instance.CloseWebView();
                        }
                        else if (RoomScript.Instance.roomPanel.activeSelf)
                        {
                            ChangeScean("Main");
                        }
                    }
                    break;
             // ------------- 畑 --------------------
                case "Farm":
                    if (PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") < 5)
                    {
                        // ゲームが始動していない内は処理しない

                    }
                    else
                    {
                        ChangeScean("Main");
                    }
                        break;
             // ------------- ショップ --------------------
                case "Shop":
                    if (PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") < 5)
                    {
                        // ゲームが始動していない内は処理しない

                    }
                    else
                    {
                        if (WebViewManager.Instance.webPanel.activeSelf)
                        {
                            // WEBビューを閉じる
                            WebViewManager.Instance.CloseWebView();
                        }
                        else
                        {
                            ChangeScean("Main");
                        }
                    }
                        break;
            }
        } // esc
#endif
    }


    
    private void FadeTransiton(bool _start,string _scene) {
        _CanvasGroup = Transition.GetComponent<CanvasGroup>();
        Sprite _transitionImage = null;
        switch (_scene) {
            case "Title":
            case "Main":
            _transitionImage = Transition.GetComponent<TransitionControll>().white;
            break;

            case "Room":
            _transitionImage = Transition.GetComponent<TransitionControll>().red;
            break;

            case "Shop":
            _transitionImage = Transition.GetComponent<TransitionControll>().blue;
            break;

            case "Farm":
            _transitionImage = Transition.GetComponent<TransitionControll>().green;
            break;
        }
        Transition.GetComponent<Image>().sprite = _transitionImage;
        Transition.SetActive(true);

        if (_start) {
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "onupdate", "SetAlpha", "oncomplete", "HiddenTransitionPnael", "delay", 0.1));
        } else {
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "onupdate", "SetAlpha"));
        }


    }

    void SetAlpha(float value)
    {
        _CanvasGroup.alpha = value;
    }

    void HiddenTransitionPnael() {
        Transition.SetActive(false);
    }

    private void Awake()
    {
        if (Application.loadedLevelName == "Title")
        {
            Transition.GetComponent<CanvasGroup>().alpha = 0f;
        }
        else {
            FadeTransiton(true, Application.loadedLevelName);
        }
    }

    private void Start()
    {
        if (DataManager.Instance.isDebug)
        {
            Application.LoadLevelAdditive("Debug");
        }

        // vsync無効化（このゲームはPC・ブラウザでは使用しない）
        QualitySettings.vSyncCount = 0;

        // 部屋はヌルヌル動かしたいので60FPSにしてある
        if (Application.loadedLevelName == "Room" || Application.loadedLevelName == "Title")
        {
            Application.targetFrameRate = 60;
        }
        else
        {
            Application.targetFrameRate = 30;
        }

        // 解像度を変更する
        if (PlayerPrefs.GetInt("SETTING_RESOLUTION") != 0)
        {
            int _height = PlayerPrefs.GetInt("SETTING_RESOLUTION");
            float _ratio = (float)_height / (float)Screen.height;

            if (_ratio > 1.0f)
            {
                _ratio = 1.0f;
            }
            int _width = (int)(Screen.width * _ratio);
            Screen.SetResolution(_width, _height, true);
        }
    }


    /// <summary>
    /// シーン変更
    /// </summary>
    public void ChangeScean(string _nextScean)
    {

        if (DataManager.Instance.nowPockleGeneration == 1 && DataManager.Instance.myPockleAge == 0)
        {
            if (Application.loadedLevelName == "Main" || Application.loadedLevelName == "Farm")
            {
                if (_nextScean == "Room" || _nextScean == "Shop")
                {
                    SoundManager.Instance.PlaySE(SoundManager.Instance.SE_duck[0]);
                    return;
                }
            }
        }

        if (PlayerPrefs.GetInt("COMPLETE_TUTORIAL_NUMBER") < 2 && _nextScean == "Farm")
        {
            // 畑に行く条件を満たせていなければ、枝豆畑に行けないようにする
            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_duck[0]);
            return;
        }


        //遷移前の画面によって使用したオブジェクトを破棄する
        switch (Application.loadedLevelName) {

            case "Main":
                // 寝てる場合は位置情報を記録する
                if (DataManager.Instance.isSleeping || DataManager.Instance.myPockleAge == 0)
                {
                    // いつ画面遷移しても寝た位置から始まるようにするため
                    PlayerPrefsEx.SetVector3("MY_POCKLE_SLEEP_POS", MainScript.Instance.myPockle.transform.position);
                    PlayerPrefs.Save();
                }

                if (MainScript.Instance.myPockle != null)
                {
                    MainScript.Instance.myPockle = null;
                }
                if (MainScript.Instance.myPreviousPockle != null)
                {
                    MainScript.Instance.myPreviousPockle = null;
                }
                for (int i = 0; i < MainScript.Instance.myInterior.Length; i++)
                {
                    if (MainScript.Instance.myInterior[i] != null)
                    {
                        MainScript.Instance.myInterior[i] = null;
                    }
                }
                for (int i = 0; i < AssetBundleManager.Instance.gameObjectArray.Length; i++)
                {
                    if (AssetBundleManager.Instance.gameObjectArray[i] != null)
                    {
                        AssetBundleManager.Instance.gameObjectArray[i] = null;
                    }
                }
                break;

            case "Room":

                if (RoomScript.Instance.god != null)
                {
                    RoomScript.Instance.god = null;
                }
                if (RoomScript.Instance.myPreviousPockle != null)
                {
                    RoomScript.Instance.myPreviousPockle = null;
                }
                if (Camera.main.GetComponent<EscapeGame>().myPockle != null)
                {
                    Camera.main.GetComponent<EscapeGame>().myPockle = null;
                }
                break;
            case "Farm":
                if (FarmScript.Instance.god != null)
                {
                    FarmScript.Instance.god = null;
                }
                break;
        }

        // マスクを表示させる
        FadeTransiton(false, _nextScean);

        // 遷移後の画面によって必要なパネル・情報を開く
        switch (_nextScean)
        {
            case "Title":
                CSVManager.Instance.CheckWWWCSV();
                break;
        }

        if (Everyplay.IsRecording())
        {
            Everyplay.StopRecording();
            Everyplay.PlayLastRecording();
        }
        if (Application.loadedLevelName == "Main" || Application.loadedLevelName == "Room" || Application.loadedLevelName == "Farm")
        {
            // バナーを非表示にする
            AdManager.Instance.HideBanner();
        }
        // 保存されている食べ物の数を読み込み直す
        DataManager.Instance.foodValue = PlayerPrefsEx.GetIntArray("ARRAY_FOOD_VALUE");

        // 未使用のアセットをアンロード
        Resources.UnloadUnusedAssets();

        StartCoroutine(LoadNextLevel(_nextScean));

    }

    /// <summary> 指定時間待ってから、シーンを変更 </summary>
    private IEnumerator LoadNextLevel(string _scean)
    {
        yield return new WaitForSeconds(0.6f);
        Application.LoadLevel(_scean);
    }

    public static bool IsHitUI()
    {

        PointerEventData pointer = new PointerEventData(EventSystem.current);
        pointer.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> result = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointer, result);

        return result.Count > 0;
    }

    public void ChangeResolutionOriginal()
    {
        PlayerPrefs.SetInt("SETTING_RESOLUTION", 0);
        Screen.SetResolution(Display.main.systemWidth, Display.main.systemHeight, true);
        ChangeScean("Title");
    }
    public void ChangeResolution750()
    {
        PlayerPrefs.SetInt("SETTING_RESOLUTION", 750);
        ChangeScean("Title");
    }

    public static void PopUpPanel(GameObject panel, bool _isOpen)
    {
        if (_isOpen)
        {
            panel.SetActive(true);
            iTween.ScaleFrom(panel, iTween.Hash("x", 0.8, "y", 0.8, "z", 0.8, "time", 0.4, "easeType", "easeOutBack"));
        }
        else
        {
            panel.SetActive(false);
        }
    }

    public static IEnumerator FadeBlur(bool _isFadein)
    {
        yield return null;
    }

    /// <summary>
    /// fadeTime秒間でイメージを徐々に半透明化する関数
    /// </summary>
    public static IEnumerator FadeImage(GameObject imageObject, float fadeTime, float waitTime, bool display)
    {
        yield return new WaitForSeconds(waitTime);

        Image image = imageObject.GetComponent<Image>();
        float time = 0;

        image.gameObject.SetActive(true);
        if (display)
        {
            while (time <= fadeTime)
            {
                image.color = new Color(1, 1, 1, Mathf.Lerp(0, 1, time / fadeTime));

                time += Time.deltaTime;

                yield return null;
            }
        }
        else
        {
            while (time <= fadeTime)
            {
                image.color = new Color(1, 1, 1, Mathf.Lerp(1, 0, time / fadeTime));

                time += Time.deltaTime;

                yield return null;
            }

            image.gameObject.SetActive(false);
            image.color = new Color(1, 1, 1, 1);
        }
    }

    public static IEnumerator FadeBlack(GameObject imageObject, float fadeTime,float _clearValue, bool display)
    {
        Image image = imageObject.GetComponent<Image>();
        float time = 0;

        imageObject.SetActive(true);
        if (display)
        {
            while (time <= fadeTime)
            {
                image.color = new Color(0, 0, 0, Mathf.Lerp(0, _clearValue, time / fadeTime));

                time += Time.deltaTime;
                if(time > fadeTime) {
                    image.color = new Color(0, 0, 0, _clearValue);
                }

                yield return null;
            }
        }
        else
        {
            while (time <= fadeTime)
            {
                image.color = new Color(0, 0, 0, Mathf.Lerp(_clearValue, 0, time / fadeTime));

                time += Time.deltaTime;

                yield return null;
            }

            imageObject.SetActive(false);
            image.color = new Color(0, 0, 0, 1);
        }
    }
}
