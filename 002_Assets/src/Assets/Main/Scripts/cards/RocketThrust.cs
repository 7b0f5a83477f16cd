/*
 * Attack card that fires an area missile at the targeted cell and then puts effectTimes
 * turretsurge cards straight into the hand, each with depleteCard set. The damage and the
 * knockback happen later, in applyDamage. There, every attackable unit standing in
 * targeting.aoeCells takes missile damage and is then pushed one cell in the direction the
 * targeted cell gives toward that unit's cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Units;
using UnityEngine;

public class RocketThrust : Card
{
    public GameObject missilePrefab;

    override public void Start()
    {
        base.Start();
    }

    override public void cardAction()
    {
        base.cardAction();

        addHeatCost();
        fireMissileAOE(targeting.actorUnit, missilePrefab, targeting.targetedCell.gameObject.transform, targeting.aoeCells, true);

        List<Card> movementCards = new List<Card>();
        // With effectTimes 2 the list gets two turretsurge cards. With 0 it stays empty and is
        // still handed to DrawCardsToHandDirectly.
        for (int i = 0; i < effectTimes; i++)
        {
            Card card = gm.cardManager.createCardFromName("turretsurge").GetComponent<Card>();
            card.depleteCard = true;
            movementCards.Add(card);
        }

        gm.DrawCardsToHandDirectly(movementCards, true);
    }

    public override void applyDamage(object sender, EventArgs e)
    {
        // ToArray copies the units first, so the loop runs over a fixed set while the units are
        // damaged and pushed.
        foreach (Unit unit in gm.cellGridManager.GetAllAttackableUnitsWithPayload(false).ToArray())
        {
            if (targeting.aoeCells.Contains(unit.Cell))
            {
                // Damage is dealt before the push, so a unit is hit on the cell it started the
                // turn in.
                unit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.MISSILE, false);
                attackType = AttackType.MISSILE;
                var hexToTargetDirection = (targeting.targetedCell as Hexagon).GetDirection(unit.Cell);
                var destinationCell = (unit.Cell as Hexagon).getCellInDirection(hexToTargetDirection);
                unit.pushToCell(hexToTargetDirection, default(Vector3), 1, 0);
            }
        }
    }

    override public void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade lowers the energy cost by one.
        energyCost--;
    }

    override public CardType getCardType()
    {
        return CardType.ATTACK;
    }

    override public CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.CANNON_WARRIORS;
    }
}
