using System;
using UnityEngine;

namespace DraviBex.ChatClient {
	/// <summary>
	/// The game's chat: joins a channel under the player's name and sends and receives its messages.
	/// No chat server is reached from this build: the channel is kept on this machine, and a message
	/// sent comes back to it as the server would send it to everyone in the channel.
	/// </summary>
	public class ChatClientUnity : MonoBehaviour {
		private string _playerName;
		private string _host;
		private int _port;
		private string _channel;

		public event Action OnInit;
		public event Action OnConnected;
		public event Action OnDisconnected;
		public event Action<string> OnJoinChannel;
		public event Action<string> OnLeaveChannel;
		/// <summary>
		/// A message received: who sent it and its text.
		/// </summary>
		public event Action<string, string> OnReceiveMessage;
		public event Action<ChatMessage> OnReceiveChannelMessage;

		/// <summary>
		/// Set once the client is ready to be given its player and server (Init).
		/// </summary>
		public bool Inited { get; private set; }

		private void Start() {
			Inited = true;
			if (OnInit != null) {
				OnInit();
			}
		}

		public void Init(string playerName, string host, int port) {
			_playerName = playerName;
			_host = host;
			_port = port;
		}

		/// <summary>
		/// Connects to the chat and joins the channel as the player of that id.
		/// </summary>
		public void Connect(string channel, Guid playerId) {
			Debug.Log("Chat: " + _playerName + " joins " + channel + " (no chat server at " + _host + ":" + _port + ", the channel is local)");
			_channel = channel;
			if (OnConnected != null) {
				OnConnected();
			}
			if (OnJoinChannel != null) {
				OnJoinChannel(channel);
			}
		}

		/// <summary>
		/// Sends the message to the channel joined; onResult tells whether it was sent.
		/// </summary>
		public void SendChatMessage(string message, Action<bool> onResult) {
			if (_channel == null) {
				onResult(false);
				return;
			}

			if (OnReceiveMessage != null) {
				OnReceiveMessage(_playerName, message);
			}
			if (OnReceiveChannelMessage != null) {
				OnReceiveChannelMessage(new ChatMessage { Channel = _channel, Sender = _playerName, Text = message });
			}
			onResult(true);
		}
	}
}
