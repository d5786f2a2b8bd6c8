/*
 * Drives an exhaust particle system from the local vehicle's state. FixedUpdate measures forward
 * acceleration from the rigidbody. Update turns throttle into particle speed and size, and turns
 * acceleration into smoke colour and emission rate, scaled down as the owner's health rises.
 * Copies on other clients' vehicles destroy themselves.
 */
using EVP;
using UnityEngine;

namespace DesertWars
{
    public class CarSmokeScript : MonoBehaviour
    {
        [SerializeField]
        private Color _idleColor = Color.grey;

        [SerializeField]
        private Color _loadedColor = Color.black;

        [SerializeField]
        private PhotonView _photonView;

        [SerializeField]
        private Rigidbody _rigidbody;

        [SerializeField]
        private VehicleController _vehicleController;

        public float SpeedMin = 2;
        public float SpeedMax = 5;

        public float SizeMin = 0.3f;
        public float SizeMax = 0.5f;

        public float EmitMin = 10;
        public float EmitMax = 20;

        [Range(0, 1)]
        public float Gas;

        [Range(0, 1)]
        public float Acc;

        private Damageable _owner;

        [SerializeField]
        private ParticleSystem _particleSystem;

        private float _currentSpeed;
        private float _acceleration;

        public float _accelerationCoeff = 0.5f;

        private float _healthPercent = 1;

        private void Start()
        {
            if (!_photonView.isMine)
            {
                // Destroy is deferred to the end of the frame, so the owner lookup below still
                // runs.
                Destroy(gameObject);
            }
            
            _owner = GetComponentInParent<Damageable>();
        }

        private void FixedUpdate()
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step; Abs makes slowing down
            // count the same as speeding up.
            _acceleration = Mathf.Abs((_currentSpeed - _rigidbody.velocity.z)) / Time.deltaTime;
            _currentSpeed = _rigidbody.velocity.z;
        }

        private void Update()
        {
            Gas = _vehicleController.throttleInput;
            Acc = Mathf.Clamp01(_acceleration * _accelerationCoeff);
            
            // Braking forces the lightest colour and the lowest emission.
            if (_vehicleController.brakeInput > float.Epsilon)
            {
                Acc = 0;
            }
            
            var main = _particleSystem.main;
            main.startColor = Color.Lerp(_idleColor, _loadedColor, Acc);

            main.startSpeed = Mathf.Lerp(SpeedMin, SpeedMax, Gas);
            main.startSize = Mathf.Lerp(SizeMin, SizeMax, Gas);

            var emission = _particleSystem.emission;
            // Example: Acc 0.6 gives Lerp(10, 20, 0.6) = 16, and with Health 0.25 the rate is 16 *
            // 0.75 = 12.
            emission.rateOverTime = Mathf.Lerp(EmitMin, EmitMax, Acc) * (1 - _owner.Health);
        }
    }
}
