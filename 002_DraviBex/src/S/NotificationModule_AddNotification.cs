/*
 * Wraps a whole NotificationContainer at key 1, nested as its own array.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class NotificationModule_AddNotification
	{
		[Key(1)]
		public NotificationContainer notification { get; set; }
	}
}
