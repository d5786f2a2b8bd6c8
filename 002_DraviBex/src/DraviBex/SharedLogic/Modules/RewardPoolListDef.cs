using System;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// One reward pool of a chest's pool list: a chest gives one reward from each pool of the list
	/// whose Tag is its PoolListId. Rarity is the chest rarity the list stands for.
	/// </summary>
	[Serializable]
	public class RewardPoolListDef
	{
		public string Tag;
		public string RewardPoolId;
		public int Rarity;
	}
}
