namespace DraviBex.SharedLogic.Modules
{
	public static class AchievementStateExtensions
	{
		/// <summary>
		/// The goal of the level in the state is reached and its reward not claimed yet.
		/// </summary>
		public static bool IsRewardAvailable(this AchievementState state)
		{
			return state.FinalGoalReached && !state.AllRewardsCollected;
		}
	}
}
