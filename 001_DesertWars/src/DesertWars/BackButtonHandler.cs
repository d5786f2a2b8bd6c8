using System;
using DraviBex.Localization;
using DraviBex.UI;
using UnityDI;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Leaving a battle: the question to the player, and the events that the running game mode
	/// handles (recording the abandoned battle, going back to the menu).
	/// </summary>
	public static class BackButtonHandler {
		/// <summary>
		/// The player leaves the battle for the menu. With nobody handling it, the menu is loaded
		/// here.
		/// </summary>
		public static event Action OnExitToMenu;

		/// <summary>
		/// The player quits the game from the battle.
		/// </summary>
		public static event Action OnExitGame;

		/// <summary>
		/// Asks the player whether to go back to the menu (A) or quit the game (B).
		/// </summary>
		public static void ExitToMenuDialog() {
			var loc = ContainerHolder.Container.Resolve<LocalizationData>();
			var def = new GenericMessageBoxDef();
			def.Icon = "message_box_important";
			def.Caption = loc.Get("attention");
			def.Description = loc.Get("leave_battle_question");
			def.ButtonALabel = loc.Get("ReturnToMenu");
			def.ButtonAAction = ExitToMainMenuNow;
			def.ButtonBLabel = loc.Get("ExitGame");
			def.ButtonBAction = ExitGame;
			GenericMessageBoxScreen.Show(def);
		}

		public static void ExitToMainMenuNow() {
			if (OnExitToMenu != null) {
				OnExitToMenu();
			}
			else {
				ContainerHolder.Container.Resolve<MenuInitializer>().GotoMainMenu(false);
			}
		}

		private static void ExitGame() {
			if (OnExitGame != null) {
				OnExitGame();
			}
			Application.Quit();
		}
	}
}
