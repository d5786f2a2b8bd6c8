// Stand-in for Forge3D's F3DAudioController: the weapons' sounds; plays nothing.
using UnityEngine;

namespace Forge3D
{
	public class F3DAudioController : MonoBehaviour
	{
		public void ShotGunHit(Vector3 position)
		{
		}
	}
}
