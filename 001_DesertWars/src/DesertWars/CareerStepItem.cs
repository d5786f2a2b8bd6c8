/*
 * One career step card: the step name, up to two rewards, three quest rows, a progress bar and a
 * claim button. Init always reads the module's current step, fills the child CareerStepQuestItem
 * rows, counts the rows that are both completed and claimed, and then colours the card by whether
 * the step reward is unavailable, claimable or already claimed. The button either claims the step
 * reward through the shared logic command or, if the reward isn't ready, sends the player to a
 * battle or the lobby. After the reward popup closes, the card calls CareerPage.OnStepComplete.
 * Quest rows call UpdateItem after their own claims so the card can recount.
 */
using System.Collections.Generic;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using Stores;
using Tayx.Graphy.Utils;
using Tayx.Graphy.Utils.NumString;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace DesertWars
{
	public class CareerStepItem : MonoBehaviour
	{
		[Dependency] private LocalizationData _loc;
		[Dependency] private Definitions _definitions;
		[Dependency] private DesertWarsQuestsModule _questModule;
		[Dependency] private Gui _gui;
		[Dependency] private LevelInitializer _levelInitializer;
		[Dependency] private TutorialModule _tutorialModule;
		
		[Header("Step")]
		[SerializeField] private TextMeshProUGUI _stepName;
		[SerializeField] private TextMeshProUGUI _questName;
		[SerializeField] private TextMeshProUGUI _questProgress;
		[SerializeField] private TextMeshProUGUI _questStatus;
		[SerializeField] private Button _claimButton;
		[SerializeField] private CanvasGroup _hasRevenueMark;
		[SerializeField] private TextMeshProUGUI _questRewardTitle;
		[SerializeField] private CanvasGroup _claimed;
		[SerializeField] private Color _claimedColor;
		[SerializeField] private Image _slider;

		[Header("Rewards")] 
		[SerializeField] private RewardItem _moneyReward;
		[SerializeField] private RewardItem _cardReward;
		
		[Space]
		[SerializeField] private Image _currentStep;
		[SerializeField] private Image _currentStepArrow;
		[SerializeField] private Color _currentColor;
		[SerializeField] private Color _defaultColor;
		[SerializeField] private Color _noColor;
		[SerializeField] private GameObject _onNewStep;
		
		
		[SerializeField] private ParticleSystem[] _particles;
		[SerializeField] private int[] emissionsRates;

		[Header("Quests")] 
		[SerializeField] private List<CareerStepQuestItem> _questItems;
		
		private CareerPage _careerPage;
		private bool _isCurrentStep;
		private bool _canClaimStep;

		public CareerStepDef CareerStepDef { get; set; }
		public RectTransform Rect => GetComponent<RectTransform>();
		
		private void ResolveDependencies()
		{
			// _loc stands in for all six fields, so a second call returns without resolving
			// anything again.
			if (_loc != null)
			{
				return;
			}
			
			_loc = ContainerHolder.Container.Resolve<LocalizationData>();
			_definitions = ContainerHolder.Container.Resolve<Definitions>();
			_questModule = ContainerHolder.Container.Resolve<DesertWarsQuestsModule>();
			_gui = ContainerHolder.Container.Resolve<Gui>();
			_tutorialModule = ContainerHolder.Container.Resolve<TutorialModule>();
			_levelInitializer = ContainerHolder.Container.Resolve<LevelInitializer>();
		}

		private void Awake()
		{
			ResolveDependencies();
			// The listener added here is removed in OnDestroy.
			_claimButton.onClick.AddListener(Claim);
		}

		public void UpdateItem()
		{
			// Re-runs Init with the stored page, which reloads the step and all of its rows.
			Init(_careerPage, CareerStepDef);
		}

		public void Init(CareerPage parent, CareerStepDef def)
		{
			_careerPage = parent;
			if (_questModule == null)
			{
				// Dependencies are resolved here as well, so Init works even if it is called
				// before Awake.
				ResolveDependencies();
			}
			// The step shown is always the module's current step id, looked up in
			// CareerStepDefDict.
			CareerStepDef = _definitions.CareerStepDefDict[_questModule.GetCurrentCareerStepId()];
			_canClaimStep = _questModule.CanClaimStepReward(CareerStepDef.Id);

			// StringCache.builder is one shared builder; its Length is reset before each use, and
			// SetText reads it directly.
			StringCache.builder.Length = 0;
			StringCache.builder.Append(_loc.Get(CareerStepDef.Name));
			_stepName.SetText(StringCache.builder);
			
			var reward = _definitions.ChestsRewardDefDict[CareerStepDef.RewardId];
			_moneyReward.SetReward(reward);
			
			// The second reward is optional; the card reward is hidden when RewardId2 is null or
			// empty.
			if (!string.IsNullOrEmpty(CareerStepDef.RewardId2))
			{
				_cardReward.gameObject.SetActive(true);
				reward = _definitions.ChestsRewardDefDict[CareerStepDef.RewardId2];
				_cardReward.SetReward(reward);
			}
			else
			{
				_cardReward.gameObject.SetActive(false);
			}
			
			// Hidden by default and shown again only in the ready-but-unclaimed branch below.
			_claimButton.SetActive(false);
			
			// Needs at least three entries in _questItems; a row with an empty quest id disables
			// itself and sets its QuestDef to null.
			_questItems[0].Init(this, CareerStepDef.Quest1, _isCurrentStep);
			_questItems[1].Init(this, CareerStepDef.Quest2, _isCurrentStep);
			_questItems[2].Init(this, CareerStepDef.Quest3, _isCurrentStep);

			// Only rows that are both completed and claimed count, and rows without a QuestDef
			// lower the total. Example: Quest3 is empty and one of the two remaining quests is
			// claimed, so the card shows "1/2" with a fill of 0.5.
			int complitedQuests = 0;
			int questsAmount = 3;
			for (int i = 0; i < _questItems.Count; i++)
			{
				if (_questItems[i].QuestDef == null)
				{
					questsAmount--;
					continue;
				}
				if (_questItems[i].RevenueReady && _questItems[i].RevenueUsed)
				{
					complitedQuests++;
				}
			}

			StringCache.builder.Length = 0;
			_questProgress.SetText(StringCache.builder.ConcatFormat("{0}/{1}", complitedQuests, questsAmount));
			// When all three quest ids are empty, questsAmount is 0 and the float division gives
			// NaN.
			_slider.fillAmount = (float) complitedQuests / questsAmount;
			_slider.color = _currentColor;
			
			_onNewStep.SetActive(false);
			// The claimed overlay is reset before the state branches, which only turn it back on.
			_claimed.alpha = 0;
			
			StringCache.builder.Length = 0;
			_questRewardTitle.SetText(StringCache.builder.Append(_loc.Get("QuestRevenue")));
			
			_questName.color = _defaultColor;
			_questStatus.color = _defaultColor;

			StringCache.builder.Length = 0;
			// There are three states. Not ready shows an empty status, no button and no particles.
			// Ready but unclaimed shows the Claim label, the button and the particles. Claimed
			// shows the overlay, blanks the reward title and uses the claimed colours.
			if (RevenueReady)
			{
				_stepName.color = _defaultColor;
				_questStatus.color = _defaultColor;
				if (RevenueUsed)
				{
					_claimed.alpha = 1;
					_questProgress.color = _defaultColor;
					
					_cardReward.gameObject.SetActive(false);
					StringCache.builder.Length = 0;
					_questRewardTitle.SetText(StringCache.builder.Append(string.Empty));
					
					StringCache.builder.Length = 0;
					StringCache.builder.Append(_loc.Get("Recieved"));
					_questProgress.color = _claimedColor;
					_questName.color = _claimedColor;
					_questStatus.color = _claimedColor;
					_slider.color = _claimedColor;
					
					HideParticles();
				}
				else
				{
					_questProgress.color = _currentColor;
					_claimButton.SetActive(true);
					StringCache.builder.Append(_loc.Get("Claim"));
					ShowParticles();
				}
				// Writes whichever label the branch above placed in the builder.
				_questStatus.SetText(StringCache.builder);
			}
			else
			{
				_questStatus.SetText(string.Empty);
				_questProgress.color = _noColor;
				_claimButton.SetActive(false);
				HideParticles();
			}
			
			
			// The mark is shown only when the step reward can be claimed and hasn't been claimed
			// yet.
			_hasRevenueMark.gameObject.SetActive(RevenueReady && !RevenueUsed);
		}

		private void OnDestroy()
		{
			_claimButton.onClick.RemoveAllListeners();
		}

		private void Claim()
		{
			if (RevenueReady && !RevenueUsed)
			{
				// Claims the step reward, shows the returned rewards in a dialog, and refreshes
				// the page only when the dialog's callback runs.
				var rewards = SharedLogicCommand.DesertWarsQuestsModule.ClaimStepReward(CareerStepDef.Id);
				var screen = _gui.Show<QuestRewardPopupScreen>(GuiScreenType.Dialog);
				screen.SetRewards(rewards, () =>
				{
					_careerPage.OnStepComplete();
				});
				
				HideParticles();
			}
			else
			{
				// Until the tutorial's second battle is finished, the button starts a Team
				// Deathmatch level directly; after that it opens the lobby.
				if (!_tutorialModule.SecondBattleFinished)
				{
					GameModePicker.GameMode = GameMode.TeamDeathmatch;
					_levelInitializer.LoadLevel();
				}
				else
				{
					_gui.Show<LobbyScreen>(GuiScreenType.Dialog);
				}
			}
		}

		public void OnTransitionFinished()
		{
			_onNewStep.SetActive(true);
		}

		public void ShowParticles()
		{
			for (int i = 0; i < _particles.Length; i++)
			{
				var particle = _particles[i];
				ParticleSystem.EmissionModule em = particle.emission;
				// emissionsRates is read in parallel with _particles, so it needs at least as many
				// entries.
				em.rateOverTime = emissionsRates[i];
				particle.Play();
			}
			
		}
		
		public void HideParticles()
		{
			for (int i = 0; i < _particles.Length; i++)
			{
				var particle = _particles[i];
				ParticleSystem.EmissionModule em = particle.emission;
				// Emission drops to zero and Stop(true) also stops child systems.
				em.rateOverTime = 0;
				particle.Stop(true);
			}
		}

		private bool RevenueReady
		{
			// Both properties ask the module on every read, so they always reflect its current
			// state.
			get { return _questModule.CanClaimStepReward(CareerStepDef.Id); }
		}
		
		private bool RevenueUsed
		{
			get { return _questModule.IsCareerStepClaimed(CareerStepDef.Id); }
		}
	}
}
