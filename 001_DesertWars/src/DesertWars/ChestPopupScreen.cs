using System.Collections.Generic;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars {
	/// <summary>
	/// The popup of a chest slot: the chest still opening, with its name and the time it still
	/// takes, or the chest just opened, which goes on to show its rewards.
	/// </summary>
	public class ChestPopupScreen : MonoBehaviour {
		[Dependency]
		private Gui _gui;
		[Dependency]
		private LocalizationData _localizationData;
		[Dependency]
		private ChestSlotsModule _chestSlotsModule;
		[Dependency]
		private DesertWarsChestModule _chestModule;
		[Dependency]
		private SharedTime _sharedTime;
		[Dependency]
		private ChestAnimator _chestAnimator;
		[Dependency]
		private DesertWarsPurchaser _purchaser;

		[SerializeField]
		private TextMeshProUGUI _name;
		[SerializeField]
		private TextMeshProUGUI _timer;
		[SerializeField]
		private Button _closeButton;

		private int _slotId = -1;

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
			_closeButton.onClick.AddListener(Close);
		}

		/// <summary>
		/// The chest of the tag has just been opened: it is shown opening with its rewards.
		/// </summary>
		public void ShowRewards(string chestTag, List<ChestsRewardDef> rewards) {
			_slotId = -1;
			var chestDef = _chestModule.GetChestByTag(chestTag);
			Close();
			_chestAnimator.ShowChest((ChestType)chestDef.ChestRarity, chestDef, rewards);
		}

		/// <summary>
		/// The chest in the slot, and the time it still takes to open.
		/// </summary>
		public void ShowChestInfo(int slotId) {
			_slotId = slotId;
			var chestDef = _chestModule.GetChestByTag(_chestSlotsModule.GetSlotInfo(slotId).ChestTag);
			_name.SetText(_localizationData.Get(chestDef.Name));
			UpdateTimer();
		}

		private void Update() {
			if (_slotId >= 0) {
				UpdateTimer();
			}
		}

		private void UpdateTimer() {
			var timeLeft = _chestSlotsModule.RemainingToOpenTime(_slotId, _sharedTime.Now, _purchaser.IsAnySubscriptionActive());
			_timer.SetText(StringCache.FormatTime(timeLeft, _localizationData));
		}

		public void Close() {
			_slotId = -1;
			_gui.Hide(gameObject, false);
		}
	}
}
