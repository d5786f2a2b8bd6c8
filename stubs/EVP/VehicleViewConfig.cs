// Stand-in for Edy's Vehicle Physics' EVP.VehicleViewConfig: how far behind and above its vehicle the camera sits.
using UnityEngine;

namespace EVP
{
	public class VehicleViewConfig : MonoBehaviour
	{
		public float viewDistance = 10f;
		public float viewHeight = 3.5f;
	}
}
