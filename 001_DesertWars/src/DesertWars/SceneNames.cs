namespace DesertWars {
	/// <summary>
	/// The battle scenes: Scenes in turn for everyone by shared time, NoobScenes for new players by
	/// their wins.
	/// </summary>
	public static class SceneNames {
		public static readonly string[] Scenes = { "Desert_Cosmodrome", "BrightStreet" };

		public static readonly string[] NoobScenes = { "Desert_Cosmodrome" };
	}
}
