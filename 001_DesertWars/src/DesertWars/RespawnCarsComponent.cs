using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The respawn screen's row of the squad's cars: one item a car, the active car selected, the
	/// cars that died marked. Picking a living car makes it the one the player respawns in; an
	/// item's respawn button buys the respawn through the screen.
	/// </summary>
	public class RespawnCarsComponent : MonoBehaviour {
		[Dependency] private CarsModule _carsModule;
		[Dependency] private Definitions _definitions;

		[SerializeField] private RespawnCarItem[] _items;

		private RespawnScreen _screen;
		private bool _isSetUp;

		/// <summary>
		/// The buyback price of the selected car.
		/// </summary>
		public int BuybackPrice {
			get {
				var item = SelectedItem;
				return item != null ? item.BuybackPrice : 0;
			}
		}

		private RespawnCarItem SelectedItem {
			get {
				foreach (var item in _items) {
					if (!item.IsNotAvailable && item.IsSelected) {
						return item;
					}
				}
				return null;
			}
		}

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
			_screen = GetComponentInParent<RespawnScreen>();
		}

		private void OnEnable() {
			if (!_isSetUp) {
				SetUp();
			}

			var squad = _carsModule.CarsInSquad;
			for (int i = 0; i < _items.Length && i < squad.Length; i++) {
				bool alive;
				_items[i].IsDead = CarScript.Player != null && CarScript.Player.CarsAlive.TryGetValue(squad[i], out alive) && !alive;
				_items[i].Select(squad[i] == _carsModule.ActiveCarId);
			}
		}

		private void SetUp() {
			_isSetUp = true;
			var squad = _carsModule.CarsInSquad;
			for (int i = 0; i < _items.Length; i++) {
				var item = _items[i];
				item.Setup(i < squad.Length ? _definitions.CarDefDict[squad[i]] : null);
				item.OnSelect += Select;
				item.OnRespawnNow += RespawnNow;
			}
		}

		public void UpdatePrice(bool isLastLive) {
			foreach (var item in _items) {
				item.UpdatePrice(isLastLive);
			}
		}

		public void AddTutorialSteps() {
			foreach (var item in _items) {
				item.AddTutorialStep();
			}
		}

		private void Select(string carId) {
			foreach (var item in _items) {
				if (item.ItemId == carId && (item.IsDead || item.IsNotAvailable)) {
					return;
				}
			}

			foreach (var item in _items) {
				item.Select(!item.IsNotAvailable && item.ItemId == carId);
			}

			if (CarScript.Player != null) {
				CarScript.Player.OnNewStateSelected(carId);
			}
		}

		private void RespawnNow() {
			_screen.OnPaidRespawnClick();
		}
	}
}
