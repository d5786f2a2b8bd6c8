using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The HUD's crosshair mark; it only sits in the middle of the screen.
	/// </summary>
	public class Crosshair : MonoBehaviour {
	}
}
