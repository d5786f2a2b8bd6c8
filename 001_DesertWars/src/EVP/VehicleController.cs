// Stand-in for Edy's Vehicle Physics' EVP.VehicleController with the project's own members (ApplyCarState, VehicleSpeed, MaxSpeedForward, BoostKoeff, Brake, ApplyRotationToWheelVisuals): the asset's driving is a plain stand-in that moves nothing, as there is no physics.
using DraviBex.SharedLogic.Modules;
using UnityEngine;

namespace EVP
{
	public class VehicleController : MonoBehaviour
	{
		public Wheel[] wheels = new Wheel[0];

		[Range(-1, 1)]
		public float steerInput;
		[Range(-1, 1)]
		public float throttleInput;
		[Range(0, 1)]
		public float brakeInput;

		public float maxSpeedForward = 27.78f;
		public float maxSpeedReverse = 12f;
		public float maxSteerAngle = 35f;
		public float maxDriveForce = 2000f;
		public float maxDriveSlip = 4f;
		public float driveForceToMaxSlip = 1000f;
		public float tireFriction = 1f;
		public float handlingBias;
		public float centerOfMassPosition = 0.5f;
		public bool disallowRuntimeChanges;
		public bool disableWheelHitCorrection;

		public WheelData[] wheelData = new WheelData[0];

		private Rigidbody _rigidbody;

		/// <summary>
		/// The car's forward speed in m/s (negative backwards).
		/// </summary>
		public float speed
		{
			get { return _rigidbody != null ? Vector3.Dot(_rigidbody.velocity, transform.forward) : 0f; }
		}

		/// <summary>
		/// The speed caps of the car's upgrade with the skills' changes (see VehicleSpeed).
		/// </summary>
		public VehicleSpeed VehicleSpeed { get; private set; }

		public float MaxSpeedForward
		{
			get { return VehicleSpeed.MaxSpeedForward; }
		}

		/// <summary>
		/// Scales the drive force: the sedan's start boost raises it for a while, 1 otherwise.
		/// </summary>
		public float BoostKoeff = 1f;

		/// <summary>
		/// Holds the car on full brake whatever the inputs (the cars shown in the menu).
		/// </summary>
		public bool Brake;

		/// <summary>
		/// Whether the wheel models turn with their wheels, or only follow their position.
		/// </summary>
		public bool ApplyRotationToWheelVisuals = true;

		private void Awake()
		{
			_rigidbody = GetComponent<Rigidbody>();
			VehicleSpeed = new VehicleSpeed();
			wheelData = new WheelData[wheels.Length];
			for (int i = 0; i < wheels.Length; i++)
			{
				wheelData[i] = new WheelData { wheel = wheels[i] };
			}
		}

		/// <summary>
		/// Sets the car up as its model and upgrade say: speed caps, steering, drive and grip.
		/// </summary>
		public void ApplyCarState(CarDef carDef, CarUpgradeDef upgradeDef)
		{
			VehicleSpeed.SetUpgradeDef(upgradeDef);
			maxSpeedForward = upgradeDef.MaxSpeedForward;
			maxSpeedReverse = upgradeDef.MaxSpeedReverse;
			maxSteerAngle = upgradeDef.MaxSteerAngle;
			maxDriveForce = upgradeDef.MaxDriveForce;
			maxDriveSlip = upgradeDef.MaxDriveSlip;
			driveForceToMaxSlip = upgradeDef.DriveForceToMaxSlip;
			tireFriction = carDef.TireFriction;
			handlingBias = carDef.HandlingBiasOffset;
			ApplyRotationToWheelVisuals = carDef.ApplyRotationToWheelVisuals;
		}

		private void FixedUpdate()
		{
			if (Brake)
			{
				throttleInput = 0f;
				brakeInput = 1f;
			}

			for (int i = 0; i < wheelData.Length; i++)
			{
				WheelData wd = wheelData[i];
				wd.grounded = wd.wheel.wheelCollider != null && wd.wheel.wheelCollider.isGrounded;
				wd.angularVelocity = wd.wheel.wheelCollider != null ? speed / wd.wheel.wheelCollider.radius : 0f;
			}
		}

		private void Update()
		{
			foreach (Wheel wheel in wheels)
			{
				if (wheel.wheelCollider == null || wheel.wheelTransform == null)
				{
					continue;
				}

				Vector3 position;
				Quaternion rotation;
				wheel.wheelCollider.GetWorldPose(out position, out rotation);
				wheel.wheelTransform.position = position;
				if (ApplyRotationToWheelVisuals)
				{
					wheel.wheelTransform.rotation = rotation;
				}
			}
		}
	}
}
