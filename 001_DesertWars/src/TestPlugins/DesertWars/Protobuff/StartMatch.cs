/*
 * Empty server message, sent under key 5 of DesertWarsServerMessage.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	[MessagePackObject(false)]
	public class StartMatch
	{
	}
}
