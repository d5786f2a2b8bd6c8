/*
 * Builds and shows a text breakdown of what each chest type can drop, with a chance per reward.
 * Five hardcoded tables map reward keys to chance values, one table per chest. ShowInfo picks a
 * table by chest tag through GetChestDescById and shows the result in a generic message box.
 * FormatChestStats turns each table key into a line by looking up the injected reward definitions
 * for the item id and amount, and the localization service for the display name. Both injected
 * fields are filled in Awake, so ShowInfo must not run before Awake has completed.
 */
using System.Collections.Generic;
using DraviBex.Localization;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using UnityDI;
using UnityEngine;

public class LootboxProbability : MonoBehaviour
{
	/// <summary>
	/// Chance table for the "battle_crate" tag. Entries are listed here in no particular order, but
	/// SortedDictionary keeps its keys sorted with the default string comparer, so the shown order
	/// is key order. For example, "Currency_ingame_common_10" comes right after
	/// "Currency_ingame_common_1" and before "..._common_2". Every key must also exist in
	/// _chestsRewardDefs, or FormatChestStats throws.
	/// </summary>
	private SortedDictionary<string, float> battleCrate = new SortedDictionary<string, float>
	{
		{
			"Currency_ingame_rare_5",
			2.3f
		},
		{
			"Armored_tokens_big",
			16.2f
		},
		{
			"Sedan_tokens_medium",
			65.6f
		},
		{
			"Golf_tokens_medium",
			66f
		},
		{
			"Vulcan_tokens_big",
			16.6f
		},
		{
			"ShotGun_tokens_big",
			16.6f
		},
		{
			"Sniper_tokens_medium",
			53.5f
		},
		{
			"Ambulance_tokens_medium",
			48.2f
		},
		{
			"Police_tokens_medium",
			44.2f
		},
		{
			"Swordfish_tokens_medium",
			42.2f
		},
		{
			"SoloGun_tokens_medium",
			41.8f
		},
		{
			"LaserImpulse_tokens_medium",
			40.1f
		},
		{
			"Seeker_tokens_medium",
			38.2f
		},
		{
			"PlasmaBeam_tokens_medium",
			9.2f
		},
		{
			"Currency_ingame_common_9",
			7.2f
		},
		{
			"Currency_ingame_common_5",
			7.4f
		},
		{
			"Armored_tokens_medium",
			65.8f
		},
		{
			"ShotGun_tokens_medium",
			50f
		},
		{
			"LightningGun_tokens_medium",
			7.2f
		},
		{
			"Currency_ingame_common_6",
			8.8f
		},
		{
			"Vulcan_tokens_medium",
			49.5f
		},
		{
			"Destroyer_tokens_medium",
			7.8f
		},
		{
			"Currency_ingame_common_4",
			7.9f
		},
		{
			"Currency_ingame_rare_4",
			2.1f
		},
		{
			"Sedan_tokens_big",
			14.7f
		},
		{
			"Ferrari_tokens_medium",
			9f
		},
		{
			"Currency_ingame_common_1",
			6.7f
		},
		{
			"Currency_ingame_common_8",
			6f
		},
		{
			"Currency_ingame_common_7",
			7.2f
		},
		{
			"Currency_ingame_common_2",
			7.6f
		},
		{
			"Currency_ingame_rare_7",
			3.1f
		},
		{
			"Sniper_tokens_big",
			14.1f
		},
		{
			"Currency_ingame_rare_8",
			2.2f
		},
		{
			"Golf_tokens_big",
			15.9f
		},
		{
			"PlasmaGun_tokens_medium",
			8.9f
		},
		{
			"Currency_ingame_common_10",
			7.9f
		},
		{
			"Snowmobile_tokens_medium",
			8f
		},
		{
			"Currency_ingame_rare_1",
			2.2f
		},
		{
			"Currency_ingame_rare_6",
			2.2f
		},
		{
			"Currency_ingame_common_3",
			6.4f
		},
		{
			"Currency_ingame_epic_1",
			0.9f
		},
		{
			"Police_tokens_big",
			3.2f
		},
		{
			"Ambulance_tokens_big",
			3.2f
		},
		{
			"SoloGun_tokens_big",
			2.2f
		},
		{
			"MiniCooper_tokens_medium",
			2.3f
		},
		{
			"PlasmaBeamHeavy_tokens_medium",
			2.3f
		},
		{
			"Currency_ingame_rare_9",
			2.5f
		},
		{
			"Swordfish_tokens_big",
			2.8f
		},
		{
			"LaserImpulse_tokens_big",
			2.4f
		},
		{
			"Seeker_tokens_big",
			2f
		},
		{
			"RollsRoyce_tokens_medium",
			1.8f
		},
		{
			"RailGun_tokens_medium",
			1.8f
		},
		{
			"Hummer_tokens_medium",
			1.7f
		},
		{
			"FlameRed_tokens_medium",
			1.6f
		},
		{
			"Currency_ingame_rare_10",
			1.5f
		},
		{
			"Currency_ingame_rare_2",
			2.5f
		},
		{
			"Currency_ingame_rare_3",
			2.5f
		},
		{
			"Currency_ingame_epic_3",
			1f
		},
		{
			"Currency_ingame_epic_4",
			0.6f
		},
		{
			"Currency_ingame_epic_2",
			0.6f
		},
		{
			"Currency_ingame_epic_5",
			0.7f
		}
	};

