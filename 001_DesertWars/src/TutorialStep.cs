/// <summary>
/// The onboarding steps, in the order they are played: Tutorial compares steps with &lt; and &gt;
/// and moves on to the next value, so a step must sit between the ones played before and after
/// it.
/// </summary>
public enum TutorialStep {
	InGarage,
	ShowFirstCraterSlot,
	StartOpeningCrate,
	ShowItemPopup,
	ShowItemSelect,
	OpenItemEquipPage,
	MainMenu_OpenGarage,
	OpenCarSelectScreen,
	ClickOnFirstCar,
	SelectModelLightTank,
	EquipLightTank,
	ClickWeaponButton,
	ShowFirstEquipSlot,
	SelectFirstItemInList,
	MachineGun,
	SelectModelHeavyTank,
	UpgradeWeapon,
	EquipMG,
	CloseGunWindow,
	ShowSecondEquipSlot,
	SelectSecondItemInList,
	ClickUpgradeButton,
	SelectWeapon3,
	ReportIntoBase,
	ShowSecondBattleInvite,
	SecondBattle_StartAfterBattle,
	Tutorial9_20,
	Tutorial9_21,
	ShowOpenSecondSlotHint,
	MainMenu_OpenGarage_SecondSlot,
	ShowCareerGoalsMenuInvite,
	MainMenu_OpenQuests,
	Career,
	StartLeftBattle,
	StartRightBattle,
	TutorialFinished
}
