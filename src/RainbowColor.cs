using UnityEngine;
using UnityEngine.UI;

public class RainbowColor : MonoBehaviour
{
    float hue;
    Image _image;
    Color _color;

    void Start()
    {
        _image = GetComponent<Image>();
    }

    void Update()
    {
        ChangeColor();
    }

    void ChangeColor()
    {
        int cycleSeconds = 2;//何秒かけて1周するか
        // Uses integer division: cycleSeconds 2 gives 180° per second, and one that does not divide
        // 360 is truncated. Hue falls and wraps to stay above zero.
        hue -= Time.deltaTime * (360 / cycleSeconds);
        if (hue <= 0f)
        {
            hue += 360f;
        }
        _color = ColorHSV.FromHsv((int)hue, 50, 255);
        _image.color = _color;
    }
}
