/*
 * Maps a runtime Type to a newly built MessagePack formatter for the game's shared-logic, server
 * and match types. A static constructor fills one dictionary once, pairing each of 340 closed
 * types with a dense integer from 0 to 339: generic lists, string-keyed dictionaries, arrays and
 * single named types. GetFormatter looks a Type up in that dictionary, then switches on the
 * integer to construct the matching formatter. The integer is the only link between the table and
 * the switch, so the two must stay in step. A type missing from the table, or a number with no
 * case, yields null.
 */
namespace MessagePack.Resolvers {
  /// <summary>
  /// Holds no instance state; its only state is the lookup table below, shared by every call.
  /// Lookups compare exact Type identity. A subclass of a listed type, another instantiation of a
  /// listed generic such as List&lt;long&gt;, or an interface such as IList&lt;int&gt; is not
  /// found, even when a closely related type is listed.
  /// </summary>
  internal static class GeneratedResolverPluginsGetFormatterHelper {
    /// <summary>
    /// Type-to-index table read by GetFormatter on every call. Values run densely from 0 to 339 in
    /// insertion order and mean nothing beyond selecting a case in the switch. Nothing in this file
    /// writes them anywhere, so they form no part of serialized data here. The field is assigned
    /// and filled only in the static constructor; after that it is only read.
    /// </summary>
    static readonly global::System.Collections.Generic.Dictionary<global::System.Type, int> lookup;
    /// <summary>
    /// Runs once, before the first use of the class such as the first GetFormatter call, so the
    /// table is complete before any lookup. It can fail if two entries name the same type, because
    /// the collection initializer's Add then throws ArgumentException. In that case the runtime
    /// wraps the failure in TypeInitializationException, and every later use of the class fails as
    /// well, not only the first.
    /// </summary>
    static GeneratedResolverPluginsGetFormatterHelper() {
      // The initial capacity of 340 equals the number of entries that follow, so the dictionary
      // does not grow while the initializer adds them one by one. To add a type, append it with
      // the next free number (340 with the table as it stands), raise this capacity to match, and
      // add a case with the same number to GetFormatter. Collections and arrays come first, at 0
      // to 42, and single named types from 43 on.
      lookup = new global::System.Collections.Generic.Dictionary<global::System.Type, int>(340) {
        { typeof(global::System.Collections.Generic.Dictionary<string, global::S.BattleResult.CarStats>), 0 },
        { typeof(global::System.Collections.Generic.List<bool>), 1 },
        { typeof(global::System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.CarState>), 2 },
        { typeof(global::System.Collections.Generic.Dictionary<string, int>), 3 },
        { typeof(global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.Dictionary<string, int>>), 4 },
        { typeof(global::System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.ChipState>), 5 },
        { typeof(global::System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.AchievementState>), 6 },
        { typeof(global::DraviBex.SharedLogic.Modules.ChestSlotInfo[]), 7 },
        { typeof(global::System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.ChestsRewardDef>), 8 },
        { typeof(global::System.Collections.Generic.List<global::S.QuestState>), 9 },
        { typeof(global::System.Collections.Generic.List<global::S.CareerStepState>), 10 },
        { typeof(global::System.Collections.Generic.List<string>), 11 },
        { typeof(global::System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.SentMessage>), 12 },
        { typeof(global::System.Collections.Generic.List<global::S.NotificationContainer>), 13 },
        { typeof(global::System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.OfferState>), 14 },
        { typeof(global::DraviBex.SharedLogic.Modules.TokenShopSlot[]), 15 },
        { typeof(global::System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.WeaponState>), 16 },
        { typeof(global::System.Collections.Generic.List<int>), 17 },
        { typeof(global::System.Collections.Generic.List<global::TestPlugins.DesertWars.Protobuff.ScoreboardPlayerState>), 18 },
        { typeof(global::System.Collections.Generic.List<global::DraviBex.SharedLogic.Modules.CarStateList>), 19 },
        { typeof(global::DraviBex.SharedLogic.Modules.CarState[]), 20 },
        { typeof(global::System.Collections.Generic.Dictionary<string, bool>), 21 },
        { typeof(global::System.Collections.Generic.List<byte[]>), 22 },
        { typeof(global::System.Collections.Generic.List<global::S.ServerMessage>), 23 },
        { typeof(global::System.Collections.Generic.List<global::S.LeaderboardRecord>), 24 },
        { typeof(global::System.Collections.Generic.Dictionary<string, string>), 25 },
        { typeof(global::System.Collections.Generic.List<global::S.Message>), 26 },
        { typeof(global::System.Collections.Generic.List<global::S.SeasonEndInfo>), 27 },
        { typeof(global::S.LeaguePlayerInfo[]), 28 },
        { typeof(global::System.Collections.Generic.List<global::S.ConflictResultPoints>), 29 },
        { typeof(global::ServerShared.GlobalConflict.NodeState[]), 30 },
        { typeof(global::ServerShared.GlobalConflict.PointOfInterestBonus[]), 31 },
        { typeof(global::ServerShared.GlobalConflict.DonationBonus[]), 32 },
        { typeof(global::ServerShared.GlobalConflict.DonationBonusLevels[]), 33 },
        { typeof(global::ServerShared.GlobalConflict.StageDef[]), 34 },
        { typeof(global::ServerShared.GlobalConflict.PointOfInterest[]), 35 },
        { typeof(global::ServerShared.GlobalConflict.NodeQuest[]), 36 },
        { typeof(global::ServerShared.GlobalConflict.TeamState[]), 37 },
        { typeof(global::System.Collections.Generic.List<global::ServerShared.PlayerProfile.Achievement>), 38 },
        { typeof(global::System.Collections.Generic.Dictionary<string, long>), 39 },
        { typeof(global::System.Collections.Generic.List<global::DraviBex.SharedLogicBase.Command>), 40 },
        { typeof(global::System.Collections.Generic.Dictionary<string, byte[]>), 41 },
        { typeof(global::System.Collections.Generic.List<global::DesertWars.PushNotificationData>), 42 },
        { typeof(global::DraviBex.SharedLogic.Modules.NotificationType), 43 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.Team), 44 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.PickableType), 45 },
        { typeof(global::S.NetworkType), 46 },
        { typeof(global::S.PromoCodeResponseCode), 47 },
        { typeof(global::S.ResponseCode), 48 },
        { typeof(global::S.GetProfileByFacebookIdCode), 49 },
        { typeof(global::S.MatchResult), 50 },
        { typeof(global::ServerShared.GlobalConflict.DonationBonusType), 51 },
        { typeof(global::ServerShared.GlobalConflict.NodeStatus), 52 },
        { typeof(global::ServerShared.GlobalConflict.StageType), 53 },
        { typeof(global::ServerShared.GlobalConflict.PointOfInterestServerLogic), 54 },
        { typeof(global::ServerShared.GlobalConflict.TeamAssignType), 55 },
        { typeof(global::S.BattleResult.CarStats), 56 },
        { typeof(global::S.BattleResult), 57 },
        { typeof(global::S.BattleResultsModule_RegisterResult), 58 },
        { typeof(global::S.BattleResultsModule_RegisterUnfinishedBattleResult), 59 },
        { typeof(global::S.BattleResultsModule_GivePremiumAccountBonus), 60 },
        { typeof(global::DraviBex.SharedLogic.Modules.BattleResultsModuleState), 61 },
        { typeof(global::S.BonusModuleLogic_GiveBonusToPlayer), 62 },
        { typeof(global::DraviBex.SharedLogic.Modules.BonusModuleState), 63 },
        { typeof(global::S.CarsModule_SetActiveCar), 64 },
        { typeof(global::S.CarsModule_AddCarToSquad), 65 },
        { typeof(global::S.CarsModule_InstallChip), 66 },
        { typeof(global::S.CarsModule_ExtractChip), 67 },
        { typeof(global::S.CarsModule_SetActiveWeapon), 68 },
        { typeof(global::S.CarsModule_SetDefaultWeapon), 69 },
        { typeof(global::S.CarsModule_UnlockCar), 70 },
        { typeof(global::S.CarsModule_TryBuySlot), 71 },
        { typeof(global::S.CarsModule_TryUnlockSlot), 72 },
        { typeof(global::DraviBex.SharedLogic.Modules.CarState), 73 },
        { typeof(global::DraviBex.SharedLogic.Modules.CarsModuleState), 74 },
        { typeof(global::DraviBex.SharedLogic.Modules.ChestModuleState), 75 },
        { typeof(global::S.ChestModule_GiveChestById), 76 },
        { typeof(global::S.ChestModule_GiveChestByRarity), 77 },
        { typeof(global::DraviBex.SharedLogic.Modules.ChestsRewardDef), 78 },
        { typeof(global::S.ChipModule_AddChip), 79 },
        { typeof(global::S.ChipModule_DiscardChip), 80 },
        { typeof(global::S.ChipModule_DebugGiveRandomChip), 81 },
        { typeof(global::DraviBex.SharedLogic.Modules.ChipState), 82 },
        { typeof(global::DraviBex.SharedLogic.Modules.ChipModuleState), 83 },
        { typeof(global::DraviBex.SharedLogic.Modules.AchievementState), 84 },
        { typeof(global::DraviBex.SharedLogic.Modules.AchievementModuleState), 85 },
        { typeof(global::S.AchievementModule_ClaimReward), 86 },
        { typeof(global::S.AchievementModule_DebugSetAchievementProgressByType), 87 },
        { typeof(global::DraviBex.SharedLogic.Modules.ChestSlotInfo), 88 },
        { typeof(global::DraviBex.SharedLogic.Modules.ChestsSlotsState), 89 },
        { typeof(global::S.ChestSlotsModule_ResetPrice), 90 },
        { typeof(global::S.ChestSlotsModule_RollForChest), 91 },
        { typeof(global::S.ChestSlotsModule_StartOpeningChest), 92 },
        { typeof(global::S.ChestSlotsModule_TryOpenChest), 93 },
        { typeof(global::S.ChestSlotsModule_TryInstantOpenAndGiveRewardsFromChest), 94 },
        { typeof(global::S.ChestSlotsModule_ReduceTimeByAd), 95 },
        { typeof(global::S.ChestSlotsModule_GiveAdsChest), 96 },
        { typeof(global::S.ChestSlotsModule_DebugAddChest), 97 },
        { typeof(global::S.ChestSlotsModule_DebugOpenChestByTag), 98 },
        { typeof(global::S.ChestSlotsModule_DebugResetSoon), 99 },
        { typeof(global::S.DesertWarsChestModule_BuyChestByTag), 100 },
        { typeof(global::S.DesertWarsChestModule_DebugGiveReward), 101 },
        { typeof(global::S.FreeStuffModule_GiveDailyChestToPlayer), 102 },
        { typeof(global::S.FreeStuffModule_GiveAdsChestToPlayer), 103 },
        { typeof(global::S.FreeStuffModule_GiveDailyHardToPlayer), 104 },
        { typeof(global::S.FreeStuffModule_GiveAdsHardToPlayer), 105 },
        { typeof(global::S.FreeStuffModule_GiveDailySoftToPlayer), 106 },
        { typeof(global::S.FreeStuffModule_GiveAdsSoftToPlayer), 107 },
        { typeof(global::S.FreeStuffModule_DebugResetCooldown), 108 },
        { typeof(global::S.KingChestModule_TryOpenChest), 109 },
        { typeof(global::S.KingChestModule_DebugGetAllStars), 110 },
        { typeof(global::DraviBex.SharedLogic.Modules.FreeStuffModuleState), 111 },
        { typeof(global::DraviBex.SharedLogic.Modules.KingChestState), 112 },
        { typeof(global::S.DesertWarsDailyRewardModule_ResetRewards), 113 },
        { typeof(global::S.DesertWarsDailyRewardModule_ClaimRewards), 114 },
        { typeof(global::S.DesertWarsDailyRewardModule_DebugNextDay), 115 },
        { typeof(global::S.DesertWarsDailyRewardModule_DebugLastDay), 116 },
        { typeof(global::S.DesertWarsDailyRewardModule_ShowDailyRewards), 117 },
        { typeof(global::DraviBex.SharedLogic.Modules.DesertWarsDailyRewardState), 118 },
        { typeof(global::S.DesertWarsLeaderboardModule_DebugSetHonorPoints), 119 },
        { typeof(global::S.CareerStepState), 120 },
        { typeof(global::S.DesertWarsQuestsModule_ClaimQuestReward), 121 },
        { typeof(global::S.DesertWarsQuestsModule_IncrementQuestById), 122 },
        { typeof(global::S.DesertWarsQuestsModule_ClaimStepReward), 123 },
        { typeof(global::S.DesertWarsQuestsModule_RerollQuest), 124 },
        { typeof(global::S.DesertWarsQuestsModule_DebugSkipCooldown), 125 },
        { typeof(global::S.DesertWarsQuestsModule_DebugGetQuestById), 126 },
        { typeof(global::S.DesertWarsQuestsModule_DebugCompleteCurrent), 127 },
        { typeof(global::S.DesertWarsQuestsModule_DebugIncrementQuestById), 128 },
        { typeof(global::S.QuestEventsModule_UpdateEvent), 129 },
        { typeof(global::DraviBex.SharedLogic.Modules.QuestEventsState), 130 },
        { typeof(global::S.QuestState), 131 },
        { typeof(global::S.QuestStats), 132 },
        { typeof(global::S.QuestModuleState), 133 },
        { typeof(global::S.ExperienceModule_DebugSetLevel), 134 },
        { typeof(global::S.ExperienceModule_DebugAddExp), 135 },
        { typeof(global::S.ExperienceModule_DebugSetWeaponMMR), 136 },
        { typeof(global::S.ExperienceModule_DebugSetCarMMR), 137 },
        { typeof(global::DraviBex.SharedLogic.Modules.ExperienceModuleState), 138 },
        { typeof(global::S.GameStatisticsModule_AddKill), 139 },
        { typeof(global::S.GameStatisticsModule_AddDeath), 140 },
        { typeof(global::S.GameStatisticsModule_AddTravelledDistance), 141 },
        { typeof(global::S.GameStatisticsModule_AddPlayedGames), 142 },
        { typeof(global::S.GameStatisticsModule_AddStartedGames), 143 },
        { typeof(global::S.GameStatisticsModule_AddNewSession), 144 },
        { typeof(global::S.GameStatisticsModule_SetSessionsCount), 145 },
        { typeof(global::S.GameStatisticsModule_IncrementInAppPurchases), 146 },
        { typeof(global::DraviBex.SharedLogic.Modules.GameStatisticModuleState), 147 },
        { typeof(global::S.LockerModule_Unlock), 148 },
        { typeof(global::DraviBex.ConcreteSharedLogic.Modules.LockerModule.LockerModuleState), 149 },
        { typeof(global::S.MessagesModule_RegisterMessage), 150 },
        { typeof(global::DraviBex.SharedLogic.Modules.SentMessage), 151 },
        { typeof(global::DraviBex.SharedLogic.Modules.MessagesModuleState), 152 },
        { typeof(global::S.MigrationModule_OnUserLogin), 153 },
        { typeof(global::DraviBex.SharedLogic.Modules.MigrationModuleState), 154 },
        { typeof(global::S.MoneyModule_TryToSpend), 155 },
        { typeof(global::S.MoneyModule_BuySoftPack), 156 },
        { typeof(global::S.MoneyModule_DebugAddSoft), 157 },
        { typeof(global::S.MoneyModule_DebugAddHard), 158 },
        { typeof(global::S.MoneyModule_DebugAddChestCoins), 159 },
        { typeof(global::S.MoneyModule_DebugAddTokens), 160 },
        { typeof(global::DraviBex.SharedLogic.Modules.MoneyModuleState), 161 },
        { typeof(global::S.MyTestModuleLogic_IncrementMoney), 162 },
        { typeof(global::S.MyTestModuleLogic_AnotherTestCommand), 163 },
        { typeof(global::S.MyTestModuleLogic_AddByDefinition), 164 },
        { typeof(global::S.MyTestModuleLogic_SetPlayerName), 165 },
        { typeof(global::DraviBex.SharedLogic.Modules.MyTestModuleState), 166 },
        { typeof(global::S.NotificationContainer), 167 },
        { typeof(global::S.NotificationModule_AddNotification), 168 },
        { typeof(global::S.NotificationModule_RemoveNotification), 169 },
        { typeof(global::DraviBex.SharedLogic.Modules.NotificationModuleState), 170 },
        { typeof(global::S.DesertWarsOffersModule_UpdateOffers), 171 },
        { typeof(global::S.DesertWarsOffersModule_ClaimFreeOffer), 172 },
        { typeof(global::S.DesertWarsOffersModule_CloseExpiredOffer), 173 },
        { typeof(global::S.DesertWarsOffersModule_DebugSetOfferExpiredIn5sec), 174 },
        { typeof(global::DraviBex.SharedLogic.Modules.OfferState), 175 },
        { typeof(global::DraviBex.SharedLogic.Modules.OffersModuleState), 176 },
        { typeof(global::DraviBex.SharedLogic.Modules.LeaderboardLeagueState), 177 },
        { typeof(global::S.PlayerIdentity_SetTimeZone), 178 },
        { typeof(global::S.PlayerIdentity_SetExperimentGroup), 179 },
        { typeof(global::S.PlayerIdentity_SetPlayerName), 180 },
        { typeof(global::S.PlayerIdentity_SetSocialNetworkName), 181 },
        { typeof(global::DraviBex.SharedLogic.Modules.PlayerIdentityState), 182 },
        { typeof(global::S.PremiumModule_BuyPremiumPackage), 183 },
        { typeof(global::DraviBex.SharedLogic.Modules.PremiumModuleState), 184 },
        { typeof(global::S.PremiumShopModule_SetDeveloperPayload), 185 },
        { typeof(global::S.UnityPurchaseReceipt), 186 },
        { typeof(global::S.PremiumShopModule_ClaimItem), 187 },
        { typeof(global::DraviBex.SharedLogic.Modules.PremiumShopModuleState), 188 },
        { typeof(global::DraviBex.SharedLogic.Modules.PremiumShopState), 189 },
        { typeof(global::S.PromoModule_UsePromo), 190 },
        { typeof(global::S.PromoModuleState), 191 },
        { typeof(global::S.PropertyModule_BuyProperty), 192 },
        { typeof(global::S.PropertyModule_SetPropertyAsOwned), 193 },
        { typeof(global::S.PropertyModule_SetSpotted), 194 },
        { typeof(global::DraviBex.SharedLogic.Modules.PropertyModuleState), 195 },
        { typeof(global::S.RandomModule_Random), 196 },
        { typeof(global::DraviBex.SharedLogic.Modules.RandomModuleState), 197 },
        { typeof(global::S.RateGameModule_RateGameLater), 198 },
        { typeof(global::S.RateGameModule_NeverRateGame), 199 },
        { typeof(global::DraviBex.SharedLogic.Modules.RateGameState), 200 },
        { typeof(global::S.TokenShopModule_SetSeen), 201 },
        { typeof(global::S.TokenShopModule_BuyCardInSlot), 202 },
        { typeof(global::S.TokenShopModule_RefreshShop), 203 },
        { typeof(global::S.TokenShopModule_DebugRefreshShop), 204 },
        { typeof(global::S.TokenShopModule_DebugSpeedupRefresh), 205 },
        { typeof(global::DraviBex.SharedLogic.Modules.TokenShopSlot), 206 },
        { typeof(global::DraviBex.SharedLogic.Modules.TokenShopState), 207 },
        { typeof(global::S.TutorialModule_SetTutorialMissionFinished), 208 },
        { typeof(global::S.TutorialModule_SetFirstBattleFinished), 209 },
        { typeof(global::S.TutorialModule_SetSecondBattleStarted), 210 },
        { typeof(global::S.TutorialModule_SetLookedAtCareerGoals), 211 },
        { typeof(global::S.TutorialModule_SetTutorialCompleted), 212 },
        { typeof(global::S.TutorialModule_SetFreeBuyBackUsed), 213 },
        { typeof(global::S.TutorialModule_SetFreeUpgradeUsed), 214 },
        { typeof(global::S.TutorialModule_DebugSkipTutorial), 215 },
        { typeof(global::DraviBex.SharedLogic.Modules.TutorialState), 216 },
        { typeof(global::S.UpgradesModule_BuyUpgrade), 217 },
        { typeof(global::S.UpgradesModule_SpeedUpUpgrade), 218 },
        { typeof(global::S.UpgradesModule_UseReadyUpgrade), 219 },
        { typeof(global::DraviBex.SharedLogic.Modules.UpgradesModuleState), 220 },
        { typeof(global::S.WeaponsModule_UnlockWeapon), 221 },
        { typeof(global::DraviBex.SharedLogic.Modules.WeaponState), 222 },
        { typeof(global::DraviBex.SharedLogic.Modules.WeaponsModuleState), 223 },
        { typeof(global::DraviBex.SharedLogic.Modules.CarStateList), 224 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.InitPlayer), 225 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.SpawnPlayer), 226 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.Skirmish), 227 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.PrepareToStart), 228 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.StartMatch), 229 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.CountdownStart), 230 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.CountdownCancel), 231 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.CountdownTick), 232 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.SuddenDeath), 233 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.FinishMatch), 234 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.ShowStats), 235 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.Cleanup), 236 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.SpawnPickable), 237 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.ScoreboardPlayerState), 238 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.ScoreboardState), 239 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.BeforeStartCountodountStarted), 240 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.TeamDeathmatchInitialize), 241 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.GrabPointsInitialize), 242 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.WaveSpawned), 243 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.Rejoin), 244 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.DesertWarsServerMessage), 245 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.RespawnUnit), 246 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.RegisterDeath), 247 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.PickupItemEvent), 248 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.SetPlayerLevel), 249 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.SyncClientState), 250 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.DesertWarsClientMessage), 251 },
        { typeof(global::TestPlugins.DesertWars.Protobuff.PlayerState), 252 },
        { typeof(global::EloRating.EloPlayer), 253 },
        { typeof(global::S.BenchmarkRequest), 254 },
        { typeof(global::S.DataCollection), 255 },
        { typeof(global::S.InitRequest), 256 },
        { typeof(global::S.ProcessCommandsBatchRequest), 257 },
        { typeof(global::S.ResetRequest), 258 },
        { typeof(global::S.SetFacebookIdRequest), 259 },
        { typeof(global::S.GetProfileByFacebookIdRequest), 260 },
        { typeof(global::S.GetRandomUserIds), 261 },
        { typeof(global::S.SyncTime), 262 },
        { typeof(global::S.ReplaceStateRequest), 263 },
        { typeof(global::S.RegisterPayment), 264 },
        { typeof(global::S.SendFeedback), 265 },
        { typeof(global::S.LeaderboardRegisterRecord), 266 },
        { typeof(global::S.LeaderboardGetRank), 267 },
        { typeof(global::S.LeaderboardGetRankTop), 268 },
        { typeof(global::S.LeaderboardGetRankTopChunk), 269 },
        { typeof(global::S.RegisterReplay), 270 },
        { typeof(global::S.GetReplay), 271 },
        { typeof(global::S.GetSeason), 272 },
        { typeof(global::S.GetInbox), 273 },
        { typeof(global::S.Message), 274 },
        { typeof(global::S.SendMessage), 275 },
        { typeof(global::S.LeaderboardGetFacebookFriendsTop), 276 },
        { typeof(global::S.UsePromo), 277 },
        { typeof(global::S.ServerMessage), 278 },
        { typeof(global::S.SendServerMessage), 279 },
        { typeof(global::S.ClearServerMessagesInbox), 280 },
        { typeof(global::S.GetServerMessagesInbox), 281 },
        { typeof(global::S.LeagueRegisterRequest), 282 },
        { typeof(global::S.LeaguePlayerGlobalRankRequest), 283 },
        { typeof(global::S.LeaguePlayerLeagueRankRequest), 284 },
        { typeof(global::S.LeagueDivisionRanksRequest), 285 },
        { typeof(global::S.LeagueTopRequest), 286 },
        { typeof(global::S.LeagueGlobalTopRequest), 287 },
        { typeof(global::S.DefsRequest), 288 },
        { typeof(global::S.DeleteUserRequest), 289 },
        { typeof(global::S.TypedApiCall), 290 },
        { typeof(global::S.Request), 291 },
        { typeof(global::S.UsePromoResponse), 292 },
        { typeof(global::S.SendMessageResponse), 293 },
        { typeof(global::S.SendServerMessageResponse), 294 },
        { typeof(global::S.ServerMessagesInbox), 295 },
        { typeof(global::S.LeaderboardRecord), 296 },
        { typeof(global::S.SeasonState), 297 },
        { typeof(global::S.DefsData), 298 },
        { typeof(global::S.Response), 299 },
        { typeof(global::S.SetFacebookIdResponse), 300 },
        { typeof(global::S.GetRandomUserIdsResponse), 301 },
        { typeof(global::S.GetProfileByFacebookIdResponse), 302 },
        { typeof(global::S.LeaderboardGetRankResponse), 303 },
        { typeof(global::S.LeaderboardGetRankTopResponse), 304 },
        { typeof(global::S.LeaderboardGetRankTopChunkResponse), 305 },
        { typeof(global::S.MatchEnd), 306 },
        { typeof(global::S.Inbox), 307 },
        { typeof(global::S.SeasonEndInfo), 308 },
        { typeof(global::S.LeaguePlayerInfo), 309 },
        { typeof(global::S.DivisionInfo), 310 },
        { typeof(global::S.LeagueRegisterResponse), 311 },
        { typeof(global::S.LeagueTopResponse), 312 },
        { typeof(global::S.ConflictResultPoints), 313 },
        { typeof(global::S.ConflictResult), 314 },
        { typeof(global::ServerShared.GlobalConflict.TeamPlayersStat), 315 },
        { typeof(global::ServerShared.GlobalConflict.DonationBonusLevels), 316 },
        { typeof(global::ServerShared.GlobalConflict.DonationBonus), 317 },
        { typeof(global::ServerShared.GlobalConflict.NodeState), 318 },
        { typeof(global::ServerShared.GlobalConflict.MapState), 319 },
        { typeof(global::ServerShared.GlobalConflict.StageDef), 320 },
        { typeof(global::ServerShared.GlobalConflict.PointOfInterestBonus), 321 },
        { typeof(global::ServerShared.GlobalConflict.PointOfInterest), 322 },
        { typeof(global::ServerShared.GlobalConflict.NodeQuest), 323 },
        { typeof(global::ServerShared.GlobalConflict.PlayerState), 324 },
        { typeof(global::ServerShared.GlobalConflict.TeamState), 325 },
        { typeof(global::ServerShared.GlobalConflict.GlobalConflictState), 326 },
        { typeof(global::ServerShared.PlayerProfile.Achievement), 327 },
        { typeof(global::ServerShared.PlayerProfile.PlayerTitle), 328 },
        { typeof(global::ServerShared.PlayerProfile.ProfileDTO), 329 },
        { typeof(global::DraviBex.ServerShared.ServerRequest), 330 },
        { typeof(global::S.CommandContainer), 331 },
        { typeof(global::DraviBex.SharedLogicBase.Command), 332 },
        { typeof(global::DraviBex.SharedLogicBase.CommandBatch), 333 },
        { typeof(global::DraviBex.SharedLogic.Modules.CompositeModuleState), 334 },
        { typeof(global::DraviBex.SharedLogic.Modules.EmptyState), 335 },
        { typeof(global::S.ModuleData), 336 },
        { typeof(global::S.UserProfile), 337 },
        { typeof(global::DesertWars.PushNotificationData), 338 },
        { typeof(global::DesertWars.PushNotificationsCached), 339 }
      };
    }
        
    /// <summary>
    /// Returns a new formatter for exactly the type t, or null when t is not listed. Resolution
    /// takes two steps: the dictionary turns t into its index, and the switch builds the formatter
    /// whose case carries that index. The result is typed object, so a caller must cast it to the
    /// MessagePack formatter interface for t before using it. For example, typeof(List&lt;int&gt;)
    /// gives 17 and so a ListFormatter&lt;int&gt;, while typeof(int[]) has no entry and gives null.
    /// A null t makes TryGetValue throw ArgumentNullException instead of returning null.
    /// </summary>
    internal static object GetFormatter(System.Type t) {
      // Receives the index found for t; it is read only after TryGetValue reports a match, so its
      // value on a miss is never used.
      int key;
      // An unlisted type ends the method here with null, before the switch is reached; the method
      // neither throws nor tries anything else for it. Because only exact matches are found,
      // typeof(byte[]), typeof(int), typeof(bool) and typeof(string) all return null here, even
      // though lists of each of them are listed.
      if (!lookup.TryGetValue(t, out key)) return null;

      // Each case allocates a fresh formatter with new, and nothing in this method caches the
      // instance, so two calls for the same type return two distinct objects. Case numbers must
      // match the table values exactly. Renumbering an entry without also changing its case would
      // hand out the formatter for a different type, with no error at this point.
      switch (key) {
        // Key 0 pairs Dictionary<string, S.BattleResult.CarStats> with a DictionaryFormatter over
        // the same key and value types. The value type is nested inside S.BattleResult and has its
        // own entry at key 56, so the dictionary and its value type can each be looked up.
        case 0: return new MessagePack.Formatters.DictionaryFormatter<string, global::S.BattleResult.CarStats>();
        // Keys 1 to 42 form the collection band. Each List<X> maps to ListFormatter<X>, each
        // Dictionary<K, V> to DictionaryFormatter<K, V> and each X[] to ArrayFormatter<X>, always
        // with the same type arguments as the table entry. That way the formatter handles exactly
        // the type that was looked up. Every element or value type in this band that is not a
        // built-in type (byte[], bool, int, long, string) also has its own entry further down.
        case 1: return new MessagePack.Formatters.ListFormatter<bool>();
        case 2: return new MessagePack.Formatters.ListFormatter<global::DraviBex.SharedLogic.Modules.CarState>();
        case 3: return new MessagePack.Formatters.DictionaryFormatter<string, int>();
        // Key 4 is the one nested collection: its value type is Dictionary<string, int>, which has
        // its own entry at key 3. Both the outer and the inner dictionary type can therefore be
        // looked up separately.
        case 4: return new MessagePack.Formatters.DictionaryFormatter<string, global::System.Collections.Generic.Dictionary<string, int>>();
        case 5: return new MessagePack.Formatters.ListFormatter<global::DraviBex.SharedLogic.Modules.ChipState>();
        case 6: return new MessagePack.Formatters.ListFormatter<global::DraviBex.SharedLogic.Modules.AchievementState>();
        // An array and a list of the same element type are separate entries, and neither makes the
        // element type itself resolvable. ChestSlotInfo[] resolves here, while ChestSlotInfo alone
        // resolves at key 88. CarState appears three times: as List<CarState> at 2, as CarState[]
        // at 20 and alone at 73, each with its own case.
        case 7: return new MessagePack.Formatters.ArrayFormatter<global::DraviBex.SharedLogic.Modules.ChestSlotInfo>();
        case 8: return new MessagePack.Formatters.ListFormatter<global::DraviBex.SharedLogic.Modules.ChestsRewardDef>();
        case 9: return new MessagePack.Formatters.ListFormatter<global::S.QuestState>();
        case 10: return new MessagePack.Formatters.ListFormatter<global::S.CareerStepState>();
        case 11: return new MessagePack.Formatters.ListFormatter<string>();
        case 12: return new MessagePack.Formatters.ListFormatter<global::DraviBex.SharedLogic.Modules.SentMessage>();
        case 13: return new MessagePack.Formatters.ListFormatter<global::S.NotificationContainer>();
        case 14: return new MessagePack.Formatters.ListFormatter<global::DraviBex.SharedLogic.Modules.OfferState>();
        case 15: return new MessagePack.Formatters.ArrayFormatter<global::DraviBex.SharedLogic.Modules.TokenShopSlot>();
        case 16: return new MessagePack.Formatters.ListFormatter<global::DraviBex.SharedLogic.Modules.WeaponState>();
        // List<int> at 17 and List<bool> at 1 are the only lists of built-in value types in the
        // table. Neither int nor bool has an entry of its own, so this method returns null for
        // both.
        case 17: return new MessagePack.Formatters.ListFormatter<int>();
        case 18: return new MessagePack.Formatters.ListFormatter<global::TestPlugins.DesertWars.Protobuff.ScoreboardPlayerState>();
        case 19: return new MessagePack.Formatters.ListFormatter<global::DraviBex.SharedLogic.Modules.CarStateList>();
        case 20: return new MessagePack.Formatters.ArrayFormatter<global::DraviBex.SharedLogic.Modules.CarState>();
        case 21: return new MessagePack.Formatters.DictionaryFormatter<string, bool>();
        // List<byte[]> is listed but byte[] on its own is not. A lookup of typeof(byte[])
        // therefore returns null from this method, which also applies to the byte[] value type of
        // Dictionary<string, byte[]> at key 41.
        case 22: return new MessagePack.Formatters.ListFormatter<byte[]>();
        case 23: return new MessagePack.Formatters.ListFormatter<global::S.ServerMessage>();
        case 24: return new MessagePack.Formatters.ListFormatter<global::S.LeaderboardRecord>();
        // Every dictionary in the table is keyed by string: keys 0, 3, 4, 21, 25, 39 and 41, with
        // only the value type varying. A dictionary with any other key type, such as
        // Dictionary<int, string>, is not found and gets null.
        case 25: return new MessagePack.Formatters.DictionaryFormatter<string, string>();
        case 26: return new MessagePack.Formatters.ListFormatter<global::S.Message>();
        case 27: return new MessagePack.Formatters.ListFormatter<global::S.SeasonEndInfo>();
        // Arrays are listed for twelve element types: ChestSlotInfo, TokenShopSlot, CarState,
        // LeaguePlayerInfo, and the eight ServerShared.GlobalConflict types at keys 30 to 37. Each
        // of the twelve element types also has its own entry, here S.LeaguePlayerInfo at key 309.
        case 28: return new MessagePack.Formatters.ArrayFormatter<global::S.LeaguePlayerInfo>();
        case 29: return new MessagePack.Formatters.ListFormatter<global::S.ConflictResultPoints>();
        case 30: return new MessagePack.Formatters.ArrayFormatter<global::ServerShared.GlobalConflict.NodeState>();
        case 31: return new MessagePack.Formatters.ArrayFormatter<global::ServerShared.GlobalConflict.PointOfInterestBonus>();
        case 32: return new MessagePack.Formatters.ArrayFormatter<global::ServerShared.GlobalConflict.DonationBonus>();
        case 33: return new MessagePack.Formatters.ArrayFormatter<global::ServerShared.GlobalConflict.DonationBonusLevels>();
        case 34: return new MessagePack.Formatters.ArrayFormatter<global::ServerShared.GlobalConflict.StageDef>();
        case 35: return new MessagePack.Formatters.ArrayFormatter<global::ServerShared.GlobalConflict.PointOfInterest>();
        case 36: return new MessagePack.Formatters.ArrayFormatter<global::ServerShared.GlobalConflict.NodeQuest>();
        // TeamState[] closes the run of ServerShared.GlobalConflict arrays that starts at key 30.
        // The matching single TeamState type is at key 325.
        case 37: return new MessagePack.Formatters.ArrayFormatter<global::ServerShared.GlobalConflict.TeamState>();
        case 38: return new MessagePack.Formatters.ListFormatter<global::ServerShared.PlayerProfile.Achievement>();
        case 39: return new MessagePack.Formatters.DictionaryFormatter<string, long>();
        // List<Command> at key 40 and Command alone at key 332 are distinct keys with distinct
        // cases. Looking up one says nothing about the other.
        case 40: return new MessagePack.Formatters.ListFormatter<global::DraviBex.SharedLogicBase.Command>();
        case 41: return new MessagePack.Formatters.DictionaryFormatter<string, byte[]>();
        case 42: return new MessagePack.Formatters.ListFormatter<global::DesertWars.PushNotificationData>();
        // Keys 43 to 55 begin the single named types, whose formatters take no type arguments.
        // From here on each formatter sits in MessagePack.Formatters followed by the looked-up
        // type's own namespace and is named after that type with Formatter appended.
        // DraviBex.SharedLogic.Modules.NotificationType thus maps to
        // MessagePack.Formatters.DraviBex.SharedLogic.Modules.NotificationTypeFormatter. Nested
        // types, such as the one at key 56, are the exception to this naming.
        case 43: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.NotificationTypeFormatter();
        case 44: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.TeamFormatter();
        case 45: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.PickableTypeFormatter();
        // Keys 46 to 50 are types in namespace S, so their formatters sit under
        // MessagePack.Formatters.S. The case must follow the namespace of the type itself, not
        // that of its neighbours in the table.
        case 46: return new MessagePack.Formatters.S.NetworkTypeFormatter();
        case 47: return new MessagePack.Formatters.S.PromoCodeResponseCodeFormatter();
        case 48: return new MessagePack.Formatters.S.ResponseCodeFormatter();
        case 49: return new MessagePack.Formatters.S.GetProfileByFacebookIdCodeFormatter();
        case 50: return new MessagePack.Formatters.S.MatchResultFormatter();
        // Keys 51 to 55 are the ServerShared.GlobalConflict types of this band. Further types from
        // that namespace follow at 315 to 326, and arrays of some of them were listed at 30 to 37.
        case 51: return new MessagePack.Formatters.ServerShared.GlobalConflict.DonationBonusTypeFormatter();
        case 52: return new MessagePack.Formatters.ServerShared.GlobalConflict.NodeStatusFormatter();
        case 53: return new MessagePack.Formatters.ServerShared.GlobalConflict.StageTypeFormatter();
        case 54: return new MessagePack.Formatters.ServerShared.GlobalConflict.PointOfInterestServerLogicFormatter();
        case 55: return new MessagePack.Formatters.ServerShared.GlobalConflict.TeamAssignTypeFormatter();
        // S.BattleResult.CarStats is nested in S.BattleResult, so its formatter name joins the
        // outer and inner type names with an underscore. It sits in the same
        // MessagePack.Formatters.S namespace as BattleResultFormatter at key 57. A new nested type
        // needs the same Outer_Inner form in its case.
        case 56: return new MessagePack.Formatters.S.BattleResult_CarStatsFormatter();
        case 57: return new MessagePack.Formatters.S.BattleResultFormatter();
        // From key 58 on, entries mostly follow one module at a time. Types named after a module's
        // operations, such as BattleResultsModule_RegisterResult, sit next to that module's state
        // type, here BattleResultsModuleState at 61. The order does not affect lookup; it only
        // fixes which number each case uses.
        case 58: return new MessagePack.Formatters.S.BattleResultsModule_RegisterResultFormatter();
        case 59: return new MessagePack.Formatters.S.BattleResultsModule_RegisterUnfinishedBattleResultFormatter();
        case 60: return new MessagePack.Formatters.S.BattleResultsModule_GivePremiumAccountBonusFormatter();
        // BattleResultsModuleState is in DraviBex.SharedLogic.Modules, while the three
        // BattleResultsModule_ entries before it are in S. Neighbouring cases therefore use
        // different formatter namespaces, each following its own type.
        case 61: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.BattleResultsModuleStateFormatter();
        case 62: return new MessagePack.Formatters.S.BonusModuleLogic_GiveBonusToPlayerFormatter();
        case 63: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.BonusModuleStateFormatter();
        case 64: return new MessagePack.Formatters.S.CarsModule_SetActiveCarFormatter();
        case 65: return new MessagePack.Formatters.S.CarsModule_AddCarToSquadFormatter();
        case 66: return new MessagePack.Formatters.S.CarsModule_InstallChipFormatter();
        case 67: return new MessagePack.Formatters.S.CarsModule_ExtractChipFormatter();
        case 68: return new MessagePack.Formatters.S.CarsModule_SetActiveWeaponFormatter();
        case 69: return new MessagePack.Formatters.S.CarsModule_SetDefaultWeaponFormatter();
        case 70: return new MessagePack.Formatters.S.CarsModule_UnlockCarFormatter();
        case 71: return new MessagePack.Formatters.S.CarsModule_TryBuySlotFormatter();
        case 72: return new MessagePack.Formatters.S.CarsModule_TryUnlockSlotFormatter();
        // CarState is the single type whose list and array forms are at keys 2 and 20. This entry
        // is what a lookup of CarState itself needs.
        case 73: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.CarStateFormatter();
        case 74: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.CarsModuleStateFormatter();
        case 75: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.ChestModuleStateFormatter();
        case 76: return new MessagePack.Formatters.S.ChestModule_GiveChestByIdFormatter();
        case 77: return new MessagePack.Formatters.S.ChestModule_GiveChestByRarityFormatter();
        case 78: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.ChestsRewardDefFormatter();
        case 79: return new MessagePack.Formatters.S.ChipModule_AddChipFormatter();
        case 80: return new MessagePack.Formatters.S.ChipModule_DiscardChipFormatter();
        case 81: return new MessagePack.Formatters.S.ChipModule_DebugGiveRandomChipFormatter();
        case 82: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.ChipStateFormatter();
        case 83: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.ChipModuleStateFormatter();
        case 84: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.AchievementStateFormatter();
        case 85: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.AchievementModuleStateFormatter();
        case 86: return new MessagePack.Formatters.S.AchievementModule_ClaimRewardFormatter();
        case 87: return new MessagePack.Formatters.S.AchievementModule_DebugSetAchievementProgressByTypeFormatter();
        case 88: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.ChestSlotInfoFormatter();
        case 89: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.ChestsSlotsStateFormatter();
        case 90: return new MessagePack.Formatters.S.ChestSlotsModule_ResetPriceFormatter();
        case 91: return new MessagePack.Formatters.S.ChestSlotsModule_RollForChestFormatter();
        case 92: return new MessagePack.Formatters.S.ChestSlotsModule_StartOpeningChestFormatter();
        case 93: return new MessagePack.Formatters.S.ChestSlotsModule_TryOpenChestFormatter();
        case 94: return new MessagePack.Formatters.S.ChestSlotsModule_TryInstantOpenAndGiveRewardsFromChestFormatter();
        case 95: return new MessagePack.Formatters.S.ChestSlotsModule_ReduceTimeByAdFormatter();
        case 96: return new MessagePack.Formatters.S.ChestSlotsModule_GiveAdsChestFormatter();
        case 97: return new MessagePack.Formatters.S.ChestSlotsModule_DebugAddChestFormatter();
        case 98: return new MessagePack.Formatters.S.ChestSlotsModule_DebugOpenChestByTagFormatter();
        case 99: return new MessagePack.Formatters.S.ChestSlotsModule_DebugResetSoonFormatter();
        case 100: return new MessagePack.Formatters.S.DesertWarsChestModule_BuyChestByTagFormatter();
        case 101: return new MessagePack.Formatters.S.DesertWarsChestModule_DebugGiveRewardFormatter();
        case 102: return new MessagePack.Formatters.S.FreeStuffModule_GiveDailyChestToPlayerFormatter();
        case 103: return new MessagePack.Formatters.S.FreeStuffModule_GiveAdsChestToPlayerFormatter();
        case 104: return new MessagePack.Formatters.S.FreeStuffModule_GiveDailyHardToPlayerFormatter();
        case 105: return new MessagePack.Formatters.S.FreeStuffModule_GiveAdsHardToPlayerFormatter();
        case 106: return new MessagePack.Formatters.S.FreeStuffModule_GiveDailySoftToPlayerFormatter();
        case 107: return new MessagePack.Formatters.S.FreeStuffModule_GiveAdsSoftToPlayerFormatter();
        case 108: return new MessagePack.Formatters.S.FreeStuffModule_DebugResetCooldownFormatter();
        case 109: return new MessagePack.Formatters.S.KingChestModule_TryOpenChestFormatter();
        case 110: return new MessagePack.Formatters.S.KingChestModule_DebugGetAllStarsFormatter();
        case 111: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.FreeStuffModuleStateFormatter();
        case 112: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.KingChestStateFormatter();
        case 113: return new MessagePack.Formatters.S.DesertWarsDailyRewardModule_ResetRewardsFormatter();
        case 114: return new MessagePack.Formatters.S.DesertWarsDailyRewardModule_ClaimRewardsFormatter();
        case 115: return new MessagePack.Formatters.S.DesertWarsDailyRewardModule_DebugNextDayFormatter();
        case 116: return new MessagePack.Formatters.S.DesertWarsDailyRewardModule_DebugLastDayFormatter();
        case 117: return new MessagePack.Formatters.S.DesertWarsDailyRewardModule_ShowDailyRewardsFormatter();
        case 118: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.DesertWarsDailyRewardStateFormatter();
        case 119: return new MessagePack.Formatters.S.DesertWarsLeaderboardModule_DebugSetHonorPointsFormatter();
        // CareerStepState, and later QuestState (131), QuestStats (132), QuestModuleState (133)
        // and PromoModuleState (191), are in namespace S, unlike most state types, which are in
        // DraviBex.SharedLogic.Modules. Their formatters are accordingly under
        // MessagePack.Formatters.S.
        case 120: return new MessagePack.Formatters.S.CareerStepStateFormatter();
        case 121: return new MessagePack.Formatters.S.DesertWarsQuestsModule_ClaimQuestRewardFormatter();
        case 122: return new MessagePack.Formatters.S.DesertWarsQuestsModule_IncrementQuestByIdFormatter();
        case 123: return new MessagePack.Formatters.S.DesertWarsQuestsModule_ClaimStepRewardFormatter();
        case 124: return new MessagePack.Formatters.S.DesertWarsQuestsModule_RerollQuestFormatter();
        case 125: return new MessagePack.Formatters.S.DesertWarsQuestsModule_DebugSkipCooldownFormatter();
        case 126: return new MessagePack.Formatters.S.DesertWarsQuestsModule_DebugGetQuestByIdFormatter();
        case 127: return new MessagePack.Formatters.S.DesertWarsQuestsModule_DebugCompleteCurrentFormatter();
        case 128: return new MessagePack.Formatters.S.DesertWarsQuestsModule_DebugIncrementQuestByIdFormatter();
        case 129: return new MessagePack.Formatters.S.QuestEventsModule_UpdateEventFormatter();
        case 130: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.QuestEventsStateFormatter();
        case 131: return new MessagePack.Formatters.S.QuestStateFormatter();
        case 132: return new MessagePack.Formatters.S.QuestStatsFormatter();
        case 133: return new MessagePack.Formatters.S.QuestModuleStateFormatter();
        case 134: return new MessagePack.Formatters.S.ExperienceModule_DebugSetLevelFormatter();
        case 135: return new MessagePack.Formatters.S.ExperienceModule_DebugAddExpFormatter();
        case 136: return new MessagePack.Formatters.S.ExperienceModule_DebugSetWeaponMMRFormatter();
        case 137: return new MessagePack.Formatters.S.ExperienceModule_DebugSetCarMMRFormatter();
        case 138: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.ExperienceModuleStateFormatter();
        case 139: return new MessagePack.Formatters.S.GameStatisticsModule_AddKillFormatter();
        case 140: return new MessagePack.Formatters.S.GameStatisticsModule_AddDeathFormatter();
        case 141: return new MessagePack.Formatters.S.GameStatisticsModule_AddTravelledDistanceFormatter();
        case 142: return new MessagePack.Formatters.S.GameStatisticsModule_AddPlayedGamesFormatter();
        case 143: return new MessagePack.Formatters.S.GameStatisticsModule_AddStartedGamesFormatter();
        case 144: return new MessagePack.Formatters.S.GameStatisticsModule_AddNewSessionFormatter();
        case 145: return new MessagePack.Formatters.S.GameStatisticsModule_SetSessionsCountFormatter();
        case 146: return new MessagePack.Formatters.S.GameStatisticsModule_IncrementInAppPurchasesFormatter();
        case 147: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.GameStatisticModuleStateFormatter();
        case 148: return new MessagePack.Formatters.S.LockerModule_UnlockFormatter();
        // LockerModuleState is the one entry from
        // DraviBex.ConcreteSharedLogic.Modules.LockerModule. Its formatter path repeats that full
        // namespace, showing that the naming rule follows namespaces of any depth.
        case 149: return new MessagePack.Formatters.DraviBex.ConcreteSharedLogic.Modules.LockerModule.LockerModuleStateFormatter();
        case 150: return new MessagePack.Formatters.S.MessagesModule_RegisterMessageFormatter();
        case 151: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.SentMessageFormatter();
        case 152: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.MessagesModuleStateFormatter();
        case 153: return new MessagePack.Formatters.S.MigrationModule_OnUserLoginFormatter();
        case 154: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.MigrationModuleStateFormatter();
        case 155: return new MessagePack.Formatters.S.MoneyModule_TryToSpendFormatter();
        case 156: return new MessagePack.Formatters.S.MoneyModule_BuySoftPackFormatter();
        case 157: return new MessagePack.Formatters.S.MoneyModule_DebugAddSoftFormatter();
        case 158: return new MessagePack.Formatters.S.MoneyModule_DebugAddHardFormatter();
        case 159: return new MessagePack.Formatters.S.MoneyModule_DebugAddChestCoinsFormatter();
        case 160: return new MessagePack.Formatters.S.MoneyModule_DebugAddTokensFormatter();
        case 161: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.MoneyModuleStateFormatter();
        case 162: return new MessagePack.Formatters.S.MyTestModuleLogic_IncrementMoneyFormatter();
        case 163: return new MessagePack.Formatters.S.MyTestModuleLogic_AnotherTestCommandFormatter();
        case 164: return new MessagePack.Formatters.S.MyTestModuleLogic_AddByDefinitionFormatter();
        case 165: return new MessagePack.Formatters.S.MyTestModuleLogic_SetPlayerNameFormatter();
        case 166: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.MyTestModuleStateFormatter();
        case 167: return new MessagePack.Formatters.S.NotificationContainerFormatter();
        case 168: return new MessagePack.Formatters.S.NotificationModule_AddNotificationFormatter();
        case 169: return new MessagePack.Formatters.S.NotificationModule_RemoveNotificationFormatter();
        case 170: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.NotificationModuleStateFormatter();
        case 171: return new MessagePack.Formatters.S.DesertWarsOffersModule_UpdateOffersFormatter();
        case 172: return new MessagePack.Formatters.S.DesertWarsOffersModule_ClaimFreeOfferFormatter();
        case 173: return new MessagePack.Formatters.S.DesertWarsOffersModule_CloseExpiredOfferFormatter();
        case 174: return new MessagePack.Formatters.S.DesertWarsOffersModule_DebugSetOfferExpiredIn5secFormatter();
        case 175: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.OfferStateFormatter();
        case 176: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.OffersModuleStateFormatter();
        case 177: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.LeaderboardLeagueStateFormatter();
        // The part of these names before the underscore need not end in Module:
        // PlayerIdentity_SetTimeZone through PlayerIdentity_SetSocialNetworkName (178 to 181) are
        // grouped with PlayerIdentityState at 182 all the same.
        case 178: return new MessagePack.Formatters.S.PlayerIdentity_SetTimeZoneFormatter();
        case 179: return new MessagePack.Formatters.S.PlayerIdentity_SetExperimentGroupFormatter();
        case 180: return new MessagePack.Formatters.S.PlayerIdentity_SetPlayerNameFormatter();
        case 181: return new MessagePack.Formatters.S.PlayerIdentity_SetSocialNetworkNameFormatter();
        case 182: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.PlayerIdentityStateFormatter();
        case 183: return new MessagePack.Formatters.S.PremiumModule_BuyPremiumPackageFormatter();
        case 184: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.PremiumModuleStateFormatter();
        case 185: return new MessagePack.Formatters.S.PremiumShopModule_SetDeveloperPayloadFormatter();
        // UnityPurchaseReceipt is placed between PremiumShopModule entries, so grouping in the
        // table follows where types were listed, not their kind. It still needs its own entry and
        // case like any other type.
        case 186: return new MessagePack.Formatters.S.UnityPurchaseReceiptFormatter();
        case 187: return new MessagePack.Formatters.S.PremiumShopModule_ClaimItemFormatter();
        case 188: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.PremiumShopModuleStateFormatter();
        case 189: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.PremiumShopStateFormatter();
        case 190: return new MessagePack.Formatters.S.PromoModule_UsePromoFormatter();
        case 191: return new MessagePack.Formatters.S.PromoModuleStateFormatter();
        case 192: return new MessagePack.Formatters.S.PropertyModule_BuyPropertyFormatter();
        case 193: return new MessagePack.Formatters.S.PropertyModule_SetPropertyAsOwnedFormatter();
        case 194: return new MessagePack.Formatters.S.PropertyModule_SetSpottedFormatter();
        case 195: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.PropertyModuleStateFormatter();
        case 196: return new MessagePack.Formatters.S.RandomModule_RandomFormatter();
        case 197: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.RandomModuleStateFormatter();
        case 198: return new MessagePack.Formatters.S.RateGameModule_RateGameLaterFormatter();
        case 199: return new MessagePack.Formatters.S.RateGameModule_NeverRateGameFormatter();
        case 200: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.RateGameStateFormatter();
        case 201: return new MessagePack.Formatters.S.TokenShopModule_SetSeenFormatter();
        case 202: return new MessagePack.Formatters.S.TokenShopModule_BuyCardInSlotFormatter();
        case 203: return new MessagePack.Formatters.S.TokenShopModule_RefreshShopFormatter();
        case 204: return new MessagePack.Formatters.S.TokenShopModule_DebugRefreshShopFormatter();
        case 205: return new MessagePack.Formatters.S.TokenShopModule_DebugSpeedupRefreshFormatter();
        case 206: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.TokenShopSlotFormatter();
        case 207: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.TokenShopStateFormatter();
        case 208: return new MessagePack.Formatters.S.TutorialModule_SetTutorialMissionFinishedFormatter();
        case 209: return new MessagePack.Formatters.S.TutorialModule_SetFirstBattleFinishedFormatter();
        case 210: return new MessagePack.Formatters.S.TutorialModule_SetSecondBattleStartedFormatter();
        case 211: return new MessagePack.Formatters.S.TutorialModule_SetLookedAtCareerGoalsFormatter();
        case 212: return new MessagePack.Formatters.S.TutorialModule_SetTutorialCompletedFormatter();
        case 213: return new MessagePack.Formatters.S.TutorialModule_SetFreeBuyBackUsedFormatter();
        case 214: return new MessagePack.Formatters.S.TutorialModule_SetFreeUpgradeUsedFormatter();
        case 215: return new MessagePack.Formatters.S.TutorialModule_DebugSkipTutorialFormatter();
        case 216: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.TutorialStateFormatter();
        case 217: return new MessagePack.Formatters.S.UpgradesModule_BuyUpgradeFormatter();
        case 218: return new MessagePack.Formatters.S.UpgradesModule_SpeedUpUpgradeFormatter();
        case 219: return new MessagePack.Formatters.S.UpgradesModule_UseReadyUpgradeFormatter();
        case 220: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.UpgradesModuleStateFormatter();
        case 221: return new MessagePack.Formatters.S.WeaponsModule_UnlockWeaponFormatter();
        case 222: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.WeaponStateFormatter();
        case 223: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.WeaponsModuleStateFormatter();
        // Related types need not be adjacent: List<CarStateList> sits at 19 and CarStateList at
        // 224, with each number used only by its own case.
        case 224: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.CarStateListFormatter();
        // Keys 225 to 252 cover types in TestPlugins.DesertWars.Protobuff, mapped to MessagePack
        // formatters under MessagePack.Formatters.TestPlugins.DesertWars.Protobuff. Three more
        // types from that namespace appear earlier, at 18 (as a list element) and at 44 and 45.
        case 225: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.InitPlayerFormatter();
        case 226: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.SpawnPlayerFormatter();
        case 227: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.SkirmishFormatter();
        case 228: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.PrepareToStartFormatter();
        case 229: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.StartMatchFormatter();
        case 230: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.CountdownStartFormatter();
        case 231: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.CountdownCancelFormatter();
        case 232: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.CountdownTickFormatter();
        case 233: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.SuddenDeathFormatter();
        case 234: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.FinishMatchFormatter();
        case 235: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.ShowStatsFormatter();
        case 236: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.CleanupFormatter();
        case 237: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.SpawnPickableFormatter();
        case 238: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.ScoreboardPlayerStateFormatter();
        case 239: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.ScoreboardStateFormatter();
        case 240: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.BeforeStartCountodountStartedFormatter();
        case 241: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.TeamDeathmatchInitializeFormatter();
        case 242: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.GrabPointsInitializeFormatter();
        case 243: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.WaveSpawnedFormatter();
        case 244: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.RejoinFormatter();
        // DesertWarsServerMessage here, S.ServerMessage at 278 and List<S.ServerMessage> at 23 are
        // three different Type objects with three separate cases. Similar names do not share a
        // formatter.
        case 245: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.DesertWarsServerMessageFormatter();
        case 246: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.RespawnUnitFormatter();
        case 247: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.RegisterDeathFormatter();
        case 248: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.PickupItemEventFormatter();
        case 249: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.SetPlayerLevelFormatter();
        case 250: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.SyncClientStateFormatter();
        case 251: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.DesertWarsClientMessageFormatter();
        // This PlayerState, from TestPlugins.DesertWars.Protobuff, and
        // ServerShared.GlobalConflict.PlayerState at key 324 share a simple name. They are still
        // different Type objects, so they get separate keys and formatters from separate
        // namespaces. Every case here spells out the full namespace, which is what keeps the two
        // apart.
        case 252: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.PlayerStateFormatter();
        // EloRating.EloPlayer is the only entry from that namespace, and it follows the same rule,
        // giving MessagePack.Formatters.EloRating.EloPlayerFormatter.
        case 253: return new MessagePack.Formatters.EloRating.EloPlayerFormatter();
        // Keys 254 to 314 are all types in namespace S, request and response types among them, and
        // every one is formatted by a class under MessagePack.Formatters.S.
        case 254: return new MessagePack.Formatters.S.BenchmarkRequestFormatter();
        case 255: return new MessagePack.Formatters.S.DataCollectionFormatter();
        case 256: return new MessagePack.Formatters.S.InitRequestFormatter();
        case 257: return new MessagePack.Formatters.S.ProcessCommandsBatchRequestFormatter();
        case 258: return new MessagePack.Formatters.S.ResetRequestFormatter();
        case 259: return new MessagePack.Formatters.S.SetFacebookIdRequestFormatter();
        case 260: return new MessagePack.Formatters.S.GetProfileByFacebookIdRequestFormatter();
        case 261: return new MessagePack.Formatters.S.GetRandomUserIdsFormatter();
        case 262: return new MessagePack.Formatters.S.SyncTimeFormatter();
        case 263: return new MessagePack.Formatters.S.ReplaceStateRequestFormatter();
        case 264: return new MessagePack.Formatters.S.RegisterPaymentFormatter();
        case 265: return new MessagePack.Formatters.S.SendFeedbackFormatter();
        case 266: return new MessagePack.Formatters.S.LeaderboardRegisterRecordFormatter();
        case 267: return new MessagePack.Formatters.S.LeaderboardGetRankFormatter();
        case 268: return new MessagePack.Formatters.S.LeaderboardGetRankTopFormatter();
        case 269: return new MessagePack.Formatters.S.LeaderboardGetRankTopChunkFormatter();
        case 270: return new MessagePack.Formatters.S.RegisterReplayFormatter();
        case 271: return new MessagePack.Formatters.S.GetReplayFormatter();
        case 272: return new MessagePack.Formatters.S.GetSeasonFormatter();
        case 273: return new MessagePack.Formatters.S.GetInboxFormatter();
        // S.Message has its list form at key 26, and S.Inbox at 307 is a separate entry again.
        // Each type that has to be formatted needs an entry of its own here.
        case 274: return new MessagePack.Formatters.S.MessageFormatter();
        case 275: return new MessagePack.Formatters.S.SendMessageFormatter();
        case 276: return new MessagePack.Formatters.S.LeaderboardGetFacebookFriendsTopFormatter();
        case 277: return new MessagePack.Formatters.S.UsePromoFormatter();
        case 278: return new MessagePack.Formatters.S.ServerMessageFormatter();
        case 279: return new MessagePack.Formatters.S.SendServerMessageFormatter();
        case 280: return new MessagePack.Formatters.S.ClearServerMessagesInboxFormatter();
        case 281: return new MessagePack.Formatters.S.GetServerMessagesInboxFormatter();
        case 282: return new MessagePack.Formatters.S.LeagueRegisterRequestFormatter();
        case 283: return new MessagePack.Formatters.S.LeaguePlayerGlobalRankRequestFormatter();
        case 284: return new MessagePack.Formatters.S.LeaguePlayerLeagueRankRequestFormatter();
        case 285: return new MessagePack.Formatters.S.LeagueDivisionRanksRequestFormatter();
        case 286: return new MessagePack.Formatters.S.LeagueTopRequestFormatter();
        case 287: return new MessagePack.Formatters.S.LeagueGlobalTopRequestFormatter();
        case 288: return new MessagePack.Formatters.S.DefsRequestFormatter();
        case 289: return new MessagePack.Formatters.S.DeleteUserRequestFormatter();
        case 290: return new MessagePack.Formatters.S.TypedApiCallFormatter();
        // S.Request (291) and S.Response (299) have entries of their own, apart from the more
        // specific request and response types around them. A lookup never falls back from one type
        // to another, so each concrete type must be listed.
        case 291: return new MessagePack.Formatters.S.RequestFormatter();
        case 292: return new MessagePack.Formatters.S.UsePromoResponseFormatter();
        case 293: return new MessagePack.Formatters.S.SendMessageResponseFormatter();
        case 294: return new MessagePack.Formatters.S.SendServerMessageResponseFormatter();
        case 295: return new MessagePack.Formatters.S.ServerMessagesInboxFormatter();
        case 296: return new MessagePack.Formatters.S.LeaderboardRecordFormatter();
        case 297: return new MessagePack.Formatters.S.SeasonStateFormatter();
        case 298: return new MessagePack.Formatters.S.DefsDataFormatter();
        case 299: return new MessagePack.Formatters.S.ResponseFormatter();
        case 300: return new MessagePack.Formatters.S.SetFacebookIdResponseFormatter();
        case 301: return new MessagePack.Formatters.S.GetRandomUserIdsResponseFormatter();
        case 302: return new MessagePack.Formatters.S.GetProfileByFacebookIdResponseFormatter();
        case 303: return new MessagePack.Formatters.S.LeaderboardGetRankResponseFormatter();
        case 304: return new MessagePack.Formatters.S.LeaderboardGetRankTopResponseFormatter();
        case 305: return new MessagePack.Formatters.S.LeaderboardGetRankTopChunkResponseFormatter();
        case 306: return new MessagePack.Formatters.S.MatchEndFormatter();
        case 307: return new MessagePack.Formatters.S.InboxFormatter();
        case 308: return new MessagePack.Formatters.S.SeasonEndInfoFormatter();
        case 309: return new MessagePack.Formatters.S.LeaguePlayerInfoFormatter();
        case 310: return new MessagePack.Formatters.S.DivisionInfoFormatter();
        case 311: return new MessagePack.Formatters.S.LeagueRegisterResponseFormatter();
        case 312: return new MessagePack.Formatters.S.LeagueTopResponseFormatter();
        case 313: return new MessagePack.Formatters.S.ConflictResultPointsFormatter();
        case 314: return new MessagePack.Formatters.S.ConflictResultFormatter();
        // Keys 315 to 326 cover more ServerShared.GlobalConflict types. Eight of them also have
        // array forms at 30 to 37, so adding a new array of one of these types means a new entry
        // in the collection band as well.
        case 315: return new MessagePack.Formatters.ServerShared.GlobalConflict.TeamPlayersStatFormatter();
        case 316: return new MessagePack.Formatters.ServerShared.GlobalConflict.DonationBonusLevelsFormatter();
        case 317: return new MessagePack.Formatters.ServerShared.GlobalConflict.DonationBonusFormatter();
        case 318: return new MessagePack.Formatters.ServerShared.GlobalConflict.NodeStateFormatter();
        case 319: return new MessagePack.Formatters.ServerShared.GlobalConflict.MapStateFormatter();
        case 320: return new MessagePack.Formatters.ServerShared.GlobalConflict.StageDefFormatter();
        case 321: return new MessagePack.Formatters.ServerShared.GlobalConflict.PointOfInterestBonusFormatter();
        case 322: return new MessagePack.Formatters.ServerShared.GlobalConflict.PointOfInterestFormatter();
        case 323: return new MessagePack.Formatters.ServerShared.GlobalConflict.NodeQuestFormatter();
        case 324: return new MessagePack.Formatters.ServerShared.GlobalConflict.PlayerStateFormatter();
        case 325: return new MessagePack.Formatters.ServerShared.GlobalConflict.TeamStateFormatter();
        case 326: return new MessagePack.Formatters.ServerShared.GlobalConflict.GlobalConflictStateFormatter();
        // This Achievement is ServerShared.PlayerProfile.Achievement, whose list form is at key
        // 38. It is a different type from DraviBex.SharedLogic.Modules.AchievementState at 84,
        // which has its own list at 6.
        case 327: return new MessagePack.Formatters.ServerShared.PlayerProfile.AchievementFormatter();
        case 328: return new MessagePack.Formatters.ServerShared.PlayerProfile.PlayerTitleFormatter();
        case 329: return new MessagePack.Formatters.ServerShared.PlayerProfile.ProfileDTOFormatter();
        // ServerRequest lives in its own DraviBex.ServerShared namespace, and its formatter
        // namespace mirrors it.
        case 330: return new MessagePack.Formatters.DraviBex.ServerShared.ServerRequestFormatter();
        // CommandContainer is in namespace S, while Command and CommandBatch, which follow, are in
        // DraviBex.SharedLogicBase. The formatter namespace switches accordingly from one case to
        // the next.
        case 331: return new MessagePack.Formatters.S.CommandContainerFormatter();
        // Command's formatter keeps DraviBex.SharedLogicBase in its path, as CommandBatch does at
        // 333. The list form of Command is the separate entry at key 40.
        case 332: return new MessagePack.Formatters.DraviBex.SharedLogicBase.CommandFormatter();
        case 333: return new MessagePack.Formatters.DraviBex.SharedLogicBase.CommandBatchFormatter();
        // CompositeModuleState and EmptyState (335) are in DraviBex.SharedLogic.Modules like most
        // module state types. Each resolves only under its own exact type, not through any of the
        // other state types listed above.
        case 334: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.CompositeModuleStateFormatter();
        case 335: return new MessagePack.Formatters.DraviBex.SharedLogic.Modules.EmptyStateFormatter();
        case 336: return new MessagePack.Formatters.S.ModuleDataFormatter();
        // UserProfile in S is a different type from ServerShared.PlayerProfile.ProfileDTO at 329.
        // Each has its own entry and formatter.
        case 337: return new MessagePack.Formatters.S.UserProfileFormatter();
        // The last two entries, 338 and 339, come from namespace DesertWars. PushNotificationData
        // also appears as a list element at key 42.
        case 338: return new MessagePack.Formatters.DesertWars.PushNotificationDataFormatter();
        // 339 is the highest number in the table, so a newly appended type takes 340 in both the
        // table and a new case here.
        case 339: return new MessagePack.Formatters.DesertWars.PushNotificationsCachedFormatter();
        // Reached only for an index the table holds but no case handles. With every number from 0
        // to 339 covered, that does not happen as things stand. A table entry added without a
        // matching case would land here and return null, which looks to the caller exactly like an
        // unlisted type.
        default: return null;
      }
    }
  }
}
