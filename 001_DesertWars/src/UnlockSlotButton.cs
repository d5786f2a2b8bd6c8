/*
 * Drives one car-slot button in the main menu through four states: locked behind a level, locked
 * but next in line with a hard-currency price, available to unlock, and unlocked with a prompt to
 * buy a car. Setup stores the SlotDef, which the state methods and the localized texts read, so
 * Setup must come before them. A locale change re-renders the level requirement. Buying goes
 * through a purchase confirmation and TryBuySlot and then the OnPurchase callback; unlocking calls
 * TryUnlockSlot and then refreshes the main menu's cars and slots.
 */
using System;
using DesertWars;
using DraviBex.Localization;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class UnlockSlotButton : MonoBehaviour
{
    public TextMeshProUGUI reachLevelText;
    public TextMeshProUGUI unlockNow;
    public GameObject lockedBlock;
    public GameObject buyBlock;
    public GameObject canUnlockBlock;
    public Image lockIcon;
    public Button buyButton;
    public Button unlockButton;
    /// <summary>
    /// Invoked without a null check after a successful purchase, so it must be assigned before a
    /// purchase can be confirmed.
    /// </summary>
    public Action OnPurchase;
    [Dependency]
    private Gui _gui;
    [Dependency]
    private LocalizationData _loc;
    [Dependency]
    private DialogUtils _dialogUtils;
    private SlotDef _def;

    private void Awake()
    {
        ContainerHolder.Container.BuildUp(this);
        unlockButton.onClick.AddListener(UnlockSlot);
        canUnlockBlock.SetActive(false);
        // Removed again in OnDestroy, which checks _loc because injection may not have happened.
        _loc.OnChangeLocale += LocalizationOnOnChange;
    }
    
    private void OnDestroy()
    {
        if(_loc != null)
            _loc.OnChangeLocale -= LocalizationOnOnChange;
    }

    public void Setup(SlotDef def)
    {
        _def = def;
        LocalizationOnOnChange();
    }

    /// <summary>
    /// Fills the "need_level" format with the slot's level, index and price in that order; does
    /// nothing until Setup has stored a def.
    /// </summary>
    public void LocalizationOnOnChange()
    {
        if(_def == null)
            return;
        // StringCache.builder is shared, so every use first resets its length.
        StringCache.builder.Length = 0;
        StringCache.builder.ConcatFormat(_loc.Get("need_level"), _def.Level, _def.Index, _def.Price);
        reachLevelText.SetText(StringCache.builder);
    }

    public void SetLocked(bool isNextToUnlock)
    {
        lockIcon.gameObject.SetActive(true);
        if (isNextToUnlock)
        {
            StringCache.builder.Length = 0;
            // The price uses the same hard-money sprite tag as the purchase dialog.
            StringCache.builder.ConcatFormat("<sprite name=money_hard> {0}", _def.Price);
            unlockNow.SetText(StringCache.builder);
            lockedBlock.SetActive(false);
            buyBlock.SetActive(true);
            // Removing listeners first keeps repeated state changes from stacking several handlers
            // on the same button.
            buyButton.onClick.RemoveAllListeners();
            buyButton.onClick.AddListener(ShowBuySlotDialog);
            return;
        }
        lockedBlock.SetActive(true);
        buyBlock.SetActive(false);
    }

    public void SetUnlocked()
    {
        canUnlockBlock.SetActive(false);
        lockedBlock.SetActive(false);
        buyBlock.SetActive(true);
        lockIcon.gameObject.SetActive(false);
        // The title shows a one-based slot number; for example, Index 0 reads as slot "1".
        reachLevelText.text = string.Format(_loc.Get("slot"), StringCache.ToStringFast(_def.Index + 1));
        StringCache.builder.Length = 0;
        StringCache.builder.Append(_loc.Get("buy_a_car"));
        unlockNow.SetText(StringCache.builder);
        buyButton.gameObject.SetActive(true);
        buyButton.onClick.RemoveAllListeners();
        buyButton.onClick.AddListener(GoToGarage);
    }

    public void SetAvailabletoUnlock()
    {
        canUnlockBlock.SetActive(true);
        lockedBlock.SetActive(false);
        buyBlock.SetActive(false);
    }
    
    private void GoToGarage()
    {
        _gui.Show<CarSelectScreen>().SelectFirstAvailableToBuy();
    }
    
    private void ShowBuySlotDialog()
    {
        StringCache.builder.Length = 0;
        StringCache.builder.ConcatFormat("<sprite name=money_hard> {0}", _def.Price);
        var title = string.Format(_loc.Get("slot"), StringCache.ToStringFast(_def.Index + 1));
        // If the confirmed purchase fails, the out-of-hard-money dialog is shown and OnPurchase is
        // not called.
        _dialogUtils.ConfirmIngamePurchase(title, StringCache.builder.ToString(), () =>
        {
            var result = SharedLogicCommand.CarsModule.TryBuySlot(_def.Index);
            if (!result)
            {
                _dialogUtils.ShowOutOfMoneyDialog(MoneyType.HardMoney);
                return;
            }
            OnPurchase();
        });
    }

    private void UnlockSlot()
    {
        // On success the main menu rebuilds its car list and slot buttons; on failure only an
        // error is logged.
        if (SharedLogicCommand.CarsModule.TryUnlockSlot(_def.Index))
        {
            var mainMenu = _gui.Get<MainMenuScreen>();
            mainMenu.UpdateCars();
            mainMenu.UpdateSlotsAndButtons();
        }
        else
            Debug.LogError("Can't unlock slot " + _def.Index);
    }
}
