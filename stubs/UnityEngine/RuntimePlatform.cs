// Stand-in for Unity's UnityEngine.RuntimePlatform: the platforms the game checks for, and the headless player's own.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}
}
