// Stand-in for Edy's Vehicle Physics' EVP.Wheel: one wheel of a vehicle, its collider and its model.
using System;
using UnityEngine;

namespace EVP
{
	[Serializable]
	public class Wheel
	{
		public WheelCollider wheelCollider;
		public Transform wheelTransform;
		public bool drive;
	}
}
