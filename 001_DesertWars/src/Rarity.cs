using DesertWars;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The look of the item rarities, from 0 (common) to 3 (legendary).
/// </summary>
public class Rarity {
	private readonly LootboxContentDescription[] _descriptions = {
		Describe(new Color(0.75f, 0.75f, 0.75f, 1f), "rarity_common_car", "rarity_common_weapon"),
		Describe(new Color(0.25f, 0.6f, 1f, 1f), "rarity_rare_car", "rarity_rare_weapon"),
		Describe(new Color(0.7f, 0.35f, 1f, 1f), "rarity_epic_car", "rarity_epic_weapon"),
		Describe(new Color(1f, 0.65f, 0.1f, 1f), "rarity_legendary_car", "rarity_legendary_weapon")
	};

	/// <summary>
	/// Rarities past either end take the nearest one.
	/// </summary>
	public LootboxContentDescription GetRarity(int rarity) {
		return _descriptions[Mathf.Clamp(rarity, 0, _descriptions.Length - 1)];
	}

	/// <summary>
	/// Tints the images and texts in the rarity's colour.
	/// </summary>
	public void ColorElements(int rarity, params Graphic[] elements) {
		if (elements == null) {
			return;
		}
		var color = GetRarity(rarity).Color;
		for (int i = 0; i < elements.Length; i++) {
			elements[i].color = color;
		}
	}

	private static LootboxContentDescription Describe(Color color, string car, string weapon) {
		var withAlpha = color;
		withAlpha.a = 0.5f;
		return new LootboxContentDescription {
			Color = color,
			ColorWithAlpha = withAlpha,
			Car = car,
			Weapon = weapon
		};
	}
}
