using System;
using System.Collections.Generic;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars {
	/// <summary>
	/// Shows the rewards just received (a quest's, a career step's, a daily reward, an achievement's
	/// or free money) as reward cards; OK closes it and calls back the one who showed it.
	/// </summary>
	public class QuestRewardPopupScreen : MonoBehaviour {
		[Dependency]
		private Gui _gui;
		[Dependency]
		private Definitions _definitions;

		[SerializeField]
		private ChestRewardItem _rewardItemPrefab;
		[SerializeField]
		private Button _okButton;

		private readonly List<ChestRewardItem> _rewardItems = new List<ChestRewardItem>();
		private Action _onClose;

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
			_okButton.onClick.AddListener(Close);
			_rewardItemPrefab.gameObject.SetActive(false);
		}

		public void SetRewards(List<ChestsRewardDef> rewards) {
			SetRewards(rewards, null);
		}

		public void SetRewards(List<ChestsRewardDef> rewards, Action onClose) {
			_onClose = onClose;
			ShowRewards(rewards ?? new List<ChestsRewardDef>());
		}

		/// <summary>
		/// One reward, of the amount given (which may differ from the def's).
		/// </summary>
		public void SetRewards(ChestsRewardDef reward, int amount, Action onClose) {
			var shown = reward.Copy();
			shown.Amount = amount;
			SetRewards(new List<ChestsRewardDef> { shown }, onClose);
		}

		/// <summary>
		/// Money: "real" for hard, "ingame" for soft.
		/// </summary>
		public void SetRewards(string moneyType, int amount) {
			SetRewards(new List<ChestsRewardDef> { new ChestsRewardDef { ItemType = moneyType, Amount = amount } }, null);
		}

		/// <summary>
		/// A combat mission's rewards. The doubled reward is claimed when its ad has been watched,
		/// before this is shown; the plain reward is claimed here.
		/// </summary>
		public void SetBattleQuestRewards(string questId, bool doubled) {
			if (!doubled) {
				SetRewards(SharedLogicCommand.DesertWarsQuestsModule.ClaimQuestReward(questId, false));
				return;
			}

			var questDef = _definitions.QuestDefDict[questId];
			var rewards = new List<ChestsRewardDef>();
			foreach (var rewardId in new[] { questDef.RevenueId, questDef.RevenueId2 }) {
				if (string.IsNullOrEmpty(rewardId)) {
					continue;
				}

				var reward = _definitions.ChestsRewardDefDict[rewardId].Copy();
				reward.Amount *= 2;
				rewards.Add(reward);
			}
			SetRewards(rewards);
		}

		private void ShowRewards(List<ChestsRewardDef> rewards) {
			for (var i = _rewardItems.Count; i < rewards.Count; i++) {
				var item = Instantiate(_rewardItemPrefab, _rewardItemPrefab.transform.parent);
				item.transform.localScale = Vector3.one;
				_rewardItems.Add(item);
			}

			for (var i = 0; i < _rewardItems.Count; i++) {
				_rewardItems[i].gameObject.SetActive(i < rewards.Count);
				if (i < rewards.Count) {
					_rewardItems[i].UpdateReward(rewards[i], false);
				}
			}
		}

		private void Close() {
			_gui.Hide(gameObject, false);
			var onClose = _onClose;
			_onClose = null;
			if (onClose != null) {
				onClose();
			}
		}
	}
}
