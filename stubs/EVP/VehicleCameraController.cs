// Stand-in for Edy's Vehicle Physics' EVP.VehicleCameraController: the battle camera's target and mode; nothing is rendered, so it does not move the camera.
using UnityEngine;

namespace EVP
{
	public class VehicleCameraController : MonoBehaviour
	{
		public enum Mode
		{
			AttachTo,
			SmoothFollow,
			MouseOrbit,
			LookAt
		}

		public Mode mode = Mode.SmoothFollow;

		public Transform target;

		public SmoothFollowSettings smoothFollow = new SmoothFollowSettings();

		public void ResetCamera()
		{
		}
	}
}