	/// <summary>
	/// Chance table shown for "chest_free". It holds only medium token rewards and the common
	/// currency rewards.
	/// </summary>
	private SortedDictionary<string, float> common = new SortedDictionary<string, float>
	{
		{
			"Ambulance_tokens_medium",
			33.56f
		},
		{
			"Armored_tokens_medium",
			89.23f
		},
		{
			"Currency_ingame_common_1",
			10.63f
		},
		{
			"Currency_ingame_common_10",
			10f
		},
		{
			"Currency_ingame_common_2",
			10.36f
		},
		{
			"Currency_ingame_common_3",
			9.76f
		},
		{
			"Currency_ingame_common_4",
			9.83f
		},
		{
			"Currency_ingame_common_5",
			10f
		},
		{
			"Currency_ingame_common_6",
			9.96f
		},
		{
			"Currency_ingame_common_7",
			9.83f
		},
		{
			"Currency_ingame_common_8",
			9.33f
		},
		{
			"Currency_ingame_common_9",
			10.26f
		},
		{
			"Destroyer_tokens_medium",
			2.53f
		},
		{
			"Ferrari_tokens_medium",
			3.03f
		},
		{
			"Golf_tokens_medium",
			88.9f
		},
		{
			"LaserImpulse_tokens_medium",
			26.7f
		},
		{
			"LightningGun_tokens_medium",
			2.96f
		},
		{
			"PlasmaBeam_tokens_medium",
			2.66f
		},
		{
			"PlasmaGun_tokens_medium",
			3.06f
		},
		{
			"Police_tokens_medium",
			33.86f
		},
		{
			"Sedan_tokens_medium",
			89.6f
		},
		{
			"Seeker_tokens_medium",
			28.06f
		},
		{
			"ShotGun_tokens_medium",
			64.33f
		},
		{
			"Sniper_tokens_medium",
			63.83f
		},
		{
			"Snowmobile_tokens_medium",
			2.96f
		},
		{
			"SoloGun_tokens_medium",
			28f
		},
		{
			"Swordfish_tokens_medium",
			32.56f
		},
		{
			"Vulcan_tokens_medium",
			61.93f
		}
	};

