/*
 * One name string at key 1, the same layout as SetSocialNetworkName.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class PlayerIdentity_SetPlayerName
	{
		[Key(1)]
		public string name { get; set; }
	}
}
