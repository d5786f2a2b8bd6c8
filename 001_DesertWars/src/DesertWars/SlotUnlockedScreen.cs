using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars {
	/// <summary>
	/// Tells the player a squad slot has been unlocked, and which car was put in it.
	/// </summary>
	public class SlotUnlockedScreen : MonoBehaviour {
		[Dependency]
		private Gui _gui;
		[Dependency]
		private LocalizationData _localizationData;
		[Dependency]
		private Definitions _definitions;

		[SerializeField]
		private TextMeshProUGUI _caption;
		[SerializeField]
		private TextMeshProUGUI _carName;
		[SerializeField]
		private Button _closeButton;

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
			_closeButton.onClick.AddListener(Close);
		}

		/// <summary>
		/// The slot's number is shown counted from 1; carId may be empty when no car was put in it.
		/// </summary>
		public void Setup(int slotId, string carId) {
			_caption.SetText(string.Format(_localizationData.Get("slot"), (slotId + 1).ToString()));
			_carName.SetText(string.IsNullOrEmpty(carId) ? string.Empty : _localizationData.Get(_definitions.CarDefDict[carId].Name));
		}

		public void Close() {
			_gui.Hide(gameObject, false);
		}
	}
}