	/// <summary>
	/// Chance table shown for "chest_golden". It adds big token rewards and the rare currency
	/// entries to the medium ones.
	/// </summary>
	private SortedDictionary<string, float> rare = new SortedDictionary<string, float>
	{
		{
			"Ambulance_tokens_medium",
			87.16f
		},
		{
			"Armored_tokens_big",
			53.4f
		},
		{
			"Armored_tokens_medium",
			42.8f
		},
		{
			"Currency_ingame_rare_1",
			9.66f
		},
		{
			"Currency_ingame_rare_10",
			9.66f
		},
		{
			"Currency_ingame_rare_2",
			10.43f
		},
		{
			"Currency_ingame_rare_3",
			9.93f
		},
		{
			"Currency_ingame_rare_4",
			9.63f
		},
		{
			"Currency_ingame_rare_5",
			9.8f
		},
		{
			"Currency_ingame_rare_6",
			9.96f
		},
		{
			"Currency_ingame_rare_7",
			10.7f
		},
		{
			"Currency_ingame_rare_8",
			10.23f
		},
		{
			"Currency_ingame_rare_9",
			9.96f
		},
		{
			"Destroyer_tokens_medium",
			15.86f
		},
		{
			"Ferrari_tokens_medium",
			16f
		},
		{
			"FlameRed_tokens_medium",
			3.13f
		},
		{
			"Golf_tokens_big",
			56.86f
		},
		{
			"Golf_tokens_medium",
			39f
		},
		{
			"Hummer_tokens_medium",
			3f
		},
		{
			"LaserImpulse_tokens_medium",
			78.83f
		},
		{
			"LightningGun_tokens_medium",
			16.56f
		},
		{
			"MiniCooper_tokens_medium",
			3.43f
		},
		{
			"PlasmaBeam_tokens_medium",
			15.8f
		},
		{
			"PlasmaBeamHeavy_tokens_medium",
			3.26f
		},
		{
			"PlasmaGun_tokens_medium",
			17.33f
		},
		{
			"Police_tokens_medium",
			86.06f
		},
		{
			"RailGun_tokens_medium",
			2.93f
		},
		{
			"RollsRoyce_tokens_medium",
			3.26f
		},
		{
			"Sedan_tokens_big",
			56.23f
		},
		{
			"Sedan_tokens_medium",
			40.16f
		},
		{
			"Seeker_tokens_medium",
			78.13f
		},
		{
			"ShotGun_tokens_big",
			56.99f
		},
		{
			"ShotGun_tokens_medium",
			24.03f
		},
		{
			"Sniper_tokens_big",
			55.86f
		},
		{
			"Sniper_tokens_medium",
			24.43f
		},
		{
			"Snowmobile_tokens_medium",
			16.26f
		},
		{
			"SoloGun_tokens_medium",
			78.23f
		},
		{
			"Swordfish_tokens_medium",
			86.16f
		},
		{
			"Vulcan_tokens_big",
			54.73f
		},
		{
			"Vulcan_tokens_medium",
			25.6f
		}
	};

