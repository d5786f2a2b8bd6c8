/*
 * Holds the MessagePack-serialized state of the battle results module and the two config row types
 * it looks up: revenue by player level and reward by star count. Key numbers define the stored
 * layout, so an existing key must keep its meaning.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using S;

namespace DraviBex.SharedLogic.Modules;

[MessagePackObject]
public class BattleResultsModuleState {
    [Key(0)]
    public BattleResult BattleResult;

    [Key(1)]
    public long FirstBattlesBonusTimestamp;

    [Key(2)]
    public int FirstBattlesBonusCounter;

    [Key(3)]
    public int PremiumChestStars;

    /// <summary>
    /// Initialized so that appends work on a fresh state; RegisterResult keeps it at ten entries or
    /// fewer.
    /// </summary>
    [Key(4)]
    public List<bool> LastTenMatchesResults = new List<bool>();

    [Key(5)]
    public int HonorPoints;

    [Key(6)]
    public int League;

    [Key(7)]
    public bool GotChest = false;

    [Key(8)]
    public long ResetRealCapTimeStamp;

    [Key(9)]
    public int TotalDailyAmountReal;

    [Key(10)]
    public bool ShowDailyCurrencyLimitDialog;
}

[Serializable]
public class BattleRevenueDef {
    public String Id;
    
    public int PlayerLevel;
    public int VictoryIngame;
    public int VictoryReal;
    public int VictoryChestMoney;
    public int VictoryExp;
    public int DefeatExp;
}

[Serializable]
public class StarRewardDef {
    public String Id;

    public int StarsCount;
    
    public int RequiredPoints;
    public float ExpMultiplier;
    public float SoftMultiplier;
    public int HardMoney;
    public int ChestMoney;
}
