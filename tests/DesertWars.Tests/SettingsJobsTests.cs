using DarkTonic.MasterAudio;
using DraviBex.Localization;
using DraviBex.QualitySwitcher;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UniversalSerializer;
using S;
using UnityEngine;
using Xunit;

namespace DesertWars.Tests
{
	/// <summary>
	/// The settings and account jobs, each played from the start class as the host starts
	/// the game, checked on the shared logic's or the back end's state and on what the host prints.
	/// </summary>
	[Collection(GameCollection.Name)]
	public class SettingsJobsTests
	{
		/// <summary>
		/// One fixture for the whole collection, so the back end's state holds players from earlier
		/// tests too.
		/// </summary>
		private readonly GameFixture _fixture;

		/// <summary>
		/// xUnit passes the fixture because the class is in the Game collection, whose definition
		/// declares GameFixture as its collection fixture.
		/// </summary>
		public SettingsJobsTests(GameFixture fixture)
		{
			_fixture = fixture;
		}

		[Fact]
		public void TheLanguageChangesTheTexts()
		{
			using (var game = new Game())
			{
				var localization = game.Resolve<LocalizationData>();
				// The game opens in English, with Russian among the listed languages.
				var english = game.Do("click PlayerStatsOverlay._settingsButton", "click SettingsScreen.ShowLanguageScreen", "screens SettingsScreen");
				Assert.Contains("Name: \"Русский\"", english);
				Assert.Contains("_caption: \"Settings\"", english);

				// The second language item is the Russian one, as the locale check below shows.
				var russian = game.Do("click LanguageItem[1].Button", "screens SettingsScreen");

				Assert.Equal("ru_RU", localization.CurrentLocale);
				// The caption is compared with the localized key rather than with a literal
				// Russian text.
				Assert.Contains($"_caption: \"{localization.Get("settings_caption")}\"", russian);
				Assert.DoesNotContain("_caption: \"Settings\"", russian);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void ANameIsTakenOnlyOnceItPassesTheChecksAndIsKept()
		{
			// Declared outside so that the profile outlives the first game.
			string saved;
			using (var game = new Game())
			{
				var identity = game.Resolve<PlayerIdentity>();
				var name = identity.PlayerName;
				game.Do("click PlayerStatsOverlay._settingsButton", "click SettingsScreen.OnClickChangeName");

				// Three letters are below the five-letter minimum.
				var tooShort = game.Do("type ChangeNameScreen._inputField Bob", "click ChangeNameScreen.TrySetNewName", "screens ChangeNameScreen");
				Assert.Contains("_statusLine: \"Name is too short, 5 symbols at least\"", tooShort);

				// The word is long enough, so its refusal below comes from the censor list and not
				// from the length rule.
				Assert.True(Censure.IsMatches("idiot"));
				var onTheList = game.Do("type ChangeNameScreen._inputField idiot", "click ChangeNameScreen.TrySetNewName", "screens ChangeNameScreen");
				Assert.Contains("_statusLine: \"You can't use this name. Pick another one.\"", onTheList);
				// Neither refused name changed the player's name.
				Assert.Equal(name, identity.PlayerName);

				var taken = game.Do("type ChangeNameScreen._inputField Roadster", "click ChangeNameScreen.TrySetNewName", "screens PlayerStatsOverlay");
				Assert.Equal("Roadster", identity.PlayerName);
				Assert.Contains("_caption: \"Roadster\"", taken);
				Assert.Equal("", game.Errors);
				// Read before the next Game starts, since its constructor clears PlayerPrefs.
				saved = PlayerPrefs.GetString(CommandProcessor.ProfilePrefsKey);
			}

			// The next start, with the profile the game saved.
			using (var game = new Game(Serializer.Deserialize<UserProfile>(System.Convert.FromBase64String(saved))))
				Assert.Contains("_caption: \"Roadster\"", game.Do("screens PlayerStatsOverlay"));
		}

		[Fact]
		public void ThePlayerSignsInAndOutInTheSettings()
		{
			using (var game = new Game())
			{
				// The same button signs in on the first click and out on the second.
				var signedIn = game.Do("click PlayerStatsOverlay._settingsButton", "click SettingsScreen.OnClickGooglePlay", "screens SettingsScreen");
				Assert.True(game.Resolve<GooglePlayLoginIntegration>().LoggedIn);
				Assert.Contains("_googlePlayStatus: \"Google Play Games: signed in\"", signedIn);
				Assert.Contains("_googlePlayButtonLabel: \"Sign out\"", signedIn);

				var signedOut = game.Do("click SettingsScreen.OnClickGooglePlay", "screens SettingsScreen");
				Assert.False(game.Resolve<GooglePlayLoginIntegration>().LoggedIn);
				Assert.Contains("_googlePlayStatus: \"Google Play Games: signed out\"", signedOut);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void APromoCodeGivesItsBonusOnce()
		{
			using (var game = new Game())
			{
				var money = game.Resolve<MoneyModule>();
				var promo = game.Resolve<PromoModule>();
				game.Do("click PlayerStatsOverlay._settingsButton", "click SettingsScreen.ShowPromoCodesScreen", "type SettingsScreen._promoCode DESERT100");

				var used = game.Do("click SettingsScreen.SendPromocode", "screens");

				// The jump from 0 to 100 crystals relies on a new player starting with none.
				Assert.Equal(100, money.Real);
				// The module's serialized state is deserialized to see that the code was recorded
				// as used.
				Assert.Contains("DESERT100", Serializer.Deserialize<PromoModuleState>(promo.SerializedState).UsedPromoCodes);
				Assert.Contains("_description: \"Promo code activated!\"", used);
				Assert.Contains("[money_hard][add_small] 100\"", used);

				// The same code, still in the field, is sent again and leaves the crystals at 100.
				var again = game.Do("click GenericMessageBoxScreen._buttonA", "click SettingsScreen.SendPromocode", "screens GenericMessageBoxScreen");
				Assert.Equal(100, money.Real);
				Assert.Contains("_description: \"You have already used this promo code.\"", again);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void TheVolumeSlidersSetAndSaveTheLevels()
		{
			using (var game = new Game())
			{
				game.Do("click PlayerStatsOverlay._settingsButton");

				// The settings screen's sliders are the shown ones: sounds, then music.
				var screens = game.Do("click Slider[0].set_value -40", "click Slider[1].set_value -20", "screens SettingsScreen");

				// The two sliders are saved differently: sounds set to -40 are saved as -100, with
				// 0 under the normalized key and a master volume of 0, while music set to -20 is
				// saved as -20.
				Assert.Equal(-100f, PlayerPrefs.GetFloat(SettingsScreen.SoundsKey));
				Assert.Equal(0f, PlayerPrefs.GetFloat(SettingsScreen.SoundsKeyNormalized));
				Assert.Equal(0f, MasterAudio.MasterVolumeLevel);
				Assert.Equal(-20f, PlayerPrefs.GetFloat(SettingsScreen.MusicKey));
				// The sliders themselves keep the values they were set to.
				Assert.Contains("_soundVolume: slider -40", screens);
				Assert.Contains("_musicVolume: slider -20", screens);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void AQualityToggleSetsTheQuality()
		{
			using (var game = new Game())
			{
				var quality = game.Resolve<QualitySettingsManager>();
				// A new player starts on high quality.
				Assert.Equal((int)QualitySettingsManager.QualityLevel.High, quality.CurrentQuality);

				// The first toggle is the low quality one; turning it on switches the quality and
				// clears the high toggle.
				var screens = game.Do("click PlayerStatsOverlay._settingsButton", "click Toggle[0].set_isOn True", "screens SettingsScreen");

				Assert.Equal((int)QualitySettingsManager.QualityLevel.Low, quality.CurrentQuality);
				Assert.Contains("Low: [x]", screens);
				Assert.Contains("High: [ ]", screens);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void DeletingTheDataMakesTheBackEndForgetThePlayer()
		{
			using (var game = new Game())
			{
				var playerId = game.Resolve<RequestQueue>().PlayerId;
				// The game has already sent commands to the back end under this player's id by the
				// time it starts.
				Assert.True(_fixture.BackEnd.ReceivedCommands.ContainsKey(playerId));

				var asked = game.Do("click PlayerStatsOverlay._settingsButton", "click SettingsScreen.DeleteData", "screens DeleteDataConfirmationScreen");
				Assert.Contains("_confirmButton: [button]", asked);
				var deleted = game.Do("click DeleteDataConfirmationScreen._confirmButton", "screens GenericMessageBoxScreen");

				// Confirming removes the player from the back end and the profile from
				// PlayerPrefs.
				Assert.False(_fixture.BackEnd.ReceivedCommands.ContainsKey(playerId));
				Assert.False(PlayerPrefs.HasKey(CommandProcessor.ProfilePrefsKey));
				Assert.Contains("_description: \"Please restart the game.\"", deleted);
				Assert.Equal("", game.Errors);
			}
		}

		[Fact]
		public void FeedbackReachesTheBackEndAndTheRatingIsNotAskedAgain()
		{
			// A saved player who has won enough battles to be asked to rate the game.
			var saved = new Player();
			// Victories up to the offer threshold are added on the player's module directly.
			for (var i = 0; i < RateGameModule.MatchesWonBeforeOffer; i++)
				saved.Module<ExperienceModule>().IncrementVictories();

			using (var game = new Game(saved.Core.UserProfile))
			{
				var rateGame = game.Resolve<RateGameModule>();
				// The rating screen shows as soon as the game starts.
				Assert.Contains("== RateGameScreen", game.Screens());

				game.Do("click RateGameScreen.SendFeedback", "type SendFeedbackScreen._email player@example.org", "type SendFeedbackScreen._feedback More desert maps, please");
				var sent = game.Do("click SendFeedbackScreen.Send", "screens");

				var feedback = _fixture.BackEnd.ReceivedFeedback[game.Resolve<RequestQueue>().PlayerId];
				Assert.Equal("More desert maps, please", feedback[0].description);
				Assert.Equal("player@example.org", feedback[0].email);
				// Once feedback is sent, the rating is no longer offered.
				Assert.False(rateGame.IsOfferToRateGame());
				Assert.Contains("_description: \"Thank you for your feedback!\"", sent);
				Assert.DoesNotContain("== SendFeedbackScreen", sent);
				Assert.Equal("", game.Errors);
			}
		}
	}
}
