using UnityEngine;

/// <summary>
/// Switching objects on and off.
/// </summary>
public static class GameObjectExtensions {
	/// <summary>
	/// SetActive only when the state changes, so an object set to its own state every frame costs
	/// nothing.
	/// </summary>
	public static void SetActiveFast(this GameObject gameObject, bool value) {
		if (gameObject.activeSelf != value) {
			gameObject.SetActive(value);
		}
	}

	/// <summary>
	/// Switches the object the component is on.
	/// </summary>
	public static void SetActive(this Component component, bool value) {
		component.gameObject.SetActiveFast(value);
	}
}
