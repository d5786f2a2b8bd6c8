// Stand-in for Unity Standard Assets' AxisTouchButton, with the project's OnPress event: an on-screen button that holds an input axis at its value while pressed.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
	public class AxisTouchButton : MonoBehaviour
	{
		public string axisName = "Horizontal";
		public float axisValue = 1f;

		public UnityEvent OnPress = new UnityEvent();

		internal bool pressed;

		private void OnEnable()
		{
			CrossPlatformInputManager.buttons.Add(this);
		}

		private void OnDisable()
		{
			CrossPlatformInputManager.buttons.Remove(this);
			pressed = false;
		}

		public void OnPointerDown(PointerEventData data)
		{
			pressed = true;
			OnPress.Invoke();
		}

		public void OnPointerUp(PointerEventData data)
		{
			pressed = false;
		}
	}
}
