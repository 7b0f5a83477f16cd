/*
 * Teleports the acting unit to the single free cell chosen as target, anywhere within range 40. A
 * portal is spawned at both ends. A DOTween sequence fades the sprite out over 0.5 s, snaps the
 * unit to the destination and fades it back in over 0.5 s. The cell bookkeeping runs immediately,
 * before the animation has finished: the old cell is freed, the new one is taken, Cell is
 * reassigned, and gm.teleported is notified. An achievement trigger fires at the end.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class AstralDisplacement : Card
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
        Vector3 startVector = targeting.actorUnit.gameObject.transform.position;
        // The destination is the first area cell; getHighlightArea only ever offers the one
        // clicked cell.
        Vector3 endVector = targeting.aoeCells[0].transform.position;
        Instantiate(portalPrefab, startVector, Quaternion.identity);
        Instantiate(portalPrefab, endVector, Quaternion.identity);

        Sequence sequence = DOTween.Sequence();
        sequence.Append(
            targeting.actorUnit.unitSprite.GetComponent<SpriteRenderer>().DOFade(0, 0.5f)
        );
        // A zero-duration move makes the jump instant while the sprite is fully faded out.
        sequence.Append(targeting.actorUnit.transform.gameObject.transform.DOMove(endVector, 0));
        sequence.Append(
            targeting.actorUnit.unitSprite.GetComponent<SpriteRenderer>().DOFade(1, 0.5f)
        );
        targeting.actorUnit.Cell.IsTaken = false;
        Cell changingCell = targeting.aoeCells[0];
        // The old cell is captured before Cell is reassigned, so teleported receives both the
        // origin and the destination.
        Cell currentCell = targeting.actorUnit.Cell;
        Cell destinationCell = changingCell;
        changingCell.IsTaken = true;
        targeting.actorUnit.Cell = changingCell;
        gm.teleported(targeting.actorUnit, currentCell, destinationCell);
        ReferenceManager.instance.achievementManager.TriggerAllOverThePlaceAchievement();
    }
    
    
    public override List<Cell> getHighlightArea(Cell centerCell)
    {
        // An occupied cell gives no area, so it cannot be chosen as the destination.
        if (centerCell.IsTaken)
            return null;
        return new List<Cell> { centerCell };
    }
    
    public override int getRange(BaseUnit target = null)
    {
        return 40;
        
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // When upgraded, the card costs no energy.
        energyCost = 0;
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
        return CardFaction.COUNTER_HORROR;
    }
}
