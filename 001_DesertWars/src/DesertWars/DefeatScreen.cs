using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The "defeat" caption shown when a match is lost, like VictoryScreen for a won one: its
	/// animation plays on the Animator of the screen's object, which the game mode waits for.
	/// </summary>
	public class DefeatScreen : MonoBehaviour {
	}
}
