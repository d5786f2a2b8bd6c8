// Stand-in for Edy's Vehicle Physics' EVP.VehicleDamage: the body's dents; with no meshes there is nothing to deform or mend.
using UnityEngine;

namespace EVP
{
	public class VehicleDamage : MonoBehaviour
	{
		public void Repair()
		{
		}
	}
}
