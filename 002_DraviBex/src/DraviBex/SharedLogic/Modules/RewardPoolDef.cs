using System;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// One reward of a reward pool (Tag is the pool's id) and its weight in the draw.
	/// </summary>
	[Serializable]
	public class RewardPoolDef
	{
		public string Tag;
		public string RewardId;
		public int RewardWeight;
	}
}
