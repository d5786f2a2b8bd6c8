// Stand-in for Unity Standard Assets' CrossPlatformInputManager: an axis is the sum of the values of its pressed on-screen buttons.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		internal static readonly List<AxisTouchButton> buttons = new List<AxisTouchButton>();

		public static float GetAxis(string name)
		{
			float value = 0f;
			foreach (AxisTouchButton button in buttons)
			{
				if (button.pressed && button.axisName == name)
				{
					value += button.axisValue;
				}
			}
			return value;
		}
	}
}
