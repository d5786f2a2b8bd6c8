using UnityEngine;

namespace DraviBex.Utils {
	/// <summary>
	/// Lives on an object of the running game so that code which is not a MonoBehaviour (tasks,
	/// services) can run its coroutines on it.
	/// </summary>
	public class UpdateProvider : MonoBehaviour {
	}
}
