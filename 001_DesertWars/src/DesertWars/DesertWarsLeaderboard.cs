/*
 * Shows the player's league name, league icon and honor points. While the screen is enabled, it
 * redraws them each time the leaderboard module reports a change in honor points. It also redraws
 * them once on every enable, so the screen is current when it opens.
 */
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars {
	/// <summary>
	/// The player's place in the leagues: the league, its icon and the honor points.
	/// </summary>
	public class DesertWarsLeaderboard : MonoBehaviour {
		[Dependency]
		private Gui _gui;
		[Dependency]
		private DesertWarsLeaderboardModule _leaderboardModule;
		[Dependency]
		private HonorPointsCalculator _honorPointsCalculator;

		[SerializeField]
		private TextMeshProUGUI _leagueName;
		[SerializeField]
		private Image _leagueIcon;
		[SerializeField]
		private TextMeshProUGUI _honorPoints;

		private void Awake() {
			// Awake runs before OnEnable, so both injected modules are set before the first
			// subscription.
			ContainerHolder.Container.BuildUp(this);
		}

		private void OnEnable() {
			_leaderboardModule.OnHonorPointsChanged.Subscribe(UpdateLeague);
			// This call picks up any change made while the screen was disabled and unsubscribed.
			UpdateLeague();
		}

		private void OnDisable() {
			_leaderboardModule.OnHonorPointsChanged.Unsubscribe(UpdateLeague);
		}

		private void UpdateLeague() {
			_leagueName.SetText(_honorPointsCalculator.GetLocalizedLeagueName());
			_leagueIcon.sprite = _honorPointsCalculator.GetLeagueIcon();
			_honorPoints.SetText(StringCache.ToStringFast(_leaderboardModule.HonorPoints));
		}

		public void Close() {
			_gui.Hide(gameObject, false);
		}
	}
}
