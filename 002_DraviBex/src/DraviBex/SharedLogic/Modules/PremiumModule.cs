using System;
using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The premium subscription: a premium pack bought in the store makes it run for the pack's
	/// duration, or lengthens the running one by as much.
	/// </summary>
	public class PremiumModule : SharedLogicModule<PremiumModuleState>
	{
		/// <summary>
		/// The share of a chest's opening time that a premium player waits.
		/// </summary>
		public static readonly float ChestOpenTimeFactor = 0.5f;

		[GooglePageRef("Premium")]
		[Dependency]
		private List<PremiumPackDef> _premiumPackDefs;

		public ScheduledAction OnBuyPremium;

		public PremiumModule()
		{
			OnBuyPremium = new ScheduledAction(ScheduledActionCaller);
		}

		/// <summary>
		/// Whether the subscription runs at the time of the command.
		/// </summary>
		public bool SubscriptionCheck()
		{
			return CommandTimestamp.Ticks < State.SubscriptionEndTimestamp;
		}

		public void OnBuyPremiumPackage(string premiumPackDefId)
		{
			var pack = _premiumPackDefs.First(p => p.Id == premiumPackDefId);
			var duration = TimeSpan.FromDays(pack.Duration).Ticks;
			if (SubscriptionCheck())
			{
				State.SubscriptionEndTimestamp += duration;
			}
			else
			{
				State.SubscriptionStartTimestamp = CommandTimestamp.Ticks;
				State.SubscriptionEndTimestamp = CommandTimestamp.Ticks + duration;
			}
			OnBuyPremium.Schedule();
		}

		public TimeSpan TimeToFinish(DateTime now)
		{
			return new DateTime(State.SubscriptionEndTimestamp) - now;
		}

		/// <summary>
		/// The share of the subscription's time that has passed, from 0 to 1.
		/// </summary>
		public float NormalizedProgress(DateTime now)
		{
			var length = State.SubscriptionEndTimestamp - State.SubscriptionStartTimestamp;
			if (length <= 0)
				return 1f;

			return LordaraMathf.Clamp01((float)(now.Ticks - State.SubscriptionStartTimestamp) / length);
		}
	}
}
