/*
 * Turns a finished battle's BattleResult into rewards and progress. Badges are derived from the
 * result, their points pick a star tier, and that tier plus the level-based revenue row set soft
 * currency, chest coins, experience, king-chest stars and, for premium players, hard currency
 * under a daily cap. The same flow updates tutorial flags, win and loss counts, win streaks, kill
 * and death statistics, quests, the leaderboard and a rolling list of recent outcomes. Daily
 * windows are stored as tick deadlines in the module state and compared with each command's
 * CommandTimestamp. GivePremiumAccountBonus reruns the badge and star calculation to credit a
 * premium share separately.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using UnityDI;
using System.Diagnostics;
using MessagePack;
using DraviBex.Serialization;
using DraviBex.SharedLogicBase;
using S;
using Debug = UnityEngine.Debug;

namespace DraviBex.SharedLogic.Modules;

public class BattleResultsModule : SharedLogicModule<BattleResultsModuleState> {
    [GooglePageRef("BattleRevenues")]
    [Dependency]
    private List<BattleRevenueDef> _battleRevenueDefsDict;

    [GooglePageRef("Badges")]
    [Dependency]
    private List<BadgeDef> _badgeDefs;
    
    /// <summary>
    /// Looked up by badge key when scoring, so every key GetCollectedBadges can emit, plus
    /// first_battle, must be present or the Sum throws KeyNotFoundException.
    /// </summary>
    [Dependency]
    private Dictionary<string, BadgeDef> _badgeDefDict;

    [GooglePageRef("StarRewards")]
    [Dependency]
    private List<StarRewardDef> _starDefs;

    [GooglePageRef("Settings")]
    [Dependency]
    private List<SettingsDef> _settings;
    
    /// <summary>
    /// Must hold a MaxDailyAmount_Real entry, because the cap properties and the premium branch
    /// index it directly.
    /// </summary>
    [Dependency]
    private Dictionary<string, SettingsDef> _settingsDict;
    
    [Dependency]
    private MoneyModule _moneyModule;

    [Dependency]
    private PlayerIdentity _playerIdentity;

    [Dependency]
    private ExperienceModule _experienceModule;
    
    [Dependency]
    private PremiumModule _premiumModule;

    [Dependency]
    private ChestSlotsModule _chestSlotsModule;

    [Dependency]
    private KingChestModule _kingChestModule;

    [Dependency]
    private DesertWarsQuestsModule _questModule;
    
    [Dependency]
    private TutorialModule _tutorialModule;

    [Dependency]
    private DesertWarsChestModule _chestModule;

    [Dependency]
    private DesertWarsLeaderboardModule _desertWarsLeaderboardModule;

    [Dependency]
    private GameStatisticsModule _gameStatisticsModule;

    [Dependency]
    private BattleResultsModule _battleResultsModule;

    [Dependency]
    private CarsModule _carsModule;

    private const float PremiumAccountCoeff = 2;
    public const String ChestTag = "chest_premium";
    public const String MaxDailyAmount_Real = "MaxDailyAmount_Real";

    public int PremiumChestStars => State.PremiumChestStars;
    
    /// <summary>
    /// Divides the win count by a fixed 10 rather than by the list length, so 4 wins after only 5
    /// recorded matches gives 0.4.
    /// </summary>
    public float RecentWinRate {
        get { return State.LastTenMatchesResults.Count(r => r) / 10f; }
    }

    public bool ShowLimitDialog => State.ShowDailyCurrencyLimitDialog;
    
    /// <summary>
    /// Cap minus the counted daily total; that total is reset only inside a premium RegisterResult
    /// or in GivePremiumAccountBonus.
    /// </summary>
    public int RemainingRealReward => _settingsDict[MaxDailyAmount_Real].Value - State.TotalDailyAmountReal;

    public int MaxDailyRealReward => _settingsDict[MaxDailyAmount_Real].Value;

    /// <summary>
    /// Clears the flag that RegisterResult's premium branch raises when a new daily window opens.
    /// </summary>
    [SharedCommand]
    internal void SetLimitDialogShown() {
        State.ShowDailyCurrencyLimitDialog = false;
    }

    /// <summary>
    /// Scores one finished battle, applies every reward and counter it earns and returns the
    /// figures; the doubled chest and in-game amounts are always filled in, so both can be shown.
    /// </summary>
    [SharedCommand]
    internal BattleRewards RegisterResult(BattleResult battleResult, bool isPremium) {
        // Must run before GetCollectedBadges, which reads FirstBattle; IsFirstBattleToday also
        // moves the daily deadline, so a second call in the same window returns false.
        battleResult.FirstBattle = IsFirstBattleToday();
        var battleRewards = new BattleRewards { CollectedBadges = GetCollectedBadges(battleResult) };
        // While the tutorial's second battle is in progress, the first_battle badge is forced to 1
        // and the step is closed, so this happens once.
        if (_tutorialModule.SecondBattleStarted && !_tutorialModule.SecondBattleFinished) {
            battleRewards.CollectedBadges["first_battle"] = 1;
            _tutorialModule.SetSecondBattleFinished();
        }

        // Points are count times badge Points; for example, kill 3 at 10 points plus assist 1 at 5
        // points gives 35.
        battleRewards.CollectedPoints = battleRewards.CollectedBadges.Sum(x => _badgeDefDict[x.Key].Points * x.Value);
        // FirstBattleFinished is read before SetFirstBattleFinished below, so the tutorial's first
        // battle always gets the 2-star row; First throws if no row has StarsCount 2.
        var starRewardDef = _tutorialModule.FirstBattleFinished
            ? GetAchievedStarDefinition(battleRewards.CollectedPoints)
            : _starDefs.First(x => x.StarsCount == 2);
        battleRewards.CollectedStars = starRewardDef.StarsCount;

        var battleRevenueDef = GetCurrentLevelRewardDef();

        // The tutorial's first battle counts as a victory even when it was lost.
        if (battleResult.Victory || !_tutorialModule.FirstBattleFinished) {
            _tutorialModule.SetFirstBattleFinished();
            
            _experienceModule.IncrementVictories();


            _gameStatisticsModule.ContinueWinStreak();
        }
        else {
            _experienceModule.IncrementLosses();
            _gameStatisticsModule.ResetWinStreak();
        }

        // Premium needs both the caller's flag and a passing subscription check.
        isPremium = _premiumModule.SubscriptionCheck() && isPremium;

        // Premium chest and in-game amounts are double the base, so ChestMoney 15 gives 30; only
        // the one matching isPremium is credited.
        battleRewards.ChestMoney = starRewardDef.ChestMoney;
        battleRewards.ChestMoneyPremium = battleRewards.ChestMoney * 2;
        _moneyModule.AddChestCoins(isPremium ? battleRewards.ChestMoneyPremium : battleRewards.ChestMoney);
        
        // For example, VictoryIngame 90 times SoftMultiplier 1.5 gives 135; any fraction is
        // dropped by the int cast.
        battleRewards.InGame = (int)(battleRevenueDef.VictoryIngame * starRewardDef.SoftMultiplier);
        battleRewards.InGamePremium = battleRewards.InGame * 2;
        _moneyModule.AddIngame(isPremium ? battleRewards.InGamePremium : battleRewards.InGame);

        
        if (isPremium) {
            int realReward = 0;
            var maxDailyRealReward = _settingsDict[MaxDailyAmount_Real].Value;

            // A passed deadline opens a new window that ends TimeUntilDayEnds after this command,
            // clears the counter and raises the limit dialog flag.
            if (CommandTimestamp.Ticks > State.ResetRealCapTimeStamp) {
                State.ResetRealCapTimeStamp = CommandTimestamp.Ticks + _playerIdentity.TimeUntilDayEnds;
                State.TotalDailyAmountReal = 0;
                State.ShowDailyCurrencyLimitDialog = true;
            }
            
            // Grants at most what remains under the cap. With cap 50, 45 already given and
            // HardMoney 10, 5 is granted and the total reaches 50; at or above the cap nothing is
            // granted and Real stays 0.
            if (State.TotalDailyAmountReal < maxDailyRealReward) {
                realReward = LordaraMathf.Min(starRewardDef.HardMoney, maxDailyRealReward - State.TotalDailyAmountReal);
                State.TotalDailyAmountReal += realReward;
                _moneyModule.AddReal(realReward);
            }

            // True only when the total lands exactly on the cap.
            battleRewards.IsRealCapped = State.TotalDailyAmountReal == maxDailyRealReward;
            battleRewards.Real = realReward;
        } else {
            // Non-premium players are shown the tier's HardMoney, but it is not credited.
            battleRewards.Real = starRewardDef.HardMoney;
        }

        // VictoryExp is used for wins and losses alike, then rounded: 40 times 1.25 gives 50.
        battleRewards.Experience = LordaraMathf.RoundToInt(battleRevenueDef.VictoryExp * starRewardDef.ExpMultiplier);
        _experienceModule.AddExperience(battleRewards.Experience);
        
        // Adds one king-chest star per earned star.
        AddKingChestStars(starRewardDef.StarsCount);

        // RegisterBattleQuests repeats the tutorial check itself; RegisterQuests relies on this
        // guard.
        if (_tutorialModule.TutorialCompleted) {
            RegisterBattleQuests(battleResult);
            RegisterQuests(battleResult);
        }

        // Statistics are fed one unit per call, so a zero or negative count adds nothing.
        for (int i = 0; i < battleResult.Destroyed; i++) {
            _gameStatisticsModule.AddKill();
        }

        for (int i = 0; i < battleResult.Deaths; i++) {
            _gameStatisticsModule.AddDeath();
        }

        _desertWarsLeaderboardModule.ProcessResults(battleResult.Victory, battleResult.Destroyed);
        // Keeps at most ten outcomes by dropping the oldest once an eleventh is appended.
        State.LastTenMatchesResults.Add(battleResult.Victory);
        if (State.LastTenMatchesResults.Count > 10) {
            State.LastTenMatchesResults.RemoveAt(0);
        }

        return battleRewards;
    }

    /// <summary>
    /// Credits quests based on outcome and game mode. Modes other than TeamDeathmatch and
    /// GrabPoints get only the generic quests here.
    /// </summary>
    private void RegisterQuests(BattleResult battleResult) {
        if (battleResult.MostKills) {
            _questModule.IncrementQuestByType("BattleMostKills", 1);
        } 
        if (battleResult.MVP) {
            _questModule.IncrementQuestByType("BattleMVP", 1);
        } 
        
        _questModule.IncrementQuestByType("TryBattle", 1);

        switch (battleResult.GameMode) {
            case "TeamDeathmatch":
                if (battleResult.Victory && battleResult.EnemyTeamKills == 0) {
                    _questModule.IncrementQuestByType("BattleTdmFlawlessVictory", 1);
                }

                break;
            case "GrabPoints":
                _questModule.IncrementQuestByType("BattleBoxesSmashed", battleResult.BoxesSmashed);
                _questModule.IncrementQuestByType("TryCubes", 1);
                break;
        }

        // Collected counts as cubes in GrabPoints and as bonuses in every other mode.
        if (battleResult.GameMode == "GrabPoints") {
            _questModule.IncrementQuestByType("BattleCollectCubes", battleResult.Collected);
        } else {
            _questModule.IncrementQuestByType("BattleCollectBonus", battleResult.Collected);
        }

        if (battleResult.Victory) {
            _questModule.IncrementQuestByType("BattleVictory", 1);
            if (battleResult.Deaths == 0) {
                _questModule.IncrementQuestByType("BattleVictoryNoDeath", 1);
            }

            _questModule.IncrementQuestByType("BattleWinStreak", 1);
        }
        else {
            // A loss clears win-streak quest progress, in step with the statistics win streak
            // reset in RegisterResult.
            _questModule.ResetQuestByType("BattleWinStreak");
        }
    }

    private void AddKingChestStars(int starsCount) {
        for (int i = 0; i < starsCount; i++) {
            _kingChestModule.AddStar();
        }
    }

    /// <summary>
    /// Credits only the stat-based quests for a battle that did not finish; rewards, badges,
    /// statistics and win and loss counts are left unchanged.
    /// </summary>
    [SharedCommand]
    internal void RegisterUnfinishedBattleResult(BattleResult battleResult) {
        RegisterBattleQuests(battleResult);
    }

    /// <summary>
    /// Credits kill, ram and flight quests for both finished and unfinished battles; it returns
    /// early before the tutorial is complete or for a null result.
    /// </summary>
    private void RegisterBattleQuests(BattleResult battleResult) {
        if (!_tutorialModule.TutorialCompleted || battleResult == null) {
            return;
        }
        
        _questModule.IncrementQuestByType("KillUnderBonus", battleResult.KillUnderBonus);
        _questModule.IncrementQuestByType("BattleKills", battleResult.Destroyed);
        _questModule.IncrementQuestByType("RamKill", battleResult.RamKills);
        _questModule.IncrementQuestByType("RamStrike", battleResult.RamStrikes);
        _questModule.IncrementQuestByType("FlightDamage", battleResult.FlightDamages);

        // Each car's kills count toward the car and toward its main weapon, looked up by car id;
        // on a victory, WinOnCar goes to every car in the map.
        foreach (var results in battleResult.ResultsOnCar) {
            var carId = results.Key;
            var mainWeapon = _carsModule.GetMainWeaponIdbyCarId(carId);
            var stats = results.Value;

            _questModule.IncrementQuestByTypeAndParam("DependsOnCar", carId, stats.Destroyed);
            _questModule.IncrementQuestByTypeAndParam("DependsOnGun", mainWeapon, stats.Destroyed);
            _questModule.IncrementQuestByTypeAndParam("KillWithGun", mainWeapon, stats.Destroyed);
            _questModule.IncrementQuestByTypeAndParam("RamKillOnCar", carId, stats.RamKills);
            _questModule.IncrementQuestByTypeAndParam("RamStrikeOnCar", carId, stats.RamStrikes);
            _questModule.IncrementQuestByTypeAndParam("FlightDamageOnCar", carId, stats.FlightDamages);

            if (battleResult.Victory) {
                _questModule.IncrementQuestByTypeAndParam("WinOnCar", carId, 1);
            }

        }
    }

    private void GiveRewards(BattleResult result, bool isPremium) {
    }

    /// <summary>
    /// Returns true once per daily window: the first command after the stored deadline gets true
    /// and pushes the deadline to TimeUntilDayEnds past that command. A fresh state with timestamp
    /// 0 makes the first call return true.
    /// </summary>
    private bool IsFirstBattleToday() {
        var timestamp = new DateTime(State.FirstBattlesBonusTimestamp);
        if (CommandTimestamp > timestamp) {
            State.FirstBattlesBonusTimestamp = CommandTimestamp.Ticks + _playerIdentity.TimeUntilDayEnds;
            return true;
        }

        return false;
    }


    /// <summary>
    /// Credits the achieved star tier's soft, hard and chest-coin amounts at base rate, apart from
    /// RegisterResult. It also sets the daily real total to this battle's HardMoney and starts a
    /// new cap window, replacing any earlier count. It does nothing unless the flag is set and the
    /// subscription check passes.
    /// </summary>
    [SharedCommand]
    internal void GivePremiumAccountBonus(BattleResult battleResult, bool isPremium) {
        if (isPremium && _premiumModule.SubscriptionCheck()) {
            var battleRevenueDef = GetCurrentLevelRewardDef();

            var collectedBadges = GetCollectedBadges(battleResult);
            int collectedPoints = collectedBadges.Sum(x => _badgeDefDict[x.Key].Points * x.Value);
            var starRewardDef = GetAchievedStarDefinition(collectedPoints);

            _moneyModule.AddIngame((int)(battleRevenueDef.VictoryIngame * starRewardDef.SoftMultiplier));
            _moneyModule.AddReal(starRewardDef.HardMoney);
            _moneyModule.AddChestCoins(starRewardDef.ChestMoney);

            State.TotalDailyAmountReal = starRewardDef.HardMoney;
            State.ResetRealCapTimeStamp = CommandTimestamp.Ticks + _playerIdentity.TimeUntilDayEnds;
            State.ShowDailyCurrencyLimitDialog = true;
        }
    }

    /// <summary>
    /// Scans the rows in list order for an exact PlayerLevel match. If none matches, for example
    /// level 12 with rows for levels 1 to 10, the last row is used. An empty list throws at the
    /// fallback index.
    /// </summary>
    public BattleRevenueDef GetCurrentLevelRewardDef() {
        int playerLevel = _experienceModule.Level;

        var battleRevenueDef = _battleRevenueDefsDict[_battleRevenueDefsDict.Count - 1];
        for (int i = 0; i < _battleRevenueDefsDict.Count; i++) {
            var revenueDef = _battleRevenueDefsDict[i];
            if (revenueDef.PlayerLevel == playerLevel) {
                battleRevenueDef = revenueDef;
                break;
            }
        }

        return battleRevenueDef;
    }

    /// <summary>
    /// Adds a badge key only for a positive count or a true flag; elimination and victory also need
    /// BattleFinished. An empty dictionary scores 0 points.
    /// </summary>
    Dictionary<string, int> GetCollectedBadges(BattleResult result) {
        Dictionary<string, int> badges = new Dictionary<string, int>();
        if (result.LongRangeKills > 0) {
            badges["longrange_kill"] = result.LongRangeKills;
        }

        if (result.SplashKills > 0) {
            badges["splash_kill"] = result.SplashKills;
        }

        if (result.MultiKills > 0) {
            badges["multi_kill"] = result.MultiKills;
        }

        if (result.Destroyed > 0) {
            badges["kill"] = result.Destroyed;
        }

        if (result.Assists > 0) {
            badges["assist"] = result.Assists;
        }

        if (result.RamKills > 0) {
            badges["ram_kill"] = result.RamKills;
        }

        if (result.FlightDamages > 0) {
            badges["flight_damage"] = result.FlightDamages;
        }
        
        if (result.RamStrikes > 0) {
            badges["ram"] = result.RamStrikes;
        }

        if (result.FirstBattle) {
            badges["first_battle"] = 1;
        }

        if (result.MVP) {
            badges["mvp"] = 1;
        }

        if (result.BattleFinished) {
            if (result.MostKills) {
                badges["elimination"] = 1;
            }

            if (result.Victory) {
                badges["victory"] = 1;
            }
        }

        return badges;
    }

    /// <summary>
    /// Walks the star rows in ascending StarsCount and keeps the last one whose RequiredPoints is
    /// met. With rows at 0, 100 and 250 points, a score of 180 gives the 2-star row. It throws when
    /// no threshold is met, for example when the lowest RequiredPoints is above the score.
    /// </summary>
    private StarRewardDef GetAchievedStarDefinition(int collectedPoints) {
        StarRewardDef starDef = null;

        var orderedStarDefs = _starDefs.OrderBy(x => x.StarsCount);
        foreach (var def in orderedStarDefs) {
            if (collectedPoints >= def.RequiredPoints) {
                starDef = def;
            }
        }

        if (starDef == null) {
            throw new Exception("Cant find star reward def for points count: " + collectedPoints);
        }

        return starDef;
    }
}
