/*
 * Pending notifications in arrival order: NotificationModule appends at the end and removes from
 * index 0.
 */
using System.Collections.Generic;
using MessagePack;
using S;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject(keyAsPropertyName: false)]
	public class NotificationModuleState
	{
		[Key(0)]
		public List<NotificationContainer> Notifications = new List<NotificationContainer>();
	}
}
