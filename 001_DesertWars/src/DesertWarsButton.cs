/*
 * A Button whose visual transitions switch one of three state objects on and log each state
 * change.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DesertWarsButton : Button
{
    [SerializeField] public GameObject _activeStateGo;
    [SerializeField] private GameObject _disabledStateGo;
    [SerializeField] private GameObject _pressedStateGo;
    
    protected override void OnEnable()
    {
        base.OnEnable();
        
        Debug.Log(name + " " + currentSelectionState);
    }

    /// <summary>
    /// Highlighted, Pressed and Disabled each show their own object; Normal and Selected hide all
    /// three.
    /// </summary>
    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        Debug.Log(name + " " + state);
        _activeStateGo.SetActiveFast(state == SelectionState.Highlighted);
        _pressedStateGo.SetActiveFast(state == SelectionState.Pressed);
        _disabledStateGo.SetActiveFast(state == SelectionState.Disabled);
    }
}
