/*
 * The player turret's aim and firing are driven here, and remote copies are kept in step over
 * Photon. On the owning client the target comes from the TargetSelector and firing is decided
 * locally; on other clients the received shooting flag and target view id are applied instead.
 * Each frame the aim transform is moved onto the target's hit box, or onto the nearest car hit
 * along the barrel when there is no target. The turret is then turned toward that point, smoothly
 * for the owner and instantly for remote copies.
 */
using Forge3D;
using UnityEngine;
using UnityDI;

namespace Forge3D
{
    public class F3DPlayerTurretController2 : MonoBehaviour
    {
        [Dependency]
        private DraviBex.SharedLogic.Modules.WeaponsModule _weaponsModule;

        [SerializeField]
        private CarScript _carScript;

        [SerializeField]
        private PhotonView _photonView;

        [SerializeField]
        private Transform _target;

        public DesertWars.TargetSelector TargetSelector;
        public F3DTurret turret;
        public F3DFXController fxController;
        public DraviBex.SharedLogic.Modules.WeaponUpgradeDef weapon;

        private int _targetViewId;
        private Transform _targetObject;
        private LayerMask _layerMask;
        public float TimeWithouTarget;

        private bool _isShooting;
        private int _newTargetId;
        private RaycastHit[] raycastHits = new RaycastHit[20];

        public Transform TargetAim
        {
            get
            {
                return _target;
            }
        }

        void Start()
        {
            // The fields marked with Dependency are filled from the shared container here.
            ContainerHolder.Container.BuildUp(this);
            _layerMask = LayerMask.GetMask("Car");
        }

        void Update()
        {
            // Remote state is applied first so that the turn in the same frame uses the newly
            // resolved target.
            if(!_photonView.isMine)
            {
                UpdateParams();
            }
            UpdateTarget();
            CheckForTurn();
            CheckForFire();
        }

        private void UpdateParams()
        {
            fxController.IsShooting = _isShooting;
            // The target is looked up only when the received view id changes. If no car is found,
            // the target stays null and aim falls back to the raycast.
            if (_newTargetId != _targetViewId) 
            {
                _targetObject = null;
                _targetViewId = _newTargetId;
                var _newTarget = CarScript.GetByViewId(_targetViewId);
                if (_newTarget != null)
                {
                    _targetObject = _newTarget.GetComponent<DesertWars.Damageable>().hitBox.transform;
                }
            }
        }

        void UpdateTarget()
        {
            if (!_photonView.isMine)
            {
                return;
            }
            if(!TargetSelector || TargetSelector.targetCar == null)
            {
                TimeWithouTarget += Time.deltaTime;
                //if not shooting
                if (!fxController.IsShootingContiniuing())
                {
                    _targetViewId = 0;
                    _targetObject = null;
                }
            }
            else
            {
                TimeWithouTarget = 0;
                var target = TargetSelector.targetCar;
                _targetViewId = target.photonView.viewID;
                _targetObject = target.damageable.hitBox.transform;
            }
        }

        void CheckForFire()
        {
            if (!_photonView.isMine)
            {
                return;
            }
            if (GameModePicker.instance && GameModePicker.instance.GameModeObject && !GameModePicker.instance.GameModeObject.IsMovingAllowed())
            {
                fxController.IsShooting = false;
                return;
            }
            // The target must be alive, locked and strictly between the weapon's minimum and
            // maximum distance, so with limits of 5 and 100 a car at exactly 100 is not fired on.
            // A continuing shot keeps firing regardless, but only while the owner car is alive.
            var isTargetSelected = TargetSelector != null && TargetSelector.targetCar != null && TargetSelector.targetCar.damageable.isAlive;
            //find *locked* target that far away and in a weapon clip or shooting contiunation, if so fire
                   
            bool isShootCurrentTarget = isTargetSelected && TargetSelector.TargetLocked && 
                TargetSelector.DistanceToCar[TargetSelector.targetCar] > weapon.MinDistance &&
                TargetSelector.DistanceToCar[TargetSelector.targetCar] < weapon.MaxDistance;
            fxController.IsShooting = fxController.OwnerCar.damageable.isAlive && ((isTargetSelected && isShootCurrentTarget)|| fxController.IsShootingContiniuing());
        }

        void CheckForTurn()
        {
            if (_targetObject == null)
            {
                // Non-alloc results are unordered and limited to the 20-slot buffer, so the
                // nearest hit is picked by hand and the turret's own hit box is skipped.
                var length = Physics.RaycastNonAlloc(transform.position, transform.forward, raycastHits,
                                 weapon.MaxDistance, _layerMask, QueryTriggerInteraction.Ignore);
                var result = false;
                Vector3 point = Vector3.zero;
                float minDist = float.MaxValue;
                for (int i = 0; i < length; i++)
                {
                    if (raycastHits[i].collider == _carScript.damageable.hitBox)
                    {
                        continue;
                    }
                    if (raycastHits[i].distance < minDist)
                    {
                        minDist = raycastHits[i].distance;
                        point = raycastHits[i].point;
                    }
                    result = true;
                }
                if (result)
                {
                    _target.transform.position = point;
                }
                else
                {
                    _target.transform.position = transform.forward * 50000;
                }
            }
            else
            {
                _target.transform.position = _targetObject.position;
            }
            if (_photonView.isMine)
            { 
                turret.SetNewTarget(_target.transform.position);
            }
            else
            {
                turret.SetNewTargetInstant(_target.transform.position);
            }
        }

        /// <summary>
        /// Fields are written and read in the same order: shooting flag, then target view id.
        /// Received values are only stored here and take effect in the next Update through
        /// UpdateParams.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if(stream.isReading)
            {
                _isShooting = (bool)stream.ReceiveNext();
                _newTargetId = (int)stream.ReceiveNext();
            }
            else
            {
                stream.SendNext(fxController.IsShooting);
                stream.SendNext(_targetViewId);
            }
        }
    }
}
