using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Colours for rich-text tags.
	/// </summary>
	public static class ColorUnitls {
		/// <summary>
		/// The colour as "RRGGBB", for a "&lt;color=#RRGGBB&gt;" tag; alpha is left out.
		/// </summary>
		public static string ColorToHex(Color color) {
			return ColorUtility.ToHtmlStringRGB(color);
		}
	}
}
