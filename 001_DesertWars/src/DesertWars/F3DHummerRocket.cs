/*
 * A homing rocket that, once fired, moves itself every frame in a coroutine until it hits
 * something or its lifetime runs out. During the first StartSpeedTime seconds it flies straight at
 * StartSpeed. After that it detaches from its parent and speeds up. Once it has covered LinearStep
 * units it also turns toward Target. Each frame it raycasts along its next step; on a hit it
 * reports the impact to the owner and damages enemy cars only on the owner's own client.
 */
using System.Collections;
using UnityEngine;

namespace DesertWars
{
    [ExecuteInEditMode]
    class F3DHummerRocket : MonoBehaviour
    {
        public float LinearStep = 5;
        public Transform Target;
        public float SpeedToTarget = 1;
        public float AngleSpeed = 1;
        public float AccelerationToMaxTime = 1.5f;
        public float StartSpeed = 2;        //Speed at start
        public float StartSpeedTime = 1.5f; //Smoke time
        public float AngleToAcceleration = 10;
        public float MaxIncreaseKoeffFromAngle = 5;
        public float LifeTime = 10;
        public float Damage = 150;

        public ParticleSystem _fireParticles;
        public ParticleSystem _smokeParticles;
        private CarScript _owner;

        [ContextMenu("Fire")]
        void Fire()
        {
            Fire(Target, null);
        }

        public void Fire(Transform target, CarScript owner)
        {
            _owner = owner;
            Target = target;
            _smokeParticles.Play();
            // The handle is kept so Stop can end this coroutine.
            cor = StartCoroutine(RunToTarget());
        }

        [ContextMenu("Stop")]
        void Stop()
        {
            transform.position = new Vector3(1.12f, 1.44f, -1.98f);
            transform.rotation = Quaternion.Euler(-90f, 0, 0);
            StopCoroutine(cor);
        }

        Coroutine cor;

        public float LifeetimeCurrent;
        float lastSpeed;

        IEnumerator RunToTarget()
        {
            float stepMove = 0;
            float time = 0;
            Quaternion lookRotation = Quaternion.identity;
            float angleIncreasekoeff = 1;

            while (true)
            {
                if (Target != null)
                {
                    lookRotation = Quaternion.LookRotation(Target.transform.position - transform.position);
                    var angle = Quaternion.Angle(lookRotation, transform.rotation);
                    // Smaller angles to the target raise the factor. With AngleToAcceleration 10
                    // and MaxIncreaseKoeffFromAngle 5, an angle of 4 gives 6, clamped to 5, while
                    // an angle of 30 gives -20, clamped to 1.
                    angleIncreasekoeff = Mathf.Clamp(AngleToAcceleration - Mathf.Abs(angle), 1f, MaxIncreaseKoeffFromAngle);
                }

                if (time < StartSpeedTime)
                {
                    lastSpeed = StartSpeed;
                    // Flame particles start only in the first half of the launch phase.
                    if (time < StartSpeedTime / 2 && !_fireParticles.isPlaying)
                    {
                        _fireParticles.Play();
                    }
                }
                else
                {
                    if (transform.parent != null)
                    {
                        // Unparenting lets the rocket move in world space instead of following its
                        // carrier.
                        transform.parent = null;
                    }

                    // Speed ramps up over AccelerationToMaxTime. For example, StartSpeed 2, half
                    // the ramp done, SpeedToTarget 1 and a factor of 5 give 2 + 0.5·1·5 = 4.5. The
                    // lower bound of lastSpeed means the rocket never slows down.
                    lastSpeed = Mathf.Clamp(StartSpeed + Mathf.Clamp((time - StartSpeedTime) / AccelerationToMaxTime, 0, 1f) * SpeedToTarget * angleIncreasekoeff,
                        lastSpeed, float.MaxValue);
                }

                time += Time.deltaTime;

                if (stepMove > LinearStep && Target != null)
                {
                    var distance = Vector3.Distance(transform.position, Target.position);
                    // Within 10 units the blend factor is 1, so the rocket snaps to face the
                    // target.
                    transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, distance > 10 ? Time.deltaTime * AngleSpeed * angleIncreasekoeff : 1);
                }

                var step = transform.forward * Time.deltaTime * lastSpeed;

                RaycastHit hit;
                // The ray starts half a unit ahead and is exactly this frame's step long, so no
                // hit is skipped between frames. It checks all layers and ignores triggers.
                if (Physics.Raycast(new Ray(transform.position + transform.forward / 2, transform.forward), out hit,
                    step.magnitude, ~0, QueryTriggerInteraction.Ignore))
                {
                    var controller = hit.transform.root.GetComponent<CarScript>();
                    if (_owner)
                    {
                        _owner.WeaponController.SeekerImpact(hit.point);
                    }
                    // Damage is applied only by the owner's client and only to a car on another
                    // team.
                    if (_owner && _owner.PhotonView.isMine && controller != null && controller.Team != _owner.Team)
                    {
                        controller.damageable.ApplyDamage(_owner.ViewId, Damage, false);
                    }
                    DestroyThis();
                }

                if (time > LifeTime)
                {
                    DestroyThis();
                }

                LifeetimeCurrent = time;
                transform.position += step;
                stepMove += step.magnitude;
                yield return null;
            }
        }

        void DestroyThis()
        {
            Destroy(gameObject);
        }
    }
}
