/// <summary>
/// The kind of battle. GameModePicker.GameMode holds the one being played; each GameModeBase
/// answers for one of them, the tutorial mission and the debug scene have no such controller.
/// </summary>
public enum GameMode {
	None,
	TeamDeathmatch,
	GrabPoints,
	Survival,
	TutorialMission,
	DebugScene
}
