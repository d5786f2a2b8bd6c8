/*
 * Detects side-on impacts on a networked car, turns them into ram damage against enemy cars, and
 * for the main player spawns pooled debris, sparks and camera shake. FixedUpdate keeps a two-slot
 * velocity history that OnCollisionEnter reads to get the car's velocity from before contact.
 * Damage needs the other body to carry a Damageable on a different team and this car's front
 * checker to be triggered. SpawnPieces is also called on the other car's instance, so both cars
 * show debris. Debug mode records each hit for OnDrawGizmos and slows time.
 */
using Assets.Scripts.Game;
using DesertWars;
using ExitGames.Client.Photon;
using Forge3D;
using DraviBex.QualitySwitcher;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UnityEngine;

public class CarCollisionScript : MonoBehaviour
{
	public List<CarCollisionEffectPair> Effects;
	public Transform _collisionEffect;
	public Transform _collisionEffect2;
	public CarScript _carScript;
	/// <summary>
	/// Two-slot history shifted every FixedUpdate: index 1 holds the newest sample and index 0 the
	/// one before it, which OnCollisionEnter uses as the velocity from before contact.
	/// </summary>
	private Vector3[] _carSpeedBeforeCollision = new Vector3[]
	{
		Vector3.zero,
		Vector3.zero
	};

	public float MinRelativeSpeed = 10;
	private List<CarCollisionScript.CollisionHistory> _collisionHistory = new List<CarCollisionScript.CollisionHistory>();
	public float Cooldown = 1f;
	private float _cooldownEndTimestamp;
	private Rigidbody _rigidbody;
	[SerializeField] private bool _debugCollisions;
	[Dependency] private QualitySettingsManager _qualitySettingsManager;

	private void Start()
	{
		ContainerHolder.Container.BuildUp(this);
		_rigidbody = this.GetComponent<Rigidbody>();
		// A pair matching this car's type replaces the debris effect; with no match the serialized
		// value is kept.
		CarCollisionEffectPair pair = Effects.FirstOrDefault(x=>x.CarType == _carScript.CarType);
		if (pair != null)
		{
			_collisionEffect = pair.Effect;
		}
		F3DPoolManager.Pools["GeneratedPool"].IncrementItemsCount(_collisionEffect);
	}

	private void FixedUpdate()
	{
		_carSpeedBeforeCollision[0] = _carSpeedBeforeCollision[1];
		_carSpeedBeforeCollision[1] = _rigidbody.velocity;
	}

	private class CollisionHistory
	{
		public Vector3 Point;
		public Vector3 RigidbodyVelocity;
		public Vector3 RelativeVelocity;
		public Vector3 ProjectedRelativeVelocity;
	}

