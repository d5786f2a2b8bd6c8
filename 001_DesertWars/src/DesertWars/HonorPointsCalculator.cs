using DraviBex.Localization;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The league the player's honor points put them in, as the menus show it: its name and its icon
	/// (the sprite named as the league's id).
	/// </summary>
	public class HonorPointsCalculator {
		private readonly DesertWarsLeaderboardModule _leaderboardModule;
		private readonly LocalizationData _localizationData;
		private readonly SpritesDatabase _spritesDatabase;

		public HonorPointsCalculator(DesertWarsLeaderboardModule leaderboardModule, LocalizationData localizationData, SpritesDatabase spritesDatabase) {
			_leaderboardModule = leaderboardModule;
			_localizationData = localizationData;
			_spritesDatabase = spritesDatabase;
		}

		public Sprite GetLeagueIcon() {
			return _spritesDatabase.GetSprite(_leaderboardModule.League.Id);
		}

		public string GetLocalizedLeagueName() {
			return _localizationData.Get(_leaderboardModule.League.Name);
		}

		/// <summary>
		/// Opponents' leagues are not known: they are shown in the player's league, the one the
		/// matchmaking finds them in.
		/// </summary>
		public Sprite GetFakeLeagueIconForOpponents() {
			return GetLeagueIcon();
		}
	}
}
