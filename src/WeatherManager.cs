/*
 * Sets ambient light, the skybox and, in the Room scene, the sun and room lights from the device
 * time stored in TimeHour and TimeMinute. Start reads the time and applies it once; ChangeWeather
 * uses only the stored fields, so GetTime must run before it for a fresh reading. From 6:00 until
 * 19:00 the ambient colour blends across two time slots, other hours use one fixed colour, and
 * sleeping in Main overrides both with blue.
 */
using UnityEngine;
using System;

public class WeatherManager : SingletonMonoBehaviour<WeatherManager>
{
    public int TimeHour;
    public int TimeMinute;
    //　前回の時間を保存
    public int now;

    //　時間帯判別用のキー
    public const int morning = 360;
    /// <summary>
    /// The keys are minutes after midnight: 360 is 6:00, 900 is 15:00, 1140 is 19:00.
    /// </summary>
    public const int sunset = 900;
    public const int night = 1140;

    public Color lightColor;
    public float lightPower;

    public Material SkyBoxMorning;
    public Material SkyBoxNoon;
    public Material SkyBoxSunset;
    public Material SkyBoxNight;

    public GameObject sunLight;
    public GameObject roomLight;
    public AudioClip LightSwitch;
    public AudioClip Light;

    private void Start()
    {
        GetTime();
        ChangeWeather();
    }

    public void GetTime()
    {
        //　時間を取得
        TimeHour = System.DateTime.Now.Hour;
        TimeMinute = System.DateTime.Now.Minute;
    }
    //Color型の代わり
    public Color ConvertRGB(int R, int G, int B)
    {
        // Channels are 0–255 and alpha is left at 1.
        Color rgbColor = new Color(R / 255f, G / 255f, B / 255f);
        return (rgbColor);
    }

    public void ChangeWeather()
    {
        bool inputSleepData = false;
        if (Application.loadedLevelName == "Main")
        {
            inputSleepData = DataManager.Instance.isSleeping;
        }
        // Example: 14:30 gives 870.
        now = TimeHour * 60 + TimeMinute;
        Color startColor = new Color(1, 1, 1, 1);
        Color endColor = new Color(1, 1, 1, 1);
        int startTimeSlot = 0;
        int endTimeSlot = 0;
        if(now >= morning && now < night)
        {
            if (now < sunset)
            {
                startTimeSlot = morning;
                endTimeSlot = sunset;
                ColorUtility.TryParseHtmlString("#DAE8F2FF", out startColor);
                ColorUtility.TryParseHtmlString("#D3EAD4FF", out endColor);
            }
            else
            {
                startTimeSlot = sunset;
                endTimeSlot = night;
                ColorUtility.TryParseHtmlString("#D3EAD4FF", out startColor);
                ColorUtility.TryParseHtmlString("#CEA27AFF", out endColor);
            }
            // Example: at 870, in the 360–900 slot, t is 510/540, about 0.94, so the colour is
            // close to the end colour.
            lightColor.r = Mathf.Lerp(startColor.r, endColor.r, (float)(now - startTimeSlot) / (float)(endTimeSlot - startTimeSlot));
            lightColor.g = Mathf.Lerp(startColor.g, endColor.g, (float)(now - startTimeSlot) / (float)(endTimeSlot - startTimeSlot));
            lightColor.b = Mathf.Lerp(startColor.b, endColor.b, (float)(now - startTimeSlot) / (float)(endTimeSlot - startTimeSlot));
        }
        else
        {
            // Before 6:00 or from 19:00.
            ColorUtility.TryParseHtmlString("#D2C6B3FF", out lightColor);
        }
        if (inputSleepData)
        {
            ColorUtility.TryParseHtmlString("#45A3FFFF", out lightColor);
        }
        RenderSettings.ambientLight = lightColor;
        if (Application.loadedLevelName == "Room")
        {
            // Both lights are switched off first so that exactly one of them is switched on below.
            sunLight.SetActive(false);
            roomLight.SetActive(false);

            if (now >= morning && now < night)
            {
                sunLight.SetActive(true);
                sunLight.GetComponent<Light>().color = lightColor;
                // Sun angle follows the hour. At 12:00 (now 720): x is 30, y is 187 (integer
                // division), z is -4.
                sunLight.transform.rotation = Quaternion.Euler(
                    -3.5f * now / 60f + 72.00f,
                    (float)(now / 60 + 175),
                    0.500f * now / 60f - 10.00f
                    );
            }
            else
            {
                roomLight.SetActive(true);
            }

            // now/60 is integer division, so power changes once an hour: 9:45 gives 0.36, 13:10
            // gives 1 - 0.52 = 0.48.
            if (TimeHour >= 6 && TimeHour < 13)
            {
                //6:00から徐々に明るく
                lightPower = now/60 * 0.04f;
            }
            else if(TimeHour >= 13 && TimeHour < 19)
            {
                //13:00から徐々に暗く
                lightPower = 1 - now/60 * 0.04f;
            }
            else
            {
                //19:00以降は暗く
                lightPower = 0;
            }
            // The intensity is set even when the sun is inactive, where it is 0.
            sunLight.GetComponent<Light>().intensity = lightPower;
        }

        // The skybox depends on the hour only, not on the scene or sleep state.
        if (TimeHour >= 6 && TimeHour < 10)
        {
            RenderSettings.skybox = SkyBoxMorning;
        }
        else if (TimeHour >= 10 && TimeHour < 16)
        {
            RenderSettings.skybox = SkyBoxNoon;
        }
        else if (TimeHour >= 16 && TimeHour < 19)
        {
            RenderSettings.skybox = SkyBoxSunset;
        }
        else
        {
            RenderSettings.skybox = SkyBoxNight;
        }
    }
    public void LightOff()
    {
        // Flips the room light on each call instead of only switching it off.
        roomLight.SetActive(!roomLight.activeSelf);
    }
}
