/*
 * Keeps the sibling text showing the localized string for _key: Awake injects the localization
 * data, caches the text and subscribes UpdateText to locale changes, and setting Key also reruns
 * it.
 */
using DraviBex.Localization;
using TMPro;
using UnityDI;
using UnityEngine;

namespace DraviBex.UI {
	/// <summary>
	/// Shows the text of a localization key on the text beside it, following the language.
	/// </summary>
	[RequireComponent(typeof(TextMeshProUGUI))]
	public class LocalizeText : MonoBehaviour {
		[Dependency]
		private LocalizationData _localizationData;

		[SerializeField]
		private string _key;

		private TMP_Text _text;

		public string Key {
			get { return _key; }
			set {
				_key = value;
				UpdateText();
			}
		}

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
			_text = GetComponent<TMP_Text>();
			_localizationData.OnChangeLocale += UpdateText;
			UpdateText();
		}

		private void OnDestroy() {
			if (_localizationData != null) {
				_localizationData.OnChangeLocale -= UpdateText;
			}
		}

		private void UpdateText() {
			// Before Awake caches the text, or while the key is empty, nothing is written, so
			// setting Key then only stores the value.
			if (_text == null || _localizationData == null || string.IsNullOrEmpty(_key)) {
				return;
			}
			_text.text = _localizationData.Get(_key);
		}
	}
}
