/*
 * Each time the parent weapon controller reports a shot, the turret pitch transform is pushed back
 * and tilted, and the owning car gets a backward force and a small downward shift. Update then
 * eases the pitch back to the local position captured at startup.
 */
using Forge3D;
using UnityEngine;

namespace DesertWars
{
	public class ShotRecoil : MonoBehaviour
	{
        private F3DFXController _weaponController;

        private Rigidbody _rigidbody;

        private Vector3 _defaultPosition;

		[SerializeField]
		private float _gunRecoilVertical = 0.1f;

		[SerializeField]
		private float _gunRecoilHorizontal = 0.1f;

		[SerializeField]
		private float _carRecoilVertical = 0.1f;

		[SerializeField]
		private float _carRecoilHorizontal = 0.1f;

		private bool _isInitialized;

		/// <summary>
		/// If the controller is disabled, this component disables itself. If the car has no
		/// Rigidbody, the component stays enabled but uninitialized, so Update does nothing and no
		/// shot handler is attached.
		/// </summary>
		private void Start()
		{
			_weaponController = GetComponentInParent<F3DFXController>();

			if (!_weaponController.enabled)
			{
				enabled = false;
				return;
			}

			_rigidbody = _weaponController.OwnerCar.GetComponent<Rigidbody>();
			if (_rigidbody == null)
			{
				return;
			}

            _weaponController.WeaponShot += OnShot;
		    _defaultPosition = _weaponController._view.Pitch.localPosition;
		    _isInitialized = true;
		}

		private void OnShot()
        {
			// Resetting to the rest position first keeps rapid shots from stacking their offsets.
			_weaponController._view.Pitch.localPosition = _defaultPosition;
            var pitch = _weaponController._view.Pitch.position;
            pitch -= _gunRecoilHorizontal * _weaponController._view.Pitch.forward;
            _weaponController._view.Pitch.position = pitch;
            var roation = _weaponController._view.Pitch.localRotation;
            roation.x -= _gunRecoilVertical;
            _weaponController._view.Pitch.localRotation = roation;

            var force = _rigidbody.gameObject.transform.forward * -_carRecoilHorizontal;
			_rigidbody.AddForce(force);
            var verticalOffset = _rigidbody.gameObject.transform.up * -_carRecoilVertical;
            var position = _rigidbody.gameObject.transform.position;
            _rigidbody.gameObject.transform.position = position + verticalOffset;
		}

	    private void Update()
	    {
	        if (!_isInitialized)
	        {
	            return;
	        }

            var localPosition =_weaponController._view.Pitch.localPosition;
            // The blend factor is 2 * deltaTime / ShootingPeriod. With a 0.5 s period at 0.02 s
            // frames, each frame closes 8% of the gap, and Lerp clamps the factor at 1 for long
            // frames.
            localPosition = Vector3.Lerp(localPosition, _defaultPosition, Time.deltaTime / _weaponController.WeaponUpgradeDef.ShootingPeriod * 2);
            _weaponController._view.Pitch.localPosition = localPosition;
        }

		private void OnDestroy()
		{
			if (_weaponController != null)
			{
                _weaponController.WeaponShot -= OnShot;
			}
		}
	}
}
