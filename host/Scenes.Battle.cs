// The host's part of the battle scenes and the prefabs a battle instantiates.
namespace Host
{
	public static partial class Scenes
	{
		private static void RegisterBattle()
		{
		}
	}
}
