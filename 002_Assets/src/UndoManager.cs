/*
 * Tracks whether the one undo checkpoint is still usable. saveCheckPoint marks it usable and
 * raises OnSaveUndoState. Any of the game events subscribed in Start clears it and raises
 * OnUndoNotPossibleState: a card played, mist added, a unit destroyed, a player turn starting, a
 * unit defending or firing, or most tick changes. undo asks the game manager to cancel the current
 * action, then raises OnUndoTrigered and OnUndoNotPossibleState for listeners.
 */
using System;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.InputSystem;
using UserInput;

public class UndoManager : MonoBehaviour
{
    public EventHandler OnSaveUndoState;
    public EventHandler OnUndoNotPossibleState;
    public EventHandler OnUndoTrigered;
    public bool undoPossible;

    // Start is called before the first frame update
    void Start()
    {
        // Start needs ReferenceManager's gameManager, its tickManager and cellGrid to be set
        // already, or the subscriptions fail.
        ReferenceManager.instance.undoManager = this;
        ReferenceManager.instance.gameManager.OnCardPlayed += RemoveSaveEventWasTriggered;
        ReferenceManager.instance.gameManager.RadioactiveMistAdded += RemoveSaveEventWasTriggered;
        ReferenceManager.instance.gameManager.OnUnitDestroyed += RemoveSaveEventWasTriggered;
        ReferenceManager.instance.cellGrid.PlayerTurnStarted += RemoveSaveEventWasTriggered;
        ReferenceManager.instance.gameManager.UnitDefended += RemoveSaveEventWasTriggered;
        ReferenceManager.instance.gameManager.UnitFired += RemoveSaveEventWasTriggered;
        ReferenceManager.instance.gameManager.tickManager.TickAdded += TickRemoveSaveEventWasTriggered;
        ReferenceManager.instance.gameManager.tickManager.OnStackAdded += TickRemoveSaveEventWasTriggered;
        ReferenceManager.instance.gameManager.tickManager.OnStackRemoved += TickRemoveSaveEventWasTriggered;
    }

    /// <summary>
    /// Tick changes from DebrisCoverTick or InterferenceTick leave undo available. This holds
    /// whether the sender is the GameObject carrying the tick or the tick component itself. Every
    /// other tick change clears the checkpoint.
    /// </summary>
    private void TickRemoveSaveEventWasTriggered(object sender, EventArgs e)
    {

        GameObject go = sender as GameObject;
        if (go != null && go.GetComponent<DebrisCoverTick>() != null)
        {
            return;
        }
        if (go != null && go.GetComponent<InterferenceTick>() != null)
        {
            return;
        }
        
        
        if (sender as DebrisCoverTick != null)
        {
            return;
        }
        if (sender as InterferenceTick != null)
        {
            return;
        }
        undoPossible = false;
        OnUndoNotPossibleState?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Undo runs from the controller only while a checkpoint exists and card interactions are not
    /// disabled.
    /// </summary>
    public void ControllerButtonClicked()
    {
        if (undoPossible && !ReferenceManager.instance.gameManager.cardInteractionsDisabled)
        {
            undo();
        }
    } 

    void RemoveSaveEventWasTriggered(object sender, EventArgs e)
    {
        undoPossible = false;
        OnUndoNotPossibleState?.Invoke(this, EventArgs.Empty);
    }

    public void saveCheckPoint()
    {
        undoPossible = true;
        OnSaveUndoState?.Invoke(this, EventArgs.Empty);
    }

    public void undo()
    {
        // A default CallbackContext is passed because the cancel handler takes an input callback,
        // and no real input event exists here.
        ReferenceManager.instance.gameManager.cancelActionOnperformed(new InputAction.CallbackContext());
        OnUndoTrigered?.Invoke(this, EventArgs.Empty);
        OnUndoNotPossibleState?.Invoke(this, EventArgs.Empty);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
