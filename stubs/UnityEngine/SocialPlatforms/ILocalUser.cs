// Stand-in for Unity's UnityEngine.SocialPlatforms.ILocalUser: the player on this device, as the social platform knows them.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		// Signs the player in; the callback tells whether the platform accepted them.
		void Authenticate(Action<bool> callback);
	}
}
