// Stand-in for Unity's UnityEngine.KeyCode: the keys the game asks about.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		F2 = 283,
		F3 = 284,
		F6 = 287,
		F7 = 288
	}
}
