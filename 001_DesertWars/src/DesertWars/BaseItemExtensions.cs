using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using UnityDI;

namespace DesertWars {
	/// <summary>
	/// Looking up items by their ids.
	/// </summary>
	public static class BaseItemExtensions {
		/// <summary>
		/// The car with that id, or else the weapon; null when there is neither.
		/// </summary>
		public static BaseItem GetBaseItemById(this string itemId) {
			var definitions = ContainerHolder.Container.Resolve<Definitions>();
			CarDef carDef;
			if (definitions.CarDefDict.TryGetValue(itemId, out carDef)) {
				return carDef;
			}
			WeaponDef weaponDef;
			if (definitions.WeaponDefDict.TryGetValue(itemId, out weaponDef)) {
				return weaponDef;
			}
			return null;
		}
	}
}
