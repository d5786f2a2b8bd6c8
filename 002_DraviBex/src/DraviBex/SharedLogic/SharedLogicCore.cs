/*
 * Routes serialized commands to game-state modules and exposes the player's name. The class builds
 * on SharedLogicDefault with a user profile and a Definitions instance, and adds no state of its
 * own. ProcessAutoCommand compares a container's CommandId against a chain of integer literals. On
 * the first match it deserializes CommandData into that branch's payload type and calls one method
 * on the module returned by the inherited GetModule. Branches whose module method returns a value
 * pass it back cast to the caller's T; every other branch, and any id that matches nothing,
 * returns default(T).
 */
using DraviBex.SharedLogicBase;


namespace DraviBex.SharedLogic
{
    /// <summary>
    /// The class fixes the base's definitions type to Definitions, so every module lookup and every
    /// payload dispatch below runs against that type of defs. Its only behaviour is the PlayerName
    /// override and the command chain.
    /// </summary>
    public class SharedLogicCore : SharedLogicDefault<Definitions>
    {
        /// <summary>
        /// Both the profile state and the definitions go straight to the base constructor with no
        /// extra setup here, so any module preparation that ProcessAutoCommand relies on is left to
        /// the base.
        /// </summary>
        public SharedLogicCore( S.UserProfile state, Definitions defs)
            :base(state, defs)
        {
        }

        /// <summary>
        /// Replaces the base name with the one held by the PlayerIdentity module. The
        /// PlayerIdentity branch below that takes a name reaches this same module. The
        /// MyTestModuleLogic SetPlayerName branch targets another module, and this getter does not
        /// read it.
        /// </summary>
        public override string PlayerName
        {
            get
            {
                // The module is fetched through GetModule on every read rather than kept in a
                // field, so the getter reads whatever instance GetModule returns at that moment.
                return GetModule<Modules.PlayerIdentity>().PlayerName;                
            }
        }

