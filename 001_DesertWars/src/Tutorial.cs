/*
 * Drives a step-by-step tutorial in which each component owns one TutorialStep and all of them
 * share the static CurrentStep. On the first Start the current step is derived from the
 * TutorialModule progress flags. Each frame a component whose step is current shows it once its
 * parent screen or dialog is on top: it lifts its target above a dimmed TutorialBackground with
 * its own canvas, points an arrow at it and activates the matching TutorialPopup. Clicking the
 * target button, or losing the parent from the top, advances CurrentStep by one and records
 * progress flags; a background click advances only when CanSkip is set.
 */
using System;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
	public enum ArrowSide { None, Top, Right, Left, Down }
	/// <summary>
	/// Shared by every Tutorial instance; steps are compared as ordered enum values, so the enum
	/// order defines the flow.
	/// </summary>
	public static TutorialStep CurrentStep = TutorialStep.StartOpeningCrate;

	[Dependency] private Gui _gui;
	[Dependency] private TutorialModule _tutorialModule;
	[Dependency] private GameStatisticsModule _gameStatsModule;

	[SerializeField] private TutorialStep Step;
	public bool CanSkip = false;
	public bool ShowBackgroundFadeAnimation = true;
	[SerializeField] private ArrowSide arrowSide = ArrowSide.None;

	[Header("Optional settings")]
	[SerializeField] private GameObject ParentScreen;
	[SerializeField] private GameObject targetGameObject;
	[SerializeField] private Button button;

	private TutorialPopup[] tutorialPoups;

	private GameObject _container;

	private bool isOn = false;

	private Canvas _canvas;
	private GraphicRaycaster _raycaster;

	public Action OnCompleteAction{ get; set; }

	/// <summary>
	/// Static, so the progress flags are read only once per run, by whichever Tutorial starts
	/// first.
	/// </summary>
	private static bool initialized = false;

	private void Start()
	{
		ContainerHolder.Container.BuildUp(this);

		Initalize();

		if (button == null)
		{
			button = GetComponent<Button>();
		}

		if (targetGameObject == null)
		{
			targetGameObject = gameObject;
		}

		if (_container == null)
		{
			_container = gameObject;
		}

		// A component whose step is already behind the shared step removes itself; an equal or
		// later step keeps it waiting in Update.
		if (CurrentStep > Step)
		{
			Destroy(this);
			return;
		}
	}

	private void Initalize()
	{
		if (initialized)
		{
			return;
		}

		initialized = true;

		// The first unmet flag, checked in this order, chooses the step; all met gives
		// TutorialFinished.
		if (!_tutorialModule.FirstBattleFinished) // Открытие кратера
		{
			CurrentStep = TutorialStep.ShowFirstCraterSlot;
			return;
		}

		if (!_tutorialModule.ChestOpened) // Открытие кратера
		{
			CurrentStep = TutorialStep.StartOpeningCrate;
			return;
		}

		// Any missing weapon unlock or equip sends the player back to the equip page.
		if (!_tutorialModule.GolfUnlocked) // Установка оружия
		{
			CurrentStep = TutorialStep.OpenItemEquipPage;
			return;
		}
		if (!_tutorialModule.MachineGunUnlocked) // Установка оружия
		{
			CurrentStep = TutorialStep.OpenItemEquipPage;
			return;
		}
		if (!_tutorialModule.MachineGunEquipped) // Установка оружия
		{
			CurrentStep = TutorialStep.OpenItemEquipPage;
			return;
		}
		if (!_tutorialModule.GolfEquipped) // Установка оружия
		{
			CurrentStep = TutorialStep.OpenItemEquipPage;
			return;
		}


		if (!_tutorialModule.SecondBattleStarted) // Бой 2
		{
			CurrentStep = TutorialStep.ShowSecondBattleInvite;
			return;
		}
		if (!_tutorialModule.SecondBattleFinished) // Окончание боя
		{
			CurrentStep = TutorialStep.ShowSecondBattleInvite;
			return;
		}

		if (!_tutorialModule.SecondSlotUnlocked) // Открытие второго ящика
		{
			CurrentStep = TutorialStep.ShowOpenSecondSlotHint;
			return;
		}

		if (!_tutorialModule.LookedAtCareerGoals) // Карьерные задачи
		{
			CurrentStep = TutorialStep.ShowCareerGoalsMenuInvite;
			return;
		}

		if (!_tutorialModule.BattleTutorialCompleted) // Окончание туториала
		{
			CurrentStep = TutorialStep.StartLeftBattle;
			return;
		}

		CurrentStep = TutorialStep.TutorialFinished;
	}

	private void OnDisable()
	{
		if (isOn)
		{
			// For these steps, disabling the object while the step is shown counts as completing
			// it.
			if (Step == TutorialStep.ShowItemPopup || Step == TutorialStep.StartLeftBattle || Step == TutorialStep.StartRightBattle)
			{
				NextStep();
			}
		}
	}
	
	public void Setup(TutorialStep step, ArrowSide _arrowSide, GameObject parentContainer = null)
	{
		Step = step;
		arrowSide = _arrowSide;

		if (parentContainer != null)
		{
			_container = parentContainer;
		}
	}
	
	/// <summary>
	/// Button listener: advances without the skipped flag, then runs OnCompleteAction, even when
	/// the step wasn't shown and nothing advanced.
	/// </summary>
	private void NextStep()
	{
		NextStep(false);

		if (OnCompleteAction != null)
		{
			OnCompleteAction();
		}
	}

	private void SkipStep()
	{
		// Every background click is reported, but it only advances when CanSkip is true.
		DesertWars.GameStatistics.OnOutsideClick("Tutorial_" + Step);

		if (CanSkip)
		{
			NextStep(true);
		}
	}

	private void NextStep(bool skipped)
	{
		if (!isOn)
		{
			Debug.LogWarning("Tutorial step not started " + Step + (skipped ? " : tried to skip" : ""));
			return;
		}

		DesertWars.GameStatistics.OnTutorialStatStep(Step.ToString());

		HideStep();

		// Moves to the next enum value, not to a step chosen from the progress flags.
		CurrentStep = Step + 1;


		// Progress flags are set once the shared step passes these thresholds, so a later
		// Initalize does not send the player back to steps already passed.
		if (CurrentStep > TutorialStep.ShowCareerGoalsMenuInvite)
		{
			// Защита от смертей во время пути юзера по туториалу
			SharedLogicCommand.TutorialModule.SetLookedAtCareerGoals();
		}

		if (CurrentStep >= TutorialStep.StartLeftBattle)
		{
			// Защита от смертей во время пути юзера по туториалу
			SharedLogicCommand.TutorialModule.SetTutorialCompleted();
		}

		if (CurrentStep > TutorialStep.ShowSecondBattleInvite)
		{
			// Защита от смертей во время пути юзера по туториалу
			SharedLogicCommand.TutorialModule.SetSecondBattleStarted();
		}

		if (CurrentStep >= TutorialStep.TutorialFinished)
		{
			// Stops Update on this component once the whole tutorial is done.
			enabled = false;
			return;
		}
	}

	private bool CheckParentIsOnTop()
	{
		// No parent set means the step may show on any screen.
		if (ParentScreen == null) return true;

		// When a dialog is visible only the top dialog counts; otherwise the top screen must be
		// the parent.
		return _gui.AnyVisibleDialog && _gui.TopDialog != null && _gui.TopDialog.gameObject == ParentScreen
			   || !_gui.AnyVisibleDialog && _gui.TopScreen != null && _gui.TopScreen.gameObject == ParentScreen;
	}
	
	private bool CanShowStep()
	{
		bool result = CurrentStep == Step;

		if (Step == TutorialStep.StartOpeningCrate)
		{	
			// The crate step waits until at least one match has been recorded; the career goals
			// step waits for two.
			result = result && _gameStatsModule.GetTotalMatches() >= 1;
		}

		if (Step == TutorialStep.ShowCareerGoalsMenuInvite)
		{
			result = result && _gameStatsModule.GetTotalMatches() >= 2;
		}

		return result;
	}

	void Update()
	{
		if (CanShowStep() && !isOn && CheckParentIsOnTop())
		{
			ShowStep();
		}

		// A shown step whose parent is no longer on top is treated as completed.
		if (isOn && !CheckParentIsOnTop())
		{
			NextStep();
		}

		// A component owning ShowItemSelect pulls any step between StartOpeningCrate and
		// ShowSecondEquipSlot back to ShowItemSelect.
		if (CurrentStep > TutorialStep.StartOpeningCrate && CurrentStep < TutorialStep.ShowSecondEquipSlot &&  Step == TutorialStep.ShowItemSelect)
		{
			CurrentStep = TutorialStep.ShowItemSelect;
		}

		// Equip-slot steps are skipped according to what is already unlocked or equipped.
		if (CurrentStep == TutorialStep.ShowFirstEquipSlot)
		{
			if (_tutorialModule.MachineGunEquipped)
			{
				CurrentStep = TutorialStep.CloseGunWindow;
			}
			else if (_tutorialModule.MachineGunUnlocked)
			{
				CurrentStep = TutorialStep.SelectFirstItemInList;
			}
			else if (_tutorialModule.GolfUnlocked)
			{
				CurrentStep = TutorialStep.SelectFirstItemInList;
			}
		}

		if (CurrentStep == TutorialStep.ShowSecondEquipSlot)
		{
			if (_tutorialModule.MachineGunUnlocked)
			{
				CurrentStep = TutorialStep.SelectSecondItemInList;
			}
			else
			{
				CurrentStep = TutorialStep.ShowItemSelect;
			}
		}
	}

	private void ShowStep()
	{
		AttachNewCanvasToTarget();

		// The background is an overlay that is moved under the container's root canvas and made
		// the last sibling so it covers the screen.
		var tutorialBackground = _gui.Show<TutorialBackground>(GuiScreenType.Overlay, false);
	    if (ShowBackgroundFadeAnimation)
	    {
            tutorialBackground.FadeIn();
	    }
        else
	    {
	        tutorialBackground.SetTransparent();
	    }

        tutorialBackground.transform.SetParent(_container.transform.root);
		tutorialBackground.transform.SetAsLastSibling();
		(tutorialBackground.transform as RectTransform).anchoredPosition = Vector2.zero;
		tutorialBackground.transform.localScale = Vector3.one;
		tutorialBackground.AttachArrow(targetGameObject.transform);
		if (arrowSide == ArrowSide.Top)
		{
			// The arrow sits just outside the button's graphic: half its size times 1.1, so a
			// 100-unit-high graphic gives a 55-unit offset.
			var height = button.targetGraphic.rectTransform.rect.height / 2 * 1.1f;
			tutorialBackground.ShowArrowTop(targetGameObject.transform.position + Vector3.up * height);
		}

		if (arrowSide == ArrowSide.Down)
		{
			var height = button.targetGraphic.rectTransform.rect.height / 2 * 1.1f;
			tutorialBackground.ShowArrowDown(targetGameObject.transform.position + Vector3.down * height);
		}

		if (arrowSide == ArrowSide.Right)
		{
			var width = button.targetGraphic.rectTransform.rect.width / 2 * 1.1f;
			tutorialBackground.ShowArrowRight(targetGameObject.transform.position + Vector3.right * width);
		}

		if (arrowSide == ArrowSide.Left)
		{
			var width = button.targetGraphic.rectTransform.rect.width / 2 * 1.1f;
			tutorialBackground.ShowArrowLeft(targetGameObject.transform.position + Vector3.left * width);
		}

		if (arrowSide == ArrowSide.None)
		{
			tutorialBackground.HideArrow();
		}

		// Popups are cached on the first show; at least one is needed, since index 0 is read
		// below.
		if (tutorialPoups == null)
		{
			tutorialPoups = tutorialBackground.GetComponentsInChildren<TutorialPopup>(true);
		}

		tutorialBackground.AttachArrow(tutorialBackground.transform);

		for(int i = 0; i < tutorialPoups.Length; i ++)
		{
			// Only popups tagged with the current step stay active.
			tutorialPoups[i].gameObject.SetActive(tutorialPoups[i].step == CurrentStep);
		}

		tutorialPoups[0].transform.parent.SetAsLastSibling();

		// HideStep removes both handlers, so repeated shows don't stack them.
		button.onClick.AddListener(NextStep);
		tutorialBackground.OnBackgroundClick += SkipStep;

		isOn = true;
	}

	private void HideStep()
	{
		for (int i = 0; i < tutorialPoups.Length; i++)
		{
			tutorialPoups[i].gameObject.SetActive(false);
		}

		var tutorialBackground = _gui.Get<TutorialBackground>();
		tutorialBackground.HideArrow();
	    tutorialBackground.FadeOut(ShowBackgroundFadeAnimation);

		RemoveAttachedCanvas();

		button.onClick.RemoveListener(NextStep);
		tutorialBackground.OnBackgroundClick -= SkipStep;

		isOn = false;
	}

	/// <summary>
	/// The target gets its own override-sorting canvas so it draws above the dimmed background, and
	/// a GraphicRaycaster so its button still gets clicks.
	/// </summary>
	private void AttachNewCanvasToTarget()
	{
		_canvas = _container.GetComponent<Canvas>();

		if (_canvas == null)
		{
			_canvas = _container.AddComponent<Canvas>();
		}

		_raycaster = _container.GetComponent<GraphicRaycaster>();

		if (_raycaster == null)
		{
			_raycaster = _container.AddComponent<GraphicRaycaster>();
		}

		_canvas.overrideSorting = true;
		_canvas.sortingLayerName = "Particles"; // Или что-то выше, так надо для работы теневого эффекта
		// Adds 10 to the current order on each call rather than setting a fixed value.
		_canvas.sortingOrder += 10;
	}

	/// <summary>
	/// Disabling first takes the target out of the raised layer in the same frame, since Destroy
	/// runs later.
	/// </summary>
	private void RemoveAttachedCanvas()
	{
		_canvas.enabled = false;
		Destroy(_raycaster);
		Destroy(_canvas);
	}

	private void OnDestroy()
	{
		if (_raycaster != null)
		{
			Destroy(_raycaster);
		}

		if (_canvas != null)
		{
			Destroy(_canvas);
		}
	}

	[ContextMenu("Toggle Step")]
	private void ToggleStep()
	{
		if (isOn)
		{
			ShowStep();
		}
		else
		{
			HideStep();
		}
	}

	[ContextMenu("ResetTutorial")]
	private void ResetTutorial()
	{
		PlayerPrefs.SetInt("CurrentTutorialStep", 0);
	}
}
