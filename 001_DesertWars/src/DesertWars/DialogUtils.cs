using System;
using DraviBex.Localization;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;

namespace DesertWars {
	/// <summary>
	/// The message boxes several screens share: confirming a purchase for in-game money, running
	/// out of money, an upgrade already running, and where weapon parts come from.
	/// </summary>
	public class DialogUtils {
		private readonly Gui _gui;
		private readonly LocalizationData _localizationData;

		public DialogUtils(Gui gui, LocalizationData localizationData) {
			_gui = gui;
			_localizationData = localizationData;
		}

		/// <summary>
		/// Asks to buy the item for the price shown; onConfirm runs only when the player agrees.
		/// </summary>
		public void ConfirmIngamePurchase(string itemName, string price, Action onConfirm) {
			GenericMessageBoxScreen.Show(new GenericMessageBoxDef {
				Icon = "message_box_assert",
				Caption = itemName,
				Description = string.Format(_localizationData.Get("confirm_purchase"), price),
				ButtonALabel = _localizationData.Get("common_cancel"),
				ButtonAAction = () => { },
				ButtonBLabel = _localizationData.Get("Yes"),
				ButtonBAction = onConfirm
			});
		}

		/// <summary>
		/// Says which money is short and offers the shop tab that sells it.
		/// </summary>
		public void ShowOutOfMoneyDialog(MoneyType moneyType) {
			var isSoft = moneyType == MoneyType.Soft;
			GenericMessageBoxScreen.Show(new GenericMessageBoxDef {
				Icon = "message_box_important",
				Caption = _localizationData.Get("NotEnough"),
				Description = _localizationData.Get(isSoft ? "not_enough_soft_money" : "not_enough_hard_money"),
				ButtonALabel = _localizationData.Get("common_cancel"),
				ButtonAAction = () => { },
				ButtonBLabel = _localizationData.Get("go_to_shop"),
				ButtonBAction = () => {
					var shop = _gui.Show<PremiumShopScreen>();
					PremiumShopScreen.CameFrom = "OutOfMoney";
					if (isSoft) {
						shop.ShowSoftScreen();
					}
					else {
						shop.ShowCrystalsScreen();
					}
				}
			});
		}

		/// <summary>
		/// Only one upgrade runs at a time.
		/// </summary>
		public void ShowUpgradeConflict() {
			ShowInfo("upgrade_conflict");
		}

		public void WhereToGetWeaponTokensHint() {
			ShowInfo("weapon_tokens_hint");
		}

		private void ShowInfo(string descriptionKey) {
			GenericMessageBoxScreen.Show(new GenericMessageBoxDef {
				Icon = "message_box_info",
				Caption = _localizationData.Get("attention"),
				Description = _localizationData.Get(descriptionKey),
				ButtonALabel = _localizationData.Get("common_ok"),
				ButtonAAction = () => { }
			});
		}
	}
}
