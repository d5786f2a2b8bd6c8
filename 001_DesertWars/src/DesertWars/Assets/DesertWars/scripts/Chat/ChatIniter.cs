/*
 * Sets up a chat session once the ChatClientUnity component on the same object is ready, logs its
 * connection, channel and incoming-message events, and sends a message every six seconds. Start
 * calls OnChatInited directly if the client is already Inited, and otherwise defers it to the
 * OnInit event. OnChatInited calls Init, wires the handlers, calls Connect, and then starts
 * RepeatMessages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using log4net;
using DraviBex.ChatClient;
using UnityEngine;

namespace DesertWars.Assets.DesertWars.scripts.Chat
{
    public class ChatIniter : MonoBehaviour
    {
        ILog _log = LogManager.GetLogger(typeof(ChatIniter));
        private ChatClientUnity _chat;

        void Start()
        {
            _chat = GetComponent<ChatClientUnity>();
            if (!_chat.Inited)
            {
                _chat.OnInit += OnChatInited;
            }
            else
            {
                OnChatInited();
            }

        }

        private void OnChatInited()
        {
            _chat.Init("Player11", "localhost", 8001);
            _chat.OnConnected += () => Debug.LogFormat("ChatClient: Connected");
            _chat.OnDisconnected += () => Debug.LogFormat("ChatClient: Disconnected");
            _chat.OnJoinChannel += (s) => Debug.LogFormat("ChatClient: Joined channel {0}", s);
            _chat.OnLeaveChannel += (s) => Debug.LogFormat("ChatClient: Left channel {0}", s);
            _chat.OnReceiveMessage += OnRecieveMessage;
            _chat.Connect("main", Guid.NewGuid());
            StartCoroutine(RepeatMessages());

        }

        private IEnumerator RepeatMessages()
        {
            // Runs until Unity stops the coroutine, for example when this object is destroyed or
            // deactivated.
            for (;;)
            {
                yield return new WaitForSeconds(6f);
                // With Time.time at 12.5, the message is "12.5P1".
                string msg = string.Concat(Time.time, "P1");
                _chat.SendChatMessage(msg, (x) => Debug.Log("result fro sending " + msg + " is " + x));
            }
            
            
        }

        private void OnRecieveMessage(string arg1, string arg2)
        {
            Debug.Log("Atata " + arg1 + " mes " + arg2);
        }
    }
}
