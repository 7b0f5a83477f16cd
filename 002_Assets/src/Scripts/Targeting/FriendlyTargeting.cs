/*
 * Plays a card on a friendly player ship in two clicks. The first click on a player ship that can
 * afford the card's heat, can act and meets the card's condition makes it the actor. The second
 * click on a unit with player number 0 within the card's range of the actor makes that unit the
 * target and runs the card's action. Between the clicks the unit-selected handler switches from
 * highlighting the actor's area to range-checking hovered units, which turns the line and cursor
 * green or red.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class FriendlyTargeting : Targeting
{
    public override void Start()
    {
        base.Start();

    }

    public override void Update()
    {
        base.Update();

    }

    public override void unitSelected(object sender, EventArgs e)
    {
        // Red line and a not-possible cursor are the default, and only a selected player ship
        // turns them green.
        cursor.setActionNotPossibile();
        targetLine.setRedLine();
        if (gm.unitSelected == null)
        {
            return;
        }

        if (!gm.unitSelected.IsPlayerShip())
        {
            return;

        }

        cursor.setActionPossibile(gm.unitSelected.Cell);
        targetLine.setGreenLine();
        List<Cell> attackableCells = getHighlightCells(gm.unitSelected.Cell);
        gm.unitSelected.Cell.highlightArea(attackableCells);

        SoundEffectManager.instance.targetFriendly();

    }


    public override void targetHovering(object sender, EventArgs e)
    {
        cursor.setActionNotPossibile();
        targetLine.setRedLine();
        if (!isTargeting)
        {
            return;
        }
        if (gm.unitSelected == null)
        {
            return;
        }
        // The actor cannot be its own target.
        if (gm.unitSelected == actorUnit)
        {
            return;
        }
        if (!gm.unitSelected.IsPlayerShip())
        {
            return;
        }
        // Range is compared as cell distance, so a range of 3 accepts distance 3 but rejects 4.
        if (gm.unitSelected.Cell.GetDistance(actorUnit.Cell) > card.getRange())
            return;
        cursor.setActionPossibile(gm.unitSelected.Cell);
        targetLine.setGreenLine();


    }

    public override GameObject getNextPossibleTarget()
    {
        // The target list is built on the first call and reused afterwards. Later calls advance
        // the index with wrap-around, so with 3 targets the index goes 0, 1, 2, 0.
        if (possibleTargetUnits == null)
        {
            List<Cell> attackableCells = getHighlightCells(actorUnit.Cell);

            // Player ships with no armor left are excluded, as are null entries and ships outside
            // the actor's highlight cells.
            possibleTargetUnits = cellGrid.GetPlayerShipUnits().Where(x => x != null && attackableCells.Contains(x.Cell) && x.currentArmor > 0).ToList();
            if (possibleTargetUnits.Count == 0)
            {
                return null;
            }
            targetsIndex = 0;
            return possibleTargetUnits[0].gameObject;
        }
        else
        {
            if (possibleTargetUnits.Count == 0)
            {
                return null;
            }
            targetsIndex = (targetsIndex + 1) % possibleTargetUnits.Count;
            return possibleTargetUnits[targetsIndex].gameObject;
        }
    }

    public override bool playOnUnit(BaseUnit unit)
    {
        if (unit != null)
        {
            // Until an actor is chosen, a click on a player ship picks the actor. Once
            // actorSelected is set, every later click goes to the target branch.
            if (!actorSelected && unit.IsPlayerShip())
            {

                if (card.canAffordHeat(unit) && card.unitCanAct(unit) && card.isCardConditionSatisfied(unit))
                {
                    targetShipFromShip(unit, GameManager.TargetType.Friendly);
                    actorUnit = unit;
                    actorSelected = true;
                    actorUnit.AttackRange = card.range;
                    // Clears the area that unitSelected highlighted before the teammates in range
                    // are marked.
                    List<Cell> attackableCells = getHighlightCells(gm.unitSelected.Cell);
                    gm.unitSelected.Cell.deHighlightArea(attackableCells);

                    List<Unit> teammates = cellGrid.GetCurrentPlayerUnits();
                    List<Unit> unitsInRange = filterUnitsInRange(unit, teammates, card.getRange());
                    foreach (Unit teammate in unitsInRange)
                    {

                        teammate.MarkAsActionPossible();
                    }
                    // Detaching these handlers and attaching targetHovering makes further
                    // selections act as hover checks against the actor instead of actor
                    // candidates.
                    gm.unitDeselected -= this.unitDeselected;
                    gm.UnitClicked -= this.unitClicked;
                    gm.UnitSelected -= this.unitSelected;


                    gm.UnitSelected += this.targetHovering;




                    // False means the card is not played yet, because the target click still has
                    // to complete it.
                    return false;
                }
                else
                {
                    invalidTarget();
                    return false;
                }
            }
            else
            {
                if (unit.PlayerNumber == 0 && unit.Cell.GetDistance(actorUnit.Cell) <= card.getRange() && gm.unitSelected != actorUnit)
                {
                    targetedUnit = unit;
                    card.cardAction();
                    card.cardPlayedAnimation();
                    // After the action runs, every mark is reset: enemies are unmarked and
                    // teammates are re-marked as friendly before targeting ends.
                    isTargeting = false;
                    List<Unit> enemies = cellGrid.GetEnemyUnits(cellGrid.CurrentPlayer);
                    foreach (Unit enemy in enemies)
                    {
                        enemy.UnMark();
                    }
                    List<Unit> teammates = cellGrid.GetCurrentPlayerUnits();
                    foreach (Unit teammate in teammates)
                    {
                        teammate.UnMark();
                        teammate.MarkAsFriendly();
                    }
                    targetingIsDone();
                    return true;
                }
                else
                {
                    invalidTarget();
                    return false;
                }
            }
        }
        else
        {
            invalidTarget();
            return false;
        }
    }
}
