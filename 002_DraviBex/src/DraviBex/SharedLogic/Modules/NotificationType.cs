/*
 * Kinds of notification, each named by the event behind it.
 */
namespace DraviBex.SharedLogic.Modules
{
	public enum NotificationType
	{
		Level,
		NewItem,
		StarterPackExpired,
		HasOfferForWeapon
	}
}
