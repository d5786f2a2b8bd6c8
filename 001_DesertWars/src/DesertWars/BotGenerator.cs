/*
 * Builds opponent loadouts, each a car, its upgrade and one main weapon with its upgrade, sized to
 * the player's rating and current car power. The constructor injects its dependencies, then
 * indexes cars by rarity, each item's upgrade-level range and each item's upgrade defs.
 * GenerateBots shares one context across a batch so later bots see earlier picks. Each bot picks a
 * car by weighted rarity, favouring the least-used car of that rarity, then keeps car-level and
 * weapon-level pairs whose combined power falls in a band around the player. It draws one pair at
 * random, choosing the weapon by rarity weight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using Random = System.Random;

namespace DesertWars {
    public class BotGenerator {
        /// <summary>
        /// Filled by BuildUp in the constructor; every use below depends on that call having run
        /// first.
        /// </summary>
        [Dependency] private ExperienceModule _experienceModule;
        [Dependency] private Definitions _definitions;

        private readonly Random _rnd = new Random();
        /// <summary>
        /// Keyed by tier with four weights per row; read only through SelectRarityWights.
        /// </summary>
        private Dictionary<int, int[]> _rarityWeightsByTier;
        private List<int> _duplicatesChance;
        
        private Dictionary<int, CarDef[]> _carsByRarity;
        private Dictionary<int, WeaponDef[]> _weponsByRarity;
        private Dictionary<string, CarUpgradeDef[]> _upgradeDefsByCar;
        private Dictionary<string, WeaponUpgradeDef[]> _upgradeDefsByWeap;
        
        private int _minCarRarity;
        private int _maxCarRarity;
        private int _minWeapRarity;
        private int _maxWeapRarity;
        /// <summary>
        /// Power, scaled down by 10000, of the lowest car rarity at the lowest car level plus the
        /// lowest weapon rarity at the lowest weapon level; it is the floor for every bot's target
        /// band.
        /// </summary>
        private float _minBotCarPower;
        private List<ItemLevels> _weapLevels = new List<ItemLevels>();
        private List<ItemLevels> _carLevels = new List<ItemLevels>();

        private const int CarWeapLvlDiff = 2;
        private const int CarWeapRarityDiff = 1;

        public BotGenerator() {
            // Must precede the lines below, which all read the injected _definitions and
            // _experienceModule.
            ContainerHolder.Container.BuildUp(this);
            _rarityWeightsByTier = new Dictionary<int, int[]> {
                {1, new int[] {60,30,07,03}},
                {2, new int[] {70,30,00,00}},
                {3, new int[] {60,30,00,00}},
                {4, new int[] {35,65,00,00}},
                {5, new int[] {10,80,10,00}},
                {6, new int[] {01,59,40,00}},
                {7, new int[] {05,30,50,15}},
                {8, new int[] {00,05,60,35}},
                {9, new int[] {00,00,25,75}},

            };

            _duplicatesChance = new List<int> {
                1000, 50, 1
            };

            _minCarRarity = _definitions.CarDefs.Min(a => a.Rarity);
            _maxCarRarity = _definitions.CarDefs.Max(a => a.Rarity);
            _minWeapRarity = _definitions.WeaponDefs.Min(a => a.Rarity);
            _maxWeapRarity = _definitions.WeaponDefs.Max(a => a.Rarity);

            // Min over an empty sequence throws, so at least one car upgrade def and one weapon
            // upgrade def must exist.
            var minCarLevel = _definitions.CarUpgradeDefs.Min(a => a.Level);
            var minWeapLevel = _definitions.WeaponUpgradeDefs.Min(a => a.Level);
            _minBotCarPower = (_experienceModule.CalcPower(_minCarRarity, minCarLevel) + _experienceModule.CalcPower(_minWeapRarity, minWeapLevel)) / 10000f;

            _carsByRarity = _definitions.CarDefs
                .Where(a => a.IsInGame)
                .GroupBy(a => a.Rarity)
                .ToDictionary(a => a.Key, a => a.ToArray());

            // Every weapon, in game or not, needs at least one upgrade def of its own, or Min and
            // Max throw here.
            foreach (var wDef in _definitions.WeaponDefs) {
                var rarity = wDef.Rarity;
                var minLevel = _definitions.WeaponUpgradeDefs.Where(a => a.ItemId == wDef.Id).Min(a => a.Level);
                var maxLevel = _definitions.WeaponUpgradeDefs.Where(a => a.ItemId == wDef.Id).Max(a => a.Level);
                _weapLevels.Add(new ItemLevels {Id = wDef.Id, MinLevel = minLevel, MaxLevel = maxLevel, Rarity = rarity});
            }

            // Only in-game cars get level ranges, which matches the cars GenerateCar can pick.
            for (int i = 0; i < _definitions.CarDefs.Count; i++) {
                var cDef = _definitions.CarDefs[i];
                if (!cDef.IsInGame) {
                    continue;
                }
                var rarity = cDef.Rarity;
                var minLevel = _definitions.CarUpgradeDefs.Where(a => a.ItemId == cDef.Id).Min(a => a.Level);
                var maxLevel = _definitions.CarUpgradeDefs.Where(a => a.ItemId == cDef.Id).Max(a => a.Level);
                _carLevels.Add(new ItemLevels {Id = cDef.Id, MinLevel = minLevel, MaxLevel = maxLevel, Rarity = rarity});
            }

            _upgradeDefsByCar = _definitions.CarUpgradeDefs.GroupBy(a => a.ItemId).ToDictionary(a => a.Key, a => a.ToArray());
            _upgradeDefsByWeap = _definitions.WeaponUpgradeDefs.GroupBy(a => a.ItemId).ToDictionary(a => a.Key, a => a.ToArray());
        }

        /// <summary>
        /// Walks the tier down until a row exists, so tier 12 falls back to row 9. A tier below
        /// every key ends at the first dictionary entry.
        /// </summary>
        private int[] SelectRarityWights(int tier) {
            for (; tier>=0; tier--) {
                int[] weights;
                if (_rarityWeightsByTier.TryGetValue(tier, out weights)) {
                    return weights;
                }
            }
            return _rarityWeightsByTier.First().Value;
        }
        
        public CarState[] GenerateBots(int amount) {
            // Scaled by the same 10000 as every power value, so the two are compared on one scale.
            var selfRating = _experienceModule.TotalCurrentCarRating / 10000f;
            
            var batchContext = new BotGeneratorContext();
            batchContext.Bots = new CarState[amount];
            // Indexed directly by rarity value, so rarities must lie in 0 to 3; equal weights make
            // each allowed rarity equally likely.
            batchContext.RarityWeights = new int[] {25,25,25,25};
            
            for (int i = 0; i < amount; i++) {
                // Bots[i] is still null while bot i is built, so SelectCarDef counts only bots
                // finished earlier in the batch.
                batchContext.Bots[i] = GenerateBot(selfRating, batchContext);
            }

            return batchContext.Bots;
        }

        private CarState GenerateBot(float rating, BotGeneratorContext batchContext) {
            var state = new CarState();
            var currentCarPower = _experienceModule.CalcCurrentCarPower() / 10000f;
            
            // Sets the power band for the bot. Example: rating 10, floor 2, current power 6 gives
            // diff 2, upper 8 and lower round(8-4)=4, so the band is 4 to 8.
            var upBorder = UnityEngine.Mathf.Max(rating, _minBotCarPower);
            float lowBorder = 0;

            if (upBorder >= currentCarPower) {
                var diff = UnityEngine.Mathf.Sqrt(upBorder - currentCarPower);
                upBorder = UnityEngine.Mathf.Round(UnityEngine.Mathf.Clamp(currentCarPower + diff, _minBotCarPower, 22));
                // Keeps the band at least two units wide when the rating is barely above current
                // power.
                if (diff < 1) {
                    diff = 1;
                }
                lowBorder = UnityEngine.Mathf.Round(upBorder - diff * 2);
            } else {
                // When the rating is below current power, the band becomes one unit ending at the
                // rating; rating 5 gives 4 to 5.
                lowBorder = upBorder - 1;
                upBorder = lowBorder + 1;
            }

            int iter = 0;
            const int maxIter = 10000;
            List<ItemVariant> variants = new List<ItemVariant> ();
            // Recomputed for every bot and capped at 3, so the weight array index cannot overflow.
            _maxCarRarity = UnityEngine.Mathf.Min(_experienceModule.SumOfRarity(), 3);
            
            // Each pass draws a new car. The loop exits on the first car with any valid pair, so
            // state.CarId always matches every entry in variants.
            do {
                GenerateCar(state, _minCarRarity, _maxCarRarity, batchContext);

                var carLevel = _carLevels.Find((a) => { return a.Id == state.CarId; });

                var carDef = _definitions.CarDefDict[state.CarId];
                for (int clvl = carLevel.MinLevel; clvl <= carLevel.MaxLevel; clvl++) {
                    var crarity = carDef.Rarity;
                    var cLevel = clvl;

                    var cUDef = _definitions.CarUpgradeDefs.Find(a => a.ItemId == carDef.Id && a.Level == cLevel);

                    if (cUDef == null) {
                        continue;
                    }

                    var compVariant = new ItemVariant {
                        Id = state.CarId,
                        Level = cLevel,
                        Rarity = crarity
                    };

                    foreach (var weapLevel in _weapLevels) {                        
                        var wdef = _definitions.WeaponDefDict[weapLevel.Id];
                        var wrarity = wdef.Rarity;

                        // Weapons whose rarity differs from the car's by more than one are
                        // skipped.
                        if (Math.Abs(crarity - wrarity) > 1) {
                            continue;
                        }

                        // Allows weapon levels within two of the car level, clamped to 0 and the
                        // weapon's top level. Car level 1 with a top level of 5 tries weapon
                        // levels 0 to 3.
                        var minWLevel = cLevel - CarWeapLvlDiff;
                        if (minWLevel < 0) {
                            minWLevel = 0;
                        }

                        var maxWLevel = cLevel + CarWeapLvlDiff;
                        if (maxWLevel > weapLevel.MaxLevel) {
                            maxWLevel = weapLevel.MaxLevel;
                        }

                        if (minWLevel > maxWLevel) {
                            continue;
                        }

                        if (maxWLevel < 0) {
                            continue;
                        }
                        for (int wLevel = minWLevel; wLevel <= maxWLevel; wLevel++) {
                        
                            var wUpgrade = _definitions.WeaponUpgradeDefs.Find(a => a.ItemId == weapLevel.Id && a.Level == wLevel);

                            if (wUpgrade == null) {
                                continue;
                            }

                            // Each pair is kept only if its combined power, scaled by 10000, lies
                            // inside the band.
                            var power = (_experienceModule.CalcPower(carDef.Rarity, cUDef.Level) + _experienceModule.CalcPower(wdef.Rarity, wUpgrade.Level)) / 10000f;
                            if (power < lowBorder || power > upBorder) {
                                continue;
                            }

                            compVariant.Childs.Add(new ItemVariant {
                                Id = weapLevel.Id,
                                Level = wLevel,
                                Rarity = wrarity
                            });

                        }
                    }

                    // Car levels with no weapon in the band are dropped.
                    if (compVariant.Childs.Count > 0) {
                        variants.Add(compVariant);
                    }
                }
                iter++;
            } while (variants.Count == 0 && iter < maxIter);

            if (variants.Count == 0) {
                // Reached only after 10000 cars in a row yield no pair inside the band.
                throw new InvalidOperationException();
            }

            var randCar = variants[_rnd.Next(variants.Count)];
            
            // Takes the first car upgrade def at the drawn level; duplicates at one level resolve
            // to the earliest.
            state.UpgradeId = _upgradeDefsByCar[state.CarId].First(a => a.Level == randCar.Level).Id;

            var randWeap = SelectByRarity(randCar.Childs, batchContext);
            
            state.MainWeaponId = randWeap.Id;

            state.MainWeaponUpgradeId = _upgradeDefsByWeap[randWeap.Id].First(a => a.Level == randWeap.Level).Id;

            return state;
        }

        /// <summary>
        /// Roulette draw over the weights of each variant's rarity. With weights 25 and 25, a draw
        /// of 30 leaves 5 after the first, then -20, so the second variant wins.
        /// </summary>
        private ItemVariant SelectByRarity(List<ItemVariant> variants, BotGeneratorContext context) {
            var weights = variants.Select(a => context.RarityWeights[a.Rarity]).ToArray();
            var sumWeights = weights.Sum();

            var rnd = _rnd.Next(sumWeights) + 1;

            for (int i = 0; i < weights.Length; i++) {
                rnd -= weights[i];
                if (rnd <= 0) {
                    return variants[i];
                }
            }
            // Returned only when the running count never reaches zero, as when all weights sum to
            // 0.
            return null;
        }

        private void GenerateCar(CarState state, int minLevel, int maxLevel, BotGeneratorContext batchContext) {
            // Both bounds are capped at _maxCarRarity, so the index range never goes past the
            // per-bot cap.
            minLevel = Math.Min(_maxCarRarity, minLevel);
            maxLevel = Math.Min(maxLevel, _maxCarRarity);


            // Sums the weights for rarities minLevel to maxLevel. With 0 to 3 at 25 each, the sum
            // is 100 and a draw of 60 lands on rarity 2 after 35, 10 and -15.
            var sum = batchContext.RarityWeights.Skip(minLevel).Take(maxLevel - minLevel + 1).Sum();
            var rnd = _rnd.Next(sum) + 1;

            for (int i = minLevel; i <= maxLevel; i++) {
                var c = batchContext.RarityWeights[i];
                rnd -= c;
                if (rnd <= 0) {
                    var def = SelectCarDef(i, batchContext);
                    state.CarId = def.Id;
                    return;
                }
            }
        }

        /// <summary>
        /// One instance per batch, shared by every bot it builds.
        /// </summary>
        private class BotGeneratorContext {
            public CarState[] Bots;
            public int[] RarityWeights;
        }

        /// <summary>
        /// Needs at least one in-game car of this rarity, or the _carsByRarity lookup throws.
        /// </summary>
        private CarDef SelectCarDef(int rarity, BotGeneratorContext batchContext) {

            // Counts how often each car of this rarity already appears in the batch.
            var selectedByRarity = batchContext.Bots
                .Where(a => a != null && _definitions.CarDefDict[a.CarId].Rarity == rarity)
                .GroupBy(a => a.CarId)
                .ToDictionary(a => a.Key, a => a.Count());

            var defs = _carsByRarity[rarity];

            // Gives unused in-game cars a count of zero so they can win.
            for (int i = 0; i < defs.Length; i++) {
                if (!selectedByRarity.ContainsKey(defs[i].Id)) {
                    selectedByRarity[defs[i].Id] = 0;
                }
            }

            // Keeps only the least-used cars. If A appears twice, B once and C not at all, only C
            // remains.
            var minSelectedCount = selectedByRarity.Values.Min();

            selectedByRarity = selectedByRarity.Where(a => a.Value==minSelectedCount).ToDictionary(a => a.Key, a => a.Value);

            var variants = selectedByRarity.Keys.ToArray();

            if (variants.Length == 1) {
                return _definitions.CarDefDict[variants.First()];
            }

            int randVar = _rnd.Next(variants.Length);
            return _definitions.CarDefDict[variants[randVar]];

        }

        /// <summary>
        /// Holds one item's lowest and highest upgrade level across its upgrade defs.
        /// </summary>
        private class ItemLevels {
            public string Id;
            public int Rarity;
            public int MinLevel;
            public int MaxLevel;
        }

        /// <summary>
        /// A car choice at one level, with the weapon choices that fit it as children.
        /// </summary>
        private class ItemVariant {
            public List<ItemVariant> Childs = new List<ItemVariant>();
            public string Id;
            public int Level;
            public int Rarity;

            /// <summary>
            /// Adds the level and every descendant's total; a car at level 3 with children at 2 and
            /// 4 gives 9.
            /// </summary>
            public int GetTotalLevel() {
                if (Childs.Count == 0) {
                    return Level;
                }
                return Level + Childs.Sum(a => a.GetTotalLevel());
            }
        }
    }
}
