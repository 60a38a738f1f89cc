using UnityEngine;

namespace UnityEngine
{
	public static class ColorExtension
	{
		/// <summary>
		/// 色合い（h）の値
		/// </summary>
		/// <param name="c">Unity Colorの値</param>
		/// <returns>色合い（h）</returns>
		/// <remarks>
		/// 参考：http://ja.wikipedia.org/wiki/HSV%E8%89%B2%E7%A9%BA%E9%96%93
		/// </remarks>
		public static int h(this Color c)
		{
			float mn = Mathf.Min(c.r, c.g, c.b);
			float mx = Mathf.Max(c.r, c.g, c.b);

			// 黒の場合は0を返す
			if (mx == 0.0f) { return 0; }
			// 無彩色の場合は0を返す
			if (mx == mn) { return 0; }

			float ret = 0;
			if (mx == c.r)
			{
				// With red largest this can go negative, e.g. r 1, g 0, b 0.5 gives -30, shifted
				// to 330 below.
				ret = 60 * (c.g - c.b) / (mx - mn);
			}
			else if (mx == c.g)
			{
				ret = 60 * (c.b - c.r) / (mx - mn) + 120;
			}
			else if (mx == c.b)
			{
				ret = 60 * (c.r - c.g) / (mx - mn) + 240;
			}
			if (ret < 0) { ret += 360; }
			return (int)Mathf.Round(ret);
		}

		/// <summary>
		/// 色の鮮やかさ（s）の値
		/// </summary>
		/// <param name="c">Unity Colorの値</param>
		/// <returns>色の鮮やかさ（s）</returns>
		/// <remarks>
		/// 参考：http://ja.wikipedia.org/wiki/HSV%E8%89%B2%E7%A9%BA%E9%96%93
		/// </remarks>
		public static int s(this Color c)
		{
			float mn = Mathf.Min(c.r, c.g, c.b);
			float mx = Mathf.Max(c.r, c.g, c.b);
			// 黒の場合は0を返す
			if (mx == 0.0f) { return 0; }
			// Truncates rather than rounds, e.g. r 1, g 0.5, b 0.5 gives 127.
			return (int)(255 * (mx - mn) / mx);
		}

		/// <summary>
		/// Color色の明るさ（v）の値
		/// </summary>
		/// <param name="c">Unity Colorの値</param>
		/// <returns>明るさ（v）</returns>
		/// <remarks>
		/// 参考：http://ja.wikipedia.org/wiki/HSV%E8%89%B2%E7%A9%BA%E9%96%93
		/// </remarks>
		public static int v(this Color c)
		{
			return (int)(255 * Mathf.Max(c.r, c.g, c.b));
		}

		/// <summary>
		/// Round-trips through integer HSV, so values snap to whole steps; hue wraps while s and v
		/// clamp at 0 and 255. Alpha is kept.
		/// </summary>
		public static Color Offset(this Color c, int offsetH, int offsetS, int offsetV)
		{
			int h = c.h() + offsetH;
			int s = c.s() + offsetS;
			int v = c.v() + offsetV;
			Color offset = ColorHSV.FromHsv(h, s, v);
			offset.a = c.a;
			return offset;
		}

		/// <summary>
		/// RGB、HSVの内容をString型で返す
		/// </summary>
		/// <returns>Color色のRGBとHSV</returns>
		public static string ToString2(this Color c)
		{
			return string.Format("R={0}, G={1}, B={2}, H={3}, S={4}, V={5}",
				c.r, c.g, c.b, c.h(), c.s(), c.v());
		}
	}
}