        /// <summary>
        /// Dispatches a single command through an if/else chain, so at most one module method runs
        /// per call. When a branch returns a value, that value is boxed and then cast to T. T must
        /// therefore be that method's exact type for value-type results, or object or a base type
        /// for reference results. If it is not, the cast throws InvalidCastException after the
        /// module method has already run and changed whatever it changes.
        /// </summary>
        protected T ProcessAutoCommand<T>(S.CommandContainer autoCommand)
        {
            // Holds the result for the branches that produce none and for an unmatched id: null
            // for reference types, zero or false for value types. A caller therefore cannot tell
            // "no such command" from "command ran without a result" by the return value alone.
            T outRes = default(T);

            // Ids are compared as plain ints in the order written, and the first equal literal
            // wins. Each literal must stay unique across the whole chain. A second branch with an
            // id already used above would never be reached.
            if (autoCommand.CommandId == -1006306773)  {
                var cmdData          = Serializer.Deserialize<S.BattleResultsModule_SetLimitDialogShown>(autoCommand.CommandData);
                // SetLimitDialogShown takes no arguments and returns nothing, so outRes keeps its
                // default for this id.
                GetModule<Modules.BattleResultsModule>().SetLimitDialogShown();
            }
            
            else if (autoCommand.CommandId == 234276661)  {
                // Deserialization happens before the module call, so a payload that fails to
                // deserialize throws out of this method before the module is touched.
                var cmdData          = Serializer.Deserialize<S.BattleResultsModule_RegisterResult>(autoCommand.CommandData);
                // Both battleResult and isPremium come from the payload. The returned value
                // reaches the caller through T. For example, if RegisterResult returned a bool,
                // ProcessAutoCommand<bool> and ProcessAutoCommand<object> would both succeed,
                // while ProcessAutoCommand<int> would throw at the cast.
                outRes = (T)(object)GetModule<Modules.BattleResultsModule>().RegisterResult( cmdData.battleResult,  cmdData.isPremium);
            }
            
            else if (autoCommand.CommandId == 946747946)  {
                var cmdData          = Serializer.Deserialize<S.BattleResultsModule_RegisterUnfinishedBattleResult>(autoCommand.CommandData);
                // RegisterUnfinishedBattleResult forwards only battleResult, and nothing comes
                // back from it, so the caller gets default(T) for this id.
                GetModule<Modules.BattleResultsModule>().RegisterUnfinishedBattleResult( cmdData.battleResult);
            }
            
            else if (autoCommand.CommandId == -1214200239)  {
                var cmdData          = Serializer.Deserialize<S.BattleResultsModule_GivePremiumAccountBonus>(autoCommand.CommandData);
                // This branch takes the same two payload fields as RegisterResult but has its own
                // id and module method. Nothing here calls one from the other, so each has to be
                // sent as its own command.
                GetModule<Modules.BattleResultsModule>().GivePremiumAccountBonus( cmdData.battleResult,  cmdData.isPremium);
            }
            
            else if (autoCommand.CommandId == 313204739)  {
                var cmdData          = Serializer.Deserialize<S.BonusModuleLogic_GiveBonusToPlayer>(autoCommand.CommandData);
                // GiveBonusToPlayer is called with no arguments and gives no result back.
                GetModule<Modules.BonusModuleLogic>().GiveBonusToPlayer();
            }
            
            else if (autoCommand.CommandId == 402261067)  {
                var cmdData          = Serializer.Deserialize<S.CarsModule_SetActiveCar>(autoCommand.CommandData);
                // carId is forwarded unchanged, and this method checks nothing itself. Any
                // rejection of an unknown car has to come from CarsModule.
                GetModule<Modules.CarsModule>().SetActiveCar( cmdData.carId);
            }
            
            else if (autoCommand.CommandId == -1432727574)  {
                var cmdData          = Serializer.Deserialize<S.CarsModule_AddCarToSquad>(autoCommand.CommandData);
                // Arguments go in slot-then-car order, matching the payload field names. Swapping
                // them would hand a car id to the slot parameter.
                GetModule<Modules.CarsModule>().AddCarToSquad( cmdData.slotId,  cmdData.carId);
            }
            
            else if (autoCommand.CommandId == -339362253)  {
                var cmdData          = Serializer.Deserialize<S.CarsModule_InstallChip>(autoCommand.CommandData);
                // InstallChip is given a slot and the chip's instanceId. ExtractChip in the next
                // branch needs only the instanceId, so removal locates the chip by instance alone.
                GetModule<Modules.CarsModule>().InstallChip( cmdData.slot,  cmdData.instanceId);
            }
            
            else if (autoCommand.CommandId == -1634729938)  {
                var cmdData          = Serializer.Deserialize<S.CarsModule_ExtractChip>(autoCommand.CommandData);
                GetModule<Modules.CarsModule>().ExtractChip( cmdData.instanceId);
            }
            
            else if (autoCommand.CommandId == -1229499786)  {
                var cmdData          = Serializer.Deserialize<S.CarsModule_SetActiveWeapon>(autoCommand.CommandData);
                // SetActiveWeapon receives weaponId first and carId second. SetDefaultWeapon in
                // the next branch takes only the car.
                GetModule<Modules.CarsModule>().SetActiveWeapon( cmdData.weaponId,  cmdData.carId);
            }
            
            else if (autoCommand.CommandId == -1404871837)  {
                var cmdData          = Serializer.Deserialize<S.CarsModule_SetDefaultWeapon>(autoCommand.CommandData);
                GetModule<Modules.CarsModule>().SetDefaultWeapon( cmdData.carId);
            }
            
            else if (autoCommand.CommandId == 1779160073)  {
                var cmdData          = Serializer.Deserialize<S.CarsModule_UnlockCar>(autoCommand.CommandData);
                // UnlockCar forwards carId and returns nothing to the caller.
                GetModule<Modules.CarsModule>().UnlockCar( cmdData.carId);
            }
            
            else if (autoCommand.CommandId == 1224943779)  {
                var cmdData          = Serializer.Deserialize<S.CarsModule_TryBuySlot>(autoCommand.CommandData);
                // TryBuySlot's result is handed back through T, and so is TryUnlockSlot's in the
                // next branch. Both take only slotId and differ just in which CarsModule method
                // runs.
                outRes = (T)(object)GetModule<Modules.CarsModule>().TryBuySlot( cmdData.slotId);
            }
            
            else if (autoCommand.CommandId == -1572705388)  {
                var cmdData          = Serializer.Deserialize<S.CarsModule_TryUnlockSlot>(autoCommand.CommandData);
                outRes = (T)(object)GetModule<Modules.CarsModule>().TryUnlockSlot( cmdData.slotId);
            }
            
            else if (autoCommand.CommandId == 19103018)  {
                var cmdData          = Serializer.Deserialize<S.ChestModule_GiveChestById>(autoCommand.CommandData);
                // GiveChestById and GiveChestByRarity both return through T. The first forwards
                // chestId and the second chestRarity.
                outRes = (T)(object)GetModule<Modules.ChestModule>().GiveChestById( cmdData.chestId);
            }
            
            else if (autoCommand.CommandId == 2097082761)  {
                var cmdData          = Serializer.Deserialize<S.ChestModule_GiveChestByRarity>(autoCommand.CommandData);
                outRes = (T)(object)GetModule<Modules.ChestModule>().GiveChestByRarity( cmdData.chestRarity);
            }
            
            else if (autoCommand.CommandId == -947624614)  {
                var cmdData          = Serializer.Deserialize<S.ChipModule_AddChip>(autoCommand.CommandData);
                // AddChip is given chipId, while DiscardChip in the next branch, like the
                // CarsModule chip branches, is given an instanceId. The two keys are not
                // interchangeable at these call sites.
                GetModule<Modules.ChipModule>().AddChip( cmdData.chipId);
            }
            
            else if (autoCommand.CommandId == 1409938218)  {
                var cmdData          = Serializer.Deserialize<S.ChipModule_DiscardChip>(autoCommand.CommandData);
                GetModule<Modules.ChipModule>().DiscardChip( cmdData.instanceId);
            }
            
            else if (autoCommand.CommandId == 1566716762)  {
                var cmdData          = Serializer.Deserialize<S.ChipModule_DebugGiveRandomChip>(autoCommand.CommandData);
                // This branch calls the module with no payload fields and returns default(T).
                GetModule<Modules.ChipModule>().DebugGiveRandomChip();
            }
            
            else if (autoCommand.CommandId == -1682027410)  {
                var cmdData          = Serializer.Deserialize<S.AchievementModule_ClaimReward>(autoCommand.CommandData);
                // ClaimReward is keyed by the payload's type field, and its result goes back
                // through T. The next branch uses the same type field together with an amount.
                outRes = (T)(object)GetModule<Modules.AchievementModule>().ClaimReward( cmdData.type);
            }
            
            else if (autoCommand.CommandId == 1418543682)  {
                var cmdData          = Serializer.Deserialize<S.AchievementModule_DebugSetAchievementProgressByType>(autoCommand.CommandData);
                GetModule<Modules.AchievementModule>().DebugSetAchievementProgressByType( cmdData.type,  cmdData.amount);
            }
            
            else if (autoCommand.CommandId == 566343817)  {
                var cmdData          = Serializer.Deserialize<S.ChestSlotsModule_ResetPrice>(autoCommand.CommandData);
                // ResetPrice takes nothing and returns nothing.
                GetModule<Modules.ChestSlotsModule>().ResetPrice();
            }
            
            else if (autoCommand.CommandId == -1414529232)  {
                var cmdData          = Serializer.Deserialize<S.ChestSlotsModule_RollForChest>(autoCommand.CommandData);
                // RollForChest reads no payload fields, yet its return value still reaches the
                // caller through T.
                outRes = (T)(object)GetModule<Modules.ChestSlotsModule>().RollForChest();
            }
            
            else if (autoCommand.CommandId == 1620688362)  {
                var cmdData          = Serializer.Deserialize<S.ChestSlotsModule_StartOpeningChest>(autoCommand.CommandData);
                // StartOpeningChest, TryOpenChest and TryInstantOpenAndGiveRewardsFromChest all
                // address a chest slot by slotIndex and all return through T. The last two also
                // forward isPremium.
                outRes = (T)(object)GetModule<Modules.ChestSlotsModule>().StartOpeningChest( cmdData.slotIndex);
            }
            
            else if (autoCommand.CommandId == 1167031912)  {
                var cmdData          = Serializer.Deserialize<S.ChestSlotsModule_TryOpenChest>(autoCommand.CommandData);
                outRes = (T)(object)GetModule<Modules.ChestSlotsModule>().TryOpenChest( cmdData.slotIndex,  cmdData.isPremium);
            }
            
            else if (autoCommand.CommandId == 1318206679)  {
                var cmdData          = Serializer.Deserialize<S.ChestSlotsModule_TryInstantOpenAndGiveRewardsFromChest>(autoCommand.CommandData);
                outRes = (T)(object)GetModule<Modules.ChestSlotsModule>().TryInstantOpenAndGiveRewardsFromChest( cmdData.slotIndex,  cmdData.isPremium);
            }
            
            else if (autoCommand.CommandId == -1510750099)  {
                var cmdData          = Serializer.Deserialize<S.ChestSlotsModule_ReduceTimeByAd>(autoCommand.CommandData);
                // ReduceTimeByAd takes slotIndex like the opening branches, but its outcome is not
                // returned, so the caller sees default(T).
                GetModule<Modules.ChestSlotsModule>().ReduceTimeByAd( cmdData.slotIndex);
            }
            
            else if (autoCommand.CommandId == 681754100)  {
                var cmdData          = Serializer.Deserialize<S.ChestSlotsModule_GiveAdsChest>(autoCommand.CommandData);
                GetModule<Modules.ChestSlotsModule>().GiveAdsChest();
            }
            
            else if (autoCommand.CommandId == -1507040618)  {
                var cmdData          = Serializer.Deserialize<S.ChestSlotsModule_DebugAddChest>(autoCommand.CommandData);
                GetModule<Modules.ChestSlotsModule>().DebugAddChest();
            }
            
            else if (autoCommand.CommandId == 2056184350)  {
                var cmdData          = Serializer.Deserialize<S.ChestSlotsModule_DebugOpenChestByTag>(autoCommand.CommandData);
                // The tag string is forwarded as is, with no lookup or check here.
                GetModule<Modules.ChestSlotsModule>().DebugOpenChestByTag( cmdData.tag);
            }
            
            else if (autoCommand.CommandId == 755109551)  {
                var cmdData          = Serializer.Deserialize<S.ChestSlotsModule_DebugResetSoon>(autoCommand.CommandData);
                GetModule<Modules.ChestSlotsModule>().DebugResetSoon();
            }
            
            else if (autoCommand.CommandId == 1438882687)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsChestModule_BuyChestByTag>(autoCommand.CommandData);
                // BuyChestByTag takes chestTag and hands its result back through T.
                outRes = (T)(object)GetModule<Modules.DesertWarsChestModule>().BuyChestByTag( cmdData.chestTag);
            }
            
