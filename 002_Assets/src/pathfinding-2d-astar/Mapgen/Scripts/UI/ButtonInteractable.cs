/*
 * A Button that raises InteractableChanged with its current interactable flag whenever its
 * selection state changes, including highlight and press changes as well as disabling.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
 
public class ButtonInteractable : Button
{
    public event Action<bool> InteractableChanged;
    protected SelectionState prevState;
 
    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        base.DoStateTransition(state, instant);
 
        if (state != prevState)
        {
            InteractableChanged?.Invoke(interactable);
            prevState = state;
        }
    }
}
