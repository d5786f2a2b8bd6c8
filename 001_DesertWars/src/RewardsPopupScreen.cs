/*
 * Plays the reward reveal for an opened chest: rewards appear one at a time on a large card, then
 * all together in a scrolling grid. ShowRewards stores the chest and rewards and starts
 * WaitAndStart, which prepares the card stack and the first card. Each Claim plays an open
 * animation, OnFadeIn loads a reward and advances currentRewardIndex, and the card's RewardShown
 * event unblocks claiming. Once every reward has been claimed, the next Claim switches to
 * ShowAllRewards, which fills the grid one item at a time. Close hides the screen and tells the
 * chest animator the rewards were collected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DesertWars;
using DraviBex.SharedLogic.Modules;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class RewardsPopupScreen : MonoBehaviour
{
    [Dependency] private MoneyModule _moneyModule;
    [Dependency] private WeaponsModule _weaponsModule;
    [Dependency] private CarsModule _carsModule;
    [Dependency] private DraviBex.Localization.LocalizationData _localizationData;
    [Dependency] private DraviBex.UI.Gui _gui;
    [Dependency] private Rarity _rarity;
    [Dependency] private DraviBex.SharedLogic.Definitions _definitions;
    [Dependency] private ChestAnimator _chestAnimator;

    [SerializeField]
    private GameObject allRewardsBlock;
    [SerializeField]
    private GridLayoutGroup allRewardsGrid;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private TextMeshProUGUI lootBoxName;
    [SerializeField, Header("Reward card")]
    private ChestRewardItemFull _rewardCard;
    [SerializeField]
    private Tooltip _tooltip;
    [SerializeField]
    private Animator _rewardCardAnimator;
    [SerializeField, Header("Buttons")]
    private CanvasGroup _claimButton;
    [SerializeField]
    private UnityEngine.UI.Button okButton;
    [SerializeField]
    private UnityEngine.UI.Button showAllButton;
    [SerializeField]
    private UnityEngine.UI.Button speedupSmallRewards;
    [SerializeField]
    private UnityEngine.UI.Button speedupMain;
    [SerializeField, Space]
    private ChestRewardItem rewardItemPrefab;
    [SerializeField]
    private GameObject _rewardEmptyPrefab;
    [SerializeField]
    private GameObject window;
    [SerializeField]
    private GameObject _background;
    [SerializeField]
    private GameObject _counterBlock;
    public TextMeshProUGUI tapToOpen;
    [SerializeField]
    private TextMeshProUGUI _counterText;
    [SerializeField]
    private List<GameObject> _cardsList;

    private int tokensNeeded = 5;
    private List<ChestRewardItem> _smallRewardItems = new List<ChestRewardItem>();
    private List<GameObject> _smallEmptyRewards = new List<GameObject>();
    private int beforeAmount = 15;
    private int currentAmount = 15;

    /// <summary>
    /// Number of rewards already loaded onto the card by OnFadeIn; when it equals the reward count,
    /// Claim switches to the grid.
    /// </summary>
    private int currentRewardIndex;
    /// <summary>
    /// Divides the per-item grid delay: 1 gives 0.4 s per item, and 5 gives 0.08 s.
    /// </summary>
    private float smallRewardsSpeedFacor = 1f;
    private ChestDef _def;
    private List<ChestsRewardDef> _rewards;
    /// <summary>
    /// Set by the final Claim; while it is true, OnFadeIn and SpeedUp do nothing.
    /// </summary>
    private bool showAll = false;
    private Coroutine enableClaimButton;
    private Coroutine enableClaimButtonRoutine;

    private WaitForSeconds seconds = new WaitForSeconds(1);

    private void Awake()
    {
        ContainerHolder.Container.BuildUp(this);
        
        // Claiming is gated through the canvas group's blocksRaycasts, not by removing this
        // listener.
        _claimButton.GetComponent<Button>().onClick.AddListener(Claim);
        showAllButton.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(ShowAllRewards()));
        okButton.onClick.AddListener(Close);
        speedupSmallRewards.onClick.AddListener(() => smallRewardsSpeedFacor = 5f);
        speedupMain.onClick.AddListener(SpeedUp);
        // The card raises RewardShown when its reveal finishes, which is the normal point where
        // claiming is allowed again.
        _rewardCard.RewardShown += OnRewardShown;

        // Placeholders are created once per instance and reused by every later show.
        FillGrid();
    }

    private void FillGrid()
    {
        // Two rows of placeholders, e.g. constraintCount 4 gives 8 slots. ShowAllRewards indexes
        // these slots by reward index and adds a slot when rewards outnumber them.
        for (int i = 0; i < allRewardsGrid.constraintCount * 2; i++)
        {
            var ins = Instantiate(_rewardEmptyPrefab, allRewardsGrid.transform);
            ins.transform.localScale = Vector3.one;
            ins.gameObject.SetActive(true);
            _smallEmptyRewards.Add(ins);
        }
    }

    private void OnEnable()
    {
        // Each enable resets the screen to hidden and unclaimable until ShowRewards runs.
        _background.SetActive(false);
        window.SetActive(false);
        allRewardsBlock.SetActive(false);
        tapToOpen.enabled = true;
        _claimButton.blocksRaycasts = false;
    }

    public void ShowRewards(ChestDef def, List<ChestsRewardDef> rewards)
    {
        _rewards = rewards;
        _def = def;
        tapToOpen.enabled = false;
        okButton.gameObject.SetActive(false);
        // Stops any grid fill, scroll or delayed claim enable left from an earlier show.
        StopAllCoroutines();
        StartCoroutine(WaitAndStart());
    }

    private IEnumerator WaitAndStart()
    {
        yield return null;
        window.SetActive(true);
        for (int i = 0; i < _cardsList.Count; i++)
        {
            // The stacked card visuals match the reward count, capped by how many cards exist; for
            // example, 2 rewards with 3 cards leaves the third card hidden.
            _cardsList[i].SetActiveFast(i < _rewards.Count);
        }
        // With no chest definition, the title falls back to the localized Congratulations key.
        lootBoxName.text = _def != null ? _localizationData.Get(_def.Name) : _localizationData.Get("Congratulations");
        currentRewardIndex = 0;
        smallRewardsSpeedFacor = 5f;
        // Reads the first reward without a check, so the list must hold at least one entry.
        SetupReward(_rewards[0]);
        _animator.speed = 1f;
        _rewardCardAnimator.speed = 1f;
        _animator.Play("start", 0, 0f);
        _counterText.SetText($"{1}/{_rewards.Count}");
    }

    private void EnableClaimButton()
    {
        _claimButton.blocksRaycasts = true;
        _animator.speed = 1f;
        _rewardCardAnimator.speed = 1f;
    }

    /// <summary>
    /// Each call while rewards remain uses up one reveal, and OnFadeIn must run after the open
    /// animation to load the reward and advance the index. With 3 rewards, claims at index 0, 1 and
    /// 2 show 1/3 to 3/3, and a fourth claim opens the grid.
    /// </summary>
    public void Claim()
    {
        if (currentRewardIndex < _rewards.Count)
        {
            _claimButton.blocksRaycasts = false;
            // Cancels a pending speed-up re-enable so it cannot unblock claiming during this open
            // animation.
            if (enableClaimButtonRoutine != null)
            {
                StopCoroutine(enableClaimButtonRoutine);
                enableClaimButtonRoutine = null;
            }
            _animator.speed = 1f;
            _rewardCardAnimator.speed = 1f;
            if (currentRewardIndex == 0)
            {
                _animator.Play("open_first", 0, 0f);
            }
            else
            {
                _animator.Play("open", 0, 0f);
            }
            // Hides stacked cards from the top down as the rewards run out. With 5 rewards and 3
            // cards, the first two claims give indices 4 and 3 and hide nothing; the next three
            // hide cards 2, 1 and 0.
            int index = _rewards.Count - 1 - currentRewardIndex;
            if (index < _cardsList.Count)
            {
                _cardsList[index].SetActiveFast(false);
            }
        }
        else
        {
            showAll = true;
            StartCoroutine(ShowAllRewards());
        }
    }

    public void OnFadeIn()
    {
        // In grid mode the reward has already switched views, so nothing is loaded; otherwise the
        // counter reads the index plus one over the total.
        if (showAll)
        {
            return;
        }
        SetupReward(_rewards[currentRewardIndex]);
        _counterBlock.SetActiveFast(true);
        _counterText.SetText($"{currentRewardIndex + 1}/{_rewards.Count}");
        currentRewardIndex++;
    }

    private void OnRewardShown()
    {
        _claimButton.blocksRaycasts = true;
    }

    private IEnumerator ShowAllRewards()
    {
        _counterBlock.SetActiveFast(false);
        window.SetActive(false);
        allRewardsBlock.SetActive(true);
        speedupSmallRewards.gameObject.SetActive(true);
        lootBoxName.text = _localizationData.Get("Recieved");
        scrollRect.enabled = true;
        scrollRect.normalizedPosition = Vector2.up;
        _animator.speed = 1f;
        // Items are created only for indices beyond those made on earlier shows. A placeholder is
        // added whenever the index passes the placeholder count.
        int itemsCount = _smallRewardItems.Count;
        for (int i = itemsCount; i < _rewards.Count; i++)
        {
            if (i >= _smallEmptyRewards.Count)
            {
                var slot = Instantiate(_rewardEmptyPrefab, allRewardsGrid.transform);
                slot.transform.localScale = Vector3.one;
                slot.SetActive(true);
                _smallEmptyRewards.Add(slot);
            }
            var ins = Instantiate(rewardItemPrefab, _smallEmptyRewards[i].transform);
            ins.transform.localScale = Vector3.one;
            ins.gameObject.SetActive(true);
            _smallRewardItems.Add(ins);
        }
        // Hides every item first, then reveals the first reward-count items one by one, so extra
        // items from a larger earlier show stay hidden.
        for (int i = 0; i < _smallRewardItems.Count; i++)
        {
            _smallRewardItems[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < _rewards.Count; i++)
        {
            _smallRewardItems[i].gameObject.SetActive(true);
            // Only cars and weapons can be flagged: the tokens owned for the item must reach the
            // price of its next upgrade. Other items stay false.
            bool upgradeAvailable = false;
            if (_definitions.CarDefDict.ContainsKey(_rewards[i].ItemId))
            {
                upgradeAvailable = _moneyModule.Tokens(_rewards[i].ItemId) >= _carsModule.GetNextOrLastUpgrade(_rewards[i].ItemId).TokenPrice;
            }
            else if (_definitions.WeaponDefDict.ContainsKey(_rewards[i].ItemId))
            {
                upgradeAvailable = _moneyModule.Tokens(_rewards[i].ItemId) >= _weaponsModule.GetNextOrLastUpgrade(_rewards[i].ItemId).TokenPrice;
            }
            // Items of the full card type take the reward directly and ignore the upgrade flag.
            var fullRewardItem = _smallRewardItems[i] as ChestRewardItemFull;
            if (fullRewardItem != null)
            {
                fullRewardItem.SetReward(_rewards[i]);
            }
            else
            {
                _smallRewardItems[i].UpdateReward(_rewards[i], upgradeAvailable);
            }
            

            // Starts an auto-scroll at the first item of each row from the third row on. With
            // constraintCount 4 that is i = 8, 12, 16, and so on; i = 4 fails the greater-than
            // test.
            if (i > allRewardsGrid.constraintCount && i % allRewardsGrid.constraintCount == 0)
            {
                yield return null;
                StartCoroutine(ScrollDown());
            }
            float timer = 0.4f;
            while (timer > 0f)
            {
                yield return null;
                timer -= Time.deltaTime * smallRewardsSpeedFacor;
            }
        }
        okButton.gameObject.SetActive(true);
        speedupSmallRewards.gameObject.SetActive(false);
        // Scrolling stays enabled only when rewards outnumber the two placeholder rows, for
        // example 9 rewards with 4 columns.
        scrollRect.enabled = _rewards.Count > allRewardsGrid.constraintCount * 2;
    }

    private IEnumerator ScrollDown()
    {
        while (scrollRect.normalizedPosition.y > 0.01f)
        {
            // Each frame covers deltaTime*7 of the remaining distance to the bottom, about 12% at
            // 60 fps, and stops once y is at or below 0.01.
            scrollRect.normalizedPosition = Vector2.Lerp(scrollRect.normalizedPosition, Vector2.zero, Time.deltaTime * 7);
            yield return null;
        }
    }

    private void SetupReward(ChestsRewardDef reward)
    {
        _rewardCard.SetReward(reward);
        // Runs after SetReward because it reads the card's tooltip type and item definition.
        _tooltip.SetupTooltip(_rewardCard.TooltipType, _rewardCard.ItemDef);
    }

    private void Close()
    {
        _gui.Hide(gameObject, false);
        // Resetting showAll lets the next show start in card mode.
        showAll = false;
        _chestAnimator.OnRewardsCollected();
    }

    private void Update()
    {
        var color = tapToOpen.color;
        // PingPong over 2 keeps the alpha between 0.15 and 0.55, repeating every 4 seconds.
        color.a = 0.15f + 0.2f * Mathf.PingPong(Time.time, 2f);
        tapToOpen.color = color;
    }

    private void OnDisable()
    {
        showAll = false;
    }

    /// <summary>
    /// Closes first, then opens the car setup screen on the car or main gun picker with this item
    /// selected; other item kinds only close the popup.
    /// </summary>
    public void GoToGarage(ChestsRewardDef def)
    {
        Close();
        if (_definitions.CarDefDict.ContainsKey(def.ItemId))
        {
            var selectCarScreen = _gui.Show<SetupCarScreen>().DoChangeCar();
            selectCarScreen.OnSelect(def.ItemId, true);
        }
        else if (_definitions.WeaponDefDict.ContainsKey(def.ItemId))
        {
            var selectWeaponScreen = _gui.Show<SetupCarScreen>().DoChangeMainGun();
            selectWeaponScreen.OnSelect(def.ItemId, true);
        }
    }

    private void SpeedUp()
    {
        if (showAll)
        {
            return;
        }
        // Runs both animators at ten times speed. Claiming unblocks one second later even if
        // RewardShown has not fired, and repeated taps restart that wait.
        _animator.speed = 10f;
        _rewardCardAnimator.speed = 10f;
        if (enableClaimButtonRoutine != null)
        {
            StopCoroutine(enableClaimButtonRoutine);
        }
        enableClaimButtonRoutine = StartCoroutine(WaitAndEnableClaimButton());
    }

    private IEnumerator WaitAndEnableClaimButton()
    {
        // The same WaitForSeconds instance is reused by every run.
        yield return seconds;
        _claimButton.blocksRaycasts = true;
        enableClaimButtonRoutine = null;
    }
}
