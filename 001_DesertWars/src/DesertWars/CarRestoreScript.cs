/*
 * Samples the car once per second, adds the distance moved to a per-car or shared player total,
 * and keeps up to five recent grounded positions as restore points. ResetCar moves the car back to
 * the newest point, or near its current spot if none exists. For seven seconds after a reset
 * nothing is stored or counted.
 */
using System.Collections;
using System.Collections.Generic;
using DraviBex.Utils;
using UnityEngine;

namespace DesertWars
{
	public class CarRestoreScript : MonoBehaviour
	{
		[SerializeField] private Rigidbody _rigidbody;

		private const int PositionHistoryLength = 5;

		private float _resetTimestamp;

		private EVP.VehicleController _vehicleController;
		private CollisionChecker _colisionChecker;

		private global::CarScript _owner;
		private bool _isOwnerPlayer;

		public float TotalDistance = 0f;
		public static float TotalDistancePlayer = 0f;

		/// <summary>
		/// Oldest first; StorePosition drops index 0 when a sixth point is added.
		/// </summary>
		private List<Tuple<Vector3, Quaternion>> _positionsHistory = new List<Tuple<Vector3, Quaternion>>(PositionHistoryLength);
		private int _minDistanceToStorePosition = 10;
		private float _dontStoreAfterResetDelay = 7f;
		private Vector3 _lastSamplePosition;

		private void Start()
		{
			_vehicleController = GetComponent<EVP.VehicleController>();
			_colisionChecker = GetComponentInChildren<CollisionChecker>();
			_lastSamplePosition = transform.position;
			StartCoroutine(StorePositionsRoutine());
			_owner = GetComponent<global::CarScript>();
			_isOwnerPlayer = _owner.IsMainPlayer;
		}

		private IEnumerator StorePositionsRoutine()
		{
			while (true)
			{
				yield return new WaitForSeconds(1f);
				// Because _resetTimestamp starts at 0, the first seven seconds of play are also
				// blocked.
				if (StoreHistoryProhibited)
				{
					_lastSamplePosition = transform.position;
					continue;
				}
				bool travelledEnoughDist = false;
				if (_positionsHistory.Count > 0)
				{
					// Total distance is counted from the last sample; the storing threshold
					// is measured from the last stored position.
					float dist = Vector3.Distance(transform.position, _positionsHistory[_positionsHistory.Count-1].Item1);
					float sampleDist = Vector3.Distance(transform.position, _lastSamplePosition);

					if(!_isOwnerPlayer)
					{
						TotalDistance += sampleDist;
					}
					else
					{
						TotalDistancePlayer += sampleDist;
					}

					// The threshold is measured from the last stored point and is strict: moving
					// straight at 3 units per second, the next point is stored after 4 samples (12
					// > 10).
					travelledEnoughDist = dist > _minDistanceToStorePosition;
				}
				_lastSamplePosition = transform.position;
				if (travelledEnoughDist || _positionsHistory.Count == 0)
				{
					if (PositionCorrect())
					{
						StorePosition(transform.position, transform.rotation);
					}
				}
			}
		}

		public void StorePosition(Vector3 position, Quaternion rotation)
		{
			_positionsHistory.Add(new Tuple<Vector3, Quaternion>(position, rotation));
			if (_positionsHistory.Count > PositionHistoryLength)
			{
				_positionsHistory.RemoveAt(0);
			}
		}

		private Tuple<Vector3, Quaternion> PrevTransform
		{
			get
			{
				if (_positionsHistory.Count == 0)
				{
					Vector3 angles = transform.localEulerAngles;
					// With no history, falls back to the current position plus a random unit
					// offset, keeping only the yaw.
					return new Tuple<Vector3, Quaternion>(_rigidbody.position + UnityEngine.Random.onUnitSphere, Quaternion.Euler(0, angles.y, 0));
				}
				var state = _positionsHistory[_positionsHistory.Count - 1];
				return state;
			}
		}

		private bool PositionCorrect()
		{
			bool initialValue = true;
			for (int i = 0; i < _vehicleController.wheelData.Length; i++)
			{
				EVP.WheelData wheel = _vehicleController.wheelData[i];
				initialValue = initialValue && wheel.grounded;
			}
			// All wheels must be grounded and the bottom checker clear; with no wheels only the
			// bottom check counts.
			return initialValue && !_colisionChecker.Bottom.IsTriggered;
		}

		private float TimeSinceReset
		{
			get
			{
				return Time.time - _resetTimestamp;
			}
		}

		private bool StoreHistoryProhibited
		{
			get
			{
				return TimeSinceReset < _dontStoreAfterResetDelay;
			}
		}

		public void ResetCar()
		{
			// Setting the timestamp first also blocks storing for the next seven seconds.
			_resetTimestamp = Time.time;
			Tuple<Vector3, Quaternion> prevTransform = PrevTransform;
			// Lifted 1.6 units above the stored point; both velocities are then cleared so the car
			// doesn't keep its old motion.
			_rigidbody.gameObject.transform.position = prevTransform.Item1 + Vector3.up * 1.6f;
			_rigidbody.gameObject.transform.rotation = Quaternion.Euler(prevTransform.Item2.eulerAngles);

			_rigidbody.velocity = Vector3.zero;
		
			_rigidbody.angularVelocity = Vector3.zero;
		}

		private void OnDrawGizmos()
		{
			foreach(var pos in _positionsHistory)
			{
				Gizmos.color = Color.cyan;
				Gizmos.DrawSphere(pos.Item1, 0.5f);
			}
		}
	}
}
