using UnityEngine;

/// <summary>
/// The main menu's row of chest slots: tells each ChestSlot which of the player's slots it shows,
/// in the row's order, once every slot has run its Awake.
/// </summary>
public class ChestSlots : MonoBehaviour
{
    [SerializeField]
    private ChestSlot[] _slots;

    void Start()
    {
        for (int i = 0; i < _slots.Length; i++)
        {
            _slots[i].Init(i);
        }
    }
}
