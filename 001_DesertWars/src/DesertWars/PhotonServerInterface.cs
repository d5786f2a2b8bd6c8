/*
 * Receives server messages sent as Photon events, puts them back in serial order, and passes them
 * to subscribers of OnServerMessage. It also sends client messages to the server. OnEventCall
 * handles only event code PhotonServerMessageID. It unpacks a MessagePack byte array and then
 * checks SerialNumber against NextSerialNumber: it dispatches the message, drops it, or caches it
 * in _serverMessagesCached. Start subscribes to PhotonNetwork.OnEventCall and calls
 * ResetMessagesQueue, so the numbering starts at 1. Messages with SerialNumber 0 skip the ordering
 * and are dispatched at once.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;

namespace DesertWars
{
    public class PhotonServerInterface : MonoBehaviour
    {
        public const int PhotonServerMessageID = 10;
        private const int PhotonClientMessageID = 11;

        /// <summary>
        /// The empty-lambda initializer means ServerMessage(...) can be invoked with no subscribers
        /// without a null check.
        /// </summary>
        private event Action<DesertWarsServerMessage> ServerMessage = message => { };

        /// <summary>
        /// Holds messages that arrived ahead of NextSerialNumber, in whatever order they came.
        /// </summary>
        private List<DesertWarsServerMessage> _serverMessagesCached = new List<DesertWarsServerMessage>();

        public event Action<DesertWarsServerMessage> OnServerMessage
        {
            add
            {
                ServerMessage += value;
            }
            remove
            {
                ServerMessage -= value;
            }
        }

        /// <summary>
        /// The serial expected next. Only OnEventCall advances it, and only by one for each
        /// in-order or released cached message.
        /// </summary>
        public int NextSerialNumber { get; private set; }

        private void Start()
        {
            PhotonNetwork.OnEventCall += OnEventCall;
            // Done after subscribing, so the first message is checked against a NextSerialNumber
            // of 1.
            ResetMessagesQueue();
        }

        private void OnDestroy()
        {
            PhotonNetwork.OnEventCall -= OnEventCall;
        }

        public static void SendMessageToServer(DesertWarsClientMessage message)
        {
            // The message is MessagePack-serialized under event code PhotonClientMessageID, and
            // the true argument asks PUN for reliable delivery.
            PhotonNetwork.RaiseEvent(PhotonClientMessageID, MessagePackSerializer.Serialize(message), true, RaiseEventOptions.Default);
        }

        /// <summary>
        /// Dropping the cache also discards any early messages held so far, so they will never be
        /// dispatched.
        /// </summary>
        public void ResetMessagesQueue()
        {
            NextSerialNumber = 1;
            _serverMessagesCached.Clear();
        }

        private void OnEventCall(byte eventCode, object content, int senderId)
        {
            if (eventCode != PhotonServerMessageID)
                return;

            // The content must be a Dictionary<byte, object> holding a byte[] at key 0, or these
            // casts throw.
            var hash = (Dictionary<byte, object>) content;
            var bytes = (byte[]) hash[0];
            var message = MessagePackSerializer.Deserialize<DesertWarsServerMessage>(bytes);
            Debug.LogWarningFormat("message {0}: {1}", message.SerialNumber, GetMessagetype(message));
            
            // A serial of 0 marks an unsequenced message: it is dispatched without touching
            // NextSerialNumber, but the drain loop below still runs afterwards.
            if (message.SerialNumber != 0)
            {
                // With NextSerialNumber at 5, a message numbered 3 was already dispatched, so it
                // is ignored here.
                if (message.SerialNumber < NextSerialNumber)
                {
                    Debug.LogWarning("duplicate message");
                    return;
                }

                if (message.SerialNumber > NextSerialNumber)
                {
                    Debug.LogWarning("DELAYED message");
                    _serverMessagesCached.Add(message);
                    return;
                }
                else
                {
                    Debug.LogWarning("normal message");
                }

                // Reached only when SerialNumber equals NextSerialNumber, because the two branches
                // above return.
                NextSerialNumber++;
            }

            ServerMessage(message);

            // After each dispatch, this releases cached messages that are now next. For example,
            // with next 3 and cached 5 and 4, receiving 3 dispatches 3, 4 and 5 and leaves next at
            // 6.
            DesertWarsServerMessage cachedMessage;
            while ((cachedMessage = _serverMessagesCached.Find(cached => cached.SerialNumber == NextSerialNumber)) != null)
            {
                _serverMessagesCached.Remove(cachedMessage);
                Debug.LogWarningFormat("APPLIED message {0}: {1}", cachedMessage.SerialNumber, GetMessagetype(cachedMessage));
                ServerMessage(cachedMessage);
                NextSerialNumber++;
            }
        }

        /// <summary>
        /// Uses reflection over the public fields of DesertWarsServerMessage to return the name of
        /// the first non-null field other than SerialNumber, or an empty string. The result is used
        /// only in log text.
        /// </summary>
        private string GetMessagetype(DesertWarsServerMessage message)
        {
            var fields = typeof(DesertWarsServerMessage).GetFields();
            foreach (var field in fields)
            {
                if (field.Name == "SerialNumber")
                    continue;
                var value = field.GetValue(message);
                if (value != null)
                    return field.Name;
            }
            return string.Empty;
        }
    }
}
