/*
 * Career tab page that shows the player's current career step through a single CareerStepItem and
 * keeps it in sync with the quest module. OnEnable subscribes to the module's OnListChanged and
 * refreshes at once, and OnDisable unsubscribes. Once the last entry in CareerStepDefs is claimed,
 * the page shows the no-steps object instead of refreshing the item. After a step reward popup
 * closes, the item calls OnStepComplete, which refreshes the page and then shows the new-step
 * marker.
 */
using System.Collections;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using Stores;
using Tayx.Graphy.Utils;
using UnityDI;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace DesertWars
{
	public class CareerPage : MonoBehaviour, ITabPage
	{
		[Dependency] private DesertWarsQuestsModule _questModule;
		[Dependency] private SharedTime _sharedTime;
		[Dependency] private LocalizationData _localizationData;
		[Dependency] private Definitions _definitions;
		
		[SerializeField] private CareerStepItem _stepPrefab;
		[SerializeField] private GameObject _noSteps;
		
		private HorizontalLayoutGroup _stepLayout;
		private bool _isActive;
		private CareerStepDef _currentStepDef;
		
		private void Awake()
		{
			// Fills the [Dependency] fields from the shared container; this has to happen before
			// OnEnable touches _questModule.
			ContainerHolder.Container.BuildUp(this);
		}

		private void OnEnable()
		{
			// Paired with the Unsubscribe in OnDisable, so a hidden page no longer reacts to quest
			// list changes.
			_questModule.OnListChanged.Subscribe(UpdateSteps);
			UpdateSteps();
		}

		private void OnDisable()
		{
			_questModule.OnListChanged.Unsubscribe(UpdateSteps);
		}

		private void UpdateSteps()
		{
			UpdateSteps(false);
		}

		private void UpdateSteps(bool removeClaimed = false)
		{
			// Claiming the final step in CareerStepDefs marks the end of the career; indexing
			// Count - 1 needs at least one step definition.
			if (_questModule.IsCareerStepClaimed(_definitions.CareerStepDefs[_definitions.CareerStepDefs.Count - 1].Id))
			{
				_noSteps.SetActiveFast(true);
				return;
			}
			
			_noSteps.SetActiveFast(false);
			// The current step comes from the module's step id looked up in CareerStepDefDict.
			_currentStepDef = _definitions.CareerStepDefDict[_questModule.GetCurrentCareerStepId()];
			_stepPrefab.Init(this, _currentStepDef);
			_stepPrefab.UpdateItem();
		}

		[ContextMenu(nameof(OnStepComplete))]
		public void OnStepComplete()
		{
			UpdateSteps();
			// The refresh runs first so the new-step marker appears on the freshly filled item.
			OnTransitionFinished();
		}
		
		private IEnumerator DoUpdateSteps()
		{
			yield return new WaitForSeconds(2.5f);
			UpdateSteps(true);
		}

		private void OnTransitionFinished()
		{
			_stepPrefab.OnTransitionFinished();
		}

		public void SetActive(bool isActive)
		{
			_isActive = isActive;
			
			if (isActive)
			{
				// Uses the same end-of-career check as UpdateSteps, so a finished career is not
				// redrawn when the tab opens.
				if (!_questModule.IsCareerStepClaimed(_definitions.CareerStepDefs[_definitions.CareerStepDefs.Count - 1].Id))
					_stepPrefab.UpdateItem();
			}
			else
			{
				// Particles are stopped whenever the tab is hidden.
				_stepPrefab.HideParticles();
			}
		}

		public void StopAnimations()
		{
			
		}
	}
}
