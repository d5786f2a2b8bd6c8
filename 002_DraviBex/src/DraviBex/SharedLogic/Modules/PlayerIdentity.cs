using System;
using DraviBex.SharedLogicBase;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// Who the player is: names, time zone, experiment group, and whether ads are shown.
	/// </summary>
	public class PlayerIdentity : SharedLogicModule<PlayerIdentityState>
	{
		public ScheduledAction<string> OnPlayerNameChanged;

		public PlayerIdentity()
		{
			OnPlayerNameChanged = new ScheduledAction<string>(ScheduledActionCaller);
		}

		public string PlayerName
		{
			get { return State.PlayerName; }
		}

		public int ExperimentGroup
		{
			get { return State.ExperimentGroup; }
		}

		public bool ShouldShowAds
		{
			get { return !State.AdsDisabled; }
		}

		/// <summary>
		/// Ticks from the command's time to the end of the player's local day.
		/// </summary>
		public long TimeUntilDayEnds
		{
			get
			{
				var localTicks = CommandTimestamp.Ticks + State.TimeZone * TimeSpan.TicksPerMinute;
				var ticksIntoDay = (localTicks % TimeSpan.TicksPerDay + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay;
				return TimeSpan.TicksPerDay - ticksIntoDay;
			}
		}

		public void DisableAds()
		{
			State.AdsDisabled = true;
		}

		[SharedCommand]
		internal void SetTimeZone(int timezone)
		{
			State.TimeZone = timezone;
		}

		[SharedCommand]
		internal void SetExperimentGroup(int group)
		{
			State.ExperimentGroup = group;
		}

		[SharedCommand]
		internal void SetPlayerName(string name)
		{
			State.PlayerName = name;
			OnPlayerNameChanged.Schedule(name);
		}

		[SharedCommand]
		internal void SetSocialNetworkName(string name)
		{
			State.SocialNetworkName = name;
		}
	}
}
