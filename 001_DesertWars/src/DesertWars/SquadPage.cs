/*
 * Shows the player's car squad as five slot widgets on a menu page. Initialize runs once, from
 * Awake or from the first ApplySquad call, and clones the slot prefab five times. OnEnable fills
 * the slots from CarsModule.SquadSlots, listens for level-ups and out-of-money events, and
 * restores the selection stored in MainMenuCameraController.slotId. ApplySquad sorts each slot
 * into a car, an empty or a locked state and wires its click to SelectSlot, which highlights one
 * slot and raises SlotSelectionChanged. UpdateKills shows per-slot kill counts and marks the top
 * slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DraviBex;
using DraviBex.Localization;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using DraviBex.UI.Command;
using DraviBex.UI.CommandContainer;
using DraviBex.UI.CommandViews;
using DraviBex.Utils;
using DraviBex.Toggles;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using SharedLogicCommand = DraviBex.SharedLogicClient.SharedLogicCommand;

namespace DesertWars
{
    public class SquadPage : MonoBehaviour
    {
        [SerializeField] private Transform _slotsGroup;
        [SerializeField] private SlotItem _prefab;

        [Dependency] private Gui _gui;
        [Dependency] private ExperienceModule _experienceModule;
        [Dependency] private CarsModule _carsModule;
        [Dependency] private DialogUtils _dialogUtils;
        [Dependency] private MoneyModule _moneyModule;
        [Dependency] private LocalizationData _loc;

        /// <summary>
        /// Holds exactly five entries, the same count that ApplySquad checks against and locks up
        /// to.
        /// </summary>
        private SlotItem[] _slots = new SlotItem[5];

        public Action<int> SlotSelectionChanged;
        private bool _initialized;

        private void Awake()
        {
            this.Initialize();
        }
        
        public void Initialize()
        {
            // Without this guard, a second call would clone another five slots and overwrite the
            // array.
            if (this._initialized)
            {
                return;
            }
            
            this._initialized = true;
            // Injects the [Dependency] fields. OnEnable and ApplySquad read _carsModule, so this
            // must run first.
            ContainerHolder.Container.BuildUp(this);

            for (int i = 0; i < _slots.Length; ++i)
            {
                SlotItem slot = GameObject.Instantiate(_prefab, _slotsGroup);
                _slots[i] = slot;
            }

            // The prefab is hidden only after cloning, so the clones keep the active state it had
            // when they were made.
            _prefab.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            this.ApplySquad(this._carsModule.SquadSlots);

            this._experienceModule.OnLevelUp.Subscribe(this.UpdateSlots);
            this._moneyModule.OnOutOfMoney.Subscribe(this.OnOutOfMoney);
            this.UpdateSlots();

            this.SelectSlot(MainMenuCameraController.slotId);
        }

        private void OnDisable()
        {
            this._experienceModule.OnLevelUp.Unsubscribe(this.UpdateSlots);
            this._moneyModule.OnOutOfMoney.Unsubscribe(this.OnOutOfMoney);
        }

        private void OnOutOfMoney(string itemId, MoneyType moneyType, int shortage)
        {
            this._dialogUtils.ShowOutOfMoneyDialog(moneyType);
        }

        private void ApplySquad(IList<string> squad)
        {
            Initialize();
            // Throws on a squad longer than five, since there are only five slot objects to fill.
            if (squad.Count > 5)
            {
                throw new Exception("Too many cars in State's squad");
            }

            int i;
            int UnlockedSlots = this._carsModule.UnlockedSlots;
            // Reads squad[i] for every unlocked slot, so SquadSlots must have at least
            // UnlockedSlots entries. An empty or null id means the slot has no car.
            for (i = 0; i < UnlockedSlots; ++i)
            {
                // Copies i for each lambda, because i is declared outside the loop and a capture
                // of it would see its final value.
                int index = i;
                if (!string.IsNullOrEmpty(squad[i]))
                {
                    this._slots[i].ApplyCar(squad[i], this._carsModule.GetMainWeaponIdbyCarId(squad[i]));
                    this._slots[i].OnClick = () => SelectSlot(index);
                }
                else
                {
                    // An empty slot is shown as fillable only when some bought cars are not yet in
                    // the squad. For example, 3 bought and 2 in the squad gives true.
                    bool unlocked = this._carsModule.CarsInSquad.Length < this._carsModule.GetBoughtCars().Length;
                    this._slots[i].ClearSlot(unlocked);
                    this._slots[i].OnClick = () => SelectSlot(index);
                }
            }

            // Locks every slot from UnlockedSlots up to 4. With UnlockedSlots = 3, slot 3 is
            // flagged as the next slot and slot 4 is only locked. Clicks on locked slots do
            // nothing.
            for (int j = UnlockedSlots; j < 5; ++j)
            {
                bool isNextSlot = j == UnlockedSlots;
                this._slots[j].LockSlotItem(this._carsModule.GetSlotDef(j), isNextSlot);
                this._slots[j].OnClick = () => { };
            }
        }

        /// <summary>
        /// Matches the level-up event's signature and ignores the level value.
        /// </summary>
        private void UpdateSlots(int v)
        {
            UpdateSlots();
        }

        public void UpdateSlots()
        {
            // Returns early if dependencies have not been injected yet.
            if (this._carsModule == null)
            {
                return;
            }

            this.ApplySquad(this._carsModule.SquadSlots);
        }

        public void SelectSlot(int index)
        {
            for (int i = 0; i < this._slots.Length; ++i)
            {
                // Leaves at most one slot selected. An index outside 0–4 clears every slot.
                this._slots[i].Select(i == index);
            }

            if (this.SlotSelectionChanged != null)
            {
                this.SlotSelectionChanged(index);
            }
        }

        private void ShowBuySlotDialog(int index)
        {
            SlotDef slotDef = _carsModule.GetSlotDef(index);

            string price = $"{slotDef.Price.ToString()} <sprite name=money_hard>";

            var intoButtonBuilder = StringCache.builder;
            // StringCache.builder is shared, so it is cleared before each label. Each label is
            // turned into a string before the next clear.
            intoButtonBuilder.Length = 0;
            string BuySlotLabel = intoButtonBuilder.Append("<size= 28> <align=\"center\">") .Append(this._loc.Get("open")) .Append("\n") .Append("<size= 28> <align=\"center\">")
                .Append(price).ToString();


            intoButtonBuilder.Length = 0;
            string cancelButtonLabel = intoButtonBuilder.Append("<size= 28> <align=\"center\">").Append(this._loc.Get("common_cancel")).ToString();

            intoButtonBuilder.Length = 0;
            // The description stays in the builder and is read at the Caption/Description step.
            // Nothing may clear the builder in between.
            StringBuilder description = intoButtonBuilder.Append("\n");
            // Format arguments: {0} is the required level followed by two line breaks, {1} is the
            // one-based slot number, {2} is the price text.
            description.AppendFormat(this._loc.Get("slot_dialog_reach_level_or_buy"),
                slotDef.Level.ToString() + "\n\n",
                (index + 1).ToString(),
                price);

            Action buySlotAction = () =>
            {
                SharedLogicCommand.CarsModule.TryBuySlot(index);
                this.UpdateSlots();
                this.SelectSlot(index);
            };

            var messageBoxDef = new GenericMessageBoxDef();
            messageBoxDef.Caption = string.Format(this._loc.Get("slot"), (index + 1).ToString());
            messageBoxDef.Description = intoButtonBuilder.ToString();
            messageBoxDef.ButtonBLabel = BuySlotLabel;
            messageBoxDef.ButtonBAction = buySlotAction;
            messageBoxDef.ButtonALabel = cancelButtonLabel;
            messageBoxDef.ButtonAAction = () => { };
            GenericMessageBoxScreen.Show(messageBoxDef);
        }

        public void UpdateKills(List<int> data)
        {
            // Strict > keeps the first slot on ties, so [2,5,5] gives 1. An empty list leaves mvp
            // at 0, and slot 0 gets flagged with 0 kills.
            int mvp = 0;
            for (int i = 0; i < data.Count; ++i)
            {
                if (data[i] > data[mvp])
                {
                    mvp = i;
                }
            }

            for (int i = 0; i < this._slots.Length; ++i)
            {
                // Slots past the end of the list get 0 kills.
                int kills = i >= data.Count ? 0 : data[i];
                this._slots[i].SetKills(kills, i == mvp);
            }
        }
    }
}
