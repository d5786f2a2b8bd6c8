/*
 * A property is bought through MoneyModule.Buy, which takes the soft and hard price together or
 * takes nothing, and only a paid purchase adds the id to OwnedProperties. SetPropertyAsOwned
 * grants ownership without payment, and seen ids go to a separate list; both lists skip
 * duplicates.
 */
using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The properties the player owns, bought for their price, and the ones they have seen.
	/// </summary>
	public class PropertyModule : SharedLogicModule<PropertyModuleState>
	{
		[GooglePageRef("Properties")]
		[Dependency]
		private List<PropertyDef> _propertyDefs;
		[Dependency]
		private MoneyModule _moneyModule;

		[SharedCommand]
		internal void BuyProperty(string propertyId)
		{
			if (State.OwnedProperties.Contains(propertyId))
				return;

			// First throws when propertyId has no def, so an unknown id ends the command before
			// any money is taken.
			var def = _propertyDefs.First(p => p.Id == propertyId);
			if (!_moneyModule.Buy(propertyId, MoneyModule.PurchaseType.PROPERTY, def.IngamePrice, def.RealPrice))
				return;

			State.OwnedProperties.Add(propertyId);
		}

		[SharedCommand]
		internal void SetPropertyAsOwned(string propertyId)
		{
			if (!State.OwnedProperties.Contains(propertyId))
				State.OwnedProperties.Add(propertyId);
		}

		[SharedCommand]
		internal void SetSpotted(string id)
		{
			if (!State.SpottedIds.Contains(id))
				State.SpottedIds.Add(id);
		}
	}
}