            else if (autoCommand.CommandId == -351923932)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsChestModule_DebugGiveReward>(autoCommand.CommandData);
                // rewardId goes straight to the module, and no result is returned.
                GetModule<Modules.DesertWarsChestModule>().DebugGiveReward( cmdData.rewardId);
            }
            
            else if (autoCommand.CommandId == 645718289)  {
                var cmdData          = Serializer.Deserialize<S.FreeStuffModule_GiveDailyChestToPlayer>(autoCommand.CommandData);
                // GiveDailyChestToPlayer and GiveAdsChestToPlayer both forward chestTag and return
                // through T. They differ only in which FreeStuffModule method runs.
                outRes = (T)(object)GetModule<Modules.FreeStuffModule>().GiveDailyChestToPlayer( cmdData.chestTag);
            }
            
            else if (autoCommand.CommandId == -1983522338)  {
                var cmdData          = Serializer.Deserialize<S.FreeStuffModule_GiveAdsChestToPlayer>(autoCommand.CommandData);
                outRes = (T)(object)GetModule<Modules.FreeStuffModule>().GiveAdsChestToPlayer( cmdData.chestTag);
            }
            
            else if (autoCommand.CommandId == -655129641)  {
                var cmdData          = Serializer.Deserialize<S.FreeStuffModule_GiveDailyHardToPlayer>(autoCommand.CommandData);
                // This and the next three FreeStuffModule branches each forward a single id and
                // return nothing. They differ only in which daily or ads, hard or soft method is
                // called.
                GetModule<Modules.FreeStuffModule>().GiveDailyHardToPlayer( cmdData.id);
            }
            
