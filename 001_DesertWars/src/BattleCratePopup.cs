/*
 * Info popup for the battle crate that fills an advice text from a localized template and the
 * first chest price, and closes from either a close button or a tap anywhere. A tap anywhere also
 * reports an outside click. ShowInfo delegates to LootboxProbability with the "battle_crate" key
 * for both arguments.
 */
using UnityEngine;
using UnityEngine.UI;
using DraviBex.UI;
using TMPro;
using UnityDI;
using DraviBex.Localization;
using DraviBex.SharedLogic.Modules;

/// <summary>
/// popup behaviour for battle crate popup window
/// </summary>
public class BattleCratePopup : MonoBehaviour
{
	[SerializeField] private Button _closeOnTapAnywhere;
	[SerializeField] private Button _closeButton;
	[SerializeField] private TextMeshProUGUI _advice2text;

	[Dependency] private ChestSlotsModule _chestSlotsModule;
	[Dependency] private Gui _gui;
	[Dependency] private LocalizationData _loc;
	[Dependency] private LootboxProbability _lootboxProbability;

	private void Awake()
	{
		// Injection has to run before the lines below, which read _loc and _chestSlotsModule.
		ContainerHolder.Container.BuildUp(this);

		_closeOnTapAnywhere.onClick.AddListener(CloseOnTapAnywhere);
		_closeButton.onClick.AddListener(Close);

		// The shared StringCache builder is reused, so it is emptied first; otherwise old text
		// would be prepended to the advice.
		DesertWars.StringCache.builder.Length = 0;
		_advice2text.SetText(DesertWars.StringCache.builder.
										  ConcatFormat(_loc.Get("battle_crate_advice_2"),
											_chestSlotsModule.chestPrices[0]));
	}

	private void CloseOnTapAnywhere()
	{
		DesertWars.GameStatistics.OnOutsideClick(GetType().Name);
		Close();
	}

	private void Close()
	{
		_gui.Hide(gameObject, false);
	}

	public void ShowInfo()
	{
		_lootboxProbability.ShowInfo("battle_crate", "battle_crate");
	}
}
