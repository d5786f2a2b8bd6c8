/*
 * Carries one player's battle outcome: counters, flags and per-car stats that BattleResultsModule
 * turns into badges, rewards and quest progress. It is serialized by MessagePack key number, and
 * Copy returns a copy whose per-car dictionary is independent of the original.
 */
using System.Collections.Generic;
using MessagePack;

namespace S;

[MessagePackObject]
public class BattleResult {
    [Key(1)]
    public int Destroyed;

    [Key(2)]
    public int Damage;

    [Key(3)]
    public int Collected;

    [Key(4)]
    public bool FirstVictory;

    [Key(5)]
    public int Ingame;

    [Key(6)]
    public int Exp;

    [Key(7)]
    public int Real;

    [Key(8)]
    public int DamageReceived;

    [Key(9)]
    public int Deaths;

    [Key(10)]
    public bool Victory;

    [Key(11)]
    public bool MostKills;

    [Key(12)]
    public bool MostPickups;

    [Key(13)]
    public bool MVP;

    /// <summary>
    /// Compared with TeamDeathmatch and GrabPoints when crediting mode quests.
    /// </summary>
    [Key(14)]
    public string GameMode;

    [Key(15)]
    public int PlayerTeamKills;

    [Key(16)]
    public int EnemyTeamKills;

    [Key(17)]
    public int BoxesSmashed;

    [Key(18)]
    public int KillUnderBonus;

    [Key(19)]
    public int ChestMoney;

    [Key(20)]
    public int RamKills;

    [Key(21)]
    public int FlightDamages;

    [Key(22)]
    public int WaveCount;

    [Key(23)]
    public int RamStrikes;

    [Key(24)]
    public bool BattleStarted;

    [Key(25)]
    public bool Processed;

    [Key(26)]
    public int SplashKills;

    [Key(27)]
    public int MultiKills;

    [Key(28)]
    public int LongRangeKills;

    [Key(29)]
    public int Assists;

    [Key(30)]
    public bool FirstBattle;

    [Key(32)]
    public bool BuyBackUsed;

    /// <summary>
    /// When this is false, the elimination and victory badges are withheld even if MostKills or
    /// Victory is set.
    /// </summary>
    [Key(33)]
    public bool BattleFinished;

    /// <summary>
    /// Key 31 follows keys 32 and 33 in the source; serialization goes by key number, not field
    /// order.
    /// </summary>
    [Key(31)]
    public Dictionary<string, CarStats> ResultsOnCar = new Dictionary<string, CarStats>();

    /// <summary>
    /// MemberwiseClone leaves the dictionary shared, so it is rebuilt with the same comparer and
    /// fresh CarStats. Null entries stay null, and a null dictionary stays null.
    /// </summary>
    public BattleResult Copy() {
        var copy = MemberwiseClone() as BattleResult;
        if (ResultsOnCar != null) {
            copy.ResultsOnCar = new Dictionary<string, CarStats>(ResultsOnCar.Comparer);
            foreach (var pair in ResultsOnCar) {
                copy.ResultsOnCar[pair.Key] = pair.Value == null ? null : new CarStats {
                    Destroyed = pair.Value.Destroyed,
                    RamStrikes = pair.Value.RamStrikes,
                    RamKills = pair.Value.RamKills,
                    FlightDamages = pair.Value.FlightDamages
                };
            }
        }
        return copy;
    }
    
    /// <summary>
    /// Per-car counters, keyed by car id in ResultsOnCar, that feed the per-car quests.
    /// </summary>
    [MessagePackObject]
    public class CarStats {
        [Key(0)]
        public int Destroyed;

        [Key(1)]
        public int RamStrikes;

        [Key(2)]
        public int RamKills;

        [Key(3)]
        public int FlightDamages;
    }
}
