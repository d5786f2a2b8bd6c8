using DraviBex.UI;
using UnityDI;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The garage: from it the player changes the car or its main gun.
	/// </summary>
	public class SetupCarScreen : MonoBehaviour {
		[Dependency]
		private Gui _gui;

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
		}

		public CarSelectScreen DoChangeCar() {
			return _gui.Show<CarSelectScreen>();
		}

		public WeaponSelectScreen DoChangeMainGun() {
			return _gui.Show<WeaponSelectScreen>();
		}
	}
}
