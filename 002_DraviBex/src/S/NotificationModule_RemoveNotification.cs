/*
 * No fields, so it names no particular notification.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class NotificationModule_RemoveNotification
	{
	}
}