	/// <summary>
	/// Chance table shown for "chest_mega". It uses the epic currency keys. Most vehicles appear
	/// with both a big and a medium token entry.
	/// </summary>
	private SortedDictionary<string, float> epic = new SortedDictionary<string, float>
	{
		{
			"Ambulance_tokens_big",
			80.4f
		},
		{
			"Ambulance_tokens_medium",
			13.73f
		},
		{
			"Armored_tokens_big",
			79.8f
		},
		{
			"Armored_tokens_medium",
			13.76f
		},
		{
			"Currency_ingame_epic_1",
			19.83f
		},
		{
			"Currency_ingame_epic_2",
			20.26f
		},
		{
			"Currency_ingame_epic_3",
			19.7f
		},
		{
			"Currency_ingame_epic_4",
			21.03f
		},
		{
			"Currency_ingame_epic_5",
			19.16f
		},
		{
			"Destroyer_tokens_medium",
			73.56f
		},
		{
			"Ferrari_tokens_medium",
			75.5f
		},
		{
			"FlameRed_tokens_medium",
			32.83f
		},
		{
			"Golf_tokens_big",
			79.9f
		},
		{
			"Golf_tokens_medium",
			14.6f
		},
		{
			"Hummer_tokens_medium",
			32.23f
		},
		{
			"LaserImpulse_tokens_big",
			56.33f
		},
		{
			"LaserImpulse_tokens_medium",
			37.63f
		},
		{
			"LightningGun_tokens_medium",
			62.16f
		},
		{
			"MiniCooper_tokens_medium",
			33.73f
		},
		{
			"PlasmaBeam_tokens_medium",
			61.93f
		},
		{
			"PlasmaBeamHeavy_tokens_medium",
			33.7f
		},
		{
			"PlasmaGun_tokens_medium",
			64.36f
		},
		{
			"Police_tokens_big",
			79.9f
		},
		{
			"Police_tokens_medium",
			14.03f
		},
		{
			"RailGun_tokens_medium",
			33.46f
		},
		{
			"RollsRoyce_tokens_medium",
			34.03f
		},
		{
			"Sedan_tokens_big",
			79.8f
		},
		{
			"Sedan_tokens_medium",
			14.16f
		},
		{
			"Seeker_tokens_big",
			55.56f
		},
		{
			"Seeker_tokens_medium",
			38.93f
		},
		{
			"ShotGun_tokens_big",
			70.23f
		},
		{
			"ShotGun_tokens_medium",
			17.03f
		},
		{
			"Sniper_tokens_big",
			71.1f
		},
		{
			"Sniper_tokens_medium",
			15.33f
		},
		{
			"Snowmobile_tokens_medium",
			76.06f
		},
		{
			"SoloGun_tokens_big",
			54.53f
		},
		{
			"SoloGun_tokens_medium",
			39.16f
		},
		{
			"Swordfish_tokens_big",
			80.53f
		},
		{
			"Swordfish_tokens_medium",
			14.43f
		},
		{
			"Vulcan_tokens_big",
			69.69f
		},
		{
			"Vulcan_tokens_medium",
			17.39f
		}
	};

	/// <summary>
	/// Chance table shown for "chest_supreme". It is the only table with the legendary currency
	/// keys.
	/// </summary>
	private SortedDictionary<string, float> legendary = new SortedDictionary<string, float>
	{
		{
			"Ambulance_tokens_big",
			91.56f
		},
		{
			"Ambulance_tokens_medium",
			4.73f
		},
		{
			"Armored_tokens_big",
			99.83f
		},
		{
			"Currency_ingame_legendary_1",
			20.26f
		},
		{
			"Currency_ingame_legendary_2",
			20.3f
		},
		{
			"Currency_ingame_legendary_3",
			19.66f
		},
		{
			"Currency_ingame_legendary_4",
			19f
		},
		{
			"Currency_ingame_legendary_5",
			20.76f
		},
		{
			"Destroyer_tokens_medium",
			93.06f
		},
		{
			"Ferrari_tokens_medium",
			91.7f
		},
		{
			"FlameRed_tokens_big",
			33.16f
		},
		{
			"FlameRed_tokens_medium",
			29.3f
		},
		{
			"Golf_tokens_big",
			99.83f
		},
		{
			"Hummer_tokens_big",
			34.13f
		},
		{
			"Hummer_tokens_medium",
			28.33f
		},
		{
			"LaserImpulse_tokens_big",
			80.16f
		},
		{
			"LaserImpulse_tokens_medium",
			11.23f
		},
		{
			"LightningGun_tokens_medium",
			83.63f
		},
		{
			"MiniCooper_tokens_big",
			32.6f
		},
		{
			"MiniCooper_tokens_medium",
			30.36f
		},
		{
			"PlasmaBeam_tokens_medium",
			84.73f
		},
		{
			"PlasmaBeamHeavy_tokens_big",
			33.8f
		},
		{
			"PlasmaBeamHeavy_tokens_medium",
			28.93f
		},
		{
			"PlasmaGun_tokens_medium",
			84.66f
		},
		{
			"Police_tokens_big",
			91.23f
		},
		{
			"Police_tokens_medium",
			4.86f
		},
		{
			"RailGun_tokens_big",
			33.03f
		},
		{
			"RailGun_tokens_medium",
			30.93f
		},
		{
			"RollsRoyce_tokens_big",
			33.26f
		},
		{
			"RollsRoyce_tokens_medium",
			29.3f
		},
		{
			"Sedan_tokens_big",
			99.73f
		},
		{
			"Seeker_tokens_big",
			81.83f
		},
		{
			"Seeker_tokens_medium",
			10.19f
		},
		{
			"ShotGun_tokens_big",
			98.43f
		},
		{
			"Sniper_tokens_big",
			98.26f
		},
		{
			"Snowmobile_tokens_medium",
			92.26f
		},
		{
			"SoloGun_tokens_big",
			79.93f
		},
		{
			"SoloGun_tokens_medium",
			10.83f
		},
		{
			"Swordfish_tokens_big",
			91.56f
		},
		{
			"Swordfish_tokens_medium",
			4.7f
		},
		{
			"Vulcan_tokens_big",
			98.13f
		}
	};

