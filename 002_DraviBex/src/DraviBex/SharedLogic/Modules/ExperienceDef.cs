using System;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// A level of the player: the experience it takes to reach the next one, and the matchmaking
	/// tier of the players at this level.
	/// </summary>
	[Serializable]
	public class ExperienceDef
	{
		public string Id;
		public int Level;
		public int ExpToNextLevel;
		public int Tier;
	}
}
