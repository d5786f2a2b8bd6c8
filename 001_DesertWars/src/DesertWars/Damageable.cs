/*
 * Tracks one car's hitpoints and barrier, takes hits, damage over time, heals, shields and pushes,
 * and runs its death and respawn across Photon clients. ApplyDamage sums local hits, and
 * TrySendDamage, called from Update or after a large hit, flushes the sum as a RemoteApplyDamage
 * RPC to all clients. Each client's copy of the target scales the amount by the local player's win
 * count, drains barrier and then hitpoints, and restarts regeneration; at zero hitpoints the
 * owning client broadcasts RegisterDeath. RegisterDeath marks the car dead, plays the effect,
 * credits kills and assists to the local player, and reports to the game server and statistics.
 * ResetAfterDeath reapplies the stored upgrade, so ApplyUpgrade must have run first, and
 * OnPhotonSerializeView keeps barrier, hitpoints and liveness in step from owner to copies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TestPlugins.DesertWars.Protobuff;
using PlayFab;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogic.Requests;
using DraviBex.SharedLogic.Responses;
using DraviBex.ServerHelpers;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;
using Common.Utils;
using Newtonsoft.Json;
using DraviBex.Localization;
using UnityDI;
using Random = UnityEngine.Random;

namespace DesertWars
{
    public class Damageable : Photon.PunBehaviour
    {
        /// <summary>
        /// Filled by the container's BuildUp in Awake, so these are null until Awake has run.
        /// </summary>
        [Dependency] private BattleResultsCollector _battleResultsCollector;
        [Dependency] private ExperienceModule _expModule;
        [Dependency] private CarsAbilitiesSettings _abilitiesSettings;
        [Dependency] private DesertWars.HUD _hud;
        [Dependency] private DesertWars.ScoreboardStateHolder _scoreboardStateHolder;
        [Dependency] private LocalizationData _localizationData;
        [Dependency] private GameStatisticsModule _gameStatisticsModule;
        [Dependency] private CarsModule _carsModule;
        
        public BoxCollider hitBox;

        /// <summary>
        /// Raised from RegisterDeath on every client for any car's death; the empty default lambda
        /// lets it be invoked without a null check, as with the events below.
        /// </summary>
        public static Action OnSomebodyDied = () => { };

        [SerializeField]
        public Rigidbody _rigidbody;

        [SerializeField]
        private MonoBehaviour[] _componentsToDestroy;

        [SerializeField]
        private MonoBehaviour[] _componentsToDisable;

        [SerializeField]
        private ParticleSystem _deathEffect;

        [SerializeField]
        private AudioSource _explosionSound;

        [SerializeField]
        private PhotonView _photonView;

        [SerializeField]
        private CarGravityController _carGravityController;

        #region Events

        /// <summary>
        /// Receives the killer's view id.
        /// </summary>
        public Action<int> OnDeath = i => { };

        public Action OnBirth = () => { };

        public Action OnDestroyObject = () => { };

        /// <summary>
        /// Receives the damager's view id, the amount after the win-count scaling in
        /// RemoteApplyDamage, and whether the hit was a ram.
        /// </summary>
        public Action<int, float, bool> OnDamage = (damagerViewId, damageAmount, isRam) => { };

        public Action OnRegenerate = () => { };

        /// <summary>
        /// Receives the hitpoints actually gained after clamping, not the requested amount.
        /// </summary>
        public Action<int, float> OnHeal = (healerViewId, healValue) => { };

        /// <summary>
        /// Receives the requested amount, before the clamp to maxBarrier.
        /// </summary>
        public Action<float> OnShield = amount => { };
        #endregion Events

        [NonSerialized]
        public bool isAlive = true;

        /// <summary>
        /// Overwritten by ApplyUpgrade and, on non-owners, by OnPhotonSerializeView.
        /// </summary>
        [SerializeField]
        public float hitpoints = 100.0f;

        public float maxHitpoints = 100.0f;

        /// <summary>
        /// Set in ApplyUpgrade as a rounded share of maxHitpoints.
        /// </summary>
        public float maxBarrier = 100.0f;

        //damage accumulation
        private float _accumulatedDamage;
        /// <summary>
        /// Accumulated damage below this stays local; TrySendDamage also needs 0.05 s to have
        /// passed since damage began accumulating.
        /// </summary>
        private float _minDamageToSend = 6f;

        /// <summary>
        /// Added once per whole second after the cooldown, in Regenerate.
        /// </summary>
        private float _regenPerSecond = 5.0f;

        private float _regenCooldown = 2.0f;

        /// <summary>
        /// Absorbs damage before hitpoints, is capped at maxBarrier by RemoteAddBarrier and is
        /// zeroed on death.
        /// </summary>
        public float barierPoints;

        private Coroutine _regenCoroutine;

        private CarScript _owner;

        private Rigidbody _rb;

        private DateTime _spawnTime;

        /// <summary>
        /// Fraction of maxHitpoints built up since the last whole-second tick; with 5 per second
        /// and 100 max, half a second gives 0.025.
        /// </summary>
        public float HealthRegenAmount;

        /// <summary>
        /// Hitpoints as a 0..1 ratio; 30 of 120 gives 0.25, and values above max read as 1.
        /// </summary>
        public float Health
        {
            get
            {
                return Mathf.Clamp01(hitpoints / maxHitpoints);
            }
        }
        private DamagerInfoComparer diComparer = new DamagerInfoComparer();
        /// <summary>
        /// One entry per enemy-team player, kept only on the main player's car: Update adds entries
        /// and fades them, and RemoteApplyDamage raises recentDamage.
        /// </summary>
        public List<DamagerInfo> damagerInfos = new List<DamagerInfo>(3);

        /// <summary>
        /// Multiplier in RemoteApplyDamage; at 1 amounts pass unchanged.
        /// </summary>
        private const float GlobalDamageScale = 1f;

        /// <summary>
        /// Kept so ResetAfterDeath can reapply it; RemoteHeal and the statistics calls also read
        /// it, so they need ApplyUpgrade to have run.
        /// </summary>
        private CarUpgradeDef _upgradeDef;

        [SerializeField]
        private ForceMode _forceMode = ForceMode.Impulse;
        [SerializeField]
        private float koefOfForce = 250f;

        public Transform dirOffset;

        /// <summary>
        /// Injection runs first so the dependency fields are set before Start or any RPC uses them.
        /// </summary>
        private void Awake()
        {
            UnityDI.ContainerHolder.Container.BuildUp(this);
            _rb = GetComponent<Rigidbody>();
            _owner = GetComponent<CarScript>();
        }
        private void Start()
        {
            // Only the owner regenerates; copies receive the result through OnPhotonSerializeView.
            if (photonView.isMine)
                ResetRegeneration();
            _spawnTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Refills hitpoints to full; with HitPoints 200 and MaxBarrierHealthPct 0.3, maxBarrier
        /// becomes 60. The current barrier is left as it is.
        /// </summary>
        public void ApplyUpgrade(CarUpgradeDef upgradeDef)
        {
            _upgradeDef = upgradeDef;
            hitpoints = upgradeDef.HitPoints;
            maxHitpoints = upgradeDef.HitPoints;
            _regenPerSecond = upgradeDef.RegenPerSecond;
            _regenCooldown = upgradeDef.RegenCooldown;
            maxBarrier = Mathf.RoundToInt(maxHitpoints * upgradeDef.MaxBarrierHealthPct);
            
        }

        /// <summary>
        /// Order matters: damage over time is cleared before hitpoints are refilled, and OnBirth
        /// comes last so listeners see the restored state. The spawn time feeds the time-alive
        /// figure in the death statistics.
        /// </summary>
        public void ResetAfterDeath()
        {
            _dotsInfo.Clear();
            ApplyUpgrade(_upgradeDef);
            isAlive = true;
            _deathEffect.Stop();
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;
            _spawnTime = DateTime.UtcNow;
            OnBirth();
        }

        /// <summary>
        /// Stopping the old coroutine first keeps a single regeneration running, and each call
        /// restarts the cooldown.
        /// </summary>
        private void ResetRegeneration()
        {
            if (_regenCoroutine != null)
                StopCoroutine(_regenCoroutine);
            _regenCoroutine = StartCoroutine(Regenerate());
        }

        /// <summary>
        /// With 5 per second, a 2 s cooldown and 90 of 100 hitpoints: after the 2 s wait, hitpoints
        /// reach 95 at 3 s and 100 at 4 s, and the loop ends.
        /// </summary>
        private IEnumerator Regenerate()
        {
            HealthRegenAmount = 0;
            yield return new WaitForSeconds(_regenCooldown);
            float timer = 0f;
            while(hitpoints < maxHitpoints)
            {
                timer += Time.deltaTime;
                HealthRegenAmount += (_regenPerSecond * Time.deltaTime) / maxHitpoints;
                if (timer >= 1f)
                {
                    // Subtracting rather than zeroing keeps the leftover fraction, so ticks stay
                    // one second apart.
                    timer--;
                    HealthRegenAmount = 0;
                    hitpoints = Mathf.Clamp(hitpoints + _regenPerSecond, 0, maxHitpoints);
                    OnRegenerate();
                }
                yield return null;
            }
            HealthRegenAmount = 0;
        }

        /// <summary>
        /// Local entry point for a hit: invincible owners and teammates take nothing. Damage is
        /// summed while the damager stays the same, and only the latest isRam is kept. A hit above
        /// 5% of max, such as 6 on 100, tries to send at once, though TrySendDamage still needs its
        /// 0.05 s timer.
        /// </summary>
        public void ApplyDamage(int damagerViewId, float damageAmount, bool isRam = false)
        {
            if (_owner.GetEffect(EffectType.Invincibility) != null)
                return;

            if (CarScript.IsTeammates(damagerViewId, _owner.ViewId))
                return;

            // Damage of another damager (still in the battle) goes out first, so that each one's hits are its own.
            if (_accumulatedDamage > 0f && damagerViewId != _lastDamagerViewId && CarScript.GetByViewId(_lastDamagerViewId) != null)
            {
                _photonView.RPC("RemoteApplyDamage", PhotonTargets.All, _lastDamagerViewId, _photonView.viewID, _accumulatedDamage, _isRam);
                _accumulatedDamage = 0f;
            }
            _accumulatedDamage += damageAmount;
            _lastDamagerViewId = damagerViewId;
            _isRam = isRam;
            if (damageAmount > maxHitpoints * 0.05f)
                TrySendDamage();
        }

        /// <summary>
        /// Runs on every client against that client's copy of the target. Every copy reduces
        /// barrier and hitpoints, but only the owner can broadcast the death.
        /// </summary>
        [PunRPC]
        public void RemoteApplyDamage(int damagerViewId, int targetViewId, float damageAmount, bool isRam)
        {
            var damager = CarScript.GetByViewId(damagerViewId);
            var damaged = CarScript.GetByViewId(targetViewId);

            if (CarScript.IsTeammates(damagerViewId, targetViewId))
            {
                Debug.LogError("Friendly fire! \n" + GetDamageInfo(damagerViewId, targetViewId));
            }
            // Invincible targets take nothing on any client.
            if (damaged.IsInvincible)
            {
                return;
            }

            damageAmount = damageAmount * GlobalDamageScale;

            // When the local player dealt the hit, its entry for the target is refreshed to 5 s,
            // or added; RegisterDeath reads these entries to tell ram kills and assists apart.
            // Here newPlayer is true when an entry was found.
            if (CarScript.Player.ViewId == damagerViewId)
            {
                bool newPlayer = false;
                for (int i = 0; i < CarScript.RecentlyDamagedPlayers.Count; i++)
                {
                    if (CarScript.RecentlyDamagedPlayers[i].ViewId == targetViewId)
                    {
                        CarScript.RecentlyDamagedPlayers[i].Time = 5.0f;
                        CarScript.RecentlyDamagedPlayers[i].IsRam = isRam;
                        newPlayer = true;
                        break;
                    }
                }
                if (!newPlayer)
                    CarScript.RecentlyDamagedPlayers.Add(new RecentlyDamagedPlayer { ViewId = targetViewId, IsRam = isRam, Time = 5.0f });
                if (CarScript.Player.IsCarFlying && !isRam)
                    CarScript.Player.IsDamageDealtInAir = true;
            }

            if (photonView.viewID == targetViewId)
            {
                // With zero wins, a hit from someone else that is larger than the remaining
                // hitpoints skips the barrier and hitpoint reduction, yet still restarts
                // regeneration and raises OnDamage.
                var damageWithoutDef = (_expModule.MatchesWon == 0 && CarScript.Player.ViewId != damagerViewId && damageAmount > hitpoints);
                if (!damageWithoutDef)
                {
                    // With zero wins, the amount scales by Health: 40 at Health 0.5 becomes 20,
                    // and below 0.2 it becomes 0.
                    if (_expModule.MatchesWon == 0 && CarScript.Player.ViewId != damagerViewId)
                    {
                        damageAmount = damageAmount * Health;
                        if (Health < 0.2f)
                            damageAmount = 0f;
                    }
                    // With fewer than 2 wins, the amount is halved, then checked against the team
                    // scores. Below 0.2 Health, an Alpha car takes 0 when Alpha leads by under 2,
                    // and a Beta car takes 0 when Alpha leads by 2 or more. An Alpha car with such
                    // a lead takes double, which cancels the halving. With zero wins, 40 at Health
                    // 0.5 ends as 10.
                    if (_expModule.MatchesWon < 2 && CarScript.Player.ViewId != damagerViewId)
                    {
                        damageAmount /= 2;
                        var blueTeamScore = _scoreboardStateHolder.GetTeamScore(global::TestPlugins.DesertWars.Protobuff.Team.Beta);
                        var redTeamScore = _scoreboardStateHolder.GetTeamScore(global::TestPlugins.DesertWars.Protobuff.Team.Alpha);
                        if (Health < 0.2f && _owner.Team == global::TestPlugins.DesertWars.Protobuff.Team.Alpha && redTeamScore - blueTeamScore < 2)
                            damageAmount = 0f;
                        if (Health < 0.2f && _owner.Team == global::TestPlugins.DesertWars.Protobuff.Team.Beta && redTeamScore - blueTeamScore >= 2)
                            damageAmount = 0f;
                        if (_owner.Team == global::TestPlugins.DesertWars.Protobuff.Team.Alpha && redTeamScore - blueTeamScore >= 2)
                            damageAmount = damageAmount * 2f;
                    }
                    // With 2 to 5 wins the amount is halved; from 6 wins on it is unscaled.
                    if (_expModule.MatchesWon >= 2 && _expModule.MatchesWon < 6 && CarScript.Player.ViewId != damagerViewId)
                    {
                        damageAmount /= 2;
                    }
                    // If the barrier equals the damage, the else branch zeroes the barrier and
                    // hitpoints lose nothing. Barrier 10 against 25 damage leaves barrier 0 and
                    // takes 15 hitpoints.
                    if (barierPoints > damageAmount)
                    {
                        barierPoints -= damageAmount;
                    }
                    else
                    {
                        var damageLeftAfterBarrier = (damageAmount - barierPoints);
                        barierPoints = 0;
                        hitpoints -= damageLeftAfterBarrier;

                        // Clamping to zero lets the exact zero test below detect death.
                        if (hitpoints < 0)
                            hitpoints = 0;
                    }
                    
                }

                // Any hit, even one scaled to 0, restarts the regeneration cooldown.
                ResetRegeneration();

                OnDamage(damagerViewId, damageAmount, isRam);

                // The cast truncates the fraction.
                _battleResultsCollector.OnDamage(damagerViewId, (int)damageAmount, isRam);

                // The isAlive check skips cars already registered dead.
                if (hitpoints == 0.0f && isAlive)
                {
                    if (_photonView.isMine)
                    {
                        if (CarScript.IsTeammates(damagerViewId, targetViewId))
                        {
                            Debug.Log(GetRegisteredDeath(damagerViewId, targetViewId));
                            Debug.LogError("Friendly fire! \n" + GetDamageInfo(damagerViewId, targetViewId));
                        }
                        _dotsInfo.Clear();
                        _photonView.RPC("RegisterDeath", PhotonTargets.All, damagerViewId, targetViewId);
                    }
                }
                
            }
            // On the main player's car, the indicator for that enemy rises by damage/max×10,
            // capped at 1: 5 damage on 100 max adds 0.5. It is held for 2 s before Update fades
            // it.
            if (_owner.IsMainPlayer)
            {
                for (int i = 0; i < damagerInfos.Count; i++)
                {
                    var damagerInfo = damagerInfos[i];
                    if (damagerInfo.damagerViewId == damagerViewId && damager != null)
                    {
                        damagerInfo.recentDamage += (((float)damageAmount / maxHitpoints * 10));
                        damagerInfo.recentDamage = Mathf.Clamp01(damagerInfo.recentDamage);
                        damagerInfo.timer = 2f;
                        damagerInfos[i] = damagerInfo;
                        break;
                    }
                }
            }
        }

        private string GetRegisteredDeath(int damagerViewId, int targetViewId)
        {
            var debugString = string.Format(
                "<b>DEATH_LOG</b> remoteApplyDamageRPC: \nDamager: {0} frags before: {1}\n Victim: {2} deaths before: {3}",
                damagerViewId,
                _scoreboardStateHolder.GetFrags(damagerViewId),
                targetViewId,
                _scoreboardStateHolder.GetDeaths(targetViewId));

            return debugString;
        }

        /// <summary>
        /// Reads the damager's weapon name and the victim's upgrade id, so both cars must still be
        /// registered.
        /// </summary>
        private string GetDamageInfo(int damagerViewId, int targetViewId)
        {
            var damager = CarScript.GetByViewId(damagerViewId);
            var damaged = CarScript.GetByViewId(targetViewId);

            var debugString = string.Format(
                "<b>DEATH_LOG</b> Damage_info: \nDamager {0} weapon: {1} team: {2}\n Victim {3} car: {4} team: {5}",
                damagerViewId, damager.WeaponController.WeaponDef.Name, _scoreboardStateHolder.GetTeam(damagerViewId),
                targetViewId, damaged._upgradeDef.ItemId, _scoreboardStateHolder.GetTeam(targetViewId));

            return debugString;
        }

        /// <summary>
        /// Plays the death effect, then destroys the object after DestoryEffectTime and raises
        /// OnDebugDeath.
        /// </summary>
        private IEnumerator DebugDestroy()
        {
            ShowDeathEffect();
            yield return new WaitForSeconds(DestoryEffectTime);
            Destroy(gameObject);
            OnDebugDeath();
        }

        public Action OnDebugDeath = () => { };

        /// <summary>
        /// Seconds between the start of the death effect and the post-death cleanup.
        /// </summary>
        public const float DestoryEffectTime = 2.4f;

        /// <summary>
        /// Runs on every client. Effects and events always fire, but while IsBeforeMatch holds, the
        /// method returns before any credit, server report or statistics.
        /// </summary>
        [PunRPC]
        public void RegisterDeath(int damagerViewId, int targetViewId)
        {
            isAlive = false;
            barierPoints = 0f;

            // Holds an index into RecentlyDamagedPlayers, not a view id.
            int recentDamagerViewId = -1;

            for (int i = 0; i < CarScript.RecentlyDamagedPlayers.Count; i++)
            {
                if (CarScript.RecentlyDamagedPlayers[i].ViewId == targetViewId)
                {
                    recentDamagerViewId = i;
                    break;
                }
            }

            _dotsInfo.Clear();

            OnDeath(damagerViewId);

            OnSomebodyDied();

            StartCoroutine(DestroyWithEffect());
            
            if (CarScript.IsBeforeMatch)
                return;
            
            // Credit is checked in order: the victim carried score gives a cube kill; the local
            // player's last hit on it was a ram gives a ram kill; a range weapon within 10 of its
            // max distance gives a long-range kill, so with max 100 a target at 92 qualifies;
            // anything else is a plain kill.
            if (CarScript.Player != null && CarScript.Player.ViewId == damagerViewId)
            {
                var victimCar = CarScript.GetByViewId(targetViewId);
                var currentCarId = CarScript.Player.CurrentCarId;
                if (victimCar.CurrScore > 0)
                    _battleResultsCollector.OnCubeKill(currentCarId);
                else if (recentDamagerViewId >= 0 && CarScript.RecentlyDamagedPlayers[recentDamagerViewId].IsRam)
                    _battleResultsCollector.OnRamKill(currentCarId);
                else if ((EventsFeed.RANGEKILL_WEAPONS.Contains(_carsModule.CurrentMainWeapon.WeaponType))
                    && damagerViewId != targetViewId
                    && _carsModule.CurrentWeaponUpgrade.MaxDistance -
                        CarScript.Player.TargetSelector.DistanceToCar[victimCar] <= 10f)
                    _battleResultsCollector.OnLongRangeKill(currentCarId);
                else
                    _battleResultsCollector.OnKill(currentCarId);
            }
            else if (recentDamagerViewId >= 0)
            {
                _battleResultsCollector.OnAssist();
            }
            
            // Removing the entry keeps it from counting again.
            if (recentDamagerViewId >= 0)
                CarScript.RecentlyDamagedPlayers.RemoveAt(recentDamagerViewId);
            // Only the victim's owner sends the death to the game server, so other clients do not
            // duplicate the report.
            if (photonView.viewID == targetViewId && photonView.isMine)
            {
                if (_owner.IsMainPlayer)
                {
                    GameModePicker.instance.GameModeObject.OnPlayerDeath();
                    _battleResultsCollector.OnDeath();
                }
                var request = new RegisterDeath
                {
                    KillerId = damagerViewId,
                    VictimId = targetViewId
                };
                Debug.Log("<b>DEATH_LOG</b> register_death sent \n " + JsonConvert.SerializeObject(request));
                var msg = new DesertWarsClientMessage
                {
                    RegisterDeath = request
                };
                PhotonServerInterface.SendMessageToServer(msg);
            }
            if (CarScript.Player != null && CarScript.Player.photonView.viewID == damagerViewId)
            {
                var distance = (transform.position - CarScript.Player.transform.position).magnitude;
                if (GameModePicker.GameModeController != null)
                {
                    // Whole seconds since the match start.
                    var activeMatchLength = (int)(DateTime.UtcNow - GameModePicker.GameModeController.MatchStartTime).TotalSeconds;
                    GameStatistics.OnKill(CarScript.Player.damageable._upgradeDef.ItemId,
                    CarScript.Player.WeaponController.WeaponDef.Id,
                    SceneManagerHelper.ActiveSceneName,
                    CarScript.Player.damageable._upgradeDef.Level,
                    CarScript.Player.WeaponController.WeaponUpgradeDef.Level,
                    distance,
                    CarScript.GetByViewId(targetViewId).IsBot,
                    _gameStatisticsModule.GetStartedMatches(),
                    activeMatchLength);
                }
            }
            if (CarScript.Player != null && CarScript.Player.photonView.viewID == targetViewId)
            {
                // Humans are looked up on the scoreboard by Photon player id and bots by view id.
                int playerId = 0;
                if (!_owner.IsBot)
                    playerId = PhotonNetwork.player.ID;
                else
                    playerId = _photonView.viewID;

                // The time alive is measured from _spawnTime, and the slot index becomes
                // one-based.
                GameStatistics.OnDeath(_upgradeDef.ItemId,
                    _owner.WeaponController.WeaponDef.Id,
                    SceneManagerHelper.ActiveSceneName,
                    (int)(DateTime.UtcNow - _spawnTime).TotalSeconds,
                    _scoreboardStateHolder.GetScore(playerId),
                    _battleResultsCollector.weaponDamage + _battleResultsCollector.ramDamage,
                    _gameStatisticsModule.GetStartedMatches(),
                    _expModule.Level,
                    _carsModule.GetSlotIndex(CarScript.Player.CurrentCarId) + 1);
            }
        }
        /// <summary>
        /// After the effect delay, a car still dead is frozen and its gravity controller is turned
        /// off; a car respawned in the meantime is left moving. Only the owner raises
        /// OnDestroyObject.
        /// </summary>
        private IEnumerator DestroyWithEffect()
        {
            ShowDeathEffect();
            yield return new WaitForSeconds(DestoryEffectTime);
            StopCoroutine(StopRotation());
            if (!isAlive)
            {
                _rigidbody.velocity = Vector3.zero;
                _rigidbody.angularVelocity = Vector3.zero;
                GetComponent<CarGravityController>().UseGravity = false;
            }
            if (photonView.isMine)
                OnDestroyObject();
        }

        [ContextMenu("DeathEffect")]
        private void ShowDeathEffect()
        {
            MasterAudio.PlaySound3DAtVector3("CarExplosion", transform.position);
            _rigidbody.useGravity = true;
            _rigidbody.velocity += Vector3.up * 9f;
            StartCoroutine(StopRotation());
            _deathEffect.Play(true);
        }

        /// <summary>
        /// Waiting one frame lets the upward kick apply before the spin is replaced by a random
        /// torque of strength 2.5.
        /// </summary>
        private IEnumerator StopRotation()
        {
            yield return null;
            _rigidbody.angularVelocity = Vector2.zero;
            _rigidbody.AddTorque(Random.onUnitSphere * 2.5f, ForceMode.VelocityChange);
        }

        /// <summary>
        /// Values are read in the order they are written: barrier, hitpoints, isAlive. A copy
        /// waiting for a reconnect resyncs player states on its first read.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.isReading)
            {
                barierPoints = (float)stream.ReceiveNext();
                hitpoints = (float)stream.ReceiveNext();
                isAlive = (bool)stream.ReceiveNext();

                if (_owner.WaitingForReconnect)
                {
                    CarScript.SyncPlayerStates();
                    _owner.OnRejoin(true);
                }
            }
            else
            {
                stream.SendNext(this.barierPoints);
                stream.SendNext(hitpoints);
                stream.SendNext(isAlive);
            }
        }

        /// <summary>
        /// The force is multiplied by koefOfForce, and only the view whose id matches applies it.
        /// </summary>
        [PunRPC]
        public void RemoteAddForceAtPosition(int targetID, Vector3 force, Vector3 hitPosition)
        {
            if (_photonView.viewID == targetID)
            {
                _rb.AddForceAtPosition(force * koefOfForce, hitPosition, _forceMode);
            }
        }

        [PunRPC]
        public void RemoteHeal(int healerViewId, int targetId, float healValue)
        {
            if (hitpoints < maxHitpoints)
            {
                var newHp = Mathf.Clamp(hitpoints + healValue, healValue, _upgradeDef.HitPoints);
                var realHealValue = newHp - hitpoints;
                hitpoints = newHp;
                OnHeal(healerViewId, realHealValue);
            }
        }

        /// <summary>
        /// With maxBarrier 60, 50 plus 20 gives 60.
        /// </summary>
        [PunRPC]
        public void RemoteAddBarrier(int targetId, float amount)
        {
            barierPoints += amount;
            barierPoints = Mathf.Clamp(barierPoints, 0, maxBarrier);
            OnShield(amount);
        }

        /// <summary>
        /// Broadcast so every copy applies the same heal.
        /// </summary>
        public void Heal(int healerViewId, float healValue)
        {
            _photonView.RPC("RemoteHeal", PhotonTargets.All, healerViewId, _photonView.viewID, healValue);
        }

        [PunRPC]
        public void RemoteAddExplosionForce(int targetID, float force, Vector3 position, float radius)
        {
            if (_photonView.viewID == targetID)
            {
                _rb.AddExplosionForce(force, position, radius, 2f, ForceMode.Impulse);
            }
        }

        public void AddForceAtPosition(Vector3 force, Vector3 hitPosition)
        {
            _photonView.RPC("RemoteAddForceAtPosition", PhotonTargets.All, _photonView.viewID, force, hitPosition);
        }

        public void AddExplosionForce(float force, Vector3 position, float radius)
        {
            _photonView.RPC("RemoteAddExplosionForce", PhotonTargets.All, _photonView.viewID, force, position, radius);
        }

        #region DOT

        /// <summary>
        /// Broadcast to all, but only the target's owner records it.
        /// </summary>
        public void ApplyDOT(int damagerViewId, float dmgPerSec, float dmgTime)
        {
            _photonView.RPC("RemoteApplyDot", PhotonTargets.All, damagerViewId, _photonView.viewID, dmgPerSec, dmgTime);
        }
        /// <summary>
        /// One burn entry per damager; cleared on death and on reset.
        /// </summary>
        private List<DOTInfo> _dotsInfo = new List<DOTInfo>();

        /// <summary>
        /// A damager that is already burning the car updates its rate and restarts its duration
        /// without a new effect; a new damager adds a Burn effect. Here isNew is true when an
        /// existing entry was found.
        /// </summary>
        [PunRPC]
        private void RemoteApplyDot(int damagerViewId, int targetViewId, float dmgPerSec, float dmgTime)
        {
            if (_photonView.isMine && _photonView.viewID == targetViewId)
            {
                bool isNew = false;
                for (int i = 0; i < _dotsInfo.Count; i++)
                {
                    var dotInfo = _dotsInfo[i];
                    if (dotInfo.DamagerViewId == damagerViewId)
                    {
                        dotInfo.DmgPerSec = dmgPerSec;
                        dotInfo.DmgTime = dmgTime;
                        dotInfo.DmgDuration = dmgTime;
                        isNew = true;
                        break;
                    }
                }
                if (!isNew)
                {
                    var effect = _owner.AddEffect(EffectType.Burn, false);
                    _dotsInfo.Add(
                    new DOTInfo
                    {
                        DamagerViewId = damagerViewId,
                        DmgPerSec = dmgPerSec,
                        DmgTime = dmgTime,
                        DmgDuration = dmgTime,
                        effect = effect
                    });
                }
            }
        }

        /// <summary>
        /// DmgTime is the time remaining and DmgDuration the full length, which gives the effect's
        /// progress.
        /// </summary>
        private class DOTInfo
        {
            public int DamagerViewId;
            public float DmgPerSec;
            public float DmgTime;
            public float DmgDuration;
            public Effect effect;
        }
        #endregion DOT

        #region DamageAggregation

        /// <summary>
        /// Time since the pending damage started to build up; reset on each send.
        /// </summary>
        private float _damageAgrigatorTimer;
        private int _lastDamagerViewId;
        private bool _isRam;

        /// <summary>
        /// Hits of 2 per frame need three frames and 0.05 s before anything is sent. If the damager
        /// has left, the sum is dropped, and the state resets either way.
        /// </summary>
        public void TrySendDamage()
        {
            if (_accumulatedDamage >= _minDamageToSend && _damageAgrigatorTimer >= 0.05f)
            {
                // A damager destroyed meanwhile (a survival wave's bot) has left the battle, and its damage with it.
                if (CarScript.GetByViewId(_lastDamagerViewId) != null)
                    _photonView.RPC("RemoteApplyDamage", PhotonTargets.All, _lastDamagerViewId, _photonView.viewID, _accumulatedDamage, _isRam);
                _accumulatedDamage = 0f;
                _damageAgrigatorTimer = 0f;
                _isRam = false;
            }
        }

        /// <summary>
        /// The owner feeds each burn in as dmgPerSec×deltaTime through ApplyDamage and updates its
        /// progress, so 1.5 s left of 3 gives 0.5. Expired burns lose their effect and entry, and
        /// the i-- keeps the next entry from being skipped.
        /// </summary>
        public void Update()
        {
            if (photonView.isMine)
            {
                for (int i = 0; i < _dotsInfo.Count; i++)
                {
                    var dot = _dotsInfo[i];
                    ApplyDamage(dot.DamagerViewId, dot.DmgPerSec * Time.deltaTime);
                    _dotsInfo[i].DmgTime -= Time.deltaTime;
                    _dotsInfo[i].effect.progress = _dotsInfo[i].DmgTime / _dotsInfo[i].DmgDuration;
                    if (dot.DmgTime <= 0f)
                    {
                        _owner.RemoveEffect(_dotsInfo[i].effect);
                        _dotsInfo.RemoveAt(i);
                        i--;
                    }
                }
            }

            TrySendDamage();

            // The timer runs only while damage is pending.
            if (_accumulatedDamage > 0)
                _damageAgrigatorTimer += Time.deltaTime;
            // Adds an entry for each enemy-team player not yet tracked. An indicator holds while
            // its timer runs, then eases toward 0 while above 0.1, then snaps to 0. When a damager
            // has gone, its entry is removed and the return ends this Update, so later entries
            // wait a frame.
            if (_owner.IsMainPlayer)
            {
                for (int i = 0; i < CarScript.PlayersList.Count; i++)
                {
                    var player = CarScript.PlayersList[i];
                    if (player.Team == CarScript.PlayerTeam)
                        continue;
                    bool isNew = true;
                    foreach (var dInfo in damagerInfos)
                    {
                        if (dInfo.damagerViewId == player.photonView.viewID)
                        {
                            isNew = false;
                            break;
                        }
                    }
                    if (!isNew)
                        continue;
                    damagerInfos.Add(new DamagerInfo { damagerViewId = player.PhotonView.viewID });
                }

                for (int i = 0; i < damagerInfos.Count; i++)
                {
                    var damagerInfo = damagerInfos[i];
                    var damager = CarScript.GetByViewId(damagerInfo.damagerViewId);
                    if (damager == null)
                    {
                        damagerInfos.RemoveAt(i);
                        i--;
                        return;
                    }
                    if (damagerInfo.timer > 0)
                        damagerInfo.timer -= Time.deltaTime;
                    else if (damagerInfo.recentDamage > 0.1f)
                        damagerInfo.recentDamage = Mathf.Lerp(damagerInfo.recentDamage, 0f, Time.deltaTime);
                    else
                        damagerInfo.recentDamage = 0f;

                    // Gives a 2D direction from the screen centre. In front (z ≥ 0), x 0.8 and y
                    // 0.5 give (0.3, 0) and so (1, 0). Behind the camera the projection is
                    // mirrored, so the offset is negated: x 0.8 gives -0.3.
                    var dir = Camera.main.WorldToViewportPoint(damager.transform.position);
                    if (dir.z < 0)
                    {
                        dir *= -1f;
                        dir += Vector3.one * 0.5f;
                    }
                    else
                    {
                        dir -= Vector3.one * 0.5f;
                    }
                    var target = new Vector2(dir.x, dir.y);
                    damagerInfo.dir = target.normalized;
                    damagerInfos[i] = damagerInfo;
                }
            }
        }
        #endregion DamageAggregation

        public bool noDamage;
        public static bool noDamageAll = false;
    }


}
