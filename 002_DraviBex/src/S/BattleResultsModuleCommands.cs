/*
 * Argument holders for the BattleResultsModule shared commands. Each class name pairs the module
 * with a method, and its properties match that method's parameters by name, serialized by
 * MessagePack key.
 */
using MessagePack;
using DraviBex.SharedLogic.Modules;

namespace S;

[MessagePackObject]
public class BattleResultsModule_SetLimitDialogShown {
    
}

[MessagePackObject]
public class BattleResultsModule_RegisterResult {
    [Key(1)]
    public BattleResult battleResult { get; set; }

    [Key(2)]
    public bool isPremium { get; set; }
}

[MessagePackObject]
public class BattleResultsModule_RegisterUnfinishedBattleResult {
    [Key(1)]
    public BattleResult battleResult { get; set; }
}

[MessagePackObject]
public class BattleResultsModule_GivePremiumAccountBonus {
    [Key(1)]
    public BattleResult battleResult { get; set; }

    [Key(2)]
    public bool isPremium { get; set; }
}
