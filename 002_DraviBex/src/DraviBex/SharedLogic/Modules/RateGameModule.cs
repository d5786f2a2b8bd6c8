using System;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// When to ask the player to rate the game: once they have won a few matches, again some days
	/// after "later", never after "never".
	/// </summary>
	public class RateGameModule : SharedLogicModule<RateGameState>
	{
		public const int MatchesWonBeforeOffer = 5;
		public static readonly TimeSpan LaterDelay = TimeSpan.FromDays(3);

		[Dependency]
		private ExperienceModule _experienceModule;

		public bool IsOfferToRateGame()
		{
			return !State.NeverRate
				&& _experienceModule.MatchesWon >= MatchesWonBeforeOffer
				&& CommandTimestamp.Ticks >= State.NextOfferTimestamp;
		}

		[SharedCommand]
		internal void RateGameLater()
		{
			State.NextOfferTimestamp = CommandTimestamp.Ticks + LaterDelay.Ticks;
		}

		[SharedCommand]
		internal void NeverRateGame()
		{
			State.NeverRate = true;
		}
	}
}
