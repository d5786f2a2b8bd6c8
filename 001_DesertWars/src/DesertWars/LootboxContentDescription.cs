using System;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// How one rarity is shown: its icon, its colour (and the translucent one glows use), and the
	/// localization keys naming a car or a weapon of that rarity.
	/// </summary>
	[Serializable]
	public class LootboxContentDescription {
		public Sprite Icon;
		public Color Color;
		public Color ColorWithAlpha;
		public string Car;
		public string Weapon;

		/// <summary>
		/// The colour as RRGGBB, for rich-text colour tags.
		/// </summary>
		public string GetHexColor() {
			return ColorUtility.ToHtmlStringRGB(Color);
		}
	}
}
