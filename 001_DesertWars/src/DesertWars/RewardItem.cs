using System.Linq;
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars {
	/// <summary>
	/// One reward of a quest, a career step, a daily reward or an achievement: its icon, name and
	/// amount.
	/// </summary>
	public class RewardItem : MonoBehaviour {
		[Dependency]
		private LocalizationData _localizationData;
		[Dependency]
		private SpritesDatabase _spritesDatabase;
		[Dependency]
		private Definitions _definitions;

		[SerializeField]
		private Image _icon;
		[SerializeField]
		private TextMeshProUGUI _name;
		[SerializeField]
		private TextMeshProUGUI _amount;

		/// <summary>
		/// Money shows its currency (chest coins their description); tokens show the car or weapon
		/// they are for.
		/// </summary>
		public void SetReward(ChestsRewardDef reward) {
			ContainerHolder.Container.BuildUp(this);
			string icon;
			string name;
			switch (reward.ItemType) {
				case "ingame":
					icon = "money_soft";
					name = "bank_inapp";
					break;
				case "real":
					icon = "money_hard";
					name = "bank_real";
					break;
				case "chestMoney":
					icon = "money_chest";
					name = reward.Description;
					break;
				default:
					BaseItem item = _definitions.CarDefs.FirstOrDefault(c => c.Id == reward.ItemId);
					if (item == null) {
						item = _definitions.WeaponDefs.FirstOrDefault(w => w.Id == reward.ItemId);
					}
					icon = item != null ? item.Icon : reward.ItemId;
					name = item != null ? item.Name : reward.Description;
					break;
			}

			_icon.sprite = _spritesDatabase.GetSprite(icon);
			_name.SetText(_localizationData.Get(name));
			_amount.SetText("x" + reward.Amount);
		}

		/// <summary>
		/// A chest as the reward: its icon (the sprite named as its tag) and name.
		/// </summary>
		public void SetChest(ChestDef chest) {
			ContainerHolder.Container.BuildUp(this);
			_icon.sprite = _spritesDatabase.GetSprite(chest.Tag);
			_name.SetText(_localizationData.Get(chest.Name));
			_amount.SetText(string.Empty);
		}
	}
}
