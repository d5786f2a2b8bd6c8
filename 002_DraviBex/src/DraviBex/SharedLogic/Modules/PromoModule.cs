using DraviBex.SharedLogicBase;
using S;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// Promo codes: the back end checks a code and answers with the bonus it gives (a function
	/// and its parameter); the module gives that bonus once per code.
	/// </summary>
	public class PromoModule : SharedLogicModule<PromoModuleState>
	{
		[SharedCommand]
		internal void UsePromo(string promocode, string function, string parameter)
		{
			if (State.UsedPromoCodes.Contains(promocode))
			{
				return;
			}

			State.UsedPromoCodes.Add(promocode);
			GivePromoBonusToPlayer(function, parameter);
		}

		/// <summary>
		/// Gives the bonus of a promo code. The base knows no bonus; a game's module gives its own.
		/// </summary>
		protected virtual void GivePromoBonusToPlayer(string function, string parameter)
		{
		}
	}
}
