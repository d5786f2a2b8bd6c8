using System;
using UnityEngine;
using PS.NprefsLocalStorage;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityDebug = UnityEngine.Debug;

#if UNITY_IPHONE
using NotificationServices = UnityEngine.iOS.NotificationServices;
using LocalNotification = UnityEngine.iOS.LocalNotification;

#endif

namespace DesertWars
{
	[System.Serializable]
	public class PushNotificationDef
	{
		//Unique identifier.
		public string Id;

		//Title of notification
		public string Caption;

		//Notification body
		public string Description;

		public int Priority;

		public bool IsExclusive;
	}
}
