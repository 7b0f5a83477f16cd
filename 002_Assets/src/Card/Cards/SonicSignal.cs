/*
 * Drags each enemy unit toward its nearest non-defense turret. For every enemy it picks that
 * turret by cell distance, ranks all other cells by their distance from it, and moves the unit
 * with its own MoveAbility to the closest free cell it can reach. Cells already chosen for earlier
 * enemies in this play are tracked, so two units are not sent to the same cell. Heat is added
 * before any movement starts.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Cells.Pathfinding;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using UnityEngine;


public class SonicSignal : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        List<Unit> enemyUnits = gm.cellGridManager.GetPlayerEnemyUnits();
        List<Turret> defenseTurrents = gm.cellGridManager.GetTurrets();
        
        // Holds the destinations chosen in this play. It is checked alongside IsTaken because a
        // unit sent to a cell may not have arrived yet when the next enemy is planned.
        List<Cell> disabledEnemyUnits = new List<Cell>();
        
        foreach (Unit enemyUnit in enemyUnits)
        {
            // Starts higher than any expected grid distance, so the first qualifying turret always
            // replaces it.
            int minDist = 10000;
            Turret targetTurret = null;
            
            //Find nearest non defense generator to push to
            foreach (Turret turret in defenseTurrents)
            {
                // Defense turrets are skipped. On equal distance the earlier turret in the list is
                // kept, because the comparison is strict.
                if (!turret.defenseTurret)
                {
                    int distance = enemyUnit.Cell.GetDistance(turret.GetComponent<Turret>().Cell);
                    if (distance < minDist)
                    {
                        minDist = distance;
                        targetTurret = turret;
                    }
                }
            }

            if (targetTurret == null)
            {
                // If there is no non-defense turret, the whole method returns, so no enemy in the
                // list is moved.
                return;
            }

            targetTurret.waveEffect();
            
            Dictionary<Cell, float> cellToDistanceMap = new Dictionary<Cell, float>();
            List<(Cell, float)> distances = new List<(Cell, float)>();
            
            //Compute cell to distance map so we can order the cells by their distance from the turret.
            foreach (Cell cell in cellGrid.Cells)
            {
                if(cell == targetTurret.Cell){
                    continue;
                }

                cellToDistanceMap[cell] = targetTurret.Cell.GetDistance(cell);
                distances.Add((cell, cellToDistanceMap[cell]));
            }
            
            // Sorts cells nearest first; for example, cells at distances 3, 1 and 2 are tried in
            // the order 1, 2, 3.
            distances.Sort((a, b) => a.Item2.CompareTo(b.Item2));

            var moveAbility = enemyUnit.GetComponent<MoveAbility>();
            if (moveAbility == null)
            {
                // A unit without a MoveAbility cannot be moved and is skipped.
                continue;
            }
            // Refreshes availableDestinations for the current board before it is checked below.
            moveAbility.ForceCalculate(cellGrid);
            //For each enemey unit, find the nearest cell to the turret that is empty and reachable.
            foreach (var pair in distances)
            {
                //Can't push sonic cats
                if (enemyUnit.GetComponent<BaseUnit>().UnitName == "snacketail")
                {
                    // This test does not depend on the cell, so a unit with this name skips every
                    // candidate and is never moved.
                    continue;
                }
                if (pair.Item1.IsTaken || disabledEnemyUnits.Contains(pair.Item1) ||
                    !moveAbility.availableDestinations.Contains(pair.Item1))
                {
                    continue;
                }

                moveAbility.Destination = pair.Item1;
                // Flags the unit's move points before the move coroutine starts.
                enemyUnit.doNotRefillMovePoints = true;
                disabledEnemyUnits.Add(pair.Item1);
                StartCoroutine(enemyUnit.GetComponent<MoveAbility>().Act(cellGrid));
                // Only the nearest qualifying cell is used.
                break;
            }
        }

    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {

    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        depleteCard = false;
    }

    public override Card.CardType getCardType()
    {
        return Card.CardType.TECH;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.EPIC;
    }


    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.CANNON_WARRIORS;
    }
}
