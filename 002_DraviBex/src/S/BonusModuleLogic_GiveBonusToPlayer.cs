/*
 * Empty argument holder for the parameterless GiveBonusToPlayer shared command.
 */
using MessagePack;

namespace S;

[MessagePackObject]
public class BonusModuleLogic_GiveBonusToPlayer {

}
