/*
 * Scrolls a track texture horizontally in step with the average angular velocity of the vehicle's
 * driven wheels. The offset builds up in _uvOffset and is advanced and applied only while Renderer
 * is enabled, so a hidden track resumes from where it stopped.
 */
using EVP;
using UnityEngine;

namespace DesertWars
{
    public class TracksScript : MonoBehaviour
    {

        private VehicleController m_vehicle;

        [SerializeField]
        private float speedCoeff = 0.1f;

        public Renderer Renderer;
        public int MaterialIndex;
        private Vector2 _uvOffset;

        void Start()
        {
            m_vehicle = GetComponentInParent<VehicleController>();
        }

        void Update()
        {
            float wheelsRpm = 0.0f;
            int drivenWheels = 0;
            foreach (var wheelData in m_vehicle.wheelData)
            {
                if (wheelData.wheel.drive)
                {
                    ++drivenWheels;
                    wheelsRpm += wheelData.angularVelocity;
                }
            }
            wheelsRpm /= drivenWheels;

            if (Renderer.enabled)
            {
                _uvOffset += Vector2.right * speedCoeff * wheelsRpm* Time.deltaTime;
                // Renderer.materials returns per-renderer material instances, so only this
                // renderer's track scrolls.
                Renderer.materials[MaterialIndex].SetTextureOffset("_MainTex", _uvOffset);
            }
        }
    }
}
