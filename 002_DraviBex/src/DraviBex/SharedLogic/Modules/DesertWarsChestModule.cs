/*
 * Grants chest contents and pays out single rewards. GiveChest makes one weighted draw per pool
 * that a chest lists, and the weights grow for every reward that is not drawn. GiveRewardToPlayer
 * turns each drawn reward into money or item tokens, and resolves generic token rewards to a
 * concrete weapon or car id. GetChestByTag picks the chest variant that fits the player's
 * experience level, and BuyChestByTag charges for that variant before calling GiveChest. The
 * weight bonuses live in State.PoolWeightMods, which MakeDefaultState resets and GiveChest fills
 * as needed, so each draw depends on the chests opened before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JsonExSerializer;
using DraviBex.ServerShared;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogicWrapper;
using S;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
    /// <summary>
    /// Reads State, RewardPoolListDefs, RewardPoolDefs and RewardDefs from ChestModule. Its own
    /// collaborators arrive through UnityDI [Dependency] fields, which is why warning 649 for
    /// never-assigned fields is turned off around them.
    /// </summary>
    public class DesertWarsChestModule: ChestModule
    {
// ReSharper disable NotAccessedField.Local
#pragma warning disable 649
        [Dependency] private RandomModule _randomModule;
        [Dependency] private PropertyModule _propertyModule;
        [Dependency] private MoneyModule _moneyModule;
        [Dependency] private Dictionary<string, WeaponDef> _weaponDefsDict;
        [Dependency] private List<ChestDef> _chestDefs;
        [Dependency] protected List<ChestsRewardDef> _rewardDefs;
        [Dependency] private ChestSlotsModule _chestSlotsModule;
        [Dependency] private WeaponsModule _weaponsModule;
        [Dependency] private CarsModule _carsModule;
        [Dependency] private ExperienceModule _experienceModule;

        /// <summary>
        /// The weapon token cases scan this list in order, and their comparisons are strict, so
        /// when two weapons have equal token totals the earlier def wins.
        /// </summary>
        [Dependency] private List<WeaponDef> _weaponDefs;
        /// <summary>
        /// The car token cases scan this list in order, and on equal token totals the earlier def
        /// wins.
        /// </summary>
        [Dependency] private List<CarDef> _carDefs;
#pragma warning restore 649
        /// <summary>
        /// Runs the base reset first, then starts with no weight bonuses; GiveChest adds pool and
        /// reward entries the first time it meets them.
        /// </summary>
        public override void MakeDefaultState()
        {
            base.MakeDefaultState();
            State.PoolWeightMods = new Dictionary<string, Dictionary<string, int>>();
        }

        /// <summary>
        /// Grants one reward def and returns what was actually granted. Every token variant comes
        /// back as ItemType "tokens" with its resolved ItemId. An item type that no case matches
        /// grants nothing and is returned with its fields unchanged.
        /// </summary>
        public override ChestsRewardDef GiveRewardToPlayer(ChestsRewardDef rewardDef)
        {
            // The edits below are made on the object that Copy returns, and that object is what
            // the caller receives.
            rewardDef = rewardDef.Copy();
            switch (rewardDef.ItemType)
            {
                case "ingame":
                    _moneyModule.AddIngame(rewardDef.Amount);
                    break;
                case "real":
                    _moneyModule.AddReal(rewardDef.Amount);
                    break;
                case "tokens":
                    _moneyModule.AddTokens(rewardDef.ItemId, rewardDef.Amount);
                    break;
                case "tokens_rand":
                    // Integer division truncates both bounds before the draw, and the result is
                    // multiplied by 5, so the grant is always a multiple of 5. For example, Amount
                    // 12 and MaxAmount 33 give RandomInt(2, 7), and the draw is multiplied by 5.
                    var amount1 = rewardDef.Amount / 5;
                    var maxAmount1 = rewardDef.MaxAmount / 5;
                    var rand = _randomModule.RandomInt(
                        amount1, maxAmount1 + 1) * 5;
                    _moneyModule.AddTokens(rewardDef.ItemId, rand);
                    rewardDef.ItemType = "tokens";
                    break;
                // Gives the tokens to the weapon of the requested rarity that has the fewest total
                // tokens, as WeaponsModule.TotalTokens reports them. Starting minTokens at
                // Int32.MaxValue lets the first matching weapon take the lead.
                case "weapon_tokens_min":
                    string weaponId = null;
                    var minTokens = Int32.MaxValue;
                    for (int i = 0; i < _weaponDefs.Count; i++)
                    {
                        if(_weaponDefs[i].Rarity != rewardDef.Rarity) continue;
                        var totalTokens = _weaponsModule.TotalTokens(_weaponDefs[i].Id);
                        if (totalTokens < minTokens)
                        {
                            minTokens = totalTokens;
                            weaponId = _weaponDefs[i].Id;
                        }
                    }

                    rewardDef.ItemId = weaponId;
                    rewardDef.ItemType = "tokens";
                    _moneyModule.AddTokens(weaponId, rewardDef.Amount);
                    break;
                // Mirrors the min case but picks the matching weapon with the most tokens;
                // Int32.MinValue lets the first match take the lead.
                case "weapon_tokens_max":
                    weaponId = null;
                    var maxTokens = Int32.MinValue;
                    for (int i = 0; i < _weaponDefs.Count; i++)
                    {
                        if(_weaponDefs[i].Rarity != rewardDef.Rarity) continue;
                        var totalTokens = _weaponsModule.TotalTokens(_weaponDefs[i].Id);
                        if (totalTokens > maxTokens)
                        {
                            maxTokens = totalTokens;
                            weaponId = _weaponDefs[i].Id;
                        }
                    }

                    rewardDef.ItemId = weaponId;
                    rewardDef.ItemType = "tokens";
                    _moneyModule.AddTokens(weaponId, rewardDef.Amount);
                    break;
                case "weapon_tokens_min_to_upgrade":
                    var bestWeaponId = _weaponsModule.GetClosestToUpgrade(rewardDef.Rarity, rewardDef.Tier);
                    // When WeaponsModule returns no candidate for this rarity and tier, control
                    // jumps to the weapon_tokens_min case, which matches on rarity alone.
                    if (bestWeaponId == null) goto case "weapon_tokens_min";

                    rewardDef.ItemId = bestWeaponId;
                    rewardDef.ItemType = "tokens";
                    _moneyModule.AddTokens(bestWeaponId, rewardDef.Amount);
                    break;

                case "car_tokens_min":
                    string carId = null;
                    minTokens = Int32.MaxValue;
                    for (int i = 0; i < _carDefs.Count; i++)
                    {
                        // Cars whose IsInGame is false are skipped, so only cars marked in game
                        // can receive these tokens.
                        if(_carDefs[i].Rarity != rewardDef.Rarity || !_carDefs[i].IsInGame) continue;
                        var totalTokens = _carsModule.TotalTokens(_carDefs[i].Id);
                        if (totalTokens < minTokens)
                        {
                            minTokens = totalTokens;
                            carId = _carDefs[i].Id;
                        }
                    }

                    rewardDef.ItemId = carId;
                    rewardDef.ItemType = "tokens";
                    _moneyModule.AddTokens(carId, rewardDef.Amount);
                    break;
                case "car_tokens_max":
                    carId = null;
                    maxTokens = Int32.MinValue;
                    for (int i = 0; i < _carDefs.Count; i++)
                    {
                        if(_carDefs[i].Rarity != rewardDef.Rarity) continue;
                        var totalTokens = _carsModule.TotalTokens(_carDefs[i].Id);
                        if (totalTokens > maxTokens)
                        {
                            maxTokens = totalTokens;
                            carId = _carDefs[i].Id;
                        }
                    }

                    rewardDef.ItemId = carId;
                    rewardDef.ItemType = "tokens";
                    _moneyModule.AddTokens(carId, rewardDef.Amount);
                    break;
                case "car_tokens_min_to_upgrade":
                    var bestCarId = _carsModule.GetClosestToUpgrade(rewardDef.Rarity, rewardDef.Tier);
                    // When CarsModule returns no candidate, control jumps to the car_tokens_min
                    // case, which matches on rarity and the IsInGame flag.
                    if (bestCarId == null) goto case "car_tokens_min";

                    rewardDef.ItemId = bestCarId;
                    rewardDef.ItemType = "tokens";
                    _moneyModule.AddTokens(bestCarId, rewardDef.Amount);
                    break;
            }

            return rewardDef;
        }

        [SharedCommand]
        internal List<ChestsRewardDef> BuyChestByTag(string chestTag)
        {
            var chestDef = GetChestByTag(chestTag);
            // Nothing is granted when Buy returns false. The price is the ImmediatelyOpenCost of
            // the level-matched variant, so GetChestByTag also sets the cost.
            if (!_moneyModule.Buy(chestTag, MoneyModule.PurchaseType.CHEST, 0, chestDef.ImmediatelyOpenCost)) return null;
            return GiveChest(chestDef);
        }

        /// <summary>
        /// Resolves the variant the same way as BuyChestByTag but charges nothing.
        /// </summary>
        internal List<ChestsRewardDef> GiveChestByTag(string chestTag)
        {
            var chestDef = GetChestByTag(chestTag);
            return GiveChest(chestDef);
        }

        internal List<ChestsRewardDef> GiveChest(ChestDef chestDef)
        {
            // A chest names a pool list by PoolListId, and every pool list entry with that tag
            // adds one draw and at most one result entry.
            var pools = RewardPoolListDefs.Where(x => x.Tag == chestDef.PoolListId);
            var result = new List<ChestsRewardDef>();

            foreach (var pool in pools)
            {
                var poolId = pool.RewardPoolId;
                var list = RewardPoolDefs.Where(x => x.Tag == poolId);
                
                // Bonus counters are created on first use, with every reward in the pool starting
                // at 0.
                if (!State.PoolWeightMods.ContainsKey(poolId))
                {
                    State.PoolWeightMods[poolId] = new Dictionary<string, int>();
                }

                foreach (var item in list)
                {
                    if (!State.PoolWeightMods[poolId].ContainsKey(item.RewardId))
                        State.PoolWeightMods[poolId][item.RewardId] = 0;
                }

                // Each entry's effective weight is its base RewardWeight plus its accumulated
                // bonus, and the choice uses a value taken from _randomModule.
                var rewardPoolDef = list.ChooseByPredefinedRandom(x => x.RewardWeight + State.PoolWeightMods[poolId][x.RewardId], _randomModule.Random());
                var rewardId = rewardPoolDef.RewardId;
                var rewardDef = RewardDefs.FirstOrDefault(x => x.Id == rewardId);

                // Every reward in the pool gains 1, and then the drawn one is reset to 0. With
                // rewards A and B at base weight 10, drawing A leaves bonuses A=0 and B=1, so the
                // next draw weighs them 10 and 11.
                foreach (var item in list)
                {
                    State.PoolWeightMods[poolId][item.RewardId]++;
                }

                State.PoolWeightMods[poolId][rewardId] = 0;

                var givedReward = GiveRewardToPlayer(rewardDef);
                if (givedReward != null)
                {
                    // When a reward resolves to the same ItemId as an entry already collected, its
                    // Amount is added to that entry instead of adding a second entry.
                    var rewardWithSameType = result.FirstOrDefault(r => r.ItemId == givedReward.ItemId);
                    if(rewardWithSameType != null)
                        rewardWithSameType.Amount += givedReward.Amount;
                    else
                        result.Add(givedReward);
                }
            }
            
            // OrderBy is stable, so "ingame" rewards move to the front and the rest keep the order
            // they were drawn in.
            return result.OrderBy(r => r.ItemType == "ingame" ? 0 : 1).ToList();
        }

        /// <summary>
        /// Sorts the variants by Level and returns the highest one whose Level does not exceed the
        /// player's level. With variant levels 1, 5 and 10, a level 7 player stops at index 2 and
        /// gets level 5. A level 12 player falls through to level 10.
        /// </summary>
        public ChestDef GetChestByTag(string chestTag)
        {
            var chestDefs = _chestDefs.Where(c => c.Tag == chestTag).OrderBy(c => c.Level).ToList();
            // A tag with no defs at all raises an exception rather than returning null.
            if (!chestDefs.Any()) throw new Exception($"Chest def with tag '{chestTag}' not found");
            var playerLevel = _experienceModule.Level;
            for (var i = 0; i < chestDefs.Count; i++)
            {
                if (playerLevel >= chestDefs[i].Level) continue;
                // A player below the lowest variant's level has no valid chest and raises an
                // exception.
                if (i == 0) throw new Exception($"Chest def with tag '{chestTag}' has no variants for player lvl '{_experienceModule.Level}'");
                return chestDefs[i-1];
            }
            
            return chestDefs[chestDefs.Count - 1]; 
        }

        [SharedCommand]
        internal void DebugGiveReward(string rewardId)
        {
            // Does nothing unless SharedLogicSettings.IsDebug is set. First throws if no reward
            // def has the given id.
            if(!SharedLogicSettings.IsDebug) return;
            var rewardDef = GiveRewardToPlayer(_rewardDefs.First(r => r.Id == rewardId));
        }
    }
}
