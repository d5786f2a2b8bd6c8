using System;
using DesertWars;
using DraviBex.SharedLogic.Modules;
using UnityEngine;

namespace Forge3D {
	/// <summary>
	/// A car's weapon. While the turret says to shoot, it fires the weapon's clip of Ammo shots,
	/// one every ShootingPeriod, then reloads for ReloadTime; a clip once started is fired to the
	/// end. Every copy shows the shots; only the car's owner deals the damage, rolled against the
	/// hit chance at the target's distance, unless the weapon's model deals it through parts of its
	/// own (WeaponDefDependent).
	/// </summary>
	public class F3DFXController : MonoBehaviour {
		private const float EffectLifetime = 1f;

		public F3DAudioController AudioControlelr;
		public WeaponEffectsSettings Settings;
		public F3DPlayerTurretController2 TurretController;
		public F3DWeaponView _view;

		[NonSerialized]
		public CarScript OwnerCar;
		[NonSerialized]
		public CarScript targetCar;

		/// <summary>
		/// Factor on the weapon's damage: the car's upgrade, skills and pickups change it.
		/// </summary>
		[NonSerialized]
		public float DamageKoeff = 1f;

		[NonSerialized]
		public bool IsBot;

		/// <summary>
		/// Set by the turret: the owner's turret decides it, other copies get it over the network.
		/// </summary>
		[NonSerialized]
		public bool IsShooting;

		public event Action WeaponShot = () => { };

		private WeaponDef _weaponDef;
		private WeaponUpgradeDef _weaponUpgradeDef;
		private WeaponDefDependent[] _dependents = new WeaponDefDependent[0];

		private int _shotsLeft;
		private float _nextShotTime;
		private int _socketIndex;

		/// <summary>
		/// Setting it puts the weapon's model on the turret.
		/// </summary>
		public WeaponDef WeaponDef {
			get { return _weaponDef; }
			set {
				_weaponDef = value;
				_view.SetCurrentWeapon(value.WeaponType);
				_dependents = _view.CurrentWeaponInstance != null
					? _view.CurrentWeaponInstance.GetComponentsInChildren<WeaponDefDependent>(true)
					: new WeaponDefDependent[0];
				_shotsLeft = 0;
			}
		}

		/// <summary>
		/// Setting it hands the upgrade, this controller, the turret and the shooter's view to the
		/// parts of the weapon's model, so it is set after WeaponDef and OwnerCar.
		/// </summary>
		public WeaponUpgradeDef WeaponUpgradeDef {
			get { return _weaponUpgradeDef; }
			set {
				_weaponUpgradeDef = value;
				_shotsLeft = 0;
				foreach (var dependent in _dependents) {
					dependent.SetF3DFxController(this);
					dependent.SetTurret(TurretController);
					dependent.DamagerViewId = OwnerCar != null ? OwnerCar.PhotonView : null;
					dependent.ApplyWeaponDef(value);
				}
			}
		}

		/// <summary>
		/// True while a clip is being fired.
		/// </summary>
		public bool IsShootingContiniuing() {
			return _weaponUpgradeDef != null && _shotsLeft > 0 && _shotsLeft < _weaponUpgradeDef.Ammo;
		}

		/// <summary>
		/// The chance that a shot hits a target this far away: the weapon model's HitChance curve,
		/// or a sure hit for a model without one.
		/// </summary>
		public float GetHitChance(float distance) {
			if (_view.HitChance == null || _view.HitChance.distanceToChance == null) {
				return 1f;
			}
			return Mathf.Clamp01(_view.HitChance.distanceToChance.Evaluate(distance));
		}

		/// <summary>
		/// Readies a copy of each effect of the weapon type in the pool.
		/// </summary>
		public void IncrementPooledObjects(F3DFXType type) {
			if (Settings == null) {
				return;
			}
			var pool = F3DPoolManager.Pools["GeneratedPool"];
			pool.IncrementItemsCount(Muzzle(type));
			pool.IncrementItemsCount(Projectile(type));
			pool.IncrementItemsCount(Impact(type));
		}

		/// <summary>
		/// Shows a homing rocket's hit.
		/// </summary>
		public void SeekerImpact(Vector3 position) {
			if (Settings != null) {
				SpawnEffect(Settings.seekerImpact, position, Quaternion.identity);
			}
		}

		private void Update() {
			if (_weaponDef == null || _weaponUpgradeDef == null || OwnerCar == null) {
				return;
			}

			if (!IsShooting && !IsShootingContiniuing()) {
				return;
			}

			if (Time.time < _nextShotTime) {
				return;
			}

			if (_shotsLeft <= 0) {
				_shotsLeft = _weaponUpgradeDef.Ammo;
			}

			Fire();
		}

		private void Fire() {
			_shotsLeft--;
			_nextShotTime = Time.time + _weaponUpgradeDef.ShootingPeriod;
			if (_shotsLeft <= 0) {
				_nextShotTime += _weaponUpgradeDef.ReloadTime;
			}

			Transform origin = transform;
			ObjectAligner socket = null;
			var sockets = _view.TurretSocket;
			if (sockets != null && sockets.Length > 0) {
				_socketIndex = (_socketIndex + 1) % sockets.Length;
				socket = sockets[_socketIndex];
				origin = socket.transform;
			}

			Vector3 aim = TurretController.TargetAim.position;
			Quaternion direction = Quaternion.LookRotation(aim - origin.position);
			var type = _weaponDef.WeaponType;
			if (Settings != null) {
				var muzzle = SpawnEffect(Muzzle(type), origin.position, origin.rotation);
				if (muzzle != null && socket != null) {
					socket.Align(muzzle);
				}
				SpawnEffect(Projectile(type), origin.position, direction);
			}

			// A model with parts of its own (flame, shotgun pellets) deals its damage through them.
			if (_dependents.Length == 0 && targetCar != null && targetCar.damageable.isAlive && OwnerCar.PhotonView.isMine) {
				float distance = (targetCar.transform.position - OwnerCar.transform.position).magnitude;
				if (UnityEngine.Random.Range(0f, 1f) <= GetHitChance(distance)) {
					F3DProjectile.TryToApplyDamage(OwnerCar.ViewId, origin, targetCar.damageable.hitBox.gameObject,
						_weaponUpgradeDef.PhysImpulse, aim, _weaponUpgradeDef.Damage * DamageKoeff);
					if (type == F3DFXType.EXPLOSION && Settings != null) {
						targetCar.damageable.AddExplosionForce(Settings.ExplosionForce, aim, Settings.ExplosionRadius);
					}
				}
			}

			if (Settings != null) {
				SpawnEffect(Impact(type), aim, direction);
			}

			foreach (var dependent in _dependents) {
				dependent.OnShoot();
			}
			WeaponShot();
		}

		private Transform SpawnEffect(Transform prefab, Vector3 position, Quaternion rotation) {
			var pool = F3DPoolManager.Pools["GeneratedPool"];
			var effect = pool.Spawn(prefab, position, rotation);
			if (effect != null) {
				F3DTime.time.AddTimer(EffectLifetime, 1, () => pool.Despawn(effect));
			}
			return effect;
		}

		private Transform Muzzle(F3DFXType type) {
			return type == F3DFXType.GATLING ? Settings.vulcanMuzzle : Settings.soloGunMuzzle;
		}

		private Transform Projectile(F3DFXType type) {
			return type == F3DFXType.GATLING ? Settings.vulcanProjectile : Settings.soloGunProjectile;
		}

		private Transform Impact(F3DFXType type) {
			return type == F3DFXType.GATLING ? Settings.vulcanImpact : Settings.soloGunImpact;
		}
	}
}
