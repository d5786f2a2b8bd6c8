/*
 * Grants a fixed 10 in-game currency at most once per three-minute cooldown. The cooldown is
 * measured from the stored tick of the last grant to each command's timestamp.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using DraviBex.Serialization;
using DraviBex.SharedLogicBase;
using S;
using UnityDI;
using Debug = UnityEngine.Debug;

namespace DraviBex.SharedLogic.Modules;

public class BonusModuleLogic : SharedLogicModule<BonusModuleState> {

    [Dependency]
    private MoneyModule _moneyModule;

    public readonly TimeSpan CooldownDuration = TimeSpan.FromMinutes(3);

    public const int BonusAmount = 10;

    [SharedCommand]
    internal void GiveBonusToPlayer() {
        // Calls made during the cooldown return silently and leave the timestamp untouched.
        if (IsInCooldown(CommandTimestamp)) {
            return;
        }
        _moneyModule.AddIngame(BonusAmount);
        State.LastBonusTimestamp = CommandTimestamp.Ticks;
    }

    public bool IsInCooldown(DateTime currentTime) {
        return NormalizedCooldown(currentTime) < 1;
    }

    /// <summary>
    /// Elapsed time over 180 seconds: 90 s gives 0.5, which is still in cooldown, while a fresh
    /// state with timestamp 0 gives a very large value.
    /// </summary>
    public float NormalizedCooldown(DateTime currentTime) {
        return (float)GetTimeSinceStartCooldown(currentTime).TotalSeconds / (float)CooldownDuration.TotalSeconds;
    }
    

    public TimeSpan GetTimeSinceStartCooldown(DateTime currentTime) {
        return currentTime - new DateTime(State.LastBonusTimestamp);
    }
}
