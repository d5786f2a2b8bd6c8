/*
 * Saved tutorial progress; MessagePack writes it as an array indexed by each field's Key number,
 * so a key must keep its number and type, or profiles saved earlier will read into the wrong
 * field.
 */
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject]
	public class TutorialState
	{
		[Key(0)]
		public int StepId;

		[Key(1)]
		public bool TutorialMissionFinished;

		[Key(2)]
		public bool FirstBattleFinished;

		[Key(3)]
		public int Version;

		[Key(4)]
		public bool ChestOpened;

		[Key(5)]
		public bool ShotgunUnlocked;

		[Key(6)]
		public bool WentToBattleWithShotgun;

		[Key(7)]
		public bool LookedAtCareerGoals;

		[Key(8)]
		public bool GolfUnlocked;

		[Key(9)]
		public bool FreeBuyBackUsed;

		[Key(10)]
		public bool TutorialCompleted;

		[Key(11)]
		public bool BattleTutorialCompleted;

		[Key(12)]
		public bool MachineGunEquipped;

		[Key(13)]
		public bool GolfEquipped;

		[Key(14)]
		public bool SecondSlotUnlocked;

		[Key(15)]
		public bool SecondBattleFinished;
	}
}
