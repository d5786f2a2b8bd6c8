/*
 * The two currencies that a price or a missing amount can name.
 */
namespace DraviBex.SharedLogic.Modules
{
	public enum MoneyType
	{
		Soft,
		HardMoney
	}
}
