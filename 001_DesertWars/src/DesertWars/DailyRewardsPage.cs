/*
 * Hosts the week of DailyRewardsItem slots and reacts to the daily reward module's next-day,
 * next-week and chest events while enabled. DoUpdateDays gives slot i the definition that matches
 * the current week and day-of-week i. A claim runs the ClaimRewards command and may show a reward
 * popup. The chest event starts the chest animation, whose completion handler sets
 * _onRewardsPopupClosed. On a week change, DoChangeWeek waits for that flag before it sets the
 * animator's IsWeekChange; the animation-end callback or StopAnimations then returns the animator
 * to Idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DesertWars.Main.ScriptableObjects;
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using UnityDI;
using UnityEngine;
using S;
using DraviBex.ServerClientUtils;

namespace DesertWars
{
	public class DailyRewardsPage: MonoBehaviour, ITabPage
	{
		[Dependency]
		private Definitions _definitions;
		
		[Dependency]
		private DesertWarsDailyRewardModule _dailyRewardsModule;
		
		[Dependency]
		private ChestAnimator _chestAnimator;
		
		[Dependency]
		private Gui _gui;

		[SerializeField]
		private QuestScreen _questScreen;
		[SerializeField]
		private DailyRewardsItem[] _days;
		[SerializeField]
		private Animator _animator;
		[SerializeField]
		private UnityEngine.UI.HorizontalOrVerticalLayoutGroup _layout;

		/// <summary>
		/// Handle of the most recent week-change coroutine. StopAnimations does nothing while it is
		/// null.
		/// </summary>
		public Coroutine _nextWeekAnim;

		private bool _onRewardsPopupClosed;
		private bool _weekHasChanged;
		private bool _isActive;

		private void Awake()
		{
			ResolveDependencies();
		}
		
		/// <summary>
		/// Runs from Awake, and runs again from DoUpdateDays if the definitions are still missing.
		/// </summary>
		private void ResolveDependencies()
		{
			_definitions = UnityDI.ContainerHolder.Container.Resolve<DraviBex.SharedLogic.Definitions>();
			_dailyRewardsModule = UnityDI.ContainerHolder.Container.Resolve<DraviBex.SharedLogic.Modules.DesertWarsDailyRewardModule>();
			_chestAnimator = UnityDI.ContainerHolder.Container.Resolve<ChestAnimator>();
			_gui = UnityDI.ContainerHolder.Container.Resolve<DraviBex.UI.Gui>();
		}

		private void OnEnable()
		{
			_dailyRewardsModule.OnNextDay.Subscribe(DoUpdateDays);
			_dailyRewardsModule.OnNextWeek.Subscribe(UpdateWeek);
			_dailyRewardsModule.OnClaimChest.Subscribe(OnChestReceived);
		}

		private void OnDisable()
		{
			_dailyRewardsModule.OnNextDay.Unsubscribe(DoUpdateDays);
			_dailyRewardsModule.OnNextWeek.Unsubscribe(UpdateWeek);
			_dailyRewardsModule.OnClaimChest.Unsubscribe(OnChestReceived);
			
			// Turns the layout group back on whenever the page is disabled, so the slots return to
			// normal layout.
			_layout.enabled = true;
		}

		private void UpdateWeek()
		{
			_weekHasChanged = true;
			_nextWeekAnim = StartCoroutine(DoChangeWeek());
		}

		/// <summary>
		/// Clears the flag on entry, so a popup close that happened before the week change does not
		/// count, then polls once per frame until a close or chest handler sets it.
		/// </summary>
		private IEnumerator DoChangeWeek()
		{
			_onRewardsPopupClosed = false;
			while (!_onRewardsPopupClosed)
			{
				yield return null;
			}
			
			_animator.SetBool("IsWeekChange", true);
			
			_onRewardsPopupClosed = false;
			_weekHasChanged = false;
		}

		public void UpdateWeekAnimationEnded()
		{
			_animator.SetBool("IsWeekChange", false);
			_animator.Play("Idle");
		}

		/// <summary>
		/// One-shot handler: it unsubscribes itself from the chest animator, and restarts the wait
		/// before setting the flag again, so that the flag is not reset by the coroutine.
		/// </summary>
		private void OnChestReceived()
		{
			_chestAnimator.OnRewardsClaimed -= OnChestReceived;
			_onRewardsPopupClosed = true;
			
			_questScreen.ShowDailyReawards();

			if (_weekHasChanged)
			{
				if(_nextWeekAnim != null)
					StopCoroutine(_nextWeekAnim);
				_nextWeekAnim = StartCoroutine(DoChangeWeek());
				_onRewardsPopupClosed = true;
			}
		}

		public void DoUpdateDays()
		{
			if (_definitions == null)
			{
				ResolveDependencies();
			}
			
			for (int i = 0; i < _days.Length; i++)
			{
				// The slot index doubles as the day of week: slot 3 gets the definition with
				// WeekIndex equal to CurrentWeek and DayOfWeek equal to 3.
				var def = _definitions.DailyRewardsDefs.FirstOrDefault(x =>
					x.WeekIndex == _dailyRewardsModule.CurrentWeek
					&& x.DayOfWeek == i);

				_days[i].UpdateItem(i, def);
			}
		}

		/// <summary>
		/// Handler for the module's OnClaimChest event. Before showing the chest, it hooks the
		/// parameterless overload to the animator's OnRewardsClaimed, and that overload unhooks
		/// itself once the animator reports completion. The chest's rarity value is cast directly
		/// to ChestType.
		/// </summary>
		private void OnChestReceived(ChestDef chestDef, List<ChestsRewardDef> rewards)
		{
			_chestAnimator.OnRewardsClaimed += OnChestReceived;
			_chestAnimator.ShowChest((ChestType)chestDef.ChestRarity, chestDef, rewards);
		}
		
		public void OnRewardsClaimed()
		{
			// When the command returns a reward, a popup shows it, and closing that popup sets the
			// flag DoChangeWeek waits on. With a null result, no popup opens.
			var claimedReward = SharedLogicCommand.DesertWarsDailyRewardModule.ClaimRewards(false);
			if (claimedReward != null)
			{
				var popUp = _gui.Show<QuestRewardPopupScreen>(GuiScreenType.Dialog);
				popUp.SetRewards(claimedReward, claimedReward.Amount, () =>
				{
					_onRewardsPopupClosed = true;
				});
			}

			// While a week change is pending, the slots are not refreshed here. StopAnimations
			// refreshes them later.
			if(!_weekHasChanged)
				DoUpdateDays();
		}

		/// <summary>
		/// Deactivating the page only stops particles in every slot. Activating it re-renders all
		/// days.
		/// </summary>
		public void SetActive(bool isActive)
		{
			_isActive = isActive;
			
			if(isActive)
				DoUpdateDays();
			else
			{
				for (int i = 0; i < _days.Length; i++)
				{
					_days[i].HideParticles();
				}
			}
		}

		/// <summary>
		/// Cancels a pending week change, puts the animator back in Idle with IsWeekChange false,
		/// turns the layout back on and re-renders the days.
		/// </summary>
		public void StopAnimations()
		{
			if(_nextWeekAnim == null)
				return;

			StopCoroutine(_nextWeekAnim);
			_animator.SetBool("IsWeekChange", false);
			_animator.Play("Idle");
            
			if (!_layout.enabled)
			{
				_layout.enabled = true;
			}

			DoUpdateDays();
		}
	}
}
