using DraviBex.SharedLogicBase;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The steps of the tutorial the player has gone through. Each flag is saved in TutorialState,
	/// in the slot its formatter writes: the machine gun (Vulcan) flags use the slots named after
	/// the shotgun, ShotgunUnlocked and WentToBattleWithShotgun (the second battle is the one
	/// fought with the new gun). BattleChangeCarShown and FreeUpgradeUsed have no slot in the
	/// saved format, so they last only as long as the module.
	/// </summary>
	public class TutorialModule : SharedLogicModule<TutorialState>
	{
		private bool _battleChangeCarShown;
		private bool _freeUpgradeUsed;

		public bool TutorialMissionFinished
		{
			get { return State.TutorialMissionFinished; }
		}

		public bool FirstBattleFinished
		{
			get { return State.FirstBattleFinished; }
		}

		public bool ChestOpened
		{
			get { return State.ChestOpened; }
		}

		public bool GolfUnlocked
		{
			get { return State.GolfUnlocked; }
		}

		public bool GolfEquipped
		{
			get { return State.GolfEquipped; }
		}

		public bool MachineGunUnlocked
		{
			get { return State.ShotgunUnlocked; }
		}

		public bool MachineGunEquipped
		{
			get { return State.MachineGunEquipped; }
		}

		public bool SecondBattleStarted
		{
			get { return State.WentToBattleWithShotgun; }
		}

		public bool SecondBattleFinished
		{
			get { return State.SecondBattleFinished; }
		}

		public bool SecondSlotUnlocked
		{
			get { return State.SecondSlotUnlocked; }
		}

		public bool LookedAtCareerGoals
		{
			get { return State.LookedAtCareerGoals; }
		}

		public bool TutorialCompleted
		{
			get { return State.TutorialCompleted; }
		}

		/// <summary>
		/// The battle tutorial (the change-car hint, then the free buyback) ends with the free
		/// buyback.
		/// </summary>
		public bool BattleTutorialCompleted
		{
			get { return State.BattleTutorialCompleted; }
		}

		public bool FreeBuyBackUsed
		{
			get { return State.FreeBuyBackUsed; }
		}

		/// <summary>
		/// Not saved: after a restart the hint counts as shown only once the battle tutorial is
		/// completed.
		/// </summary>
		public bool BattleChangeCarShown
		{
			get { return _battleChangeCarShown || State.BattleTutorialCompleted; }
		}

		public void SetChestOpened()
		{
			State.ChestOpened = true;
		}

		public void SetGolfUnlocked()
		{
			State.GolfUnlocked = true;
		}

		public void SetGolfEquipped()
		{
			State.GolfEquipped = true;
		}

		public void SetMachineGunUnlocked()
		{
			State.ShotgunUnlocked = true;
		}

		public void SetMachineGunEquipped()
		{
			State.MachineGunEquipped = true;
		}

		public void SetSecondSlotUnlocked()
		{
			State.SecondSlotUnlocked = true;
		}

		public void SetSecondBattleFinished()
		{
			State.SecondBattleFinished = true;
		}

		[SharedCommand]
		internal void SetTutorialMissionFinished()
		{
			State.TutorialMissionFinished = true;
		}

		[SharedCommand]
		internal void SetFirstBattleFinished()
		{
			State.FirstBattleFinished = true;
		}

		[SharedCommand]
		internal void SetSecondBattleStarted()
		{
			State.WentToBattleWithShotgun = true;
		}

		[SharedCommand]
		internal void SetLookedAtCareerGoals()
		{
			State.LookedAtCareerGoals = true;
		}

		[SharedCommand]
		internal void SetTutorialCompleted()
		{
			State.TutorialCompleted = true;
		}

		[SharedCommand]
		internal void SetBattleChangeCarShown()
		{
			_battleChangeCarShown = true;
		}

		[SharedCommand]
		internal void SetFreeBuyBackUsed()
		{
			State.FreeBuyBackUsed = true;
			State.BattleTutorialCompleted = true;
		}

		[SharedCommand]
		internal void SetFreeUpgradeUsed()
		{
			_freeUpgradeUsed = true;
		}

		[SharedCommand]
		internal void DebugSkipTutorial()
		{
			if (!SharedLogicSettings.IsDebug)
				return;

			State.TutorialMissionFinished = true;
			State.FirstBattleFinished = true;
			State.ChestOpened = true;
			State.ShotgunUnlocked = true;
			State.WentToBattleWithShotgun = true;
			State.LookedAtCareerGoals = true;
			State.GolfUnlocked = true;
			State.FreeBuyBackUsed = true;
			State.TutorialCompleted = true;
			State.BattleTutorialCompleted = true;
			State.MachineGunEquipped = true;
			State.GolfEquipped = true;
			State.SecondSlotUnlocked = true;
			State.SecondBattleFinished = true;
			_battleChangeCarShown = true;
			_freeUpgradeUsed = true;
		}
	}
}
