/*
 * Runs a car-mounted rocket launcher. Each frame while the owner car is alive, it picks an enemy
 * target within RadiusOfAttack, swings the two launcher doors open or shut, counts down the
 * reload, and fires one rocket once the doors are fully open and a rocket is loaded. Setup must
 * supply the owner before Start runs, because Start places rockets whose damage reads the owner's
 * max hitpoints.
 */
using CIS.Resource;
using DarkTonic.MasterAudio;
using Forge3D;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
    public class HummerRocketController : MonoBehaviour
    {
        [Dependency] private CarsAbilitiesSettings _abilitiesSettings;

        [SerializeField] private F3DHummerRocket _rocketObject;
        [SerializeField] private Transform[] _rocketParents;
        [SerializeField] private Transform _rocketTopDoor;
        [SerializeField] private Transform _rocketBottomDoor;
        public bool AngleReady;
        public bool RocketReady;
        [SerializeField] private Transform _currentTarget;

        [SerializeField] private float _prepareTime = 2f;
        [SerializeField] private float _preparedAngle = -30f;

        public float ReloadTime = 5f;
        [SerializeField] private float _reloadTime = 5f;

        public float RadiusOfAttack = 50f;

        private CarScript _owner;
        /// <summary>
        /// Door opening progress from 0 (closed) to 1 (fully at _preparedAngle).
        /// </summary>
        private float rotationT = 0f;
        private F3DHummerRocket[] _currentRockets;
        /// <summary>
        /// Slot of the last fired rocket; reload refills only this slot, so at most one slot is
        /// ever empty.
        /// </summary>
        private int _lastUsageRocket;
        private float _reloadTimer;
        private Effect missliePassive;
        [SerializeField] private bool _isEnemysNear;

        public void Setup(CarScript owner)
        {
            _owner = owner;
        }

        private void CheckForPlaceholderAngle()
        {
            // Over _prepareTime seconds the doors go from fully closed to fully open; with
            // _prepareTime 2 at 60 fps, each frame adds about 0.0083.
            float rate = Time.deltaTime / _prepareTime;
            rotationT = Mathf.Clamp(rotationT + (_isEnemysNear ? rate : -rate), 0f, 1f);

            // Both branches give the same pose for a given rotationT, so the doors reverse
            // smoothly mid-swing; the bottom door uses the negated angle and opens the opposite
            // way.
            _rocketTopDoor.localRotation = Quaternion.Lerp(_isEnemysNear ? Quaternion.identity : Quaternion.Euler(_preparedAngle, 0f, 0f),
                _isEnemysNear ? Quaternion.Euler(_preparedAngle, 0f, 0f) : Quaternion.identity, _isEnemysNear ? rotationT : 1f - rotationT);
            _rocketBottomDoor.localRotation = Quaternion.Lerp(_isEnemysNear ? Quaternion.identity : Quaternion.Euler(-_preparedAngle, 0f, 0f),
                _isEnemysNear ? Quaternion.Euler(-_preparedAngle, 0f, 0f) : Quaternion.identity, _isEnemysNear ? rotationT : 1f - rotationT);

            // The clamp pins rotationT to exactly 1, so this becomes true only once the doors are
            // fully open.
            AngleReady = Mathf.Approximately(rotationT, 1f);
        }

        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);

            _currentRockets = new F3DHummerRocket[_rocketParents.Length];
            PlaceAllRockets();
        }

        private void PlaceAllRockets()
        {
            for (int i = 0; i < _rocketParents.Length; i++)
            {
                PlaceRocket(i);
            }
        }

        private void PlaceRocket(int index)
        {
            var rocket = Instantiate(_rocketObject, _rocketParents[index]);
            rocket.transform.localPosition = Vector3.zero;
            // Damage is a share of the owner's max hitpoints, so it needs _owner set; for example,
            // 1000 hitpoints and 0.2 give 200.
            rocket.Damage = _owner.damageable.maxHitpoints * _abilitiesSettings.PctHealthRocketDamage;
            RocketReady = true;
            _reloadTimer = _reloadTime;
            _currentRockets[index] = rocket;
        }

        /// <summary>
        /// Order matters: the target and door state are refreshed before TryFire reads them in the
        /// same frame.
        /// </summary>
        private void Update()
        {
            if (_owner == null || !_owner.damageable.isAlive)
                return;

            CheckForEnemysNear();
            CheckForPlaceholderAngle();
            CheckForReload();
            TryFire();
        }

        private void TryFire()
        {
            if (RocketReady && AngleReady && _currentTarget != null)
            {
                // Every slot is filled here, because RocketReady stays false until the emptied
                // slot is refilled.
                _lastUsageRocket = Random.Range(0, _currentRockets.Length);
                _currentRockets[_lastUsageRocket].Fire(_currentTarget, _owner);
                MasterAudio.PlaySound3DAtVector3("Rocket", _currentRockets[_lastUsageRocket].transform.position);
                _currentRockets[_lastUsageRocket] = null;
                RocketReady = false;
            }
        }

        private void CheckForReload()
        {
            if (RocketReady)
                return;

            if (missliePassive == null && _owner != null)
                missliePassive = _owner.GetEffect(EffectType.Missile);

            _reloadTimer -= Time.deltaTime;
            if (missliePassive != null)
            {
                // Shows reload progress; with _reloadTime 5 and 2 seconds left, progress is 0.6.
                missliePassive.progress = Mathf.Clamp01(1f - _reloadTimer / _reloadTime);
            }

            if (_reloadTimer <= 0f)
            {
                PlaceRocket(_lastUsageRocket);
            }
        }

        private void CheckForEnemysNear()
        {
            bool someEnemyNear = false;
            float distance = -1f;

            foreach(CarScript player in CarScript.PlayersList)
            {
                if(player.Team == _owner.Team)
                    continue;

                float distToOther = Vector3.Distance(transform.position, player.transform.position);

                // Starting from -1 and keeping larger distances, the chosen target is the enemy
                // farthest away that is still inside the radius; with enemies at 10 and 30 and a
                // radius of 50, the one at 30 wins.
                if (distToOther < RadiusOfAttack && distToOther > distance)
                {
                    distance = distToOther;
                    someEnemyNear = true;
                    _isEnemysNear = true;
                    _currentTarget = player.damageable.hitBox.transform;
                }
            }
            
            // With no enemy in range, the doors start closing and TryFire is blocked by the null
            // target.
            if(!someEnemyNear)
            {
                _isEnemysNear = false;
                _currentTarget = null;
            }
        }
    }
}
