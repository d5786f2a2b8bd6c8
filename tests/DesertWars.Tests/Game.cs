using System;
using System.IO;
using DraviBex.SharedLogicClient;
using DraviBex.UniversalSerializer;
using Host;
using Servers;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game's tests share the Unity stand-in's one frame loop, scenes and PlayerPrefs, and every test
// shares the shared logic's scheduled events (ScheduledActionCaller.Default): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DesertWars.Tests
{
	/// <summary>
	/// What the host sets up once for the whole run: the stand-in's Resources folder, the back end's
	/// stand-in on the port of the game's config, and the scenes and prefabs.
	/// </summary>
	public sealed class GameFixture : IDisposable
	{
		private readonly BackEndServer _backEnd;

		public GameFixture()
		{
			Resources.Root = Path.Combine(Player.RepositoryRoot, "001_DesertWars", "Resources");
			_backEnd = new BackEndServer(GameSettings.ServerUrl);
			Scenes.Register();
		}

		/// <summary>
		/// The back end's stand-in, with what it keeps of the players.
		/// </summary>
		public BackEndServer BackEnd
		{
			get { return _backEnd; }
		}

		public void Dispose()
		{
			_backEnd.Dispose();
		}
	}

	/// <summary>
	/// The tests that start the game: one back end and one set of scenes for them all.
	/// </summary>
	[CollectionDefinition(Name)]
	public class GameCollection : ICollectionFixture<GameFixture>
	{
		public const string Name = "Game";
	}

	/// <summary>
	/// The game started as the host starts it, from the scene "Main" and its start class, with a
	/// PlayerPrefs file of its own (holding the given profile, or none for a new player); then the
	/// host's player does what a player would.
	/// </summary>
	internal sealed class Game : IDisposable
	{
		private readonly string _prefsFile = Path.Combine(Path.GetTempPath(), "desertwars-prefs-" + Guid.NewGuid().ToString("N") + ".json");
		private readonly StringWriter _output = new StringWriter();
		private readonly StringWriter _log = new StringWriter();
		private readonly TextWriter _console = Console.Error;
		private readonly Host.Player _player;

		public Game(S.UserProfile profile = null)
		{
			Console.SetError(_log);
			PlayerPrefs.DeleteAll();
			PlayerPrefs.FilePath = _prefsFile;
			if (profile != null)
				PlayerPrefs.SetString(CommandProcessor.ProfilePrefsKey, Convert.ToBase64String(Serializer.Serialize(profile)));
			SceneManager.LoadScene("Main");
			HeadlessPlayer.Advance(1f);
			_player = new Host.Player(_output);
		}

		/// <summary>
		/// The exceptions and errors the game's scripts logged so far.
		/// </summary>
		public string Errors
		{
			get { return _log.ToString(); }
		}

		public T Resolve<T>()
		{
			return ContainerHolder.Container.Resolve<T>();
		}

		/// <summary>
		/// Does the host's command lines and gives what they printed.
		/// </summary>
		public string Do(params string[] lines)
		{
			var start = _output.GetStringBuilder().Length;
			foreach (var line in lines)
				_player.Do(line);
			return _output.ToString().Substring(start);
		}

		public string Screens()
		{
			return Do("screens");
		}

		public void Dispose()
		{
			Console.SetError(_console);
			File.Delete(_prefsFile);
		}
	}
}
