/*
 * Pulls nearby allies toward the actor. For each active unit with payload within 4 cells of the
 * actor, it ranks every grid cell except the actor's own by distance to the actor. The unit is
 * moved to the nearest cell that is free, reachable by its MoveAbility, and not already reserved
 * during this play. The highlight shows the clicked cell plus every cell within radius 4 of it.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using UnityEngine;

public class Beacon : Card
{
    public override void Start()
    {
        base.Start();
    }
  

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        List<Unit> players = gm.cellGridManager.GetAllActiveUnitsWithPayload();
        List<Turret> turrets = gm.cellGridManager.GetTurrets();

        // track cells reserved this pull so multiple units can't share the same destination
        List<Cell> reservedCells = new List<Cell>();

        foreach (Unit unit in players)
        {
            // Distance is measured from the actor's cell, so a unit exactly 4 cells away still
            // qualifies.
            if (unit.Cell.GetDistance(targeting.actorUnit.Cell) <= 4)
            {
                // The dictionary only feeds the distance into pairs; the ranking comes from the
                // sorted pairs list.
                Dictionary<Cell, float> cellWeight = new Dictionary<Cell, float>();
                List<(Cell c, float d)> pairs = new List<(Cell c, float d)>();

                foreach (Cell c in cellGrid.Cells)
                {
                    if (c == targeting.actorUnit.Cell) continue;
                    cellWeight[c] = targeting.actorUnit.Cell.GetDistance(c);
                    pairs.Add((c, cellWeight[c]));
                }

                // Nearest first: cells at distances 3, 1 and 2 are tried in the order 1, 2, 3.
                pairs.Sort((a, b) => a.d.CompareTo(b.d));

                MoveAbility move = unit.GetComponent<MoveAbility>();
                if (move == null) continue;

                // Selecting the ability and then forcing a calculation fills availableDestinations
                // from this unit's current position.
                unit.GetComponent<MoveAbility>().OnAbilitySelected(cellGrid);
                move.ForceCalculate(cellGrid);

                // A unit with no reachable cells is skipped without moving.
                if (move == null || move.availableDestinations == null || move.availableDestinations.Count == 0) continue;

                foreach (var pair in pairs)
                {
                    // skip if taken OR already reserved OR not reachable/available
                    if (pair.c.IsTaken) continue;
                    if (reservedCells.Contains(pair.c)) continue;
                    if (!move.availableDestinations.Contains(pair.c)) continue;

                    move.Destination = pair.c;
                    // Set only once a destination has been found, just before the move starts.
                    unit.doNotRefillMovePoints = true;

                    // reserve it immediately so the next unit won't pick it
                    reservedCells.Add(pair.c);

                    // The move coroutine is started but not awaited, so later units choose cells
                    // while earlier ones may still be moving; reservedCells keeps their picks from
                    // clashing.
                    StartCoroutine(unit.GetComponent<MoveAbility>().Act(cellGrid));
                    // Each unit takes only the first cell that passes all the checks.
                    break;
                }
            }
        }
    }


    public override List<Cell> getHighlightArea(Cell centerCell)
    {
        // A cell out of range or an obstacle gives no area.
        if (!isInRangeCell(centerCell) || centerCell.IsObsticle)
            return null;
        // The old projection is stopped before a new one starts, so previews do not pile up.
        targeting.StopProjection();
        List<Cell> result = new List<Cell>();
        result.Add((centerCell));
        // The radius of 4 matches the distance limit in cardAction, although cardAction measures
        // from the actor's cell rather than this center cell.
        List<Cell> inRange = (centerCell as Hexagon).GetCellsInRadius(centerCell, cellGrid.Cells, 4);
        result.AddRange(inRange);
        targeting.StartProjection(result);
        return result;
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
    }
    
    public override void upgradeCard()
    {
        base.upgradeCard();
        // When upgraded, the card is no longer depleted after use.
        this.depleteCard = false;
    }

    public override CardType getCardType()
    {
        return Card.CardType.TECH;
    }
    
    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.RARE;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.VANGUARD;
    }
}
