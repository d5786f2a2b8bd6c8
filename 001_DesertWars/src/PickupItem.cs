/*
 * A networked pickup that moves between two static sets, active and disabled, as it is shown and
 * hidden. When a locally owned car touches it, the master client is asked by RPC to take it; the
 * master reports the pickup to the server and applies it. Other clients see the change through
 * `OnPhotonSerializeView`, which runs `OnPickup` or `OnEnable` when the replicated flag flips.
 * After a pickup the item hides, plays sound and an effect, and is marked disabled 1.5 s later.
 * `Drop`, run on the master, broadcasts `PunRespawn` to re-show it with an impulse. Health pickups
 * also fade a light in on landing and tint it by the picker's team.
 */
using DarkTonic.MasterAudio;
using DesertWars;
using Forge3D;
using DraviBex.QualitySwitcher;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogic.Modules.UserDataModules;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class PickupItem : Photon.MonoBehaviour, IPunObservable
{
    /// <summary>
    /// Invoked with the item's `spawnPointId` on every `OnPickup` that runs.
    /// </summary>
    public static Action<int> PickedUp = (x) => { };
    /// <summary>
    /// Items that are hidden and waiting to be dropped again; `PickupDropOnDestroy` picks its drops
    /// from this set.
    /// </summary>
    public static HashSet<PickupItem> DisabledPickupItems = new HashSet<PickupItem>();
    public static HashSet<PickupItem> AllPickupItems = new HashSet<PickupItem>();

    [Dependency]
    private BattleResultsCollector _battleResultsCollector;
    [Dependency]
    private ScoreboardStateHolder _scoreboardStateHolder;
    [Dependency]
    private PhotonServerInterface _photonServerInterface;
    [Dependency]
    private QualitySettingsManager _qualitySettingsManager;
    [Dependency]
    private ExperienceModule _expModule;

    public PickableType _pickableType = PickableType.Health;

    [SerializeField] private Transform _pickupEffectPrefab;
    [SerializeField] private GameObject _model;

    [SerializeField] private GameObject _trigger;

    [Header("Light")]
    [SerializeField] private ParticleSystem _light;
    [SerializeField] private Transform _lightLowQuality;
    [SerializeField] PickableLightRay _lightLowQualityRay;
    [SerializeField] private Color _baseColor;
    [SerializeField] private Color _pickupColorBlue;
    [SerializeField] private Color _pickupColorRed;

    [SerializeField] private Gradient _baseGrad;
    [SerializeField] private Gradient _blueGrad;
    [SerializeField] private Gradient _redGrad;

    private Rigidbody _rigidbody;

    int maxLightAlpha = 100;
    /// <summary>
    /// On a kill drop the side impulse is 1000 × 0.33 = 330; on any other drop it is doubled to
    /// 660.
    /// </summary>
    private float _impulse = 1000;
    private float _sideImpulseCoeff = 0.33f;

    [NonSerialized]
    public int spawnPointId;

    public Action OnDrop = () => { };

    [NonSerialized]
    public bool IsPickedUp = false;
    /// <summary>
    /// Replicated so that remote clients running `OnPickup` can find the picking car.
    /// </summary>
    private int _lastPickuperViewId;
    /// <summary>
    /// Holds the previous frame's grounded state so `Update` can spot the frame the item lands.
    /// </summary>
    private bool wasGrounded;
    private Team pickedUpTeam;
    /// <summary>
    /// Kept so that `PunRespawn` can cancel a pending hide.
    /// </summary>
    private Coroutine _waitAndDisable;

    public int? OwnerId
    {
        get
        {
            // Takes the first scoreboard player whose `Items` contain this view id. The lookup
            // runs on every access.
            var ownerId = _scoreboardStateHolder.State.Players.FirstOrDefault(plr => plr.Items.Contains(photonView.viewID));

            if (ownerId == null)
            {
                return null;
            }
            else
            {
                return ownerId.UnitId;
            }
        }
    }
    public bool IsGrounded()
    {
        return _rigidbody.velocity.magnitude < 0.1f;
    }

    public void Update()
    {
        var isGrounded = IsGrounded();
        if(_pickableType == PickableType.Health)
        {
            if(isGrounded && !IsPickedUp)
            {
                // On the landing frame the light is reset to invisible, so it always fades in from
                // zero.
                if(!wasGrounded)
                {
                    _light.startColor = new Color(1,1,1,0);
                    _lightLowQuality.localScale = new Vector3(1, 0, 1);
                }
                var dstLightColor = new Color(1, 1, 1, 0.8f);
                // Lerping by `Time.deltaTime` closes that fraction of the remaining gap each
                // frame; at 60 fps that is about 1/60 per frame.
                _light.startColor = Color.Lerp(_light.startColor, dstLightColor, Time.deltaTime);
                _lightLowQuality.localScale = Vector3.Lerp(_lightLowQuality.localScale, Vector3.one, Time.deltaTime);
            }
            if(IsPickedUp)
            {
                // After a pickup the light fades out at twice the fade-in rate.
                _light.startColor = Color.Lerp(_light.startColor, new Color(1, 1, 1, 0), Time.deltaTime * 2);
                _lightLowQuality.localScale = Vector3.Lerp(_lightLowQuality.localScale, new Vector3(1, 0, 1), Time.deltaTime);
            }
        }
        wasGrounded = isGrounded;
    }
    void Awake()
    {
        // Fills the `[Dependency]` fields, so it must run before `_qualitySettingsManager` is read
        // below.
        ContainerHolder.Container.BuildUp(this);
        _rigidbody = GetComponent<Rigidbody>();
        if (_pickableType == PickableType.Health)
        {
            // Exactly one of the two lights is active: the low-quality one only at Low quality.
            _light.gameObject.SetActive(_qualitySettingsManager.CurrentQuality != (int)QualitySettingsManager.QualityLevel.Low);
            _lightLowQuality.gameObject.SetActive(_qualitySettingsManager.CurrentQuality == (int)QualitySettingsManager.QualityLevel.Low);
        }
    }

    private void SetMainLightColor(Gradient grad)
    {
        var colorOverLifeTime = _light.colorOverLifetime;
        colorOverLifeTime.enabled = true;
        colorOverLifeTime.color = grad;
    }

    /// <summary>
    /// Also called directly from serialization and from `PunRespawn` as a plain reset, not only by
    /// Unity. It clears `IsPickedUp`, shows the item and moves it from the disabled set to the
    /// active set.
    /// </summary>
    private void OnEnable()
    {
        wasGrounded = false;
        IsPickedUp = false;
        _trigger.SetActive(true);
        _model.SetActive(true);
        if (_pickableType == PickableType.Health)
        {
            _light.startColor = new Color(1, 1, 1, 0);
            _lightLowQuality.localScale = new Vector3(1, 0, 1);

            if (_pickableType == PickableType.Health)
            {
                SetMainLightColor(_baseGrad);
                _lightLowQualityRay.SetColor(Color.yellow);
            }
        }
        AllPickupItems.Add(this);
        if (DisabledPickupItems.Contains(this))
        {
            DisabledPickupItems.Remove(this);
        }
    }

    /// <summary>
    /// Also called directly by `WaitAndDisable`. The GameObject stays active, but the item is
    /// hidden and counted as disabled.
    /// </summary>
    private void OnDisable()
    {
        IsPickedUp = true;
        _trigger.SetActive(false);
        _model.SetActive(false);
        if(AllPickupItems.Contains(this))
        {
            AllPickupItems.Remove(this);
        }
        DisabledPickupItems.Add(this);
    }
    private void OnDestroy()
    {
        if (DisabledPickupItems.Contains(this))
        {
            DisabledPickupItems.Remove(this);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        // Looks at the collider's root, so a hit on any child of a car counts.
        var car = other.transform.root.GetComponent<CarScript>();
        // Only the client that owns the car handles the touch, only through its hitbox, and only
        // while it is alive.
        if (car == null || !car.photonView.isMine)
        {
            return;
        }
        if (other != car.damageable.hitBox)
        {
            return;
        }
        if (!car.damageable.isAlive)
        {
            return;
        }

        // For a noob player, a car that is not on `CarScript.PlayerTeam` may not pick up once its
        // `CurrScore` passes 2. For example, score 3 is refused and score 2 is allowed.
        if(_expModule.IsNoob)
        {
            if(car.Team != CarScript.PlayerTeam && car.CurrScore > 2)
            {
                return;
            }
        }
        Pickup(car);
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Writes and reads must keep the same order. The picker id is read before the flag, so
        // `OnPickup` finds the right car when the flag turns true.
        if (stream.isWriting)
        {
            stream.SendNext(spawnPointId);
            stream.SendNext(_lastPickuperViewId);
            stream.SendNext(IsPickedUp);
            stream.SendNext(gameObject.transform.position);
        }
        else
        {
            spawnPointId = (int)stream.ReceiveNext();
            _lastPickuperViewId = (int)stream.ReceiveNext();
            var pickedUp = (bool)stream.ReceiveNext();
            // Only a change of the flag runs a transition, so repeated updates do not replay
            // effects.
            if (pickedUp != IsPickedUp)
            {
                if (pickedUp)
                {
                    OnPickup();
                }
                else
                {
                    OnEnable();
                }
            }
            Vector3 pos = (Vector3)stream.ReceiveNext();
            gameObject.transform.position = pos;
        }
    }

    void Pickup(CarScript pickuperCar)
    {
        if (pickuperCar.IsMainPlayer)
        {
            // Recorded locally before the RPC is sent; `PunPickup` may still ignore the request.
            _battleResultsCollector.OnPickup();
        }
        photonView.RPC("PunPickup", PhotonTargets.MasterClient, pickuperCar.ViewId);
    }

    [PunRPC]
    void PunPickup(int pickuperViewId)
    {
        // Runs on the master. The first request that arrives wins, and later duplicates return
        // here.
        if (IsPickedUp)
        {
            return;
        }
        _lastPickuperViewId = pickuperViewId;
        var clientMsg = new DesertWarsClientMessage();
        clientMsg.OnPickupItem = new PickupItemEvent
        {
            ItemId = photonView.viewID,
            PickupSpawnpointId = spawnPointId,
            PlayerPhotonViewId = pickuperViewId,
            PickableType = _pickableType
        };
        PhotonServerInterface.SendMessageToServer(clientMsg);
        OnPickup();
    }

    private void OnPickup()
    {
        PickedUp(spawnPointId);
        var pickuperCar = CarScript.GetByViewId(_lastPickuperViewId);
        // If the picking car can't be found, it returns before hiding the item, leaving
        // `IsPickedUp` unchanged.
        if (pickuperCar == null)
        {
            return;
        }
        pickuperCar.OnPickUp(_pickableType);

        if (_pickableType == PickableType.Health)
        {
            // Blue when the picker is on the player's team, red otherwise; the light jumps to full
            // and then fades out in `Update`.
            if (pickuperCar.Team == CarScript.PlayerTeam)
            {
                SetMainLightColor(_blueGrad);
                _lightLowQualityRay.SetColor(Color.blue);
            }
            else
            {
                SetMainLightColor(_redGrad);
                _lightLowQualityRay.SetColor(Color.red);
            }
            _light.startColor = new Color(1, 1, 1, 1);
            _lightLowQuality.localScale = new Vector3(1, 1, 1);
        }

        IsPickedUp = true;
        _trigger.SetActive(false);
        _model.SetActive(false);
        PlayPickupSound(transform.position);
        var newEffect = F3DPoolManager.Pools["GeneratedPool"].Spawn(_pickupEffectPrefab, transform.position, Quaternion.identity);
        _waitAndDisable = StartCoroutine(WaitAndDisable());
    }

    /// <summary>
    /// Waits 1.5 s so the pickup effects can play, then hides the item and moves it into the
    /// disabled set.
    /// </summary>
    private IEnumerator WaitAndDisable()
    {
        yield return new WaitForSeconds(1.5f);
        _waitAndDisable = null;
        OnDisable();
    }

    /// <summary>
    /// Acts only on the master. The side impulse is drawn from [165, 330] on a kill and from [330,
    /// 660] otherwise, at a random integer angle. The upward impulse is 1000 scaled by a factor in
    /// [0.9, 1.1]. `useImpulse` false zeroes both.
    /// </summary>
    public void Drop(Vector3 newPosition, bool onKill = false, bool randomizeDirection = true, bool useImpulse = true)
    {
        if (PhotonNetwork.isMasterClient)
        {
            float sideImpulse = _impulse * _sideImpulseCoeff;

            if (!onKill)
            {
                sideImpulse *= 2;
            }

            var sideImpulseAngle = UnityEngine.Random.Range(0, 360);
            var sideImpulseLength = UnityEngine.Random.Range(sideImpulse / 2, sideImpulse);

            float forceX = 0;
            float forceZ = 0;

            if (randomizeDirection)
            {
                forceX = sideImpulseLength * Mathf.Cos(sideImpulseAngle);
                forceZ = sideImpulseLength * Mathf.Sin(sideImpulseAngle);
            }

            float impulseRandomCoeff = UnityEngine.Random.Range(0.9f, 1.1f);
            var newImpulse = new Vector3(forceX, _impulse * impulseRandomCoeff, forceZ);
            if (!useImpulse)
            {
                newImpulse = Vector3.zero;
            }

            // In GrabPoints mode the server is told about the drop before the respawn is
            // broadcast.
            if (GameModePicker.GameMode == GameMode.GrabPoints)
            {
                var clientMsg = new DesertWarsClientMessage();
                clientMsg.OnDropItem = new PickupItemEvent()
                {
                    ItemId = photonView.viewID
                };
                PhotonServerInterface.SendMessageToServer(clientMsg);
            }

            // Sent via the server to all clients, so the master runs the respawn through the same
            // path as everyone else.
            photonView.RPC("PunRespawn", PhotonTargets.AllViaServer, newPosition, newImpulse);
        }
    }

    [PunRPC]
    internal void PunRespawn(Vector3 pos, Vector3 impulse)
    {
        // Ignores the respawn when the current game mode forbids drops.
        if(GameModePicker.instance != null && GameModePicker.instance.GameModeObject != null && !GameModePicker.instance.GameModeObject.IsDropItemsAllowed)
        {
            return;
        }

        DisabledPickupItems.Remove(this);
        if (gameObject != null)
        {
            OnEnable();
            OnDrop();
        }
        // Stops a pending `WaitAndDisable`, which would otherwise hide the item again after it
        // reappears.
        if(_waitAndDisable != null)
        {
            StopCoroutine(_waitAndDisable);
        }

        gameObject.transform.position = pos;
        // Velocity is zeroed first, so the applied impulse alone sets the new motion.
        _rigidbody.velocity = Vector3.zero;
        _rigidbody.AddForce(impulse, ForceMode.Impulse);
    }

    public void PlayPickupSound(Vector3 pos)
    {
        MasterAudio.PlaySound3DAtVector3("PickUp", transform.position);
    }
}