	/// <summary>
	/// Records exist only when _debugCollisions is on; the blue and green lines are raised 1 and
	/// 0.5 units so they don't overlap the red projection.
	/// </summary>
	private void OnDrawGizmos()
	{
		foreach (var record in _collisionHistory)
		{
			Gizmos.DrawCube(record.Point, Vector3.one * 0.2f);

			Gizmos.color = Color.blue;
			Gizmos.DrawLine(record.Point + Vector3.up, record.Point + record.RigidbodyVelocity + Vector3.up);
			Gizmos.DrawWireSphere(record.Point + record.RigidbodyVelocity, 0.3f);

			Gizmos.color = Color.green;
			Gizmos.DrawLine(record.Point + Vector3.up * 0.5f, record.Point + record.RelativeVelocity + Vector3.up * 0.5f);
			Gizmos.DrawWireSphere(record.Point + record.RelativeVelocity, 0.4f);

			Gizmos.color = Color.red;
			Gizmos.DrawLine(record.Point, record.Point + record.ProjectedRelativeVelocity);
			Gizmos.DrawWireSphere(record.Point + record.ProjectedRelativeVelocity, 0.4f);
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		// Only the client owning this car's photon view handles the hit, and only after the
		// cooldown, which is set just for the main player.
		if (!_carScript.photonView.isMine || Time.time < _cooldownEndTimestamp) return;
		ContactPoint contactPoint = collision.contacts[0];
		Vector3 contact = collision.relativeVelocity;
		// The 0.7 limit on the normal's dot with up rejects contacts within roughly 45 degrees of
		// straight up or down, so ground and roof hits are skipped.
		if(contact.magnitude > MinRelativeSpeed && Mathf.Abs(Vector3.Dot(contactPoint.normal, Vector3.up)) < 0.7f)
		{
			Vector3 projectedRelativeVelocity = Vector3.Project(_carSpeedBeforeCollision[0], -collision.relativeVelocity);

			if (_debugCollisions)
			{
				_collisionHistory.Add(new CarCollisionScript.CollisionHistory
				{
					Point = contactPoint.point,
					RigidbodyVelocity = _carSpeedBeforeCollision[0],
					RelativeVelocity = -collision.relativeVelocity,
					ProjectedRelativeVelocity = projectedRelativeVelocity
				});
			}

			// The projection is parallel to -relativeVelocity, so this is +1 or -1, or 0 when the
			// projection is zero; damage is therefore the projected length or nothing.
			float matchingPart = Vector3.Dot(-collision.relativeVelocity.normalized, projectedRelativeVelocity.normalized);
			CarScript otherCar = null;
			if (collision.rigidbody != null)
			{
				var damageable = collision.rigidbody.GetComponent<Damageable>();
				if (damageable != null)
				{
					otherCar = damageable.GetComponent<CarScript>();
					if (otherCar.Team != this._carScript.Team && _carScript.CollisionChecker.Front.IsTriggered)
					{
						// Share of the relative speed that comes from this car's own motion, e.g.
						// 12 / 20 = 0.6, which passes the 0.5 ram-count threshold below.
						float velocityMatching = projectedRelativeVelocity.magnitude / collision.relativeVelocity.magnitude;
						float damage = Mathf.Max(0, matchingPart * projectedRelativeVelocity.magnitude);
						float extremeRamScaleCoef = this._carScript.damageable.maxHitpoints / 200f;
						float ramDamage = extremeRamScaleCoef * (this._carScript._upgradeDef.RamDamageCoeff + this._carScript.RamDamageBoost);
						// Example: projected length 20 with matchingPart 1, maxHitpoints 400
						// (scale 2) and RamDamageCoeff 1 plus boost 0.5 gives 20 * 2 * 1.5 = 60.
						damageable.ApplyDamage(_carScript.ViewId, damage * ramDamage, isRam:true);
						if(this._carScript.CarType == CarType.Police)
						{
							damageable.AddForceAtPosition(_carScript.transform.forward * velocityMatching * 30f, contactPoint.point);
						}
						if (_carScript.IsMainPlayer && velocityMatching > 0.5f)
						{
							BattleResultsCollector brc = UnityDI.ContainerHolder.Container.Resolve<BattleResultsCollector>(null);
							brc.OnRam(this._carScript.CurrentCarId);
						}
						_carScript.OnRam();
					}
				}
			}

			if (_carScript.IsMainPlayer)
			{
				_cooldownEndTimestamp = Time.time + Cooldown;

				// Low quality keeps the cooldown but skips debris, sparks and camera shake.
				if(_qualitySettingsManager.CurrentQuality == (int)QualitySettingsManager.QualityLevel.Low)
				{
					return;
				}

				Vector3 collisionPos = contactPoint.point + Vector3.up * 0.2f;
				float speed = _carScript._vehicleController.speed;
				const int VehicleMaxSpeed = 30;
				// Speed 15 gives 0.5 and a height of 6.5; Lerp clamps, so speeds of 30 or more
				// give 10, while SpawnPieces still gets the unclamped value.
				float normalizedSpeed = Mathf.Abs(speed / VehicleMaxSpeed);
				const int MinHeight = 3;
				const int MaxHeight = 10;
				float height = Mathf.Lerp(MinHeight, MaxHeight, normalizedSpeed);
				Vector3 cameraPos = _carScript.CameraController.transform.position + Vector3.up * height;
				Vector3 dir = cameraPos - collisionPos;
				Quaternion rotation = Quaternion.LookRotation(dir);
				SpawnPieces(collisionPos, rotation, normalizedSpeed);
				if (otherCar != null)
				{
					CarCollisionScript otherCarCollisionScript = otherCar.GetComponent<CarCollisionScript>();
					// The other car spawns its own debris effect, oriented along the relative
					// velocity rather than toward the camera.
					otherCarCollisionScript.SpawnPieces(collisionPos, Quaternion.LookRotation(collision.relativeVelocity.normalized, Vector3.up), normalizedSpeed);

					if (_debugCollisions)
					{
						StartCoroutine(SlowMo());
					}
				}
				F3DPoolManager.Pools["GeneratedPool"].Spawn(_collisionEffect2, collisionPos, rotation);

				CameraShake.instance.ProcessCollision(collision.relativeVelocity, normalizedSpeed);
			}
		}
	}

	public void SpawnPieces(Vector3 collisionPos, Quaternion dir, float normalizedSpeed)
	{
		Transform etr = F3DPoolManager.Pools["GeneratedPool"].Spawn(_collisionEffect, collisionPos, dir);
		if (etr != null)
		{
			ParticleSystem partSys = etr.GetComponent<ParticleSystem>();
			ParticleSystem.Burst burst = partSys.emission.GetBurst(0);
			// Burst size scales with speed: normalizedSpeed 0.5 gives 12 to 25 particles.
			burst.minCount = (short)(normalizedSpeed * 25);
			burst.maxCount = (short)(normalizedSpeed * 50);
			partSys.emission.SetBurst(0, burst);
		}
	}

	private IEnumerator SlowMo()
	{
		Time.timeScale = 0.2f;
		// A realtime wait keeps the slow motion at 4 real seconds; a scaled wait at time scale 0.2
		// would last 20.
		yield return new WaitForSecondsRealtime(4f);
		Time.timeScale = 1;
	}
}
