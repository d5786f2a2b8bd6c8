// Stand-in for Edy's Vehicle Physics' EVP.VehicleStandardInput with the project's InactivityTimer: the player drives the car from the on-screen buttons' axes.
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace EVP
{
	public class VehicleStandardInput : MonoBehaviour
	{
		private VehicleController _target;

		public string steerAxis = "Horizontal";
		public string throttleAndBrakeAxis = "Vertical";

		/// <summary>
		/// Seconds since the player last touched the controls.
		/// </summary>
		public float InactivityTimer { get; private set; }

		private void OnEnable()
		{
			if (_target == null)
			{
				_target = GetComponent<VehicleController>();
			}
			InactivityTimer = 0f;
		}

		private void Update()
		{
			float steer = Mathf.Clamp(CrossPlatformInputManager.GetAxis(steerAxis), -1f, 1f);
			float forward = Mathf.Clamp(CrossPlatformInputManager.GetAxis(throttleAndBrakeAxis), -1f, 1f);

			_target.steerInput = steer;
			_target.throttleInput = forward;
			_target.brakeInput = 0f;

			if (steer != 0f || forward != 0f)
			{
				InactivityTimer = 0f;
			}
			else
			{
				InactivityTimer += Time.deltaTime;
			}
		}
	}
}
