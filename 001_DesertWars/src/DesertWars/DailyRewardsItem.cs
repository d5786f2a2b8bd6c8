/*
 * Renders one day slot of the daily-rewards week and lets the player claim it. UpdateItem takes a
 * day index and its definition, reads the current day and week from the daily reward module, and
 * sets the day title, the reward (a chest or a chest reward), the claimed or claim look, and the
 * particles. While this slot is the current day, Update writes the cooldown timer into the status
 * text every frame. Claim hands the claim to the parent DailyRewardsPage found in Awake, logs
 * statistics and switches this slot to its claimed look. The two-argument UpdateItem must run
 * first, because the parameterless overload and Claim reuse the day, definition and reward id it
 * stores.
 */
using System.Linq;
using System.Text;
using SharedLogicClient;
using S;
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.ServerClientUtils;
using DraviBex.UI;
using DesertWars.Main.ScriptableObjects;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	public class DailyRewardsItem: MonoBehaviour
	{
		[Dependency]
		private DesertWarsDailyRewardModule _dailyRewardModule;
		[Dependency]
		private Definitions _definitions;
		[Dependency]
		private SpritesDatabase _spritesDatabase;
		[Dependency]
		private SharedTime _sharedTime;
		[Dependency]
		private LocalizationData _localizationData;
		[Dependency]
		private Rarity _rarity;
		[Dependency]
		private Gui _gui;
		[Dependency]
		private DesertWarsChestModule _chestModule;
		[Dependency]
		private AchievementModule _achievementsModule;
		[Dependency]
		private GameStatisticsModule _gameStatisticsModule;

		[SerializeField] private CanvasGroup _rewardsContainer;
		[SerializeField] private TextMeshProUGUI _dayName;
		[SerializeField] private TextMeshProUGUI _dayStatus;

		[Space]
		[SerializeField] private RewardItem _rewardItem;
		
		[Space]
		[SerializeField] private Button _claimButton;
		[SerializeField] private CanvasGroup _claimed;

		[Space]
		[SerializeField] private ParticleSystem[] _particles;
		
		[Header("Speacial token")]
		[SerializeField] private TextMeshProUGUI _specialRewardName;
		[SerializeField] private CanvasGroup _specialRewardContainer;

		private DailyRewardsDef _def;
		private ChestsRewardDef _rewardDef;
		private ChestDef _chestDef;
		private int _day;
		private bool _isCurrentDay;
		private bool _isLastDay;
		private DailyRewardsPage _page;
		private string _rewardId;
		private bool _isDelorianUnlocked;
		private int _seconds;

		/// <summary>
		/// Kept apart from StringCache.builder for the per-frame timer text. Its capacity and
		/// maximum capacity are both 128, so any append that would exceed 128 characters throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private System.Text.StringBuilder _stringBuilder = new System.Text.StringBuilder(128, 128); 
		
		private void Awake()
		{
			_page = GetComponentInParent<DailyRewardsPage>();
			_claimButton.onClick.AddListener(Claim);
		}

		private void OnDestroy()
		{
			_claimButton.onClick.RemoveAllListeners();
		}

		/// <summary>
		/// Re-renders with the stored day and definition. It does nothing until the two-argument
		/// overload has run at least once.
		/// </summary>
		public void UpdateItem()
		{
			if(_def != null)
				UpdateItem(_day, _def);
		}
		
		public void UpdateItem(int day, DailyRewardsDef def)
		{
			// If injection has not filled the fields yet, every dependency is resolved from the
			// container here. The null check on one field stands for all of them.
			if (_dailyRewardModule == null)
			{
				_dailyRewardModule = UnityDI.ContainerHolder.Container.Resolve<DraviBex.SharedLogic.Modules.DesertWarsDailyRewardModule>();
				_definitions = UnityDI.ContainerHolder.Container.Resolve<DraviBex.SharedLogic.Definitions>();
				_spritesDatabase = UnityDI.ContainerHolder.Container.Resolve<DraviBex.UI.SpritesDatabase>();
				_sharedTime = UnityDI.ContainerHolder.Container.Resolve<DraviBex.ServerClientUtils.SharedTime>();
				_localizationData = UnityDI.ContainerHolder.Container.Resolve<DraviBex.Localization.LocalizationData>();
				_rarity = UnityDI.ContainerHolder.Container.Resolve<global::Rarity>();
				_gui = UnityDI.ContainerHolder.Container.Resolve<DraviBex.UI.Gui>();
				_chestModule = UnityDI.ContainerHolder.Container.Resolve<DraviBex.SharedLogic.Modules.DesertWarsChestModule>();
				_achievementsModule = UnityDI.ContainerHolder.Container.Resolve<DraviBex.SharedLogic.Modules.AchievementModule>();
				_gameStatisticsModule = UnityDI.ContainerHolder.Container.Resolve<DraviBex.SharedLogic.Modules.GameStatisticsModule>();
			}
				
			_day = day;
			_def = def;
			
			var currentDay = _dailyRewardModule.CurrentDay;
			_isCurrentDay = day == currentDay;
			
			// Turns the day index into a 1-based number for the title: day 0 gives 1, day 6 gives
			// 7, and day 7 wraps back to 1.
			var dayOfWeek = day % 7 + 1;
			StringCache.builder.Length = 0;
			_dayName.SetText(StringCache.builder.ConcatFormat(_localizationData.Get("daily_dayname"), dayOfWeek));

			// True only for day index 2 in week 0. The special-token container is then visible
			// only while that day is still ahead of the current day.
			_isDelorianUnlocked = _dailyRewardModule.CurrentWeek == 0 && day == 2;
			
			if (_specialRewardContainer != null)
			{
				_specialRewardContainer.alpha = _isDelorianUnlocked && day > currentDay ? 1 : 0;
			}
            
			// A non-empty ChestTag picks a chest by its tag. Otherwise RewardId must be a key in
			// ChestsRewardDefDict, or the indexer throws KeyNotFoundException.
			if (!string.IsNullOrEmpty(def.ChestTag))
			{
				_chestDef = _chestModule.GetChestByTag(def.ChestTag);
				_rewardId = _chestDef.Id;
				SetReward(_chestDef);
			}
			else
			{
				_rewardDef = _definitions.ChestsRewardDefDict[def.RewardId];
				_rewardId = _rewardDef.Id;
				SetReward(_rewardDef);
			}

			// For a non-negative day, dayOfWeek runs from 1 to 7, so this is true only when day %
			// 7 == 6, for example day 6 or day 13.
			_isLastDay = dayOfWeek > 0 && dayOfWeek % 7 == 0;

			StringCache.builder.Length = 0;
			_dayStatus.SetText(StringCache.builder.Append(string.Empty));
            
			// Starts every slot with the future-day look: empty status, no claim button, no
			// claimed mark, reward visible and particles stopped. The branches below override this
			// for past days and the current day.
			_claimButton.SetActive(false);
			_claimed.SetActive(false);
			_rewardsContainer.SetActive(true);

			HideParticles();
			
			if (day < currentDay)
			{
				_claimed.SetActive(true);
				_rewardsContainer.SetActive(false);
			}
			else if (day == currentDay && !_dailyRewardModule.IsInCooldown(_sharedTime.Now))
			{
				_claimButton.SetActive(true);
				StringCache.builder.Length = 0;
				_dayStatus.SetText(StringCache.builder.Append(_localizationData.Get("Claim")));
				
				ShowParticles();
			}
		}

		private void SetReward(ChestsRewardDef rewardDef)
		{
			_rewardItem.SetReward(rewardDef);
			// For "tokens" rewards the special name label is cleared. It is filled with the
			// localized item name only on the unlocked special day.
			if (rewardDef.ItemType == "tokens" && _specialRewardName != null)
			{
				StringCache.builder.Length = 0;
				var itemName = string.Empty;
				if (_isDelorianUnlocked)
				{
					itemName = _localizationData.Get(rewardDef.ItemId.GetBaseItemById().Name);
				}

				_specialRewardName.text = itemName;
			}
		}

		private void SetReward(ChestDef chestDef)
		{
			_rewardItem.SetChest(chestDef);
		}

		/// <summary>
		/// Days other than the current one keep an empty status every frame. Claim clears
		/// _isCurrentDay, which moves a claimed slot onto this path.
		/// </summary>
		private void Update()
		{
			if (!_isCurrentDay)
			{
				StringCache.builder.Length = 0;
				_dayStatus.SetText(StringCache.builder.Append(string.Empty));
				return;
			}

			if (_seconds != _sharedTime.Now.Second
			    && _dailyRewardModule.IsInCooldown(_sharedTime.Now))
			{
				_stringBuilder.Length = 0;
				// Formats the module's remaining cooldown with StringCache.FormatTime and inserts
				// it into the localized "daily_timer" template.
				_stringBuilder.ConcatFormat(_localizationData.Get("daily_timer"), StringCache.FormatTime(_dailyRewardModule.cooldown, _localizationData).ToString());
				
				_dayStatus.SetText(_stringBuilder);
			}
		}

		/// <summary>
		/// The page performs the actual claim through OnRewardsClaimed, and that can re-render
		/// every day slot. This slot then logs the claim with the days since first login, the day
		/// index, the stored reward id and the session count, and shows itself as claimed.
		/// </summary>
		private void Claim()
		{
			_page.OnRewardsClaimed();
			
			GameStatistics.OnDailyrewardClaimed(_achievementsModule.DaysFromFirstLogin, _day, _rewardId, _gameStatisticsModule.GetTotalSessions());
			
			_claimButton.SetActive(false);
			_rewardsContainer.SetActive(false);
			_claimed.SetActive(true);
			_isCurrentDay = false;

			HideParticles();
		}

		public void ShowParticles()
		{
			for (int i = 0; i < _particles.Length; i++)
			{
				_particles[i].Play();
			}
		}

		public void HideParticles()
		{
			for (int i = 0; i < _particles.Length; i++)
			{
				// Passing true also stops child systems, and StopEmittingAndClear removes the
				// particles already alive, so none remain on screen.
				_particles[i].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
			}
		}
	}
}
