using System;
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars {
	/// <summary>
	/// One slot of the squad: the car in it and its weapon, an empty slot, or a locked one with the
	/// level that unlocks it; a tap calls OnClick.
	/// </summary>
	public class SlotItem : MonoBehaviour {
		[Dependency]
		private LocalizationData _localizationData;
		[Dependency]
		private Definitions _definitions;

		[SerializeField]
		private Button _button;
		[SerializeField]
		private TextMeshProUGUI _carName;
		[SerializeField]
		private TextMeshProUGUI _weaponName;
		[SerializeField]
		private GameObject _selected;
		[SerializeField]
		private GameObject _addCar;
		[SerializeField]
		private GameObject _locked;
		[SerializeField]
		private TextMeshProUGUI _unlockLevel;
		[SerializeField]
		private TextMeshProUGUI _kills;
		[SerializeField]
		private GameObject _mvp;

		public Action OnClick;

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
			_button.onClick.AddListener(Click);
		}

		private void Click() {
			if (OnClick != null) {
				OnClick();
			}
		}

		public void ApplyCar(string carId, string weaponId) {
			_carName.SetText(_localizationData.Get(_definitions.CarDefDict[carId].Name));
			_weaponName.SetText(_localizationData.Get(_definitions.WeaponDefDict[weaponId].Name));
			_addCar.SetActive(false);
			_locked.SetActive(false);
		}

		/// <summary>
		/// An empty slot; with canAddCar there is a car to put in it.
		/// </summary>
		public void ClearSlot(bool canAddCar) {
			_carName.SetText(string.Empty);
			_weaponName.SetText(string.Empty);
			_addCar.SetActive(canAddCar);
			_locked.SetActive(false);
		}

		/// <summary>
		/// A locked slot; the next one to unlock shows the level it unlocks at.
		/// </summary>
		public void LockSlotItem(SlotDef slotDef, bool isNextSlot) {
			_carName.SetText(string.Empty);
			_weaponName.SetText(string.Empty);
			_addCar.SetActive(false);
			_locked.SetActive(true);
			_unlockLevel.SetText(isNextSlot ? slotDef.Level.ToString() : string.Empty);
		}

		public void Select(bool isSelected) {
			_selected.SetActive(isSelected);
		}

		public void SetKills(int kills, bool isMvp) {
			_kills.SetText(kills.ToString());
			_mvp.SetActive(isMvp);
		}
	}
}
