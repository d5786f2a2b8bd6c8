/*
 * Shows a chat channel's messages as one growing text, each on its own line as "Sender: Text", and
 * sends what the player typed. The receive handler is attached only while the screen is enabled,
 * so messages that arrive while it is disabled never reach the log.
 */
using System.Text;
using DraviBex.ChatClient;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The chat: the messages received while it is open, and a field to send one.
	/// </summary>
	public class ChatScreen : MonoBehaviour {
		[Dependency]
		private Gui _gui;
		[Dependency]
		private ChatClientUnity _chat;

		[SerializeField]
		private TextMeshProUGUI _messages;
		[SerializeField]
		private TMP_InputField _input;

		private readonly StringBuilder _log = new StringBuilder();

		private void Awake() {
			// Awake runs before OnEnable, so _chat is set by the time the handler is attached.
			ContainerHolder.Container.BuildUp(this);
		}

		private void OnEnable() {
			_chat.OnReceiveChannelMessage += OnReceiveMessage;
		}

		private void OnDisable() {
			_chat.OnReceiveChannelMessage -= OnReceiveMessage;
		}

		private void OnReceiveMessage(ChatMessage message) {
			_log.Append(message.Sender).Append(": ").Append(message.Text).Append('\n');
			_messages.SetText(_log);
		}

		public void Send() {
			if (string.IsNullOrEmpty(_input.text)) {
				return;
			}

			// The field is cleared only when the send is reported done, so a failed send keeps the
			// text for another try.
			_chat.SendChatMessage(_input.text, sent => {
				if (sent) {
					_input.text = string.Empty;
				}
			});
		}

		public void Close() {
			_gui.Close(gameObject);
		}
	}
}
