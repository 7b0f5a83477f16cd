/*
 * Fires an area missile from the acting unit at the targeted cell. Damage is dealt later, in
 * applyDamage, to every payload-carrying unit standing in the area cells. Each of those units that
 * is not on the center cell is then pushed. cardAction runs the base play, launches the missile
 * and adds heat, in that order.
 */
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;
using TbsFramework.Players;
using TbsFramework.Grid;
using TbsFramework.Cells.Pathfinding;
using TbsFramework.Units.Abilities;
using TbsFramework;
using System;
using DG.Tweening;
using TMPro;

public class ShockBlast : Card
{
    public GameObject missilePrefab;
    private int muzzleCounter;
    public override void Start()
    {
        base.Start();
    }

    public void fireAction()
    {
        // The missile is aimed at the targeted cell's transform and is given the area cells, so it
        // lands on the center of the area.
        fireMissileAOE(targeting.actorUnit, missilePrefab, targeting.targetedCell.gameObject.transform, targeting.aoeCells,true);
    }
    
    public override void applyDamage(System.Object sender, EventArgs e)
    {
        List<Unit> targetsToPush = gm.cellGridManager.GetAllUnitsWithPayload();
        // Loops over a copy of the list, so the loop is not disturbed if damage changes the unit
        // list.
        foreach (Unit unit in targetsToPush.ToArray())
        {
            if (targeting.aoeCells.Contains(unit.Cell) && unit != null)
            {
                unit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.OTHER,false);
                
                // A unit on the center cell has no direction away from it, so it is damaged but
                // not pushed. The null check covers a unit removed by the damage.
                if(unit != null && unit.Cell != targeting.targetedCell){
                    // The direction runs from the targeted cell toward the unit's cell, and the
                    // push moves the unit by 1 cell.
                    Vector3 targetDirection = (targeting.targetedCell as Hexagon).GetDirection(unit.Cell);
                    var nextCellInDirection = (unit.Cell as Hexagon).getCellInDirection(targetDirection);
                    Vector3 targetCenter = targeting.targetedCell.gameObject.transform.position - 
                            unit.Cell.gameObject.transform.position;
                    unit.pushToCell(targetDirection, targetCenter, 1,0);   
                }
            }
        }


    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading lowers the energy cost by one, for example from 2 to 1.
        energyCost--;
    }

    public override void cardAction()
    {
        base.cardAction();
        fireAction();
        addHeatCost();
    }
    
    public override Card.CardType getCardType()
    {
        return Card.CardType.ATTACK;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.COMMON;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.COUNTER_HORROR;
    }
}
