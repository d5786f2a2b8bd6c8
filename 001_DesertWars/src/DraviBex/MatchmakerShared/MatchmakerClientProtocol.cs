using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using DraviBex.Utils;
using MessagePack;
using UnityDI;
using UnityEngine;

namespace DraviBex.MatchmakerShared {
	/// <summary>
	/// The client's end of the matchmaker's TCP protocol. Each message is a frame: its length
	/// (4 bytes, little-endian, counting what follows), its kind (1 byte) and its MessagePack body.
	/// Client to matchmaker: Register (ClientMatchmakerRegister of the request), HostAnswer (bool).
	/// Matchmaker to client: HostMatch (the match to host, answered with HostAnswer), JoinMatch
	/// (the match to join), Kicked (KickReason), Stats (the stats). Frames are read on a thread of
	/// their own and handled on the game's frame loop.
	/// </summary>
	public class MatchmakerClientProtocol<TRequest, TMatch, TStats> : IDisposable {
		private enum Kind : byte {
			Register = 1,
			HostAnswer = 2,
			HostMatch = 10,
			JoinMatch = 11,
			Kicked = 12,
			Stats = 13
		}

		private readonly TcpClient _tcp = new TcpClient();
		private readonly Queue<KeyValuePair<Kind, byte[]>> _received = new Queue<KeyValuePair<Kind, byte[]>>();
		private readonly object _writeLock = new object();
		private NetworkStream _stream;
		private volatile bool _disposed;

		/// <summary>
		/// Offers the match to host. The answer returned is sent at once; null leaves it to the
		/// promise.
		/// </summary>
		public event Func<JoinMatchPromise<TMatch>, bool?> OnHostMatch;

		/// <summary>
		/// The match to join. Returning true ends the client's time with the matchmaker (the
		/// connection is closed); false stays connected.
		/// </summary>
		public event Func<TMatch, bool> OnJoinMatch;

		public event Action<KickReason> OnKicked;

		public TStats Stats { get; private set; }

		public MatchmakerClientProtocol(string ip, int port) {
			_tcp.BeginConnect(ip, port, OnConnected, null);
			ContainerHolder.Container.Resolve<UpdateProvider>().StartCoroutine(Dispatch());
		}

		public bool CanWrite {
			get { return !_disposed && _stream != null && _tcp.Connected; }
		}

		public void Register(ClientMatchmakerRegister<TRequest> register) {
			Send(Kind.Register, MessagePackSerializer.Serialize(register));
		}

		public void Dispose() {
			if (_disposed) {
				return;
			}
			_disposed = true;
			_tcp.Close();
		}

		private void OnConnected(IAsyncResult result) {
			try {
				_tcp.EndConnect(result);
				_stream = _tcp.GetStream();
				new Thread(Read) { IsBackground = true, Name = "Matchmaker" }.Start();
			}
			catch (Exception ex) {
				if (!_disposed) {
					Debug.LogWarning("MM: can't connect: " + ex.Message);
				}
			}
		}

		private void Read() {
			var reader = new BinaryReader(_stream);
			try {
				while (!_disposed) {
					int length = reader.ReadInt32();
					var kind = (Kind)reader.ReadByte();
					byte[] body = reader.ReadBytes(length - 1);
					lock (_received) {
						_received.Enqueue(new KeyValuePair<Kind, byte[]>(kind, body));
					}
				}
			}
			catch (Exception ex) {
				if (!_disposed) {
					Debug.LogWarning("MM: connection lost: " + ex.Message);
				}
			}
		}

		private bool Send(Kind kind, byte[] body) {
			if (!CanWrite) {
				return false;
			}
			try {
				lock (_writeLock) {
					var writer = new BinaryWriter(_stream);
					writer.Write(body.Length + 1);
					writer.Write((byte)kind);
					writer.Write(body);
					writer.Flush();
				}
				return true;
			}
			catch (IOException ex) {
				Debug.LogWarning("MM: can't send: " + ex.Message);
				return false;
			}
		}

		private IEnumerator Dispatch() {
			while (!_disposed) {
				while (true) {
					KeyValuePair<Kind, byte[]> message;
					lock (_received) {
						if (_received.Count == 0) {
							break;
						}
						message = _received.Dequeue();
					}
					Handle(message.Key, message.Value);
				}
				yield return null;
			}
		}

		private void Handle(Kind kind, byte[] body) {
			switch (kind) {
				case Kind.HostMatch: {
					var promise = new JoinMatchPromise<TMatch>(MessagePackSerializer.Deserialize<TMatch>(body),
						accept => Send(Kind.HostAnswer, MessagePackSerializer.Serialize(accept)));
					bool? answer = OnHostMatch != null ? OnHostMatch(promise) : false;
					if (answer.HasValue) {
						promise.TryAnswer(answer.Value);
					}
				} break;
				case Kind.JoinMatch: {
					var match = MessagePackSerializer.Deserialize<TMatch>(body);
					if (OnJoinMatch != null && OnJoinMatch(match)) {
						Dispose();
					}
				} break;
				case Kind.Kicked: {
					var reason = MessagePackSerializer.Deserialize<KickReason>(body);
					if (OnKicked != null) {
						OnKicked(reason);
					}
				} break;
				case Kind.Stats: {
					Stats = MessagePackSerializer.Deserialize<TStats>(body);
				} break;
				default:
					Debug.LogWarning("MM: unknown message " + kind);
					break;
			}
		}
	}
}