            else if (autoCommand.CommandId == -1660287953)  {
                var cmdData          = Serializer.Deserialize<S.FreeStuffModule_GiveAdsHardToPlayer>(autoCommand.CommandData);
                GetModule<Modules.FreeStuffModule>().GiveAdsHardToPlayer( cmdData.id);
            }
            
            else if (autoCommand.CommandId == 1722878360)  {
                var cmdData          = Serializer.Deserialize<S.FreeStuffModule_GiveDailySoftToPlayer>(autoCommand.CommandData);
                GetModule<Modules.FreeStuffModule>().GiveDailySoftToPlayer( cmdData.id);
            }
            
            else if (autoCommand.CommandId == 591957600)  {
                var cmdData          = Serializer.Deserialize<S.FreeStuffModule_GiveAdsSoftToPlayer>(autoCommand.CommandData);
                GetModule<Modules.FreeStuffModule>().GiveAdsSoftToPlayer( cmdData.id);
            }
            
            else if (autoCommand.CommandId == -1626325604)  {
                var cmdData          = Serializer.Deserialize<S.FreeStuffModule_DebugResetCooldown>(autoCommand.CommandData);
                // DebugResetCooldown is called with no arguments.
                GetModule<Modules.FreeStuffModule>().DebugResetCooldown();
            }
            
            else if (autoCommand.CommandId == -1569100049)  {
                var cmdData          = Serializer.Deserialize<S.KingChestModule_TryOpenChest>(autoCommand.CommandData);
                // This TryOpenChest belongs to KingChestModule, takes no arguments and returns
                // through T. The ChestSlotsModule method of the same name needs slotIndex and
                // isPremium. The separate ids keep the two apart.
                outRes = (T)(object)GetModule<Modules.KingChestModule>().TryOpenChest();
            }
            
            else if (autoCommand.CommandId == -1170177928)  {
                var cmdData          = Serializer.Deserialize<S.KingChestModule_DebugGetAllStars>(autoCommand.CommandData);
                GetModule<Modules.KingChestModule>().DebugGetAllStars();
            }
            
