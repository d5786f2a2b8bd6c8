/*
 * The two upgrade kinds; Car is 0 and Weapon is 1.
 */
namespace DraviBex.SharedLogic.Modules
{
	public enum UpgradeType
	{
		Car,
		Weapon
	}
}
