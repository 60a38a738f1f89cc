/*
 * Converts HSV colours to Unity RGB Colors. The public overload takes an integer hue in degrees
 * and saturation and value from 0 to 255, normalises them, and passes them to the private float
 * overload. That overload checks the ranges and does the sector-based conversion.
 */
using System;
using UnityEngine;

namespace UnityEngine
{
	public static class ColorHSV
	{
		/// <summary>
		/// HSV値でColorを取得
		/// </summary>
		/// <param name="h">hは0～360。範囲外は360で折り返します</param>
		/// <param name="s">sは0～255</param>
		/// <param name="v">vは0～255</param>
		public static Color FromHsv(int h, int s, int v)
		{
			while (h >= 360) h -= 360;
			while (h < 0) h += 360;
			// Saturation and value are clamped rather than wrapped, e.g. s = 300 becomes 255 and
			// then 1.0, while h = -30 wraps to 330.
			if (s > 255) s = 255;
			if (s < 0) s = 0;
			if (v > 255) v = 255;
			if (v < 0) v = 0;
			return FromHsv(h, (float)s / 255, (float)v / 255);
		}

		/// <summary>
		/// HSV空間をUnityのRGB色空間に変換
		/// </summary>
		/// <param name="h">hは0～360。赤が0で順に黄緑青・・・と変化し、360で赤に戻ります</param>
		/// <param name="s">sは0.0～1.0。0だと彩度がゼロで灰色、1.0で最も鮮やかな色</param>
		/// <param name="v">vは0.0～1.0。0だと輝度がゼロで黒、1.0で最も明るい色</param>
		static Color FromHsv(float h, float s, float v)
		{
			if (h > 360) throw new System.ArgumentOutOfRangeException("h", h, "0～360で指定してください。");
			if (h < 0) throw new System.ArgumentOutOfRangeException("h", h, "0～360で指定してください。");
			if (s > 1.0f) throw new System.ArgumentOutOfRangeException("s", s, "0.0～1.0で指定してください。");
			if (s < 0) throw new System.ArgumentOutOfRangeException("s", s, "0.0～1.0で指定してください。");
			if (v > 1.0f) throw new System.ArgumentOutOfRangeException("v", v, "0.0～1.0で指定してください。");
			if (v < 0) throw new System.ArgumentOutOfRangeException("v", v, "0.0～1.0で指定してください。");
			Color ret = Color.clear;
			if (s == 0)
			{
				// Grey: v is rounded to one of 256 steps and used for all three channels.
				int vb = System.Convert.ToInt16(v * 255);
				ret = new Color(vb / 255f, vb / 255f, vb / 255f);
			}
			else
			{
				// Hue picks one of six 60-degree sectors, and f is the position within it; for h =
				// 90, i = 1 and f = 0.5, giving r = v(1 - 0.5s), g = v and b = m.
				int i = (int)(Mathf.Floor(h / 60) % 6);
				float f = (h / 60) - i;
				float m = v * (1 - s);
				float n = v * (1 - f * s);
				float k = v * (1 - (1 - f) * s);
				float r = 0, g = 0, b = 0;
				switch (i)
				{
					case 0:
						r = v; g = k; b = m;
						break;
					case 1:
						r = n; g = v; b = m;
						break;
					case 2:
						r = m; g = v; b = k;
						break;
					case 3:
						r = m; g = n; b = v;
						break;
					case 4:
						r = k; g = m; b = v;
						break;
					case 5:
						r = v; g = m; b = n;
						break;
					default:
						/// ここには来ない
						break;
				}
				ret = new Color(r, g, b);
			}
			return ret;
		}
	}
}
