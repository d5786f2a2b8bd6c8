// Stand-in for Unity's UnityEngine.ColorUtility: colours as HTML hex strings.
using System;

namespace UnityEngine
{
	public static class ColorUtility
	{
		// "RRGGBB" in upper-case hex, each channel clamped to [0, 1] and rounded to a byte.
		public static string ToHtmlStringRGB(Color color)
		{
			return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2");
		}

		private static byte ToByte(float channel)
		{
			return (byte)Math.Round(Mathf.Clamp01(channel) * 255f);
		}
	}
}
