/*
 * Holds the matchmaking client's current state and a fixed table of allowed (state, event) to
 * next-state transitions, built in the constructor. ProcessEvent looks up the pair and ignores
 * events with no entry; otherwise it switches state, logs the change and calls EnterState. The
 * success path runs None, WaitForConnect, Connecting, Requesting, RequestSent, then either
 * Hosting, WaitJoin, None or Joining, None. Each state from Connecting onward can fall to Error,
 * and ErrorReported returns Error to None.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DesertWars
{
    internal class MatchmakerClientFSM
    {
        public enum MatchmakerClientState
        {
            None,
            WaitForConnect,
            Connecting,
            Requesting,
            RequestSent,
            Hosting,
            Joining,
            WaitJoin,
            Error
        }

        public enum MatchmakerClientEvent
        {
            Connect,
            Connected,
            Sent,
            Host,
            Join,
            Error,
            ErrorReported,
            /// <summary>
            /// Kick has no entry in the transition table, so processing it changes nothing.
            /// </summary>
            Kick,
            
            Inited
        }

        /// <summary>
        /// Starts at None, the enum's default value.
        /// </summary>
        public MatchmakerClientState State { get; private set; }

        private Dictionary<string, MatchmakerClientState> _transitions = new Dictionary<string, MatchmakerClientState>();

        /// <summary>
        /// Called after State has already changed. The no-op default lets ProcessEvent invoke it
        /// without a null check.
        /// </summary>
        public Action<MatchmakerClientState> EnterState = _ => { };

        public MatchmakerClientFSM()
        {
            MakeTransition(MatchmakerClientState.None, MatchmakerClientEvent.Connect, MatchmakerClientState.Connecting);
            MakeTransition(MatchmakerClientState.None, MatchmakerClientEvent.Inited, MatchmakerClientState.WaitForConnect);

            MakeTransition(MatchmakerClientState.WaitForConnect, MatchmakerClientEvent.Connect, MatchmakerClientState.Connecting);

            MakeTransition(MatchmakerClientState.Connecting, MatchmakerClientEvent.Connected, MatchmakerClientState.Requesting);
            MakeTransition(MatchmakerClientState.Connecting, MatchmakerClientEvent.Error, MatchmakerClientState.Error);

            MakeTransition(MatchmakerClientState.Requesting, MatchmakerClientEvent.Sent, MatchmakerClientState.RequestSent);
            MakeTransition(MatchmakerClientState.Requesting, MatchmakerClientEvent.Error, MatchmakerClientState.Error);

            MakeTransition(MatchmakerClientState.RequestSent, MatchmakerClientEvent.Host, MatchmakerClientState.Hosting);
            MakeTransition(MatchmakerClientState.RequestSent, MatchmakerClientEvent.Join, MatchmakerClientState.Joining);
            MakeTransition(MatchmakerClientState.RequestSent, MatchmakerClientEvent.Error, MatchmakerClientState.Error);
            
            MakeTransition(MatchmakerClientState.Hosting, MatchmakerClientEvent.Sent, MatchmakerClientState.WaitJoin);
            MakeTransition(MatchmakerClientState.Hosting, MatchmakerClientEvent.Error, MatchmakerClientState.Error);
            
            
            MakeTransition(MatchmakerClientState.WaitJoin, MatchmakerClientEvent.Join, MatchmakerClientState.None);
            MakeTransition(MatchmakerClientState.WaitJoin, MatchmakerClientEvent.Error, MatchmakerClientState.Error);

            
            MakeTransition(MatchmakerClientState.Joining, MatchmakerClientEvent.Sent, MatchmakerClientState.None);
            MakeTransition(MatchmakerClientState.Joining, MatchmakerClientEvent.Error, MatchmakerClientState.Error);

            MakeTransition(MatchmakerClientState.Error, MatchmakerClientEvent.ErrorReported, MatchmakerClientState.None);
        }

        private string GetKey(MatchmakerClientState curState, MatchmakerClientEvent evt)
        {
            // The key is the two enum numbers written as decimal text; for example, Connecting (2)
            // with Connected (1) gives "21". Keys stay unique only while both enums have fewer
            // than ten members, since "1"+"10" and "11"+"0" would produce the same key.
            return string.Empty + (int) curState + (int) evt;
        }

        private void MakeTransition(MatchmakerClientState curState, MatchmakerClientEvent evt, MatchmakerClientState finalState)
        {
            // Dictionary.Add throws if the same state and event pair is registered twice.
            _transitions.Add(GetKey(curState, evt), finalState);
        }

        public void ProcessEvent(MatchmakerClientEvent evt)
        {
            var key = GetKey(State, evt);
            MatchmakerClientState nextState;
            // Events with no entry for the current state are dropped silently, without logging.
            if (!_transitions.TryGetValue(key, out nextState))
            {
                return;
            }

            Debug.Log("State transition " + State + "->" + nextState + " on event " + evt);
            State = nextState;
            EnterState(nextState);
        }
    }
}
