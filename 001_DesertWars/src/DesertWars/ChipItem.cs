/*
 * Shows one chip in a picker list. Setup injects dependencies, stores the picker, list index,
 * instance id and definition, writes the name in its rarity color, and shows the installed marker
 * when the chip module returns a non-empty car id for this instance. A click passes only the
 * stored index back to the picker, so Setup must run first.
 */
using DesertWars;
using DraviBex.SharedLogic.Modules;
using TMPro;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
    public class ChipItem : MonoBehaviour
    {
        [Dependency] private Rarity _rarity;
        [Dependency] private ChipModule _chipModule;

        [SerializeField] private TextMeshProUGUI _name;
        [SerializeField] private GameObject _selected;
        [SerializeField] private GameObject _installed;

        /// <summary>
        /// Setting the flag also switches the selection highlight; Setup resets it to false.
        /// </summary>
        public bool IsSelected
        {
            get => _isSeleted;
            set
            {
                _isSeleted = value;
                _selected.SetActiveFast(value);
            }
        }

        public string InstanceId { get; private set; }

        bool _isSeleted;
        int _index;
        ChipPicker _chipPicker;
        ChipDef _chipDef;

        public void Setup(ChipPicker picker, int index, string instanceId, ChipDef def)
        {
            ContainerHolder.Container.BuildUp(this);
            _index = index;
            _chipPicker = picker;
            InstanceId = instanceId;
            _chipDef = def;
            // Wraps the name in a rich-text color tag built from the rarity's hex color.
            _name.text = "<color=#" + _rarity.GetRarity(def.Rarity).GetHexColor() + ">"
                        + def.Name
                        + "</color>";
            IsSelected = false;
            _installed.SetActive(!string.IsNullOrEmpty(_chipModule.GetInstalledChipCarId(InstanceId)));
        }

        public void Click()
        {
            _chipPicker.OnChipClick(_index);
        }
    }
}
