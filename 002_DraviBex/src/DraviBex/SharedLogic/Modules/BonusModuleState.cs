/*
 * Stores the tick of the last granted bonus under MessagePack key 1.
 */
using MessagePack;

namespace DraviBex.SharedLogic.Modules;

[MessagePackObject]
public class BonusModuleState {
    [Key(1)]
    public long LastBonusTimestamp;
}