	/// <summary>
	/// Filled by BuildUp in Awake. It localizes the caption, the button label and each reward name.
	/// </summary>
	[UnityDI.Dependency]
	private ILocalization _localization;

	/// <summary>
	/// Reward definitions keyed by the same strings used in the chance tables. FormatChestStats
	/// reads the item id and amount from each entry.
	/// </summary>
	[UnityDI.Dependency]
	private Dictionary<string, ChestsRewardDef> _chestsRewardDefs;

	private void Awake()
	{
		// Injects every field marked with the Dependency attribute from the shared container.
		// Until this runs, _localization and _chestsRewardDefs stay null, and ShowInfo would fail.
		ContainerHolder.Container.BuildUp(this);
	}

	/// <summary>
	/// chestTag selects the chance table. chestName is a localization key, and the parameter is
	/// overwritten with its translated text before it becomes the caption.
	/// </summary>
	public void ShowInfo(string chestTag, string chestName)
	{
		string chestDescById = GetChestDescById(chestTag);
		chestName = _localization.Get(chestName);
		// The single button gets an empty action, so pressing OK only does what the message box
		// itself does on a button press.
		GenericMessageBoxScreen.Show(new GenericMessageBoxDef
		{
			Caption = chestName,
			Description = chestDescById,
			ButtonAAction = delegate
			{
			},
			ButtonALabel = _localization.Get("OK")
		});
	}

	/// <summary>
	/// Maps a chest tag to the formatted text of its chance table. A null tag or any tag outside
	/// the five known strings returns an empty string, so the message box then shows no
	/// description.
	/// </summary>
	public string GetChestDescById(string id)
	{
		if (id != null)
		{
			switch (id)
			{
			case "chest_free":
				return FormatChestStats(common);
			case "chest_golden":
				return FormatChestStats(rare);
			case "chest_mega":
				return FormatChestStats(epic);
			case "chest_supreme":
				return FormatChestStats(legendary);
			case "battle_crate":
				return FormatChestStats(battleCrate);
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Produces one line per key, in the dictionary's sorted key order. The format is
	/// "&lt;localized item name&gt; x&lt;amount&gt;: &lt;chance&gt;%", and each line ends with a
	/// newline. AppendFormat without a format provider renders the float with the current culture,
	/// so the decimal separator can differ by locale.
	/// </summary>
	public string FormatChestStats(SortedDictionary<string, float> chestStats)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		foreach (string key in chestStats.Keys)
		{
			// The indexer throws KeyNotFoundException when a table key has no matching reward
			// definition. In that case the whole description fails rather than skipping the entry.
			ChestsRewardDef chestsRewardDef = _chestsRewardDefs[key];
			string itemId = chestsRewardDef.ItemId;
			if (string.IsNullOrEmpty(itemId))
			{
				// A definition with no item id is labelled with the "bank_inapp" localization key.
				itemId = "bank_inapp";
			}
			int amount = chestsRewardDef.Amount;
			float chance = chestStats[key];
			string rewardName = _localization.Get(itemId);
			// Example: a definition with amount 5 and a table value of 2.3 gives "<name> x5: 2.3%"
			// in a culture that uses a dot as the decimal separator.
			stringBuilder.AppendFormat("{0} x{1}: {2}%\n", rewardName, amount, chance);
		}
		return stringBuilder.ToString();
	}
}
