using DraviBex.UI;
using UnityDI;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The battle scene's part of the container: registers the scene's spawn points and grab points
	/// mode (among the scene's game modes, when it has them), and the battle's HUD, which the cars,
	/// the modes and the HUD itself get through [Dependency]. It wakes after the scene's other
	/// objects and before any of them starts.
	/// </summary>
	public class BattleSceneInstaller : MonoBehaviour {
		[SerializeField]
		private SpawnPoints _spawnPoints;
		[SerializeField]
		private GameObject _gameModes;

		private void Awake() {
			var container = ContainerHolder.Container;
			container.RegisterInstance(_spawnPoints)
				.RegisterInstance(_gameModes.GetComponentInChildren<GrabPointsGameMode>(true));

			// The HUD is made once and kept between battles; it stays hidden until a mode shows it.
			var gui = container.Resolve<Gui>();
			var hud = gui.Get<HUD>();
			if (hud == null) {
				hud = gui.Show<HUD>(GuiScreenType.Overlay, false);
				gui.Hide(hud.gameObject, false);
			}
			container.RegisterInstance(hud);
		}
	}
}
