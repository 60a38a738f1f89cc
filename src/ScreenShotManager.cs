/*
 * Drives Everyplay screen recording and in-game photo capture, and keeps the related UI in step
 * with both. Recording starts after a short delay once the menu and banner are hidden, and stops
 * on button press, app pause or quit, each time restoring the recording mark, stop button and
 * transition tabs. TakePicture is a toggle keyed on Time.timeScale: one call captures the screen
 * and freezes the game behind a preview panel, and the next call resumes it. The capture is
 * written as a PNG, read back into a preview sprite, and its path is kept for the share methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class ScreenShotManager : SingletonMonoBehaviour<ScreenShotManager>
{
    public UnityEngine.UI.Image ScreenShotPanel;

    public UnityEngine.UI.Image ScreenShotFrame;

    public UnityEngine.UI.Image ScreenShotImage;

    private string ScreenShotImagePath;

    // 表示中のプレビュー（次の撮影で解放する）
    private Sprite screenShotSprite;

    float timer = 0f;

    void Start()
    {
        // Movie buttons appear only when the device supports Everyplay and the CSV setting enables
        // it.
        if (Everyplay.IsSupported() && CSVManager.Instance.isEnableEveryPlay)
         {
            UIManager.Instance.Btn_Menu_Movie.SetActive(true);
            UIManager.Instance.Btn_Watch_Movie.SetActive(true);
            DebugManager.Log("EveryPlay対応");
           
        }else {
            UIManager.Instance.Btn_Menu_Movie.SetActive(false);
            UIManager.Instance.Btn_Watch_Movie.SetActive(false);
            DebugManager.Log("EveryPlay対応していません");
        }
    }

    void Update() {
        timer += Time.deltaTime;
        if (timer >= 1f) {
            // Subtracting rather than zeroing keeps the leftover time, so the mark blinks at a
            // steady one-second rhythm even when frames overshoot.
            timer -= 1f;
        
            if (Everyplay.IsRecordingSupported() && Everyplay.IsRecording()) {
                // Flipping activeSelf makes the mark blink only while a recording is in progress.
                UIManager.Instance.recordingMark.SetActive(!UIManager.Instance.recordingMark.activeSelf);
            }
        }
    }

    void OnApplicationPause(bool pause) {
        if (pause && Everyplay.IsRecording())
        {
            Everyplay.StopRecording();
            UIManager.Instance.recordingMark.SetActive(false);
            UIManager.Instance.btnStopRecording.SetActive(false);
            UIManager.Instance.transitionTabs.SetActive(true);
            
        }
    }

    void OnApplicationQuit() {

        if (Everyplay.IsRecording())
        {
            Everyplay.StopRecording();
            UIManager.Instance.recordingMark.SetActive(false);
            UIManager.Instance.btnStopRecording.SetActive(false);
            UIManager.Instance.transitionTabs.SetActive(true);

        }
    }

    public void RecordMovie() {

        if (Everyplay.IsRecordingSupported()) {

            if (Everyplay.IsRecording())
            {
                StopRecord();
            }
            else
            {
                // OpenMenu toggles the menu, so calling it while isOpenMenu is true closes the
                // menu before recording begins.
                if (UIManager.Instance.isOpenMenu)
                {
                    UIManager.Instance.OpenMenu();
                }

                // バナーを非表示にする
                AdManager.Instance.HideBanner();

                // 少し間を開ける
                Invoke("StartRecord", 0.6f);
            }

        } else {
            // Everyplay is not supported on this device
            DebugManager.Log("Everyplay is not supported on this device.");
        }
    }

    /// <summary>
    /// Runs through Invoke from RecordMovie, 0.6 seconds after the menu and banner were hidden.
    /// </summary>
    public void StartRecord() {

        Everyplay.StartRecording();

        UIManager.Instance.recordingMark.SetActive(true);
        UIManager.Instance.btnStopRecording.SetActive(true);
        UIManager.Instance.transitionTabs.SetActive(false);
    }


	public void StopRecord() {

        Everyplay.StopRecording();
        // The clip just recorded is opened for playback straight after stopping.
        Everyplay.PlayLastRecording();

        UIManager.Instance.recordingMark.SetActive(false);
        UIManager.Instance.btnStopRecording.SetActive(false);
        UIManager.Instance.transitionTabs.SetActive(true);
    
    }

    public void PlayMovie() {

        if (Everyplay.IsSupported()) {
            Everyplay.PlayLastRecording();
        }
    }

    public void TakePicture () {

        // A nonzero time scale means no preview is showing, so this branch takes a photo; a frozen
        // game means the preview is open and this call closes it.
        if (Time.timeScale != 0.0f)
		{
            if(CameraManager.Instance) {
                // Zeroing both orbit speeds halts any camera drift so it does not carry over into
                // the frozen preview.
                CameraManager.Instance.orbitSpeedX = 0.0f;
                CameraManager.Instance.orbitSpeedY = 0.0f;
            }

            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_camera);

            // Hidden in the same frame that the capture coroutine starts, so the main panel is
            // already off when pixels are read at end of frame.
            UIManager.Instance.mainPanel.SetActive(false);

            GetScreenshot();

			// Freezing is delayed so the capture coroutine, which waits for the end of frame, can
			// finish before time stops.
			this.Invoke("DisplayCanvas", 0.05f);

            AdManager.Instance.HideBanner();

        }else {
            Time.timeScale = 1.0f;

            // PauseBGM resumes music that DisplayCanvas paused, provided the BGM setting is on.
            SoundManager.Instance.PauseBGM();

            UIManager.Instance.mainPanel.SetActive(true);

            ScreenShotPanel.gameObject.SetActive(false);
        }
    }

    private void DisplayCanvas() {

        Time.timeScale = 0f;

        // PauseBGM toggles, so here it pauses the music that was playing when the photo was taken.
        SoundManager.Instance.PauseBGM();

        ScreenShotPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// スクリーンショットの取得例。
    /// </summary>
    private void GetScreenshot()
    {
        // ファイル名
        string fileName = "image.png";

        // コルーチン開始
        this.StartCoroutine(this.SaveScreenCaptureImage(fileName));
    }

    /// <summary>
    /// スクリーンショットを撮って保存するコルーチン。
    /// </summary>
    private IEnumerator SaveScreenCaptureImage(string fileName)
    {
        // 保存先フォルダのパス
        string filePath = Application.persistentDataPath + "/screenshot/";

        // 保存先フォルダがなければ作成
        if (!Directory.Exists(filePath))
            Directory.CreateDirectory(filePath);

        // フレームの描画終了まで待機
        yield return new WaitForEndOfFrame();

        // 保存先のパス
        ScreenShotImagePath = filePath + fileName;

        // テクスチャを作成
        Texture2D screenShotTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        // ReadPixels copies from the current render target, so it must run after
        // WaitForEndOfFrame, once the frame is fully drawn.
        screenShotTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

        screenShotTexture.Apply();

        // 画像に変換
        byte[] imageBytes = screenShotTexture.EncodeToPNG();

        // 保存 (I/O処理に入る為、同期的に処理される)
        File.WriteAllBytes(ScreenShotImagePath, imageBytes);

        // アロケーションされたメモリを解放
        Destroy(screenShotTexture);

        // Reloads the file just written rather than reusing the texture that was destroyed above.
        DisplayScreenshot();
    }

    /// <summary>
    /// スクリーンショットを表示させる。
    /// </summary>
    private void DisplayScreenshot()
    {
        // 画像を読み込む (I/O処理に入る為、同期的に処理される)
        byte[] imageBytes = File.ReadAllBytes(ScreenShotImagePath);

        // 読み込んだ画像をテクスチャに適用
        Texture2D screenShotTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        // LoadImage resizes the texture to the PNG's own dimensions, which match the screen size
        // at capture time.
        screenShotTexture.LoadImage(imageBytes);

        // 非表示にしていたオブジェクトの取得
        UnityEngine.UI.Image subImage = ScreenShotImage.GetComponent<UnityEngine.UI.Image>();
        UnityEngine.UI.Image frameImage = ScreenShotFrame.GetComponent<UnityEngine.UI.Image>();

        // 写真がはみ出ないように大きさを調整
        float screen_aspectRatio = (float)Screen.width / (float)Screen.height;
        // The preview height is fixed at 600 and the width follows the screen aspect; for example,
        // 1920x1080 gives (int)(600 * 1.777) = 1066, and the frame becomes 1076x610, leaving a
        // 5-unit border on each side.
        int sub_image_height = 600;
        int sub_image_width = (int)(sub_image_height * screen_aspectRatio);
        subImage.GetComponent<RectTransform>().sizeDelta = new Vector2(sub_image_width, sub_image_height);
        frameImage.GetComponent<RectTransform>().sizeDelta = new Vector2(sub_image_width + 10, sub_image_height + 10);

        // 前のプレビューのテクスチャとスプライトを解放
        if (screenShotSprite)
        {
            // The texture is destroyed before the sprite because the sprite has to still exist for
            // its texture reference to be read; this frees the previous capture's texture and
            // sprite.
            Destroy(screenShotSprite.texture);
            Destroy(screenShotSprite);
        }

        // テクスチャを反映
        Sprite sp = Sprite.Create(screenShotTexture, new Rect(0f, 0f, Screen.width, Screen.height), Vector2.zero);
        subImage.sprite = sp;
        screenShotSprite = sp;
    }

    //======================================================================
    //------------------- メニュー画面 ---------------------------
    //======================================================================
    public void ShareImage() {
        // SOCIAL--------
        SocialConnector.Share("【Android/iPhoneアプリ】おじぽっくる育成BOX #おじぽ育成", "http://app.example/share", ScreenShotImagePath);
    }

    //======================================================================
    //------------------- 撮影画面 ---------------------------
    //======================================================================

    public void ShareTwitter()
    {
        Texture2D screenShotTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenShotTexture.LoadImage(File.ReadAllBytes(ScreenShotImagePath));

        // SOCIAL--------
        SocialConnector.Share("【Android/iPhoneアプリ】おじぽっくる育成BOX #おじぽ育成", "http://app.example/share", ScreenShotImagePath);

        Destroy(screenShotTexture);
    }

    public void ShareInstagram()
    {
        Texture2D screenShotTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenShotTexture.LoadImage(File.ReadAllBytes(ScreenShotImagePath));

        // SOCIAL--------
        SocialConnector.Share("【Android/iPhoneアプリ】おじぽっくる育成BOX #おじぽ育成", "http://app.example/share", ScreenShotImagePath);

        Destroy(screenShotTexture);
    }
}
