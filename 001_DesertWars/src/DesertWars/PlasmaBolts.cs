using DraviBex.SharedLogic.Modules;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The Plague skill's bolts: the charge grants up to three, and the car's owner sends one at a
	/// time, LaunchPeriod apart, to its locked target. A bolt infects the target with a burn that
	/// takes skillDef.Boost of its max health over skillDef.Time seconds, and gives back a third
	/// of the charge. The count is sent to the car's other copies.
	/// </summary>
	public class PlasmaBolts : MonoBehaviour, IPunObservable {
		private const int MaxBolts = 3;
		private const float LaunchPeriod = 0.5f;
		private const float ChargePerBolt = 0.33f;

		public SkillDef skillDef;

		/// <summary>
		/// The skill's charge effect, on the owner's copy.
		/// </summary>
		public Effect chargeEffect;

		private CarScript _car;
		private int _bolts;
		private float _nextLaunchTime;

		private void Awake() {
			_car = GetComponent<CarScript>();
		}

		public void AddBolt() {
			_bolts = Mathf.Min(_bolts + 1, MaxBolts);
		}

		public void RemoveAllBolts() {
			_bolts = 0;
		}

		private void Update() {
			if (_bolts == 0 || !_car.photonView.isMine || !_car.damageable.isAlive || Time.time < _nextLaunchTime) {
				return;
			}

			var selector = _car.TargetSelector;
			if (selector == null || !selector.TargetLocked || !selector.targetCar.damageable.isAlive) {
				return;
			}

			Launch(selector.targetCar);
		}

		private void Launch(CarScript target) {
			_bolts--;
			_nextLaunchTime = Time.time + LaunchPeriod;
			if (chargeEffect != null) {
				chargeEffect.progress = Mathf.Max(0, chargeEffect.progress - ChargePerBolt);
			}

			float damagePerSecond = target.damageable.maxHitpoints * skillDef.Boost / skillDef.Time;
			target.damageable.ApplyDOT(_car.ViewId, damagePerSecond, skillDef.Time);
		}

		public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
			if (stream.isWriting) {
				stream.SendNext(_bolts);
			}
			else {
				_bolts = (int)stream.ReceiveNext();
			}
		}
	}
}
