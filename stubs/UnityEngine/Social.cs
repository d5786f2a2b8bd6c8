// Stand-in for Unity's UnityEngine.Social: the social platform (Google Play Games, Game Center) through its local user.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		// The sign-in stand-in: the player signs in as a local account.
		public static ILocalUser localUser { get; } = new StandInLocalUser();
	}
}
