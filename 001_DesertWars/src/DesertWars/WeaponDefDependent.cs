using Forge3D;
using DraviBex.SharedLogic.Modules;

namespace DesertWars {
	/// <summary>
	/// A part of a weapon model that does its own shooting work (flame, shotgun pellets ...): the
	/// weapon controller hands it the weapon's upgrade, the shooter's view, the turret and itself,
	/// and tells it of every shot.
	/// </summary>
	public interface WeaponDefDependent {
		PhotonView DamagerViewId { get; set; }

		void ApplyWeaponDef(WeaponUpgradeDef weaponDef);

		void OnShoot();

		void SetTurret(F3DPlayerTurretController2 turret);

		void SetF3DFxController(F3DFXController fd3fxController);
	}
}
