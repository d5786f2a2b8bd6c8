/*
 * Renders one scoreboard row: a team-coloured band plus either a waiting placeholder or a player's
 * kills, deaths, item count, name, and car and weapon with rarity colours and upgrade levels.
 * Dependencies are injected in Awake, but SetUpPlayerInfo injects them itself when it runs before
 * Awake and sets _initedFromOutside, so Awake then skips the cube-mode toggle. The
 * ScoreboardPlayerState overload of ShowPlayer waits, through a coroutine, until the unit's car
 * exists and then fills the row from that live car. The parameterless overload fills the row from
 * the local player's active car with zeroed stats.
 */
using System.Collections;
using System.Text;
using DraviBex.ClientCommon;
using DraviBex.Localization;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace DesertWars
{
    public class MatchPlayerStatistic : MonoBehaviour
    {
        private StringBuilder _stringBuilder = new StringBuilder();
        [Dependency]
        private ScoreboardStateHolder _scoreboardStateHolder;
        [Dependency]
        private DefinitionsContainer _definitionsContainer;
        [Dependency]
        private SpritesDatabase _spritesDatabase;
        [Dependency]
        private LocalizationData _localizationData;
        [Dependency]
        private Rarity _rarity;
        [Dependency]
        private NamesHolderRegistry _namesHolderRegistry;
        [Dependency]
        private CarsModule _carsModule;
        
        [SerializeField]
        private GameObject _isCubeMode;
        [SerializeField]
        private TMPro.TextMeshProUGUI _fragsText;
        [SerializeField]
        private TMPro.TextMeshProUGUI _deathsText;
        [SerializeField]
        private TMPro.TextMeshProUGUI _barrelsText;
        [SerializeField]
        private TMPro.TextMeshProUGUI _nicknameText;
        [SerializeField]
        private TMPro.TextMeshProUGUI _carName;
        [SerializeField]
        private TMPro.TextMeshProUGUI _weaponName;
        [SerializeField]
        private TMPro.TextMeshProUGUI _weaponUpgrade;
        [SerializeField]
        private TMPro.TextMeshProUGUI _carUpgrade;
        [SerializeField]
        private GameObject _selected;
        [SerializeField]
        private GameObject _waiting;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Image _teamBand;
        [SerializeField]
        private Color _playerColor;
        [SerializeField]
        private Color _enemyColor;
        [SerializeField]
        private GameObject _stats;

        /// <summary>
        /// Set when SetUpPlayerInfo had to inject dependencies because Awake had not run yet; Awake
        /// then leaves _isCubeMode untouched.
        /// </summary>
        private bool _initedFromOutside;
        
        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            if (_initedFromOutside)
            {
                return;
            }
            // The cube-mode indicator is visible only while the picked game mode is GrabPoints.
            _isCubeMode.SetActiveFast(GameModePicker.GameMode == GameMode.GrabPoints);
        }

        public void Init(bool isPlayerTeam)
        {
            // Called once per row by the statistics screen right after instantiation; the
            // parameterless ShowPlayer overrides it with the player colour.
            _teamBand.color = isPlayerTeam ? _playerColor : _enemyColor;
        }

        public void Waiting()
        {
            // The placeholder hides the icon and the stats block and puts localized waiting text
            // in the nickname field.
            _waiting.SetActiveFast(true);
            _icon.gameObject.SetActiveFast(false);
            _nicknameText.SetText(_localizationData.Get("WaitingForPlayers"));
            _stats.SetActive(false);
        }

        public void ShowPlayer(ScoreboardPlayerState player)
        {
            // Cancels any earlier pending wait, so repeated scoreboard updates cannot leave
            // several routines that each fill the row later.
            StopAllCoroutines();
            // Coroutines start only on active objects, so an inactive row renders at once;
            // ShowPlayerInternal then does nothing if the car is not spawned yet.
            if (gameObject.activeInHierarchy)
                StartCoroutine(ShowPlayerRoutine(player));
            else
                ShowPlayerInternal(player);
        }

        private IEnumerator ShowPlayerRoutine(ScoreboardPlayerState player)
        {
            // Polls once per frame until a car is registered for this unit id, with no timeout.
            while (CarScript.GetByUnitId(player.UnitId) == null)
                yield return null;
            ShowPlayerInternal(player);
        }

        private void ShowPlayerInternal(ScoreboardPlayerState player)
        {
            // Guards the direct call from ShowPlayer on an inactive row, where no waiting took
            // place.
            if(CarScript.GetByUnitId(player.UnitId) == null)
                return;

            _fragsText.text = StringCache.ToStringFast(player.Kills);
            _deathsText.text = StringCache.ToStringFast(player.Deaths);
            _barrelsText.text = StringCache.ToStringFast(player.Items.Count);
            _nicknameText.text = _namesHolderRegistry.GetUnitName(player.UnitId);
            // Highlights the row whose unit id equals the local Photon player's ID.
            _selected.SetActiveFast(player.UnitId == PhotonNetwork.player.ID);
            _waiting.SetActiveFast(false);
            _icon.gameObject.SetActiveFast(true);
            // Upgrade defs come from the live car; their ItemId selects the base car and weapon
            // defs in the definition dictionaries.
            var carUpgradeDef = CarScript.GetByUnitId(player.UnitId)._upgradeDef;
            var weaponUpgradeDef = CarScript.GetByUnitId(player.UnitId).WeaponController.WeaponUpgradeDef;
            SetUpPlayerInfo(_definitionsContainer.Defs.CarDefDict[carUpgradeDef.ItemId], carUpgradeDef,
                _definitionsContainer.Defs.WeaponDefDict[weaponUpgradeDef.ItemId], weaponUpgradeDef);
            _stats.SetActive(true);
        }

        public void ShowPlayer()
        {
            // Pre-match preview of the local player: zero stats, Photon name, always selected and
            // always in the player colour.
            _fragsText.text = "0";
            _deathsText.text = "0";
            _barrelsText.text = "0";
            _nicknameText.text = PhotonNetwork.playerName;
            _selected.SetActiveFast(true);
            _waiting.SetActiveFast(false);
            var carState = _carsModule.ActiveCarClone;
            SetUpPlayerInfo(_definitionsContainer.Defs.CarDefDict[carState.CarId],
                _definitionsContainer.Defs.CarUpgradeDefDict[carState.UpgradeId],
                _definitionsContainer.Defs.WeaponDefDict[carState.MainWeaponId],
                _definitionsContainer.Defs.WeaponUpgradeDefDict[carState.MainWeaponUpgradeId]);
            _icon.gameObject.SetActiveFast(true);
            _teamBand.color = _playerColor;
        }

        public void SetUpPlayerInfo(CarDef carDef, CarUpgradeDef carUpgradeDef, WeaponDef weaponDef,
            WeaponUpgradeDef weaponUpgradeDef)
        {
            // A missing dependency means Awake has not run yet, so injection happens here and the
            // flag tells Awake to skip its mode setup.
            if (_localizationData == null || _spritesDatabase == null || _rarity == null)
            {
                _initedFromOutside = true;
                ContainerHolder.Container.BuildUp(this);
            }

            _carName.text = _localizationData.Get(carDef.Name);
            _carName.color = _rarity.GetRarity(carDef.Rarity).Color;

            // Levels are zero-based, so Level 0 is shown as "1".
            _carUpgrade.text = StringCache.ToStringFast(carUpgradeDef.Level + 1);
            _weaponUpgrade.text = StringCache.ToStringFast(weaponUpgradeDef.Level + 1);
            _weaponName.text = _localizationData.Get(weaponDef.Name);
            _weaponName.color = _rarity.GetRarity(weaponDef.Rarity).Color;

            // The icon is enabled here as well, so every caller of SetUpPlayerInfo ends with a
            // visible car icon.
            _icon.gameObject.SetActiveFast(true);
            _icon.sprite = _spritesDatabase.GetSprite(carDef.Icon);
        }
    }
}
