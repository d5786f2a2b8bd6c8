using System;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The debris a car model throws when it rams, for CarCollisionScript's list.
	/// </summary>
	[Serializable]
	public class CarCollisionEffectPair {
		public CarType CarType;
		public Transform Effect;
	}
}
