// Stand-in for Edy's Vehicle Physics' EVP.VehicleAudio: the engine and tyre sounds, with the project's switch for playing them; plays nothing.
using UnityEngine;

namespace EVP
{
	public class VehicleAudio : MonoBehaviour
	{
		public bool DoAudio = true;
	}
}
