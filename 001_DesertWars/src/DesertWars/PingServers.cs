using System.Collections.Generic;
using System.Net.NetworkInformation;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The game servers to play on and the nearest of them: on first use each is pinged once, and
	/// the one that answers fastest is taken. A server that does not answer in PingTimeout counts
	/// as infinitely far.
	/// </summary>
	public static class PingServers {
		private const int PingTimeout = 1000;

		public class ServerDescription {
			public string Uri;
			public int Port;
		}

		/// <summary>
		/// The servers to choose from; by default the one of this machine.
		/// </summary>
		public static List<ServerDescription> Servers = new List<ServerDescription> {
			new ServerDescription { Uri = "127.0.0.1", Port = 5055 }
		};

		private static ServerDescription _nearest;
		private static int _currentPing;

		public static ServerDescription PhotonServerDescription {
			get {
				if (_nearest == null) {
					ChooseNearest();
				}
				return _nearest;
			}
		}

		/// <summary>
		/// The round trip to the chosen server, in milliseconds.
		/// </summary>
		public static int CurrentPing {
			get {
				if (_nearest == null) {
					ChooseNearest();
				}
				return _currentPing;
			}
		}

		private static void ChooseNearest() {
			_currentPing = int.MaxValue;
			foreach (var server in Servers) {
				int ping = Measure(server);
				if (_nearest == null || ping < _currentPing) {
					_nearest = server;
					_currentPing = ping;
				}
			}
			Debug.Log("Game server " + _nearest.Uri + ":" + _nearest.Port + ", ping " + _currentPing);
		}

		private static int Measure(ServerDescription server) {
			try {
				using (var ping = new System.Net.NetworkInformation.Ping()) {
					var reply = ping.Send(server.Uri, PingTimeout);
					if (reply.Status == IPStatus.Success) {
						return (int)reply.RoundtripTime;
					}
				}
			}
			catch (PingException) {
			}
			return int.MaxValue;
		}
	}
}
