/*
 * Builds one survival wave from the definition rows that share a wave number. It groups them by
 * option type into a cooldown time, battle pickups, cooldown pickups and bot entries, and resolves
 * each bot entry to its car and weapon upgrades. CreateWave derives a further wave from an
 * existing one by adding buffs to each bot's multipliers and reusing the pickups and cooldown.
 */
using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;

namespace DesertWars
{
    internal class SurvWave
    {
        public SurvWave(IEnumerable<SurvWaveDef> defs, IEnumerable<SurvBotDef> bots, Dictionary<string, CarUpgradeDef> carUpgrades, Dictionary<string, WeaponUpgradeDef> weaponUpgrades)
        {
            // All rows are expected to carry the same wave number, and an empty sequence makes
            // First throw.
            WaveNo = defs.First().WaveNo;

            // Each of the four option types needs at least one row, because a missing key makes
            // the dictionary indexer below throw.
            var d = defs.GroupBy(a => a.Type).ToDictionary(a => a.Key, a => a.ToArray());

            CooldownDuration = d[SurvWaveOptionType.Time].First().Value;

            // This is true whenever any bot definition exists at all, whatever this wave's Bot
            // rows are; CreateWave instead sets it from the wave's own bot count.
            HasBots = bots.FirstOrDefault() != null;

            BattlePickups = d[SurvWaveOptionType.PickupBattle].Select(a => new SurvPickup() {Type = a.ItemId, SpawnPoint = a.Value}).ToArray();

            CooldownPickups = d[SurvWaveOptionType.PickupCooldown].Select(a => new SurvPickup() {Type = a.ItemId, SpawnPoint = a.Value}).ToArray();

            Bots = d[SurvWaveOptionType.Bot].Select(waveArg =>
            {
                // First throws if no bot definition has the row's ItemId, and an unknown upgrade
                // id makes the dictionary lookups throw.
                var bot = bots.First(b => b.Id == waveArg.ItemId);
                var carUpgrade = carUpgrades[bot.CarUpgradeId];
                var weaponUpgrade = weaponUpgrades[bot.WeaponUpgradeId];
                return new SurvBot(carUpgrade, weaponUpgrade, bot.HitPointsK, bot.DamageK, waveArg.Value);
            }).ToArray();
        }

        private SurvWave()
        {
        }

        public int WaveNo { get; private set; }

        public int CooldownDuration { get; private set; }

        public bool HasBots { get; private set; }

        public SurvPickup[] BattlePickups { get; private set; }

        public SurvPickup[] CooldownPickups { get; private set; }

        public SurvBot[] Bots { get; private set; }

        /// <summary>
        /// The buffs are added to the multipliers of the wave this is called on, so chained calls
        /// accumulate: a damage multiplier of 1.0 with a 0.1 buff becomes 1.1, then 1.2.
        /// </summary>
        public SurvWave CreateWave(int waveNo, float hpBuff, float dmgBuff)
        {
            var newBots = new SurvBot[Bots.Length];
            for (var i = 0; i < Bots.Length; i++)
            {
                newBots[i] = Bots[i];
                newBots[i].DamegeK += dmgBuff;
                newBots[i].HitPointK += hpBuff;

            }
            return new SurvWave()
            {
                WaveNo = waveNo,
                Bots = newBots,
                BattlePickups = BattlePickups,
                CooldownPickups = CooldownPickups,
                CooldownDuration = CooldownDuration,
                HasBots = Bots.Length>0
            };
        }
    }
}
