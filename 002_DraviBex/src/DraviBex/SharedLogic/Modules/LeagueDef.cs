using System;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// A league of the leaderboard: the honor points it spans, the factor on the honor points won
	/// in it, and the revenue given on reaching it.
	/// </summary>
	[Serializable]
	public class LeagueDef
	{
		public string Id;
		public string Name;
		public int MinHonorPoints;
		public int MaxHonorPoints;
		public float Coeff;
		public string RevenueId;
	}
}
