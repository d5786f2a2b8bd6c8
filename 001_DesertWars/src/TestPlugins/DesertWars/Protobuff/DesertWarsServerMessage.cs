using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	/// <summary>
	/// What the game server sends (Photon event 10); one sub-message is set per message.
	/// Public fields, not properties: PhotonServerInterface names a message by reflecting over GetFields().
	/// </summary>
	[MessagePackObject(false)]
	public class DesertWarsServerMessage
	{
		[Key(1)]
		public InitPlayer InitPlayer;
		[Key(2)]
		public SpawnPlayer SpawnPlayer;
		[Key(3)]
		public Skirmish Skirmish;
		[Key(4)]
		public PrepareToStart PrepareToStart;
		[Key(5)]
		public StartMatch StartMatch;
		[Key(6)]
		public CountdownStart CountdownStart;
		[Key(7)]
		public CountdownCancel CountdownCancel;
		[Key(8)]
		public CountdownTick CountdownTick;
		[Key(9)]
		public SuddenDeath SuddenDeath;
		[Key(10)]
		public FinishMatch FinishMatch;
		[Key(11)]
		public ShowStats ShowStats;
		[Key(12)]
		public Cleanup Cleanup;
		[Key(13)]
		public SpawnPickable SpawnPickable;
		[Key(14)]
		public ScoreboardState ScoreboardState;
		[Key(15)]
		public BeforeStartCountodountStarted BeforeStartCountodountStarted;
		[Key(16)]
		public TeamDeathmatchInitialize TeamDeathmatchInitialize;
		[Key(17)]
		public GrabPointsInitialize GrabPointsInitialize;
		[Key(18)]
		public WaveSpawned WaveSpawned;
		[Key(19)]
		public Rejoin Rejoin;
		[Key(20)]
		public int SerialNumber;
	}
}
