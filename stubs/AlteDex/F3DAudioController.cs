// Stand-in for Forge3D's F3DAudioController (in the project's AlteDex namespace): the weapons' sounds; plays nothing.
using UnityEngine;

namespace AlteDex
{
	public class F3DAudioController : MonoBehaviour
	{
		public void ShotGunHit(Vector3 position)
		{
		}
	}
}
