/*
 * Tracks which of player 0's ships is selected during combat and changes it in response to input
 * actions, unit clicks and unit destruction. The selection is held as a position in
 * gm.shipManager.ships and mirrored in currentShip. A switch calls deselectCurrent and then
 * selectShip, which resets the grid state, readies the ship, can show its move range, raises
 * OnShipSelection and moves a cursor marker onto it. Cycling forward or back skips null or
 * inactive entries and makes no change if it wraps back to where it started. While a card is
 * targeting, the forward action instead steps the gamepad cursor through the card's possible
 * targets.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Grid.GridStates;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using UnityEngine;
using UnityEngine.InputSystem;
using Unity.Mathematics;

public class ShipSelectionManager : MonoBehaviour
{
    public GameManager gm;

    [SerializeField] InputActionReference shipSelectAction;
    [SerializeField] InputActionReference shipSelectBackAction;
    [SerializeField] InputActionReference shipFocusAction;

    /// <summary>
    /// Position of the selected ship in gm.shipManager.ships; selectShipByUnit sets it from
    /// shipSaveID, so save IDs must match list positions.
    /// </summary>
    int index = 0;

    public BaseShip currentShip;
    /// <summary>
    /// Last ship selected, compared in selectShip so that picking the same ship again does not
    /// redisplay its name.
    /// </summary>
    public BaseShip prevShip;

    public GameObject cursorPrefab = null;
    /// <summary>
    /// Marker spawned by selectShip and parented to the selected ship so it follows the ship as it
    /// moves.
    /// </summary>
    private GameObject cursorInst = null;

    public EventHandler<ShipSelectionEventArgs> OnShipSelection;

    private void Start()
    {
        shipSelectAction.action.Enable();

        gm.cellGridManager.GameStarted += onGameStarted;

        gm.OnUnitDestroyed += onUnitDestroyed;
    }

    /// <summary>
    /// Selects the first ship without showing its move range, and only then listens for unit
    /// clicks, so clicks before the game starts are not handled here.
    /// </summary>
    private void onGameStarted(object sender, EventArgs e)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so this
        // returns early if the handler fires after the manager is gone.
        if (this == null)
        {
            return;
        }

        selectShip(0, false);
        gm.UnitClicked += GmOnUnitClicked;
    }

    private void GmOnUnitClicked(object sender, EventArgs e)
    {
        if (gm.cardCurrentlyTargeting)
            return;
        // The event's sender is the clicked unit; units of other players are ignored.
        Unit clickedUnit = (Unit)sender;

        if (clickedUnit.PlayerNumber != 0)
            return;

        selectShipByUnit(clickedUnit);
    }

    private void onUnitDestroyed(object sender, AttackEventArgs e)
    {
        if (this == null)
        {
            return;
        }
        if (currentShip == null)
        {
            return;
        }
        // Only the loss of the selected ship forces a new selection; the loop keeps the last
        // non-null ship the grid reports, and nothing is selected if there is none.
        if (((Unit)sender == currentShip))
        {
            Unit newShip = null;
            foreach (var myUnit in gm.cellGridManager.GetPlayerShipUnits())
            {
                if (myUnit != null)
                {
                    newShip = myUnit;
                }
            }
            selectShipByUnit(newShip);
        }
    }

    public void OnEnable()
    {
        shipSelectAction.action.Enable();
        shipSelectBackAction.action.Enable();
        shipSelectAction.action.performed += shipSelectionPressed;
        shipSelectBackAction.action.performed += shipSelectionBackPressed;
        shipFocusAction.action.Enable();
        shipFocusAction.action.performed += shipFocusActionPerformed;
        // Registers this instance in ReferenceManager so other code can reach it; OnDestroy clears
        // it.
        ReferenceManager.instance.shipSelectionManager = this;
    }

    private void shipFocusActionPerformed(InputAction.CallbackContext obj)
    {
        if (currentShip == null)
            return;

        // Can't perform when ship has no moves, is disabled, has its engine disabled, or is card targeting
        if (currentShip.MovementPoints == 0 || currentShip.disabledThisCombat
            || currentShip.disabledThisTurn || currentShip.isEngineDisabled() || gm.IsCardCurrentlyTargeting())
            return;

        // A null pointer event stands in for a click on the ship, and then the gamepad cursor is
        // moved onto it.
        currentShip.OnPointerDown(null);
        ReferenceManager.instance.gamepadCursor.warpMouseToObject(currentShip.gameObject);
    }

    public void OnDestroy()
    {
        shipSelectAction.action.performed -= shipSelectionPressed;
        shipSelectBackAction.action.performed -= shipSelectionBackPressed;

        ReferenceManager.instance.shipSelectionManager = null;
    }

    private void shipSelectionBackPressed(InputAction.CallbackContext obj)
    {

        if (gm.shipSelectionDisabled)
        {
            return;
        }

        // The search stops if it comes back here. For example, with three ships and index 0, index
        // becomes 2, then 1 if ship 2 is inactive, and if every other ship is skipped it reaches 0
        // and returns without a change.
        int startInd = index;

        index--;
        if (index < 0)
        {
            index = gm.shipManager.ships.Count - 1;
        }
        if (gm.IsCardCurrentlyTargeting())
        {
            // While targeting, a ship is also skipped if the card cannot afford its heat or the
            // card's condition fails for it.
            while (index != startInd && (gm.shipManager.ships[index] == null || !gm.shipManager.ships[index].gameObject.activeSelf
                                            || !gm.cardCurrentlyTargetingObj.canAffordHeat(gm.shipManager.ships[index])
                                            || !gm.cardCurrentlyTargetingObj.isCardConditionSatisfied(gm.shipManager.ships[index])))
            {
                index--;
                if (index < 0)
                {
                    index = gm.shipManager.ships.Count - 1;
                }
            }
            if (index == startInd)
            {
                return;
            }
        }
        else
        {
            while (index != startInd && (gm.shipManager.ships[index] == null || !gm.shipManager.ships[index].gameObject.activeSelf))
            {
                index--;
                if (index < 0)
                {
                    index = gm.shipManager.ships.Count - 1;
                }
            }
            if (index == startInd)
            {
                return;
            }
        }
        deselectCurrent();
        selectShip(index);
    }

    private void shipSelectionPressed(InputAction.CallbackContext obj)
    {

        if (gm.IsCardCurrentlyTargeting())
        {
            // The card's targeting hands out its candidates one at a time, so each press moves to
            // the next one.
            GameObject target = gm.cardCurrentlyTargetingObj.targeting.getNextPossibleTarget();

            if (target == null)
                return;

            // If the cursor cannot be warped to this target, the next candidate is tried once, but
            // only if it is a different object.
            if (!ReferenceManager.instance.gamepadCursor.warpMouseToObject(target))
            {
                GameObject moveToPotentially = gm.cardCurrentlyTargetingObj.targeting.getNextPossibleTarget();
                if (moveToPotentially != target)
                {
                    ReferenceManager.instance.gamepadCursor.warpMouseToObject(moveToPotentially);
                }
            }
        }
        else // Normal ship cycling
        {
            if (gm.shipSelectionDisabled)
            {
                return;
            }

            int startInd = index;

            // Wraps past the end, e.g. index 2 with three ships becomes 0.
            index = (index + 1) % gm.shipManager.ships.Count;
            if (gm.IsCardCurrentlyTargeting())
            {
                while (index != startInd && !gm.cardCurrentlyTargetingObj.canAffordHeat(gm.shipManager.ships[index])
                                                && !gm.cardCurrentlyTargetingObj.isCardConditionSatisfied(gm.shipManager.ships[index]) &&
                                                (gm.shipManager.ships[index] == null || !gm.shipManager.ships[index].gameObject.activeSelf))
                {
                    index = (index + 1) % gm.shipManager.ships.Count;
                }
                if (index == startInd)
                {
                    return;
                }
            }
            else
            {
                while (index != startInd && (gm.shipManager.ships[index] == null || !gm.shipManager.ships[index].gameObject.activeSelf))
                {
                    index = (index + 1) % gm.shipManager.ships.Count;
                }
                if (index == startInd)
                {
                    return;
                }
            }
            deselectCurrent();
            selectShip(index);
        }
    }

    public void selectShip(int ind, bool showMoveRange = true)
    {
        // A null or inactive entry leaves the current selection unchanged.
        if (this == null || gm.shipManager.ships[ind] == null || !gm.shipManager.ships[ind].gameObject.activeSelf)
        {
            return;
        }

        if (currentShip != null)
        {
            // Puts the grid back into waiting for input before switching, so no state left over
            // from the old ship carries over.
            gm.cellGridManager.CellGridState = new CellGridStateWaitingForInput(gm.cellGridManager);
        }

        // This local holds the outgoing ship for the event; the field of the same name is updated
        // separately below.
        var prevShip = currentShip;

        currentShip = gm.shipManager.ships[ind];

        if (currentShip == null)
        {
            return;
        }
        // New important method to make the ship ready to select
        currentShip.OnUnitSelected();
        // set our last selected ship UI to active, but not if we had only changed power settings
        if (this.prevShip != currentShip)
        {
            currentShip.displayName();
        }

        this.prevShip = currentShip;

        // The move range is not shown while the grid is targeting.
        if (showMoveRange && !gm.cellGridManager.isTargeting)
            currentShip.gameObject.GetComponent<MoveAbility>().OnUnitClicked(currentShip, gm.cellGridManager);

        OnShipSelection?.Invoke(currentShip, new ShipSelectionEventArgs(currentShip, prevShip));

        // The old marker gets a fresh close trigger; resetting it first clears any pending one.
        if (cursorInst != null)
        {
            cursorInst.GetComponent<Animator>().GetComponent<Animator>().ResetTrigger("close");
            cursorInst.GetComponent<Animator>().GetComponent<Animator>().SetTrigger("close");
        }
        cursorInst = Instantiate(cursorPrefab, currentShip.transform.position, Quaternion.identity);
        cursorInst.transform.SetParent(currentShip.transform);
    }

    public void shipSelectionDisabled()
    {
        if (cursorInst != null)
        {
            cursorInst.GetComponent<Animator>().GetComponent<Animator>().ResetTrigger("close");
            cursorInst.GetComponent<Animator>().GetComponent<Animator>().SetTrigger("close");
        }
    }

    public void shipSelectionEnabled()
    {
        // Moves index forward to the next active ship and gives up after six steps. For example,
        // if four ships are all inactive, it returns without selecting anything.
        int count = 0;
        while (gm.shipManager.ships[index] == null || !gm.shipManager.ships[index].gameObject.activeSelf)
        {
            index = (index + 1) % gm.shipManager.ships.Count;
            count++;
            if (count > 5)
            {
                return;
            }
        }
        selectShip(index, false);
    }

    public void selectShipByUnit(Unit u)
    {
        if (u == null)
            return;
        if (u.PlayerNumber != 0)
            return;

        // We are saved the details of our ship so we can use it as an index
        int tmp = ((BaseShip)u).shipDetails.shipSaveID;

        // Reselecting the ship that is already selected does nothing. The cast to BaseShip means u
        // must be a ship.
        if (tmp != index)
        {
            index = tmp;
            deselectCurrent();
            try
            {
                selectShip(index);
            }
            catch (Exception)
            {

            }
        }
    }

    /// <summary>
    /// Lets the ship undo its own selection state; selectShip depends on this running first when
    /// switching.
    /// </summary>
    public void deselectCurrent()
    {
        if (currentShip == null)
            return;

        currentShip.OnUnitDeselected();
    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Carries the newly selected ship and the one selected before it, which is null on the first
    /// selection.
    /// </summary>
    public class ShipSelectionEventArgs : EventArgs
    {
        public ShipSelectionEventArgs(BaseShip current, BaseShip previous)
        {
            Current = current;
            Previous = previous;
        }

        public BaseShip Current;
        public BaseShip Previous;
    }
}
