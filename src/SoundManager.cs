/*
 * Plays background music through audioBGM and sound effects either as one-shots or through the
 * audioSE source, which can be stopped on request. Each play path is gated by a saved on/off
 * setting, SETTING_BGM for music and SETTING_SE for effects. The fade routines are coroutines the
 * caller must start; each ends with the music volume back at 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    public AudioSource audioBGM;                        // BGM用AudioSource
    public AudioSource audioSE;                         //SE用AudioSource

    [Header("BGM")]
    public AudioClip BGM_main;
    public AudioClip BGM_run;
    public AudioClip BGM_sleep;
    public AudioClip BGM_shop;
    public AudioClip BGM_god;
    public AudioClip BGM_title;
    public AudioClip BGM_baby;

    [Header("SE")]
    public AudioClip SE_spray;
    public AudioClip[] SE_duck;
    public AudioClip SE_coin;
    public AudioClip SE_put;
    public AudioClip SE_pon;
    public AudioClip SE_eat;
    public AudioClip SE_countdown;
    public AudioClip SE_whistle;
    public AudioClip SE_heart;
    public AudioClip SE_liftUp;
    public AudioClip SE_petting;
    public AudioClip SE_sendMessage;
    public AudioClip SE_camera;
    public AudioClip SE_switch;
    public AudioClip SE_get;
    public AudioClip SE_levelup;
    public AudioClip SE_evolution;
    public AudioClip SE_select;
    public AudioClip SE_cancel;
    public AudioClip SE_twinkle;
    public AudioClip SE_breakBalloon;
    public AudioClip SE_shock;
    public AudioClip SE_poka;
    public AudioClip SE_acheivement;
    public AudioClip SE_throw;
    public AudioClip SE_page;

    /// <summary>
    /// BGMを再生するメソッド
    /// </summary>
    public void PlayBGM(AudioClip clip)
    {

        // When the BGM setting is off, the clip is not assigned at all, so the previous clip stays
        // on the source.
        if (PlayerPrefsEx.GetBool("SETTING_BGM"))
        {
            audioBGM.clip = clip;
            audioBGM.Play();
        }
    }

    public void StopBGM() {
        if (audioBGM.isPlaying)
        {
            audioBGM.Stop();
        }
    }

    /// <summary>
    /// Works as a toggle: music that is playing is paused, and stopped or paused music resumes only
    /// if the BGM setting is on.
    /// </summary>
    public void PauseBGM() {
        if (audioBGM.isPlaying)
        {
            audioBGM.Pause();
        } else {
            if (PlayerPrefsEx.GetBool("SETTING_BGM"))
               {
                audioBGM.Play();
            }
        }

    }

    /// <summary>
    /// フェードアウト
    /// </summary>
    /// <param name="nextClip">Next clip.</param>
    public IEnumerator FadeOutChangeBGM(AudioClip nextClip)
    {
        // Volume falls by 0.3 per second, so a fade from full volume lasts about 3.3 seconds
        // before the next clip starts.
        while (audioBGM.volume > 0.0f) {
            
            audioBGM.volume -= Time.deltaTime * 0.3f;

            if (audioBGM.volume <= 0.0f) {
                audioBGM.Stop();
                // Volume is reset to 1 before the next clip starts, so it plays at full volume
                // rather than silent.
                audioBGM.volume = 1.0f;
                if (PlayerPrefsEx.GetBool("SETTING_BGM"))
                   {
                    PlayBGM(nextClip);
                }

                yield break;
            }

            yield return null;
        }

    }

    public IEnumerator FadeOutBGM(float _time)
    {
        float time = 0f;

        while (time <= _time)
        {

            // With _time = 2, the volume after one second is Lerp(1, 0, 0.5) = 0.5; the final step
            // may not reach 0 exactly, so the stop and reset after the loop finish the job.
            audioBGM.volume = Mathf.Lerp(1, 0, time / _time);

            time += Time.deltaTime;

            yield return null;
        }

        audioBGM.Stop();
        audioBGM.volume = 1f;
    }

    public IEnumerator FadeInBGM(AudioClip nextClip, float _time)
    {
        audioBGM.volume = 0f;
        // The clip is assigned even when the BGM setting is off, so a later PauseBGM call can
        // start it.
        audioBGM.clip = nextClip;
        if (PlayerPrefsEx.GetBool("SETTING_BGM"))
        {
            audioBGM.Play();
        }

        float time = 0f;

        while (time <= _time)
        {
            audioBGM.volume = Mathf.Lerp(0, 1, time / _time);

            time += Time.deltaTime;

            yield return null;
        }

        audioBGM.volume = 1f;
    }

    public void PlaySE(AudioClip _clip)
    {
        if (PlayerPrefsEx.GetBool("SETTING_SE"))
        {
            // PlayClipAtPoint creates a temporary source at this object's position, so overlapping
            // effects do not cut each other off and cannot be stopped individually.
            AudioSource.PlayClipAtPoint(_clip, this.transform.position);
        }

    }

    /// <summary>
    /// 音楽再生(ループ)＆停止のメソッド
    /// </summary>
    public void PlayStopSE(AudioClip _clip, bool _play)
    {

        // When SE is disabled only a play request is ignored; a stop still ends a loop started
        // before the setting was switched off.
        if (PlayerPrefsEx.GetBool("SETTING_SE") || !_play)
        {
            if (_play)
            {
                audioSE.clip = _clip;
                audioSE.Play();
            }else {
                audioSE.Stop();
                // Clearing the clip after stopping means the next play request always has to
                // supply its own clip.
                audioSE.clip = null;
            }
        }


    }

}
