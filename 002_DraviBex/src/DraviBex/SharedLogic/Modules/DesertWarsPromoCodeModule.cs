/*
 * Adds the add_hard promo function after base handling. The parameter is parsed with int.Parse,
 * which throws on non-numeric text, and the value is paid as real currency.
 */
using MessagePack;
using DraviBex.ServerShared;
using DraviBex.SharedLogicBase;

namespace DraviBex.SharedLogic.Modules
{
	public class DesertWarsPromoCodeModule : PromoModule
	{
		[UnityDI.Dependency]
		private MoneyModule _moneyModule;

		protected override void GivePromoBonusToPlayer(string function, string parameter)
		{
			base.GivePromoBonusToPlayer(function, parameter);
			if (function == "add_hard")
			{
				var hard = int.Parse(parameter);
				_moneyModule.AddReal(hard);
			}
		}
	}
}
