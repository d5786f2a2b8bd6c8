using DraviBex.SharedLogicClient;
using DraviBex.UI;
using UnityDI;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Asks the player to rate the game: rate it in the store (and not be asked again), be asked
	/// again later, or tell what they do not like in a feedback.
	/// </summary>
	public class RateGameScreen : MonoBehaviour {
		private const string StoreUrl = "market://details?id=com.lorralio.metalmadness";

		[Dependency]
		private Gui _gui;

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
		}

		public void RateGame() {
			SharedLogicCommand.RateGameModule.NeverRateGame();
			Application.OpenURL(StoreUrl);
			Close();
		}

		public void RateLater() {
			SharedLogicCommand.RateGameModule.RateGameLater();
			Close();
		}

		public void SendFeedback() {
			Close();
			_gui.Show<SendFeedbackScreen>(GuiScreenType.Dialog, false);
		}

		private void Close() {
			_gui.Hide(gameObject, false);
		}
	}
}
