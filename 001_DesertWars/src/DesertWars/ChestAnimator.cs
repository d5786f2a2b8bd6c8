using System;
using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Opens a chest for the player: shows what came out of it, card by card, in the rewards popup,
	/// and tells OnRewardsClaimed once the player has collected them.
	/// </summary>
	public class ChestAnimator {
		private readonly Gui _gui;

		/// <summary>
		/// Raised when the rewards of the chest opened last have been collected.
		/// </summary>
		public event Action OnRewardsClaimed;

		public ChestAnimator(Gui gui) {
			_gui = gui;
		}

		/// <summary>
		/// The chest type is the chest that is opened: a rarity, the champion's or an ad's chest.
		/// </summary>
		public void ShowChest(ChestType type, ChestDef def, List<ChestsRewardDef> rewards) {
			Debug.Log("Opening " + type + " chest " + (def != null ? def.Tag : string.Empty));
			_gui.Show<RewardsPopupScreen>(GuiScreenType.Dialog, false).ShowRewards(def, rewards);
		}

		public void OnRewardsCollected() {
			if (OnRewardsClaimed != null) {
				OnRewardsClaimed();
			}
		}
	}
}
