/*
 * Spins the object about its local Z axis at RotationSpeed degrees per second while its Z scale
 * swings around the start value.
 */
using UnityEngine;

namespace Forge3D
{
    public class F3DRift : MonoBehaviour
    {
        public float RotationSpeed = 0;
        public float MorphSpeed = 0;
        public float MorphFactor = 0;
        private Vector3 dScale;

        void Start()
        {
            dScale = transform.localScale;
        }

        void Update()
        {
            transform.rotation = transform.rotation * Quaternion.Euler(0, 0, RotationSpeed * Time.deltaTime);
            // The Z scale varies by up to MorphFactor above or below its starting value.
            transform.localScale = new Vector3(dScale.x, dScale.y, dScale.z + Mathf.Sin(Time.time * MorphSpeed) * MorphFactor);
        }
    }
}
