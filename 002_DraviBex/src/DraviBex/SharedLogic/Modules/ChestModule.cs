using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// Chests made of reward pools: a chest is a pool list (the RewardPoolLists rows of one Tag),
	/// and opening it draws one reward from each of its pools by weight. A reward that is not
	/// drawn gains one weight in its pool until it is drawn.
	/// </summary>
	public abstract class ChestModule : SharedLogicModule<ChestModuleState>
	{
#pragma warning disable 649
		[GooglePageRef("RewardPoolLists")]
		[Dependency]
		private List<RewardPoolListDef> _rewardPoolListDefs;

		[GooglePageRef("RewardPools")]
		[Dependency]
		private List<RewardPoolDef> _rewardPoolDefs;

		[GooglePageRef("ChestRewards")]
		[Dependency]
		private List<ChestsRewardDef> _chestsRewardDefs;

		[Dependency]
		private RandomModule _randomModule;
#pragma warning restore 649

		public IEnumerable<RewardPoolListDef> RewardPoolListDefs
		{
			get { return _rewardPoolListDefs; }
		}

		public IEnumerable<RewardPoolDef> RewardPoolDefs
		{
			get { return _rewardPoolDefs; }
		}

		public IEnumerable<ChestsRewardDef> RewardDefs
		{
			get { return _chestsRewardDefs; }
		}

		/// <summary>
		/// Gives the player the reward and returns what was given.
		/// </summary>
		public abstract ChestsRewardDef GiveRewardToPlayer(ChestsRewardDef rewardDef);

		/// <summary>
		/// Opens the chest whose pool list has the Tag chestId and returns its rewards.
		/// </summary>
		[SharedCommand]
		internal List<ChestsRewardDef> GiveChestById(string chestId)
		{
			var result = new List<ChestsRewardDef>();
			foreach (var pool in RewardPoolListDefs.Where(x => x.Tag == chestId))
			{
				var givenReward = GiveRewardToPlayer(DrawReward(pool.RewardPoolId));
				if (givenReward != null)
					result.Add(givenReward);
			}

			return result;
		}

		/// <summary>
		/// Opens the first chest of the given rarity and returns its rewards.
		/// </summary>
		[SharedCommand]
		internal List<ChestsRewardDef> GiveChestByRarity(int chestRarity)
		{
			var poolList = RewardPoolListDefs.First(x => x.Rarity == chestRarity);
			return GiveChestById(poolList.Tag);
		}

		private ChestsRewardDef DrawReward(string poolId)
		{
			var pool = RewardPoolDefs.Where(x => x.Tag == poolId).ToList();

			Dictionary<string, int> weightMods;
			if (!State.PoolWeightMods.TryGetValue(poolId, out weightMods))
			{
				weightMods = new Dictionary<string, int>();
				State.PoolWeightMods[poolId] = weightMods;
			}

			foreach (var item in pool)
			{
				if (!weightMods.ContainsKey(item.RewardId))
					weightMods[item.RewardId] = 0;
			}

			var rewardId = pool.ChooseByPredefinedRandom(x => x.RewardWeight + weightMods[x.RewardId], _randomModule.Random()).RewardId;

			foreach (var item in pool)
			{
				weightMods[item.RewardId]++;
			}

			weightMods[rewardId] = 0;

			return RewardDefs.First(x => x.Id == rewardId);
		}
	}
}
