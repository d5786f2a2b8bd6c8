/*
 * Drives a Unity client through TCP matchmaking before it joins a Photon room. When matchmaking is
 * enabled, Start turns off automatic Photon connection, and Update then polls MatchmakerClientFSM
 * every frame: connect, register the player's id and tier, then wait for the matchmaker's host or
 * join callback. Those callbacks only record the match and fire an event. Update does the actual
 * work: it fills RoomId on ConnectAndJoinToGrabPoints, re-enables AutoConnect, and watches
 * PunState. Any error or kick disposes the TCP client and hands Photon back to automatic
 * connection.
 */
using System;
using DesertWars.Matchmaker;
using DraviBex.ClientConfig;
using DraviBex.MatchmakerShared;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
    [RequireComponent(typeof(ConnectAndJoinToGrabPoints))]
    internal class MatchmakerClient : MonoBehaviour
    {
        /// <summary>
        /// Seconds allowed in Connecting before the attempt is treated as timed out.
        /// </summary>
        [SerializeField] private float _ConnectionTimeout = 5f;

        private MatchmakerClientProtocol<DesertWarsMatchmakerRequest, DesertWarsMatch, MatchingStats> _client;

        private ConnectAndJoinToGrabPoints _photonConnection;

        private bool _joinReceived;

        private string _error;

        private MatchmakerClientFSM _fsm;

        private float _stateTime;

        [Dependency]
        private RequestQueue _requestQueue;

        [Dependency]
        private ExperienceModule _experienceModule;

        [Dependency]
        private Config _config;

        private KickReason _kickReason;

        private JoinMatchPromise<DesertWarsMatch> _hostMatchPromise;

        private DesertWarsMatch _match;

        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);
            _photonConnection = GetComponent<ConnectAndJoinToGrabPoints>();
            // With matchmaking off, Photon connects on its own and Update does nothing.
            _photonConnection.AutoConnect = !_config.UseMatchmaker;
            _fsm = new MatchmakerClientFSM();
            // Each transition resets the per-state timer that the Connecting timeout reads.
            _fsm.EnterState += state => { _stateTime = 0; };
            if (_config.UseMatchmaker)
            {
                _fsm.ProcessEvent(MatchmakerClientFSM.MatchmakerClientEvent.Inited);
            }
        }

        private void Update()
        {
            if (!_config.UseMatchmaker)
                return;
            // Polling waits until GameModePicker reports the mode switch, so no matchmaking
            // traffic starts before then.
            if (!GameModePicker.IsGameModeSwitched)
                return;
            
            switch (_fsm.State)
            {
                // None has no work here. Inited is raised only in Start, so once the machine
                // returns to None this client stays idle.
                case MatchmakerClientFSM.MatchmakerClientState.None: break;
                case MatchmakerClientFSM.MatchmakerClientState.WaitForConnect: {
                    Connect();
                    _fsm.ProcessEvent(MatchmakerClientFSM.MatchmakerClientEvent.Connect);
                    _stateTime = 0;
                } break;
                case MatchmakerClientFSM.MatchmakerClientState.Connecting: {
                    _stateTime += Time.deltaTime;
                    // CanWrite is polled each frame. Success moves to Requesting; otherwise, after
                    // _ConnectionTimeout seconds of accumulated frame time, the Error state is
                    // entered.
                    if (_client != null && _client.CanWrite)
                    {
                        _fsm.ProcessEvent(MatchmakerClientFSM.MatchmakerClientEvent.Connected);
                    }
                    else if (_stateTime >= _ConnectionTimeout)
                    {
                        _error = "MM: Connection timed out";
                        _fsm.ProcessEvent(MatchmakerClientFSM.MatchmakerClientEvent.Error);
                    }
                    
                } break;
                case MatchmakerClientFSM.MatchmakerClientState.Requesting: {
                    // Registration goes out once, because the Sent event moves the machine to
                    // RequestSent in the same frame. It then waits there for OnHostMatch,
                    // OnJoinMatch or OnKicked.
                    _client.Register(new ClientMatchmakerRegister<DesertWarsMatchmakerRequest>
                    {
                        MatchParams = new DesertWarsMatchmakerRequest
                        {
                            PlayerId = _requestQueue.PlayerId,
                            Tier = _experienceModule.Tier
                        }
                    });
                    _fsm.ProcessEvent(MatchmakerClientFSM.MatchmakerClientEvent.Sent);
                } break;
                case MatchmakerClientFSM.MatchmakerClientState.RequestSent: break;
                case MatchmakerClientFSM.MatchmakerClientState.Hosting: {
                    // AutoConnect also acts as a marker. While it is false, the room settings are
                    // applied once; after that the branch waits on PunState and answers the stored
                    // promise with true only after the Photon room exists.
                    if (!_photonConnection.AutoConnect)
                    {
                        _photonConnection.IsHost = true;
                        _photonConnection.RoomId = _hostMatchPromise.Match.Id.ToString();
                        _photonConnection.AutoConnect = true;
                    }
                    else if (_photonConnection.PunState == ConnectAndJoinToGrabPoints.State.RoomCreated ||
                             _photonConnection.PunState == ConnectAndJoinToGrabPoints.State.RoomJoined)
                    {
                        _hostMatchPromise.TryAnswer(true);
                        _hostMatchPromise = null;
                        _fsm.ProcessEvent(MatchmakerClientFSM.MatchmakerClientEvent.Sent);
                    }
                } break;
                case MatchmakerClientFSM.MatchmakerClientState.Joining: {
                     // Follows the same pattern as Hosting but without IsHost. Reaching RoomJoined
                     // ends matchmaking by moving to None.
                     if (!_photonConnection.AutoConnect)
                     {
                         _photonConnection.RoomId = _match.Id.ToString();
                         _photonConnection.AutoConnect = true;
                     }
                     else if (_photonConnection.PunState == ConnectAndJoinToGrabPoints.State.RoomJoined)
                     {
                         _fsm.ProcessEvent(MatchmakerClientFSM.MatchmakerClientEvent.Sent);
                     }
                } break;
                case MatchmakerClientFSM.MatchmakerClientState.WaitJoin: break;
                case MatchmakerClientFSM.MatchmakerClientState.Error: {
                    // Error lasts one frame: the TCP client is dropped and Photon is switched back
                    // to automatic connection before ErrorReported returns the machine to None.
                    if (_error != null)
                    {
                        Debug.Log(_error);
                    }
                    Disconnect();
                    _photonConnection.AutoConnect = true;
                    _fsm.ProcessEvent(MatchmakerClientFSM.MatchmakerClientEvent.ErrorReported);
                } break;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        private void OnApplicationPause(bool paused)
        {
            // A pause matters only when Photon has lost its connection. The matchmaker link is
            // dropped then, but only a pending request in RequestSent becomes an error.
            if (!PhotonNetwork.connected)
            {
                Disconnect();
                if (_fsm != null && _fsm.State == MatchmakerClientFSM.MatchmakerClientState.RequestSent)
                {
                    _error = "MM: Connection dropped on pause while waiting for an answer";
                    _fsm.ProcessEvent(MatchmakerClientFSM.MatchmakerClientEvent.Error);
                }
            }
        }

        private void OnDestroy()
        {
            Disconnect();
        }

        public void Connect()
        {
            Debug.Log("MM: Connect");
            if (_client != null)
            {
                // Any existing client is disposed first, so only one TCP connection and one set of
                // handlers is live at a time.
                Disconnect();
                if (_client != null)
                {
                    Debug.LogError("MM: client cant be disposed", this);
                    return;
                }
            }
            // MatchmakerURL must be in host:port form. Without a colon, splitData[1] throws; a
            // non-numeric port makes int.Parse throw.
            var splitData = _config.MatchmakerURL.Split(':');
            var ip = splitData[0];
            var port = int.Parse(splitData[1]);
            _client = MatchmakerClientFactory.CreateTcp<DesertWarsMatchmakerRequest, DesertWarsMatch, MatchingStats>(ip, port);
            _client.OnHostMatch += OnHostMatch;
            _client.OnJoinMatch += OnJoinMatch;
            _client.OnKicked += OnKicked;
        }

        private bool? OnHostMatch(JoinMatchPromise<DesertWarsMatch> response)
        {
            // Returns null and keeps the promise; Update answers it later, once the Photon room is
            // ready.
            _hostMatchPromise = response;
            _fsm.ProcessEvent(MatchmakerClientFSM.MatchmakerClientEvent.Host);
            return null;
        }

        private bool OnJoinMatch(DesertWarsMatch match)
        {
            // Stored for Update, which uses its Id as the Photon room id.
            _match = match;
            _fsm.ProcessEvent(MatchmakerClientFSM.MatchmakerClientEvent.Join);
            return false;
        }

        private void OnKicked(KickReason kickReason)
        {
            _kickReason = kickReason;
            _error = "MM: Kicked. Reason: " + kickReason + " State: " + _fsm.State;
            // The state machine ignores this event in states with no Error transition, namely
            // None, WaitForConnect and Error.
            _fsm.ProcessEvent(MatchmakerClientFSM.MatchmakerClientEvent.Error);
        }

        private void Disconnect()
        {
            Debug.Log("MM: Disconnect");
            
            try {
                // Dispose failures are logged and swallowed, so _client is cleared in every case.
                _client?.Dispose();
            } catch (Exception ex) {
                Debug.LogError(ex, this);
            }
            _client = null;
        }
    }
}
