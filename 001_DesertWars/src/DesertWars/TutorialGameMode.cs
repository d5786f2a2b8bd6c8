using System.Collections;
using System.Linq;
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The tutorial mission, a new player's first battle, played alone once ConnectAndJoinTutorial
	/// is in its room: the player's active car against one target car that stands still. When the
	/// target is destroyed the mission is finished and the player goes to the menu.
	/// </summary>
	public class TutorialGameMode : MonoBehaviour {
		[Dependency] private CarsModule _carsModule;
		[Dependency] private Definitions _definitions;
		[Dependency] private SpawnPoints _spawnPoints;
		[Dependency] private Gui _gui;
		[Dependency] private LocalizationData _localizationData;
		[Dependency] private NamesHolderRegistry _namesHolderRegistry;

		private bool _finished;

		private IEnumerator Start() {
			if (GameModePicker.GameMode != GameMode.TutorialMission) {
				yield break;
			}

			var joiner = FindObjectOfType<ConnectAndJoinTutorial>();
			while (joiner != null && !joiner.started) {
				yield return null;
			}

			ContainerHolder.Container.BuildUp(this);
			while (!_spawnPoints.Initialized) {
				yield return null;
			}

			// A battle that counts for nothing, as the debug scene's.
			ContainerHolder.Container.Resolve<BattleResultsCollector>().OnNewBattleStarted(true);
			var hud = _gui.Show<HUD>(GuiScreenType.Overlay);
			hud.ClearHud(true);
			hud.SetStatusText(string.Empty);
			hud.SetTime(0);

			var player = SpawnCar(_carsModule.ActiveCarClone, Team.Alpha, false);
			CarScript.Player = player;

			var target = SpawnCar(GetTargetCarState(), Team.Beta, true);
			_namesHolderRegistry.RegisterUnit(target.UnitId, _localizationData.Get("Enemy"));
			target.damageable.OnDestroyObject += OnTargetDestroyed;

			var message = _gui.Show<HUDMessage>(GuiScreenType.Overlay);
			message.SetBigText(_localizationData.Get("tutorial_destroy_target"));

			// The target only stands: its driving and aiming are switched off once its bot brain
			// has set them up (when the brain starts).
			while (target != null && target.GetComponent<VehicleBotInput>() == null) {
				yield return null;
			}
			if (target == null) {
				yield break;
			}
			target.GetComponent<VehicleBotInput>().enabled = false;
			target.GetComponentInChildren<VehiclePath>().enabled = false;
			target.GetComponentInChildren<TargetSelector>().enabled = false;
		}

		private CarScript SpawnCar(CarState carState, Team team, bool isBot) {
			var carGo = Instantiate(Resources.Load("Car")) as GameObject;
			var view = carGo.GetComponent<PhotonView>();
			view.ownerId = PhotonNetwork.player.ID;
			view.viewID = PhotonNetwork.AllocateViewID();

			var car = carGo.GetComponent<CarScript>();
			car.UnitId = isBot ? view.viewID : PhotonNetwork.player.ID;
			car.SpawnCar(carState, team, 0, isBot);
			return car;
		}

		/// <summary>
		/// The default car at its first level with its default gun.
		/// </summary>
		private CarState GetTargetCarState() {
			var carDef = _definitions.CarDefs.First(c => c.IsDefault);
			var carUpgrade = _definitions.CarUpgradeDefs.Where(u => u.ItemId == carDef.Id).OrderBy(u => u.Level).First();
			var weaponUpgrade = _definitions.WeaponUpgradeDefDict[carDef.DefaultMainWeapon];
			return new CarState {
				CarId = carDef.Id,
				UpgradeId = carUpgrade.Id,
				MainWeaponId = weaponUpgrade.ItemId,
				MainWeaponUpgradeId = weaponUpgrade.Id
			};
		}

		private void OnTargetDestroyed() {
			if (_finished) {
				return;
			}
			_finished = true;
			GameStatistics.OnTutorialStatStep("TutorialMission_Finished");
			SharedLogicCommand.TutorialModule.SetTutorialMissionFinished();
			ContainerHolder.Container.Resolve<MenuInitializer>().GotoMainMenu(false);
		}
	}
}
