/*
 * Turns shotgun particle hits into effects and damage. For each contact point it plays a hit sound
 * for the local player's car, and, if this client owns DamagerViewId, applies damage from the
 * weapon def multiplied by the FX controller's coefficient. ApplyWeaponDef, SetF3DFxController and
 * DamagerViewId must be set before any particle collides.
 */
using DesertWars;
using DraviBex.SharedLogic.Modules;
using System.Collections.Generic;
using UnityEngine;

namespace Forge3D
{
    /// <summary>
    /// Shotgun logic on collision (particle collision)
    /// </summary>
    public class F3DShotgun : MonoBehaviour, WeaponDefDependent
    {
        private WeaponUpgradeDef _weaponDef;

        private ParticleSystem _particles;

        /// <summary>
        /// Reused buffer so collisions don't allocate a new list each time.
        /// </summary>
        List<ParticleCollisionEvent> collisionEvents = new List<ParticleCollisionEvent>(16);

        private F3DFXController _fxController;

        void Awake()
        {
            _particles = GetComponent<ParticleSystem>();
        }

        void OnParticleCollision(GameObject other)
        {
            int count = _particles.GetCollisionEvents(other, collisionEvents);

            for (int i = 0; i < count; i++)
            {
                if (CarScript.Player)
                {
                    CarScript.Player.WeaponController.AudioControlelr.ShotGunHit(collisionEvents[i].intersection);
                }

                // Only the client whose PhotonView is mine applies damage; other clients just play
                // the sound.
                if (DamagerViewId.isMine)
                    F3DProjectile.TryToApplyDamage(DamagerViewId.viewID, transform, other, _weaponDef.PhysImpulse, collisionEvents[i].intersection, _weaponDef.Damage * _fxController.DamageKoeff);
            }
        }

        public void ApplyWeaponDef(WeaponUpgradeDef weaponDef)
        {
            _weaponDef = weaponDef;
        }

        public PhotonView DamagerViewId { get; set; }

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
