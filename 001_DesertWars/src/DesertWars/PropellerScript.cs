/*
 * Spins a propeller at a rate driven by the average angular velocity of the vehicle's driven
 * wheels, and cross-fades two child renderers, propeller_normal and propeller_blur, by that speed.
 * Start caches both materials and their original _TintColor. Without a VehicleController on the
 * root, it shows only the normal mesh and disables itself, so Update never runs. Update smooths
 * the wheel value, clamps it to minSpeed..maxSpeed, rotates about local X and sets both alphas.
 */
using EVP;
using UnityEngine;

namespace DesertWars
{
    public class PropellerScript : MonoBehaviour 
    {

        private VehicleController m_vehicle;

        [System.NonSerialized]
        public float wheelsRpmChangeRateLimit = 400f;

        [SerializeField]
        private float minSpeed = 300.0f;
        [SerializeField]
        private float maxSpeed = 1500.0f;
        [SerializeField]
        private float speedCoeff = 4.0f;

        private float m_wheelsRpm;

        [Header("alpha animation")]
        [SerializeField]
        private float transition;
        Material _normal;
        private Color _normalColor;
        private Material _blur;
        private Color _blurColor;
        private float _minAlpha = 0f;
        private float _maxAlpha = 0.5f;
        void Start()
        {
            m_vehicle = transform.root.GetComponent<VehicleController>();
            Transform normalTransform = transform.Find("propeller_normal");
            _normal = normalTransform.GetComponent<Renderer>().material;
            _normalColor = _normal.GetColor("_TintColor");
            Transform blurTransform = transform.Find("propeller_blur");
            _blur = blurTransform.GetComponent<Renderer>().material;
            _blurColor = _blur.GetColor("_TintColor");
            if (m_vehicle == null)
            {
                blurTransform.gameObject.SetActive(false);
                normalTransform.gameObject.SetActive(true);
                this.enabled = false;
            }
        }

        void Update ()
        {
            float wheelsRpm = 0.0f;
            int drivenWheels = 0;
            foreach(var wheelData in m_vehicle.wheelData)
            {
                if (wheelData.wheel.drive)
                {
                    ++drivenWheels;
                    wheelsRpm += wheelData.angularVelocity;
                }
            }
            wheelsRpm /= drivenWheels;
            // Rad2Deg followed by dividing by 6 turns radians per second into revolutions per
            // minute, because deg/s × 60 / 360 = deg/s / 6. MoveTowards caps the change at
            // wheelsRpmChangeRateLimit per second.
            m_wheelsRpm = Mathf.MoveTowards(m_wheelsRpm, wheelsRpm * Mathf.Rad2Deg / 6.0f, wheelsRpmChangeRateLimit * Time.deltaTime);
            float speed = Mathf.Clamp(speedCoeff * m_wheelsRpm, minSpeed, maxSpeed);
            transform.Rotate(speed * Time.deltaTime, 0.0f, 0.0f);
            // transition is 0 at minSpeed and 1 at maxSpeed. With the defaults, a speed of 900
            // gives 0.5, so both alphas become 0.25.
            transition = Mathf.InverseLerp(minSpeed, maxSpeed, speed);
            _normal.SetColor("_TintColor", new Color(_normalColor.r, _normalColor.g, _normalColor.b, Mathf.Lerp(_minAlpha, _maxAlpha, 1f - transition)));
            _blur.SetColor("_TintColor", new Color(_blurColor.r, _blurColor.g, _blurColor.b, Mathf.Lerp(_minAlpha, _maxAlpha, transition)));

        }
    }
}
