/*
 * Drives one chest slot widget in the main menu. It mirrors the slot state held by the chest slots
 * module and turns clicks into shop, opening or info actions. Awake injects dependencies and
 * subscribes to slot changes. Init then sets the slot index and pulls the first state.
 * OnSlotsChanged caches the slot info and chest definition, and Update reads them every frame to
 * switch the empty, locked, opening and ready visuals and to write the countdown. A new-chest
 * animation is flagged on change and played later from Update, once the menu is on top with no
 * dialog.
 */
using System.Text;
using DesertWars;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic.Modules;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class ChestSlot : MonoBehaviour
{
    [Dependency]
    private ChestSlotsModule _chestSlotsModule;
    [Dependency]
    private DesertWarsChestModule _chestModule;
    [Dependency]
    private DraviBex.SharedLogic.Definitions _definitions;
    [Dependency]
    private SharedTime _sharedTime;
    [Dependency]
    private DraviBex.UI.Gui _gui;
    [Dependency]
    private DesertWarsPurchaser _purchaser;

    [SerializeField]
    private GameObject Plus;
    [SerializeField]
    private GameObject Glow;
    [SerializeField]
    private GameObject ChestBlock;
    [SerializeField]
    private GameObject IsOpening;
    [SerializeField]
    private GameObject NotOpening;
    [SerializeField]
    private GameObject SpeedUpButton;
    [SerializeField]
    private TextMeshProUGUI OpenTime;
    [SerializeField]
    private TextMeshProUGUI TimeLeft;
    [SerializeField]
    private Button SlotButton;
    [SerializeField]
    private Image Icon;
    [SerializeField]
    private Image Frame;
    [SerializeField]
    private LootboxContentDescription[] ChestInfos;
    [SerializeField]
    private ShaderValueInterpolator _shaderAnimator;
    [SerializeField]
    private Animator _animator;

    /// <summary>
    /// Index of this slot in the chest slots module; it stays 0 until Init sets it.
    /// </summary>
    private int slotId;
    private ChestSlotInfo slotInfo;
    /// <summary>
    /// Looked up only when the slot goes from empty to filled; Update uses its rarity to pick the
    /// icon.
    /// </summary>
    private ChestDef chestDef;
    private Button _speedUpBtn;
    private DesertWars.MainMenuScreen _mainMenuScreen;
    /// <summary>
    /// Set when a chest arrives and cleared only after the animation actually plays, so a chest
    /// that lands while a dialog is open animates later.
    /// </summary>
    private bool needAnimation;
    /// <summary>
    /// Reused for the countdown text every frame; both its capacity and its maximum are 64
    /// characters.
    /// </summary>
    private StringBuilder stringBuilder = new StringBuilder(64, 64);

    void Awake()
    {
        // BuildUp fills the [Dependency] fields, so it has to run before the module is used to
        // subscribe.
        ContainerHolder.Container.BuildUp(this);
        _chestSlotsModule.OnSlotsChanged.Subscribe(OnSlotsChanged);
        SlotButton.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// Must be called after Awake. It finds the parent MainMenuScreen that Update compares with the
    /// GUI top screen, then pulls the slot state at once instead of waiting for a change event.
    /// </summary>
    public void Init(int _slotId)
    {
        slotId = _slotId;
        _mainMenuScreen = GetComponentInParent<DesertWars.MainMenuScreen>();
        OnSlotsChanged();
    }

    void OnDestroy()
    {
        // Removes the subscription added in Awake so the module stops calling into a destroyed
        // slot.
        _chestSlotsModule.OnSlotsChanged.Unsubscribe(OnSlotsChanged);
    }

    private void OnSlotsChanged()
    {
        // Compares the old HasChest with the fresh one, so only an empty-to-filled transition
        // fetches the chest definition and flags the animation; a slot that stays filled keeps its
        // cached chestDef.
        var prevCondition = slotInfo.HasChest;
        slotInfo = _chestSlotsModule.GetSlotInfo(slotId);
        if (slotInfo.HasChest && !prevCondition)
        {
            chestDef = _chestModule.GetChestByTag(slotInfo.ChestTag);
            needAnimation = true;
        }
    }

    void Update()
    {
        Plus.SetActive(!slotInfo.HasChest);
        ChestBlock.SetActive(slotInfo.HasChest);
        if (slotInfo.HasChest)
        {
            Icon.sprite = ChestInfos[chestDef.ChestRarity].Icon;
            // The result depends on the shared current time and on whether any subscription is
            // active; zero or negative ticks means the chest is ready.
            System.TimeSpan remainingTime = _chestSlotsModule.RemainingToOpenTime(slotId, _sharedTime.Now, _purchaser.IsAnySubscriptionActive());
            // The timer and speed-up button show while a chest counts down and is opening. The
            // not-opening block shows while time remains but opening has not started, and the glow
            // shows once no time remains.
            IsOpening.SetActive(remainingTime.Ticks > 0 && slotInfo.IsOpening);
            SpeedUpButton.SetActive(remainingTime.Ticks > 0 && slotInfo.IsOpening);
            stringBuilder.Length = 0;
            // For example, 1 h 5 min 3 s formats as "1h 5m 3s", and both labels get the same text.
            stringBuilder.AppendFormat("{0}h {1}m {2}s", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
            OpenTime.SetText(stringBuilder);
            TimeLeft.SetText(stringBuilder);
            NotOpening.SetActive(remainingTime.Ticks > 0 && !slotInfo.IsOpening);
            Glow.SetActive(remainingTime.Ticks <= 0);
        }
        // The animation waits until no dialog is visible and this slot's own main menu is the top
        // screen.
        if (!_gui.AnyVisibleDialog && _gui.TopScreen == _mainMenuScreen && needAnimation)
        {
            AnimateNewChest();
            needAnimation = false;
        }
    }

    private void OnClick()
    {
        // There are three cases. An empty slot opens the premium shop on its chest page and
        // records the empty slot as the source. A ready chest is opened. A chest still counting
        // down shows its info popup.
        if (!slotInfo.HasChest)
        {
            var premiumShopScreen = _gui.Show<DesertWars.PremiumShopScreen>();
            premiumShopScreen.ShowChestsScreen();
            PremiumShopScreen.CameFrom = "EmptyChestSlot";
        }
        else if (_chestSlotsModule.RemainingToOpenTime(slotId, _sharedTime.Now, _purchaser.IsAnySubscriptionActive()).Ticks <= 0)
        {
            // Captured before TryOpenChest runs, so the popup gets the tag the slot held when the
            // chest was opened.
            ChestSlotInfo openedSlotInfo = _chestSlotsModule.GetSlotInfo(slotId);
            var rewards = DraviBex.SharedLogicClient.SharedLogicCommand.ChestSlotsModule.TryOpenChest(slotId, _purchaser.IsAnySubscriptionActive());
            var popupScreen = _gui.Show<DesertWars.ChestPopupScreen>(DraviBex.UI.GuiScreenType.Dialog, false);
            popupScreen.ShowRewards(openedSlotInfo.ChestTag, rewards);
        }
        else
        {
            var popupScreen = _gui.Show<DesertWars.ChestPopupScreen>(DraviBex.UI.GuiScreenType.Dialog, false);
            popupScreen.ShowChestInfo(slotId);
        }
    }

    /// <summary>
    /// Also reachable from the inspector context menu, to preview the shader and Animator new-chest
    /// animation.
    /// </summary>
    [ContextMenu("Try animate")]
    public void AnimateNewChest()
    {
        _shaderAnimator.DoAnimations();
        _animator.Play("NewChest");
    }
}
