using MessagePack;

namespace S
{
	/// <summary>
	/// Empty class: MessagePack writes a zero-length array for it.
	/// </summary>
	[MessagePackObject(false)]
	public class TutorialModule_SetFirstBattleFinished
	{
	}
}
