// Part of the Unity stand-in (no Unity counterpart): the sign-in service, which signs the player in as a local account.
using System;

namespace UnityEngine.SocialPlatforms
{
	internal sealed class StandInLocalUser : ILocalUser
	{
		// The service's answer comes on the next frame: signed in.
		public void Authenticate(Action<bool> callback)
		{
			HeadlessPlayer.Post(() => callback(true));
		}
	}
}
