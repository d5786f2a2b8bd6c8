// Stand-in for the game's matchmaker: a TCP server on this machine only, speaking the protocol of
// DraviBex.MatchmakerShared.MatchmakerClientProtocol (frames of a 4-byte little-endian length, a kind
// byte and a MessagePack body). It pairs the players who register by their tier: the first is told
// to host a new match (HostMatch); once the host answers that the match's room is ready, the others
// of that tier are told to join it (JoinMatch), up to the room's seats. A host who refuses or goes
// away passes the match to the next one waiting. The game's frames on this machine run faster than
// the clock: while a player's matching is under way, each frame leaves the network a moment, as
// frames of a real player do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DesertWars.Matchmaker;
using DraviBex.MatchmakerShared;
using MessagePack;
using UnityEngine;

namespace Servers
{
	public class MatchmakerServer : IDisposable
	{
		private const byte Register = 1;
		private const byte HostAnswer = 2;
		private const byte HostMatch = 10;
		private const byte JoinMatch = 11;
		private const byte Stats = 13;

		/// <summary>
		/// The seats of a match: as many players as a battle room takes.
		/// </summary>
		private const int Seats = 6;

		/// <summary>
		/// Milliseconds a frame leaves the network while a matching is under way.
		/// </summary>
		private const int FrameMilliseconds = 2;

		private readonly TcpListener _listener;
		private readonly TextWriter _log;
		private readonly object _lock = new object();
		private readonly List<Match> _matches = new List<Match>();
		private readonly List<Client> _clients = new List<Client>();
		// Match ids name the Photon rooms: never the same twice in a run, whatever matchmaker made them.
		private static long _lastMatchId = DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond;

		private class Client
		{
			public TcpClient Tcp;
			public Stream Stream;
			public DesertWarsMatchmakerRequest Request;
			public Match Match;
		}

		private class Match
		{
			public long Id;
			public int Tier;
			public Client Host;
			public bool Ready;
			public readonly List<Client> Players = new List<Client>();
		}

		/// <summary>
		/// Listens at the address of the game's config, "ip:port", which must be this machine's.
		/// </summary>
		public MatchmakerServer(string address, TextWriter log)
		{
			var parts = address.Split(':');
			var ip = IPAddress.Parse(parts[0]);
			if (!IPAddress.IsLoopback(ip))
				throw new ArgumentException("The matchmaker's stand-in listens on this machine only: " + address);
			_log = log;
			_listener = new TcpListener(ip, int.Parse(parts[1]));
			_listener.Start();
			new Thread(Accept) { IsBackground = true, Name = "MatchmakerServer" }.Start();
			HeadlessPlayer.OnFrame += Pace;
		}

		public void Dispose()
		{
			HeadlessPlayer.OnFrame -= Pace;
			_listener.Stop();
			lock (_lock)
			{
				foreach (var client in _clients.ToList())
					client.Tcp.Close();
			}
		}

		/// <summary>
		/// Each frame, while a player connects, waits for a match or for its host's room, the frame
		/// lasts a moment of real time.
		/// </summary>
		private void Pace()
		{
			bool underWay;
			lock (_lock)
				underWay = _listener.Pending() || _clients.Any(c => c.Match == null || !c.Match.Ready);
			if (underWay)
				Thread.Sleep(FrameMilliseconds);
		}

		private void Accept()
		{
			while (true)
			{
				TcpClient tcp;
				try
				{
					tcp = _listener.AcceptTcpClient();
				}
				catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
				{
					return;
				}
				var client = new Client { Tcp = tcp, Stream = tcp.GetStream() };
				lock (_lock)
					_clients.Add(client);
				new Thread(() => Serve(client)) { IsBackground = true, Name = "MatchmakerClient" }.Start();
			}
		}

		private void Serve(Client client)
		{
			var reader = new BinaryReader(client.Stream);
			try
			{
				while (true)
				{
					var length = reader.ReadInt32();
					var kind = reader.ReadByte();
					var body = reader.ReadBytes(length - 1);
					lock (_lock)
					{
						if (kind == Register)
							OnRegister(client, MessagePackSerializer.Deserialize<ClientMatchmakerRegister<DesertWarsMatchmakerRequest>>(body).MatchParams);
						else if (kind == HostAnswer)
							OnHostAnswer(client, MessagePackSerializer.Deserialize<bool>(body));
					}
				}
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is EndOfStreamException)
			{
			}
			lock (_lock)
			{
				_clients.Remove(client);
				Leave(client);
			}
			client.Tcp.Close();
		}

		/// <summary>
		/// A player to match: into a ready match of the tier with a free seat, or to wait for one
		/// that is being hosted, or else to host a new one.
		/// </summary>
		private void OnRegister(Client client, DesertWarsMatchmakerRequest request)
		{
			client.Request = request;
			var match = _matches.FirstOrDefault(m => m.Tier == request.Tier && m.Players.Count < Seats);
			if (match == null)
			{
				match = new Match { Id = Interlocked.Increment(ref _lastMatchId), Tier = request.Tier, Host = client };
				_matches.Add(match);
				match.Players.Add(client);
				client.Match = match;
				Print("player {0} (tier {1}) hosts match {2}", request.PlayerId, request.Tier, match.Id);
				Send(client, HostMatch, MessagePackSerializer.Serialize(new DesertWarsMatch { Id = match.Id }));
			}
			else
			{
				match.Players.Add(client);
				client.Match = match;
				if (match.Ready)
					TellToJoin(client, match);
				else
					Print("player {0} (tier {1}) waits for match {2}", request.PlayerId, request.Tier, match.Id);
			}
			var stats = new MatchingStats { PlayersInQueue = _matches.Where(m => !m.Ready).Sum(m => m.Players.Count) };
			Send(client, Stats, MessagePackSerializer.Serialize(stats));
		}

		private void OnHostAnswer(Client client, bool accepted)
		{
			var match = client.Match;
			if (match == null || match.Host != client)
				return;
			if (!accepted)
			{
				Print("player {0} does not host match {1}", client.Request.PlayerId, match.Id);
				Leave(client);
				return;
			}
			match.Ready = true;
			Print("match {0} is ready", match.Id);
			foreach (var player in match.Players.Where(p => p != client))
				TellToJoin(player, match);
		}

		private void TellToJoin(Client client, Match match)
		{
			Print("player {0} joins match {1}", client.Request.PlayerId, match.Id);
			Send(client, JoinMatch, MessagePackSerializer.Serialize(new DesertWarsMatch { Id = match.Id }));
		}

		/// <summary>
		/// A player gone from a match; a host who had not got the room ready hands it on.
		/// </summary>
		private void Leave(Client client)
		{
			var match = client.Match;
			if (match == null)
				return;
			client.Match = null;
			match.Players.Remove(client);
			if (match.Players.Count == 0)
			{
				_matches.Remove(match);
				return;
			}
			if (match.Host == client && !match.Ready)
			{
				match.Host = match.Players[0];
				Print("player {0} hosts match {1}", match.Host.Request.PlayerId, match.Id);
				Send(match.Host, HostMatch, MessagePackSerializer.Serialize(new DesertWarsMatch { Id = match.Id }));
			}
		}

		private void Send(Client client, byte kind, byte[] body)
		{
			try
			{
				var writer = new BinaryWriter(client.Stream);
				writer.Write(body.Length + 1);
				writer.Write(kind);
				writer.Write(body);
				writer.Flush();
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException)
			{
			}
		}

		private void Print(string format, params object[] args)
		{
			_log.WriteLine("Matchmaker: " + string.Format(format, args));
		}
	}
}
