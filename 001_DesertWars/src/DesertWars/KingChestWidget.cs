/*
 * Shows progress toward the king chest as stars out of 25, along with its icon state and cooldown,
 * and refreshes this every frame in Update. Dependencies are injected in Awake through BuildUp,
 * before the button listener is added. A click opens a popup when the chest cannot be opened.
 * Otherwise it opens the chest through the shared-logic command and plays the "chest_crown" chest
 * animation with the returned rewards.
 */
using System.Text;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	public class KingChestWidget : MonoBehaviour
	{
		[Dependency]
		private KingChestModule _kingChestModule;
		[Dependency]
		private DesertWarsChestModule _chestModule;
		[Dependency]
		private SharedTime _sharedTime;
		[Dependency]
		private Gui _gui;
		[Dependency]
		private LocalizationData _localizationData;
		[Dependency]
		private ChestAnimator _chestAnimator;

		[SerializeField]
		private Color _kingChestInactiveColor;
		[SerializeField]
		private Color _kingChestActiveColor;
		[SerializeField]
		private Image _kingChestIcon;
		[SerializeField]
		private Button _kingChestButton;
		[SerializeField]
		private Slider _kingChestSlider;
		[SerializeField]
		private TextMeshProUGUI _kingChestCounter;
		[SerializeField]
		private GameObject _cooldownBlocker;
		[SerializeField]
		private TextMeshProUGUI _cooldownText;

		/// <summary>
		/// Cleared and reused for both texts every frame. Its maximum capacity of 128 means
		/// appending past 128 characters throws.
		/// </summary>
		private StringBuilder _stringBuilder = new StringBuilder(128, 128);

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
			_kingChestButton.onClick.AddListener(OnKingChestClick);
		}

		private void OnKingChestClick()
		{
			if (!_kingChestModule.CanOpen())
			{
				_gui.Show<SuperChestPopupScreen>(GuiScreenType.Dialog, false);
				return;
			}

			// Opening goes through the shared-logic command, whose rewards are then passed to the
			// animator.
			var rewards = SharedLogicCommand.KingChestModule.TryOpenChest();

			var chestDef = _chestModule.GetChestByTag("chest_crown");
			
			_chestAnimator.ShowChest(ChestType.Champion, chestDef, rewards);
		}

		private void UpdateKingChest()
		{
			// Progress is stars out of a fixed 25, so 10 stars gives a slider value of 0.4.
			_kingChestSlider.value = _kingChestModule.Stars * 1f / 25f;
			_stringBuilder.Length = 0;
			_stringBuilder.ConcatFormat("<color=#74E3E8FF>{0}</color>/{1}", _kingChestModule.Stars,
				25);
			_kingChestCounter.SetText(_stringBuilder);

			// The icon colour only reflects whether the chest can be opened now.
			_kingChestIcon.color = _kingChestModule.CanOpen() ? _kingChestActiveColor : _kingChestInactiveColor;

			_cooldownBlocker.SetActiveFast(_kingChestModule.IsInCooldown(_sharedTime.Now));

			_stringBuilder.Length = 0;
			// The cooldown text is rebuilt every frame even while the blocker is hidden.
			_stringBuilder.ConcatFormat("{0} \n{1}h {2}m {3}s",
				_localizationData.Get("NextKingchestInTime"),
				_kingChestModule.cooldown.Hours,
				_kingChestModule.cooldown.Minutes,
				_kingChestModule.cooldown.Seconds);

			_cooldownText.SetText(_stringBuilder);
		}

		private void Update()
		{
			UpdateKingChest();
		}
	}
}
