// Stand-in for Unity's UnityEngine.ScriptableObject: the base of the game's data assets.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
