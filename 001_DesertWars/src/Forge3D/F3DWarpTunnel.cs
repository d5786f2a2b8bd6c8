/*
 * Rotates a tunnel around its local X axis at a speed that eases toward a random target. The
 * target is re-picked within ±MaxRotationSpeed each time an F3DTime timer fires, and each pick
 * registers a new timer using a whole number from 1 to 4.
 */
using UnityEngine;

namespace Forge3D
{
    public class F3DWarpTunnel : MonoBehaviour
    {
        public float MaxRotationSpeed = 0;
        public float AdaptationFactor = 0;
        float speed;
        float newSpeed;

        void Start()
        {
            speed = 0;
            OnDirectionChange();
        }

        void OnDirectionChange()
        {
            newSpeed = Random.Range(-MaxRotationSpeed, MaxRotationSpeed);
            F3DTime.time.AddTimer(Random.Range(1, 5), 1, OnDirectionChange);
        }

        void Update()
        {
            // A higher AdaptationFactor makes the speed reach the new target faster.
            speed = Mathf.Lerp(speed, newSpeed, Time.deltaTime * AdaptationFactor);
            transform.rotation = Quaternion.Lerp(transform.rotation, transform.rotation * Quaternion.Euler(speed, 0, 0), Time.deltaTime);
        }
    }
}
