/*
 * Drives one button's look and click: Awake injects the localization data, routes the Button's
 * click to OnClickEvent and locale changes to UpdateCaption, and hides all three marks. The
 * caption is set by key and read again from the localization data whenever the language changes.
 */
using System;
using DraviBex.Localization;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DraviBex.UI {
	/// <summary>
	/// A menu or tab button: a localized caption, a selected state and the notification, free and
	/// upgrade marks. A click calls OnClickEvent.
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class MenuButton : MonoBehaviour {
		[Dependency]
		private LocalizationData _localizationData;

		[SerializeField]
		private TextMeshProUGUI _caption;
		[SerializeField]
		private GameObject _activeState;
		[SerializeField]
		private GameObject _notification;
		[SerializeField]
		private GameObject _freeIndicator;
		[SerializeField]
		private GameObject _upgradeIndicator;

		public Action OnClickEvent;

		private Button _button;
		private string _captionKey;
		private ButtonState _state;

		public ButtonState State {
			get { return _state; }
			set {
				_state = value;
				_activeState.SetActiveFast(value == ButtonState.Active);
			}
		}

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
			_button = GetComponent<Button>();
			_button.onClick.AddListener(OnClick);
			_localizationData.OnChangeLocale += UpdateCaption;
			// Reapplies the serialized state so _activeState matches it from the start, since the
			// State setter is where _activeState is shown or hidden.
			State = _state;
			ShowNotification(false);
			ShowFreeIndicator(false);
			ShowUpgradeIndicator(false);
		}

		private void OnDestroy() {
			if (_localizationData != null) {
				_localizationData.OnChangeLocale -= UpdateCaption;
			}
		}

		/// <summary>
		/// Does nothing while no OnClickEvent is assigned.
		/// </summary>
		public void OnClick() {
			if (OnClickEvent != null) {
				OnClickEvent();
			}
		}

		/// <summary>
		/// The caption is a localization key; the text follows the language.
		/// </summary>
		public void SetCaption(string key) {
			_captionKey = key;
			UpdateCaption();
		}

		public void ShowNotification(bool show) {
			_notification.SetActiveFast(show);
		}

		public void ShowFreeIndicator(bool show) {
			_freeIndicator.SetActiveFast(show);
		}

		public void ShowUpgradeIndicator(bool show) {
			_upgradeIndicator.SetActiveFast(show);
		}

		private void UpdateCaption() {
			// Nothing is shown until SetCaption gives a key, so a language change before then
			// leaves the caption as it is.
			if (_captionKey == null || _localizationData == null) {
				return;
			}
			_caption.SetText(_localizationData.Get(_captionKey));
		}
	}
}
