/*
 * Moves the acting unit to the first area cell. Portals appear at both ends, and the sprite fades
 * out, jumps, then fades back in. Grid occupancy and the unit's Cell are updated at once, without
 * waiting for the animation. gm is then told about the move, with the old and new cells.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;
using DG.Tweening;

public class Teleport : Card
{

    public GameObject portalPrefab;
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        Vector3 start = targeting.actorUnit.gameObject.transform.position;
        // The highlight area holds only the chosen cell, so index 0 is the destination.
        Vector3 target = targeting.aoeCells[0].transform.position;

        GameObject.Instantiate(portalPrefab, start, Quaternion.identity);
        GameObject.Instantiate(portalPrefab, target, Quaternion.identity);
        
        // Each step starts after the one before: a 0.5 s fade out, an instant move with duration
        // 0, then a 0.5 s fade in, about 1 s in all.
        Sequence s = DOTween.Sequence();
        s.Append(targeting.actorUnit.unitSprite.GetComponent<SpriteRenderer>().DOFade(0, 0.5f));
        s.Append(targeting.actorUnit.gameObject.transform.DOMove(target, 0));
        s.Append(targeting.actorUnit.unitSprite.GetComponent<SpriteRenderer>().DOFade(1, 0.5f));
        // The old cell is freed while actorUnit.Cell still points to it. The reference is saved
        // next for the teleported call.
        targeting.actorUnit.Cell.IsTaken = false;
        Cell actorUnitOriginalCell = targeting.actorUnit.Cell;
        Cell destination = targeting.aoeCells[0];
        destination.IsTaken = true;
        targeting.actorUnit.Cell = destination;
        
        gm.teleported(targeting.actorUnit, actorUnitOriginalCell, destination);
        ReferenceManager.instance.achievementManager.TriggerAllOverThePlaceAchievement();
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        energyCost = 0;
        // Upgrading makes the card free and adds 2 range.
        this.range += 2;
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
        return Card.CardFaction.COUNTER_HORROR;
    }
    
    public override List<Cell> getHighlightArea(Cell centerCell)
    {
        // Out-of-range and obstacle cells get no area. Occupancy is not checked here.
        if (!isInRangeCell(centerCell) || centerCell.IsObsticle)
        {
            return null;
        }
        else
        {
            return new List<Cell> { centerCell };
        }
    }
}
