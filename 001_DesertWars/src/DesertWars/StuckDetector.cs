/*
 * Recovers a car from two kinds of stuck situation, and acts only on the client that owns its
 * PhotonView. A coroutine checks once per second whether the car is upside down and, after enough
 * such checks, turns it upright in place and lifts it. Update measures how long the car has been
 * pushed by the throttle without moving while blocked, and asks CarScript to reset the vehicle
 * after 1.6 seconds. IsStucked combines speed, throttle, CollisionChecker triggers and tilt.
 */
using System.Collections;
using UnityEngine;

namespace DesertWars
{
    public class StuckDetector : MonoBehaviour
    {
        /// <summary>
        /// Net count of upside-down checks, never below 0. For example, upside down, upside down,
        /// upright, upside down, upside down gives 1, 2, 1, 2, 3, and the flip happens on the last
        /// check.
        /// </summary>
        private int _badPositionDetectedCounter = 0;

        private const int _maxBadPositionCounter = 2;
        private const float _respawnOffset = 1.6f;
        private const float _stuckedOnBottomMaxTime = 1.6f;

        private Rigidbody m_rigidbody;

        private CarScript _owner;

        private CollisionChecker _collisionChecker;

        private float stuckedTime = 0;

        private void Start()
        {
            _collisionChecker = GetComponentInChildren<CollisionChecker>();
            _owner = GetComponent<CarScript>();
            m_rigidbody = GetComponent<Rigidbody>();
            StartCoroutine(CheckForStuckOnTop());
        }

        private IEnumerator CheckForStuckOnTop()
        {
            while (true)
            {
                yield return new WaitForSeconds(1f);
                if (!_owner.PhotonView.isMine)
                {
                    continue;
                }
                // A negative dot product means the car's up axis points below the horizon, so it
                // is tilted past 90 degrees.
                if (Vector3.Dot(transform.up, Vector3.up) < 0)
                {
                    _badPositionDetectedCounter++;
                }
                else
                {
                    _badPositionDetectedCounter--;
                }

                _badPositionDetectedCounter = Mathf.Max(_badPositionDetectedCounter, 0);

                if (_badPositionDetectedCounter > _maxBadPositionCounter)
                {
                    _badPositionDetectedCounter = 0;
                    // Keeps only the yaw, then moves the car up 1.6 units plus a random offset of
                    // length 1.
                    var rot = transform.localEulerAngles;
                    m_rigidbody.MoveRotation(Quaternion.Euler(0, rot.y, 0));
                    m_rigidbody.MovePosition(m_rigidbody.position + Vector3.up * _respawnOffset + Random.onUnitSphere);
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (!_owner.PhotonView.isMine)
            {
                return;
            }

            var stucked = IsStucked();
            if (!stucked)
            {
                stuckedTime = 0;
                return;
            }
            stuckedTime += Time.deltaTime;

            if (stuckedTime > _stuckedOnBottomMaxTime)
            {
                stuckedTime = 0;
                _owner.ResetThisVehicle();
            }

        }

        public bool IsStucked()
        {
            // Stuck requires speed under 0.2 while throttle input exceeds 0.1 in either direction.
            // A bottom-sensor hit is then enough; otherwise a front, side or back hit plus a tilt
            // over 50 degrees is needed.
            var hasStuckEvidance = _owner._vehicleController.speed < 0.2f && Mathf.Abs(_owner._vehicleController.throttleInput) > 0.1f;

            if (!hasStuckEvidance)
            {
                return false;
            }

            if (_collisionChecker.Bottom.IsTriggered)
            {
                return true;
            }

            var hasCollisionEvidance =
            _collisionChecker.Front.IsTriggered
            || _collisionChecker.Left.IsTriggered
            || _collisionChecker.Right.IsTriggered
            || _collisionChecker.Back.IsTriggered;
            if (!hasCollisionEvidance)
            {
                return false;
            }
            var eulers = transform.eulerAngles;
            // Euler angles run from 0 to 360, so values above 180 are folded: 350 becomes 10, a
            // 10-degree tilt.
            float righSideVerticalAngle = eulers.x > 180 ? 360 - eulers.x : eulers.x;
            float leftSizeVerticalAngle = eulers.z > 180 ? 360 - eulers.z : eulers.z;
            var res = leftSizeVerticalAngle > 50 || righSideVerticalAngle > 50;
            return res;
        }
    }
}
