/*
 * Kinds of offer that an OfferDef can belong to.
 */
namespace DraviBex.SharedLogic.Modules
{
	public enum OfferType
	{
		Start,
		First_purchase,
		StarterPack,
		Chest,
		WeaponsMega,
		OneCar,
		OneWeapon,
		Chrismast
	}
}
