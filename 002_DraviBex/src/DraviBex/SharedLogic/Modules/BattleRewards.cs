/*
 * Reward figures that RegisterResult returns. The premium fields hold double the base values, and
 * Real is the hard currency granted or shown.
 */
using System.Collections.Generic;
using MessagePack;

namespace DraviBex.SharedLogic.Modules;

public class BattleRewards {
    public int CollectedPoints;

    public int CollectedStars;

    public int InGame;
    public int InGamePremium;
    
    public int Real;
    
    public int ChestMoney;
    public int ChestMoneyPremium;

    public int Experience;

    public bool IsRealCapped;

    public Dictionary<string, int> CollectedBadges;
}
