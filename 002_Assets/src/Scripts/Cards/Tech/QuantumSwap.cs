/*
 * Tech card that swaps the positions of the acting ship and the targeted unit. Portals appear at
 * both spots, and a DOTween sequence fades both sprites out, jumps them and fades them back in.
 * The cell references and occupancy are swapped at once, and the move is reported to gm for each
 * unit.
 */
using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class QuantumSwap : Card {
    public GameObject portalPrefab;

    public override void Start() {
        base.Start();
    }

    public override void cardAction() {
        base.cardAction();
        addHeatCost();
        Vector3 actorPos = targeting.actorUnit.gameObject.transform.position;
        Vector3 targetPos = targeting.targetedUnit.gameObject.transform.position;
        Instantiate(portalPrefab, actorPos, Quaternion.identity);
        Instantiate(portalPrefab, targetPos, Quaternion.identity);
        Sequence teleportSequence = DOTween.Sequence();
        teleportSequence.Append(targeting.actorUnit.unitSprite
            .GetComponent<SpriteRenderer>()
            .DOFade(0.0f, .5f));
        // The targeted unit's tweens are inserted at fixed times of 0, 1 and 2 seconds rather than
        // appended after the actor's tweens.
        teleportSequence.Insert(0,
            targeting.targetedUnit.unitSprite.GetComponent<SpriteRenderer>().DOFade(0.0f, .5f));
        // Zero-duration moves make the jump instant while the sprite is faded out.
        teleportSequence.Append(targeting.actorUnit.gameObject.transform.DOMove(targetPos, 0.0f));
        teleportSequence.Insert(1, targeting.targetedUnit.gameObject.transform.DOMove(actorPos, 0.0f));
        teleportSequence.Append(targeting.actorUnit.unitSprite
            .GetComponent<SpriteRenderer>()
            .DOFade(1.0f, .5f));
        teleportSequence.Insert(2,
            targeting.targetedUnit.unitSprite.GetComponent<SpriteRenderer>().DOFade(1.0f, .5f));
        Cell actorCell = targeting.actorUnit.Cell;
        Cell targetCell = targeting.targetedUnit.Cell;
        targeting.actorUnit.Cell = targetCell;
        targeting.targetedUnit.Cell = actorCell;
        // Both cells are still occupied after the swap, so both are marked taken.
        targetCell.IsTaken = true;
        actorCell.IsTaken = true;
        
        // Each call passes the unit, the cell it left and the cell it now holds.
        gm.teleported(targeting.actorUnit, actorCell, targetCell);
        gm.teleported(targeting.targetedUnit, targetCell, actorCell);
    }

    public override void upgradeCard() {
        base.upgradeCard();
        energyCost--;
    }

    public override CardType getCardType() {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity() {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction() {
        return CardFaction.COUNTER_HORROR;
    }
}
