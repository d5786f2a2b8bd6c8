using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	/// <summary>
	/// What the client sends the game server (Photon event 11); one field is set per message.
	/// </summary>
	[MessagePackObject(false)]
	public class DesertWarsClientMessage
	{
		[Key(1)]
		public CarState[] PlayerCars { get; set; }
		[Key(2)]
		public List<CarStateList> BotPresets { get; set; }
		[Key(3)]
		public RegisterDeath RegisterDeath { get; set; }
		[Key(4)]
		public PickupItemEvent OnPickupItem { get; set; }
		[Key(5)]
		public PickupItemEvent OnDropItem { get; set; }
		[Key(6)]
		public SyncClientState SyncClientState { get; set; }
	}
}
