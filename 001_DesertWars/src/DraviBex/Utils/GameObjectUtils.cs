using UnityEngine;

namespace DraviBex.Utils {
	/// <summary>
	/// Looking objects up.
	/// </summary>
	public static class GameObjectUtils {

		/// <summary>
		/// The first object with the name among the object's children and their children, inactive
		/// ones included; null when there is none.
		/// </summary>
		public static GameObject FindInChildren(this GameObject gameObject, string name) {
			foreach (var child in gameObject.GetComponentsInChildren<Transform>(true)) {
				if (child != gameObject.transform && child.name == name) {
					return child.gameObject;
				}
			}
			return null;
		}
	}
}
