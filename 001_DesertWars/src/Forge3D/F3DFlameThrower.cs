/*
 * Deals flame damage from a pooled particle effect. Each frame, on the client that owns
 * DamagerViewId, a capsule overlap along the emitter's forward axis collects colliders and matches
 * them by root transform to living enemy cars. Up to three of those cars get per-frame damage plus
 * a damage-over-time effect. Update reads _def and _fxController, and OnDrawGizmos reads
 * _fxController, so ApplyWeaponDef and SetF3DFxController must run before either. Despawn stops
 * the particles, detaches the object and returns it to the pool after a one-second timer.
 */
using Photon;
using DraviBex.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.Scripting;

namespace Forge3D
{
    public class F3DFlameThrower : UnityEngine.MonoBehaviour, DesertWars.WeaponDefDependent
    {
        public ParticleSystem heat;
        
        private ParticleSystem ps;
        /// <summary>
        /// Starts true, so Despawn does nothing until OnSpawned clears it; setting it back to true
        /// in Despawn keeps the pool return from being scheduled twice.
        /// </summary>
        private bool despawn = true;
        [SerializeField]
        private LayerMask _carsLayerMask;
        /// <summary>
        /// Fixed buffer for the non-allocating overlap; any colliders beyond 30 are dropped.
        /// </summary>
        private Collider[] _hits = new Collider[30];
        /// <summary>
        /// Holds at most three targets per frame and is cleared at the start of each Update.
        /// </summary>
        private CarScript[] _targets = new CarScript[3];
        private WeaponUpgradeDef _def;
        private F3DFXController _fxController;
        public PhotonView DamagerViewId { get; set; }

        private void Start()
        {
            ps = GetComponent<ParticleSystem>();
        }

        void OnDisable()
        {
            // Disabling the object despawns it; this does nothing if it has already despawned.
            Despawn();                            
        }

        private void OnSpawned()
        {
            despawn = false;
        }

        private void OnDespawned()
        {
            
        }

        void OnDespawn()
        {
            F3DPoolManager.Pools["GeneratedPool"].Despawn(transform);
        }

        public void Despawn()
        {
            if (despawn == false)
            {
                // Detaches from the parent while keeping the world position, before the delayed
                // return to the pool.
                transform.SetParent(null, true);
                despawn = true;
                // Fires once after one second, then OnDespawn hands the transform back to the
                // "GeneratedPool" pool.
                F3DTime.time.AddTimer(1f, 1, OnDespawn);
                ps.Stop();
                if (heat)
                {
                    heat.Stop();
                }
            }
        }

        private void Update()
        {
            // Only the instance owned by the local client searches for targets and applies damage.
            if (!DamagerViewId.isMine)
            {
                return;
            }
            var carFwdRay = new Ray(transform.position, transform.forward);
            var farRange = carFwdRay.GetPoint(_fxController.Settings.FireRange);
            
            //default null
            for (int i = 0; i < _targets.Length; i++)
            {
                _targets[i] = null;
                
            }
            // Capsule from the emitter to FireRange ahead of it, with radius FireRadius, limited
            // to _carsLayerMask.
            int hitsCount = Physics.OverlapCapsuleNonAlloc(transform.position, farRange,
                _fxController.Settings.FireRadius,
                _hits, _carsLayerMask);

            var targets = 0;
            for (var i = 0; i < hitsCount; i++)
            {
                var hit = _hits[i];
                for (var j = 0; j < CarScript.PlayersList.Count; j++)
                {
                    var car = CarScript.PlayersList[j];
                    // Skips teammates, dead cars and cars already picked, so a car with several
                    // colliders in the capsule is hit only once.
                    if (car.Team == _fxController.OwnerCar.Team || !car.damageable.isAlive || car == _targets[0] || car == _targets[1] || car == _targets[2])
                    {
                        continue;
                    }
                    
                    // A collider belongs to a car when both share the same root transform.
                    if (hit.transform.root != car.transform.root)
                    {
                        continue;
                    }
                    
                    _targets[targets] = car;
                    targets++;
                    break;
                }

                if (targets == 3)
                {
                    break;
                }
            }

            if (targets > 0)
            {
                for (var i = 0; i < targets; ++i)
                {
                    var car = _targets[i];

                    // Scaling by deltaTime makes Damage a per-second rate: for example, Damage 50
                    // with DamageKoeff 1 at 60 fps gives about 0.83 per frame.
                    TryToApplyDamage(DamagerViewId.viewID, car, _def.Damage * Time.deltaTime * _fxController.DamageKoeff);
                    // DOT per second is Damage times FireDmgPercentPerSec, rounded: for example,
                    // 50 × 0.1 gives 5 per second for FireDmgTime seconds, sent again on every
                    // frame the car stays in range.
                    TryToApplyDOT(DamagerViewId.viewID, car, Mathf.RoundToInt(_def.Damage * _fxController.Settings.FireDmgPercentPerSec), _fxController.Settings.FireDmgTime);
                }
            }
        }

        void TryToApplyDamage(int viewId, CarScript target, float damage)
        {
            target.damageable.ApplyDamage(viewId, damage, false);
        }

        void TryToApplyDOT(int viewId, CarScript target, float dmgPerSec, float dmgTime)
        {            
            target.damageable.ApplyDOT(viewId, dmgPerSec, dmgTime);
        }

        private void OnDrawGizmos()
        {
            var carFwdRay = new Ray(transform.position, transform.forward);
            var farRange = carFwdRay.GetPoint(_fxController.Settings.FireRange);

            Gizmos.DrawLine(transform.position, farRange);
            Gizmos.DrawWireSphere(transform.position, _fxController.Settings.FireRadius);
        }

        public void ApplyWeaponDef(WeaponUpgradeDef weaponDef)
        {
            _def = weaponDef;
        }

        public void OnShoot()
        {
            
        }

        public void SetTurret(F3DPlayerTurretController2 turret)
        {
            
        }

        public void SetF3DFxController(F3DFXController fd3fxController)
        {
            _fxController = fd3fxController;
        }
    }
}