            else if (autoCommand.CommandId == -1158898689)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsDailyRewardModule_ResetRewards>(autoCommand.CommandData);
                // ResetRewards takes no payload fields and returns nothing.
                GetModule<Modules.DesertWarsDailyRewardModule>().ResetRewards();
            }
            
            else if (autoCommand.CommandId == -412854330)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsDailyRewardModule_ClaimRewards>(autoCommand.CommandData);
                // withBonus is the only input to ClaimRewards, and the outcome reaches the caller
                // through T.
                outRes = (T)(object)GetModule<Modules.DesertWarsDailyRewardModule>().ClaimRewards( cmdData.withBonus);
            }
            
            else if (autoCommand.CommandId == -2024618738)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsDailyRewardModule_DebugNextDay>(autoCommand.CommandData);
                GetModule<Modules.DesertWarsDailyRewardModule>().DebugNextDay();
            }
            
            else if (autoCommand.CommandId == -1646608085)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsDailyRewardModule_DebugLastDay>(autoCommand.CommandData);
                GetModule<Modules.DesertWarsDailyRewardModule>().DebugLastDay();
            }
            
            else if (autoCommand.CommandId == -2027221929)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsDailyRewardModule_ShowDailyRewards>(autoCommand.CommandData);
                GetModule<Modules.DesertWarsDailyRewardModule>().ShowDailyRewards();
            }
            
            else if (autoCommand.CommandId == 331091440)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsLeaderboardModule_DebugSetHonorPoints>(autoCommand.CommandData);
                // points is forwarded unchanged to the leaderboard module.
                GetModule<Modules.DesertWarsLeaderboardModule>().DebugSetHonorPoints( cmdData.points);
            }
            
            else if (autoCommand.CommandId == -376981462)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsQuestsModule_ClaimQuestReward>(autoCommand.CommandData);
                // ClaimQuestReward gets questId and doubleReward in that order, and its result is
                // returned through T.
                outRes = (T)(object)GetModule<Modules.DesertWarsQuestsModule>().ClaimQuestReward( cmdData.questId,  cmdData.doubleReward);
            }
            
            else if (autoCommand.CommandId == 1898637076)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsQuestsModule_IncrementQuestById>(autoCommand.CommandData);
                // IncrementQuestById forwards questId and delta. DebugIncrementQuestById, further
                // down, takes the same two fields under a different id and calls a different
                // method, so the sender's id alone decides which one runs.
                GetModule<Modules.DesertWarsQuestsModule>().IncrementQuestById( cmdData.questId,  cmdData.delta);
            }
            
            else if (autoCommand.CommandId == -406259938)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsQuestsModule_ClaimStepReward>(autoCommand.CommandData);
                // ClaimStepReward is keyed by stepId rather than questId, and it returns through
                // T.
                outRes = (T)(object)GetModule<Modules.DesertWarsQuestsModule>().ClaimStepReward( cmdData.stepId);
            }
            
            else if (autoCommand.CommandId == -1865305588)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsQuestsModule_RerollQuest>(autoCommand.CommandData);
                // RerollQuest takes questId and gives nothing back.
                GetModule<Modules.DesertWarsQuestsModule>().RerollQuest( cmdData.questId);
            }
            
            else if (autoCommand.CommandId == -72571860)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsQuestsModule_DebugSkipCooldown>(autoCommand.CommandData);
                GetModule<Modules.DesertWarsQuestsModule>().DebugSkipCooldown();
            }
            
            else if (autoCommand.CommandId == -1884757979)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsQuestsModule_DebugGetQuestById>(autoCommand.CommandData);
                // questId is forwarded, and the module's response is not returned.
                GetModule<Modules.DesertWarsQuestsModule>().DebugGetQuestById( cmdData.questId);
            }
            
            else if (autoCommand.CommandId == -524310521)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsQuestsModule_DebugCompleteCurrent>(autoCommand.CommandData);
                GetModule<Modules.DesertWarsQuestsModule>().DebugCompleteCurrent();
            }
            
            else if (autoCommand.CommandId == -1196395853)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsQuestsModule_DebugIncrementQuestById>(autoCommand.CommandData);
                GetModule<Modules.DesertWarsQuestsModule>().DebugIncrementQuestById( cmdData.questId,  cmdData.delta);
            }
            
            else if (autoCommand.CommandId == -628731018)  {
                var cmdData          = Serializer.Deserialize<S.QuestEventsModule_UpdateEvent>(autoCommand.CommandData);
                // UpdateEvent is called with no arguments.
                GetModule<Modules.QuestEventsModule>().UpdateEvent();
            }
            
            else if (autoCommand.CommandId == 1724868901)  {
                var cmdData          = Serializer.Deserialize<S.ExperienceModule_DebugSetLevel>(autoCommand.CommandData);
                // DebugSetLevel receives level, and DebugAddExp in the next branch receives exp.
                // Both return nothing.
                GetModule<Modules.ExperienceModule>().DebugSetLevel( cmdData.level);
            }
            
            else if (autoCommand.CommandId == 1774157401)  {
                var cmdData          = Serializer.Deserialize<S.ExperienceModule_DebugAddExp>(autoCommand.CommandData);
                GetModule<Modules.ExperienceModule>().DebugAddExp( cmdData.exp);
            }
            
            else if (autoCommand.CommandId == 75831513)  {
                var cmdData          = Serializer.Deserialize<S.ExperienceModule_DebugSetWeaponMMR>(autoCommand.CommandData);
                // DebugSetWeaponMMR and DebugSetCarMMR in the next branch both forward rarity then
                // rating. They differ only in the module method.
                GetModule<Modules.ExperienceModule>().DebugSetWeaponMMR( cmdData.rarity,  cmdData.rating);
            }
            
            else if (autoCommand.CommandId == 428686348)  {
                var cmdData          = Serializer.Deserialize<S.ExperienceModule_DebugSetCarMMR>(autoCommand.CommandData);
                GetModule<Modules.ExperienceModule>().DebugSetCarMMR( cmdData.rarity,  cmdData.rating);
            }
            
            else if (autoCommand.CommandId == -2032899146)  {
                var cmdData          = Serializer.Deserialize<S.GameStatisticsModule_AddKill>(autoCommand.CommandData);
                // The statistics branches from here are all void. AddKill, AddDeath,
                // AddPlayedGames, AddStartedGames, AddNewSession and IncrementInAppPurchases take
                // no payload fields.
                GetModule<Modules.GameStatisticsModule>().AddKill();
            }
            
            else if (autoCommand.CommandId == 194373126)  {
                var cmdData          = Serializer.Deserialize<S.GameStatisticsModule_AddDeath>(autoCommand.CommandData);
                GetModule<Modules.GameStatisticsModule>().AddDeath();
            }
            
            else if (autoCommand.CommandId == 1569198213)  {
                var cmdData          = Serializer.Deserialize<S.GameStatisticsModule_AddTravelledDistance>(autoCommand.CommandData);
                // distance is the only field used and is forwarded unchanged.
                GetModule<Modules.GameStatisticsModule>().AddTravelledDistance( cmdData.distance);
            }
            
            else if (autoCommand.CommandId == -1172960345)  {
                var cmdData          = Serializer.Deserialize<S.GameStatisticsModule_AddPlayedGames>(autoCommand.CommandData);
                GetModule<Modules.GameStatisticsModule>().AddPlayedGames();
            }
            
            else if (autoCommand.CommandId == -1342149382)  {
                var cmdData          = Serializer.Deserialize<S.GameStatisticsModule_AddStartedGames>(autoCommand.CommandData);
                GetModule<Modules.GameStatisticsModule>().AddStartedGames();
            }
            
            else if (autoCommand.CommandId == -1642365557)  {
                var cmdData          = Serializer.Deserialize<S.GameStatisticsModule_AddNewSession>(autoCommand.CommandData);
                GetModule<Modules.GameStatisticsModule>().AddNewSession();
            }
            
            else if (autoCommand.CommandId == -92574074)  {
                var cmdData          = Serializer.Deserialize<S.GameStatisticsModule_SetSessionsCount>(autoCommand.CommandData);
                // SetSessionsCount receives count, unlike AddNewSession above, which takes none.
                GetModule<Modules.GameStatisticsModule>().SetSessionsCount( cmdData.count);
            }
            
            else if (autoCommand.CommandId == -1276363362)  {
                var cmdData          = Serializer.Deserialize<S.GameStatisticsModule_IncrementInAppPurchases>(autoCommand.CommandData);
                GetModule<Modules.GameStatisticsModule>().IncrementInAppPurchases();
            }
            
            else if (autoCommand.CommandId == -2047417023)  {
                var cmdData          = Serializer.Deserialize<S.LockerModule_Unlock>(autoCommand.CommandData);
                // lockerId is forwarded, and no result is returned.
                GetModule<Modules.LockerModule>().Unlock( cmdData.lockerId);
            }
            
            else if (autoCommand.CommandId == -1144706171)  {
                var cmdData          = Serializer.Deserialize<S.MessagesModule_RegisterMessage>(autoCommand.CommandData);
                // fbId is passed through to RegisterMessage, and no result is returned.
                GetModule<Modules.MessagesModule>().RegisterMessage( cmdData.fbId);
            }
            
            else if (autoCommand.CommandId == 123786076)  {
                var cmdData          = Serializer.Deserialize<S.MigrationModule_OnUserLogin>(autoCommand.CommandData);
                // OnUserLogin is called with no payload fields.
                GetModule<Modules.MigrationModule>().OnUserLogin();
            }
            
            else if (autoCommand.CommandId == 1257142362)  {
                var cmdData          = Serializer.Deserialize<S.MoneyModule_TryToSpend>(autoCommand.CommandData);
                // This is the only branch that forwards four payload fields, in the order itemId,
                // purchaseType, ingamePrice, realPrice. The order must match TryToSpend's
                // parameters, and the result goes back through T.
                outRes = (T)(object)GetModule<Modules.MoneyModule>().TryToSpend( cmdData.itemId,  cmdData.purchaseType,  cmdData.ingamePrice,  cmdData.realPrice);
            }
            
            else if (autoCommand.CommandId == 976019089)  {
                var cmdData          = Serializer.Deserialize<S.MoneyModule_BuySoftPack>(autoCommand.CommandData);
                // softPackDefId is forwarded, and BuySoftPack's outcome is not returned.
                GetModule<Modules.MoneyModule>().BuySoftPack( cmdData.softPackDefId);
            }
            
            else if (autoCommand.CommandId == 1862611487)  {
                var cmdData          = Serializer.Deserialize<S.MoneyModule_DebugAddSoft>(autoCommand.CommandData);
                // The three branches from here forward a single count to different MoneyModule
                // methods. DebugAddTokens afterwards adds an id before the count.
                GetModule<Modules.MoneyModule>().DebugAddSoft( cmdData.count);
            }
            
            else if (autoCommand.CommandId == -513299317)  {
                var cmdData          = Serializer.Deserialize<S.MoneyModule_DebugAddHard>(autoCommand.CommandData);
                GetModule<Modules.MoneyModule>().DebugAddHard( cmdData.count);
            }
            
            else if (autoCommand.CommandId == -161792811)  {
                var cmdData          = Serializer.Deserialize<S.MoneyModule_DebugAddChestCoins>(autoCommand.CommandData);
                GetModule<Modules.MoneyModule>().DebugAddChestCoins( cmdData.count);
            }
            
            else if (autoCommand.CommandId == 1448584898)  {
                var cmdData          = Serializer.Deserialize<S.MoneyModule_DebugAddTokens>(autoCommand.CommandData);
                GetModule<Modules.MoneyModule>().DebugAddTokens( cmdData.id,  cmdData.count);
            }
            
            else if (autoCommand.CommandId == 1555876551)  {
                var cmdData          = Serializer.Deserialize<S.MyTestModuleLogic_IncrementMoney>(autoCommand.CommandData);
                // These MyTestModuleLogic branches are void. IncrementMoney and AnotherTestCommand
                // take no fields, and AddByDefinition takes id.
                GetModule<Modules.MyTestModuleLogic>().IncrementMoney();
            }
            
            else if (autoCommand.CommandId == -1644153916)  {
                var cmdData          = Serializer.Deserialize<S.MyTestModuleLogic_AnotherTestCommand>(autoCommand.CommandData);
                GetModule<Modules.MyTestModuleLogic>().AnotherTestCommand();
            }
            
            else if (autoCommand.CommandId == -1424647763)  {
                var cmdData          = Serializer.Deserialize<S.MyTestModuleLogic_AddByDefinition>(autoCommand.CommandData);
                GetModule<Modules.MyTestModuleLogic>().AddByDefinition( cmdData.id);
            }
            
            else if (autoCommand.CommandId == 1883073716)  {
                var cmdData          = Serializer.Deserialize<S.MyTestModuleLogic_SetPlayerName>(autoCommand.CommandData);
                // newName goes to MyTestModuleLogic, not to PlayerIdentity, so this branch is not
                // the one whose module the PlayerName getter reads.
                GetModule<Modules.MyTestModuleLogic>().SetPlayerName( cmdData.newName);
            }
            
            else if (autoCommand.CommandId == 1365639986)  {
                var cmdData          = Serializer.Deserialize<S.NotificationModule_AddNotification>(autoCommand.CommandData);
                // The whole notification payload field is handed over. RemoveNotification in the
                // next branch takes nothing, so this code chooses no notification to remove.
                GetModule<Modules.NotificationModule>().AddNotification( cmdData.notification);
            }
            
            else if (autoCommand.CommandId == 1610553206)  {
                var cmdData          = Serializer.Deserialize<S.NotificationModule_RemoveNotification>(autoCommand.CommandData);
                GetModule<Modules.NotificationModule>().RemoveNotification();
            }
            
            else if (autoCommand.CommandId == -1675420876)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsOffersModule_UpdateOffers>(autoCommand.CommandData);
                // UpdateOffers takes no fields.
                GetModule<Modules.DesertWarsOffersModule>().UpdateOffers();
            }
            
            else if (autoCommand.CommandId == 762398270)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsOffersModule_ClaimFreeOffer>(autoCommand.CommandData);
                // ClaimFreeOffer, CloseExpiredOffer and DebugSetOfferExpiredIn5sec each forward
                // only offerId and return nothing.
                GetModule<Modules.DesertWarsOffersModule>().ClaimFreeOffer( cmdData.offerId);
            }
            
            else if (autoCommand.CommandId == 1442014974)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsOffersModule_CloseExpiredOffer>(autoCommand.CommandData);
                GetModule<Modules.DesertWarsOffersModule>().CloseExpiredOffer( cmdData.offerId);
            }
            
            else if (autoCommand.CommandId == 1188222239)  {
                var cmdData          = Serializer.Deserialize<S.DesertWarsOffersModule_DebugSetOfferExpiredIn5sec>(autoCommand.CommandData);
                GetModule<Modules.DesertWarsOffersModule>().DebugSetOfferExpiredIn5sec( cmdData.offerId);
            }
            
            else if (autoCommand.CommandId == 1312145027)  {
                var cmdData          = Serializer.Deserialize<S.PlayerIdentity_SetTimeZone>(autoCommand.CommandData);
                // timezone is forwarded unchanged to PlayerIdentity.
                GetModule<Modules.PlayerIdentity>().SetTimeZone( cmdData.timezone);
            }
            
            else if (autoCommand.CommandId == 945830772)  {
                var cmdData          = Serializer.Deserialize<S.PlayerIdentity_SetExperimentGroup>(autoCommand.CommandData);
                // group is forwarded unchanged to PlayerIdentity.
                GetModule<Modules.PlayerIdentity>().SetExperimentGroup( cmdData.group);
            }
            
            else if (autoCommand.CommandId == 1686338708)  {
                var cmdData          = Serializer.Deserialize<S.PlayerIdentity_SetPlayerName>(autoCommand.CommandData);
                // This name goes to PlayerIdentity, the same module the PlayerName getter reads
                // from.
                GetModule<Modules.PlayerIdentity>().SetPlayerName( cmdData.name);
            }
            
            else if (autoCommand.CommandId == -427294511)  {
                var cmdData          = Serializer.Deserialize<S.PlayerIdentity_SetSocialNetworkName>(autoCommand.CommandData);
                // The same name field as the previous branch is sent to a different PlayerIdentity
                // method.
                GetModule<Modules.PlayerIdentity>().SetSocialNetworkName( cmdData.name);
            }
            
            else if (autoCommand.CommandId == 1906261939)  {
                var cmdData          = Serializer.Deserialize<S.PremiumShopModule_SetDeveloperPayload>(autoCommand.CommandData);
                // developerPayload is passed through, and no result is returned.
                GetModule<Modules.PremiumShopModule>().SetDeveloperPayload( cmdData.developerPayload);
            }
            
            else if (autoCommand.CommandId == 1201249400)  {
                var cmdData          = Serializer.Deserialize<S.PremiumShopModule_ClaimItem>(autoCommand.CommandData);
                // skuId and receipt go in that order. ClaimItem's outcome is not returned, so the
                // caller cannot read success from the value this method returns.
                GetModule<Modules.PremiumShopModule>().ClaimItem( cmdData.skuId,  cmdData.receipt);
            }
            
            else if (autoCommand.CommandId == -1040763236)  {
                var cmdData          = Serializer.Deserialize<S.PromoModule_UsePromo>(autoCommand.CommandData);
                // UsePromo gets promocode, function and parameter in that order, straight from the
                // payload.
                GetModule<Modules.PromoModule>().UsePromo( cmdData.promocode,  cmdData.function,  cmdData.parameter);
            }
            
            else if (autoCommand.CommandId == -1031356253)  {
                var cmdData          = Serializer.Deserialize<S.PropertyModule_BuyProperty>(autoCommand.CommandData);
                // BuyProperty and SetPropertyAsOwned in the next branch both take propertyId. They
                // differ only in the method called.
                GetModule<Modules.PropertyModule>().BuyProperty( cmdData.propertyId);
            }
            
            else if (autoCommand.CommandId == -1022893558)  {
                var cmdData          = Serializer.Deserialize<S.PropertyModule_SetPropertyAsOwned>(autoCommand.CommandData);
                GetModule<Modules.PropertyModule>().SetPropertyAsOwned( cmdData.propertyId);
            }
            
            else if (autoCommand.CommandId == 2100917234)  {
                var cmdData          = Serializer.Deserialize<S.PropertyModule_SetSpotted>(autoCommand.CommandData);
                // SetSpotted is keyed by a field named id rather than propertyId.
                GetModule<Modules.PropertyModule>().SetSpotted( cmdData.id);
            }
            
            else if (autoCommand.CommandId == 1345014553)  {
                var cmdData          = Serializer.Deserialize<S.RateGameModule_RateGameLater>(autoCommand.CommandData);
                // RateGameLater and NeverRateGame take no fields and return nothing.
                GetModule<Modules.RateGameModule>().RateGameLater();
            }
            
            else if (autoCommand.CommandId == 795395110)  {
                var cmdData          = Serializer.Deserialize<S.RateGameModule_NeverRateGame>(autoCommand.CommandData);
                GetModule<Modules.RateGameModule>().NeverRateGame();
            }
            
            else if (autoCommand.CommandId == 960361796)  {
                var cmdData          = Serializer.Deserialize<S.TokenShopModule_SetSeen>(autoCommand.CommandData);
                // SetSeen takes no payload fields.
                GetModule<Modules.TokenShopModule>().SetSeen();
            }
            
            else if (autoCommand.CommandId == -1547758449)  {
                var cmdData          = Serializer.Deserialize<S.TokenShopModule_BuyCardInSlot>(autoCommand.CommandData);
                // slotId is forwarded, and BuyCardInSlot's outcome is not returned.
                GetModule<Modules.TokenShopModule>().BuyCardInSlot( cmdData.slotId);
            }
            
            else if (autoCommand.CommandId == -232673575)  {
                var cmdData          = Serializer.Deserialize<S.TokenShopModule_RefreshShop>(autoCommand.CommandData);
                // RefreshShop, DebugRefreshShop and DebugSpeedupRefresh all take no arguments.
                GetModule<Modules.TokenShopModule>().RefreshShop();
            }
            
            else if (autoCommand.CommandId == 1097645237)  {
                var cmdData          = Serializer.Deserialize<S.TokenShopModule_DebugRefreshShop>(autoCommand.CommandData);
                GetModule<Modules.TokenShopModule>().DebugRefreshShop();
            }
            
            else if (autoCommand.CommandId == 321697840)  {
                var cmdData          = Serializer.Deserialize<S.TokenShopModule_DebugSpeedupRefresh>(autoCommand.CommandData);
                GetModule<Modules.TokenShopModule>().DebugSpeedupRefresh();
            }
            
            else if (autoCommand.CommandId == 1044629707)  {
                var cmdData          = Serializer.Deserialize<S.TutorialModule_SetTutorialMissionFinished>(autoCommand.CommandData);
                // The tutorial branches from here to DebugSkipTutorial each call a no-argument
                // setter and return default(T).
                GetModule<Modules.TutorialModule>().SetTutorialMissionFinished();
            }
            
            else if (autoCommand.CommandId == 733511990)  {
                var cmdData          = Serializer.Deserialize<S.TutorialModule_SetFirstBattleFinished>(autoCommand.CommandData);
                GetModule<Modules.TutorialModule>().SetFirstBattleFinished();
            }
            
            else if (autoCommand.CommandId == -387075979)  {
                var cmdData          = Serializer.Deserialize<S.TutorialModule_SetSecondBattleStarted>(autoCommand.CommandData);
                GetModule<Modules.TutorialModule>().SetSecondBattleStarted();
            }
            
            else if (autoCommand.CommandId == -230051950)  {
                var cmdData          = Serializer.Deserialize<S.TutorialModule_SetLookedAtCareerGoals>(autoCommand.CommandData);
                GetModule<Modules.TutorialModule>().SetLookedAtCareerGoals();
            }
            
            else if (autoCommand.CommandId == 873734462)  {
                var cmdData          = Serializer.Deserialize<S.TutorialModule_SetTutorialCompleted>(autoCommand.CommandData);
                GetModule<Modules.TutorialModule>().SetTutorialCompleted();
            }
            
            else if (autoCommand.CommandId == 315173906)  {
                var cmdData          = Serializer.Deserialize<S.TutorialModule_SetBattleChangeCarShown>(autoCommand.CommandData);
                GetModule<Modules.TutorialModule>().SetBattleChangeCarShown();
            }
            
            else if (autoCommand.CommandId == -2042036845)  {
                var cmdData          = Serializer.Deserialize<S.TutorialModule_SetFreeBuyBackUsed>(autoCommand.CommandData);
                GetModule<Modules.TutorialModule>().SetFreeBuyBackUsed();
            }
            
            else if (autoCommand.CommandId == -852784189)  {
                var cmdData          = Serializer.Deserialize<S.TutorialModule_SetFreeUpgradeUsed>(autoCommand.CommandData);
                GetModule<Modules.TutorialModule>().SetFreeUpgradeUsed();
            }
            
            else if (autoCommand.CommandId == 371565828)  {
                var cmdData          = Serializer.Deserialize<S.TutorialModule_DebugSkipTutorial>(autoCommand.CommandData);
                GetModule<Modules.TutorialModule>().DebugSkipTutorial();
            }
            
            else if (autoCommand.CommandId == 1873632470)  {
                var cmdData          = Serializer.Deserialize<S.UpgradesModule_BuyUpgrade>(autoCommand.CommandData);
                // upgradeInfo is passed as one object. SpeedUpUpgrade and UseReadyUpgrade
                // afterwards take nothing.
                GetModule<Modules.UpgradesModule>().BuyUpgrade( cmdData.upgradeInfo);
            }
            
            else if (autoCommand.CommandId == -1432991162)  {
                var cmdData          = Serializer.Deserialize<S.UpgradesModule_SpeedUpUpgrade>(autoCommand.CommandData);
                GetModule<Modules.UpgradesModule>().SpeedUpUpgrade();
            }
            
            else if (autoCommand.CommandId == -1909697591)  {
                var cmdData          = Serializer.Deserialize<S.UpgradesModule_UseReadyUpgrade>(autoCommand.CommandData);
                GetModule<Modules.UpgradesModule>().UseReadyUpgrade();
            }
            
            else if (autoCommand.CommandId == 1868674639)  {
                var cmdData          = Serializer.Deserialize<S.WeaponsModule_UnlockWeapon>(autoCommand.CommandData);
                // This is the last branch. An id that matches none of the literals above falls
                // through with no error.
                GetModule<Modules.WeaponsModule>().UnlockWeapon( cmdData.weaponId);
            }
            
            

            // The method is reached after one branch or none at all. An unmatched CommandId is not
            // reported, so a command known to the sender but missing from this chain silently
            // yields default(T).
            return outRes;
        }

        
    }   


}
