/*
 * Every frame, forces this GameObject back onto the layer named "Default".
 */
using UnityEngine;
using UnityEngine.UI;

public class ClearObjectLayer : MonoBehaviour
{
	private void Update()
	{
		gameObject.layer = LayerMask.NameToLayer("Default");
	}
}
