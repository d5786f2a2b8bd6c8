// Stand-in for Unity's UnityEngine.Input: a headless player has no keyboard, mouse or touch screen, so nothing is ever pressed.
using System;

namespace UnityEngine
{
	public static class Input
	{
		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static bool GetKey(KeyCode key)
		{
			return false;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}

		public static bool GetMouseButton(int button)
		{
			return false;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return false;
		}

		// There are no touches to get.
		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds: there are no touches.");
		}
	}
}
