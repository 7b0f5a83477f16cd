/*
 * Teleports the acting unit to a random empty cell and then shields it. cardAction picks the cell
 * with the battle random generator and opens a portal at each end. A tween then fades the sprite
 * out, snaps the unit to the destination and fades it back in, calling shieldUp at the end. The
 * cell occupancy, the unit's Cell and the teleport notice are updated at once, before the tween
 * finishes. shieldUp adds getShieldGain only if the unit still exists and has armor above zero.
 */
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Cells;
using System.Linq;

using DG.Tweening;

public class QuantumDefense : Card
{


    /// <summary>
    /// Stored as a field so the delayed tween callback shields the unit that teleported.
    /// </summary>
    TbsFramework.Units.Unit targetForShield;

    public GameObject portalPrefab;

    public override void Start()
    {
        base.Start();
        if (gm != null)
        {

        }

    }

    public override void cardAction()
    {

        base.cardAction();
        addHeatCost();

        Vector3 origin = targeting.actorUnit.gameObject.transform.position;
        List<Cell> possibleCells = cellGrid.getEmptyCells();
        // Next(0, Count) excludes the upper bound, so each index of the empty-cell list can be
        // chosen.
        Cell destination = possibleCells[RandomManager.instance.battleRandom.Next(0, possibleCells.Count)];

        GameObject originPortal = Instantiate(portalPrefab, origin, Quaternion.identity);
        GameObject destinationPortal = Instantiate(portalPrefab, destination.transform.position, Quaternion.identity);

        Sequence s = DOTween.Sequence();

        s.Append(targeting.actorUnit.unitSprite.GetComponent<SpriteRenderer>().DOFade(0f, 0.5f));
        Vector3 warpCenter = new Vector3(destination.transform.position.x, destination.transform.position.y, -0.01f);
        // The zero-duration move makes the jump instant while the sprite is fully faded.
        s.Append(targeting.actorUnit.gameObject.transform.DOMove(warpCenter, 0f));
        s.Append(targeting.actorUnit.unitSprite.GetComponent<SpriteRenderer>().DOFade(1f, 0.5f)).OnComplete(() => shieldUp());

        targetForShield = targeting.actorUnit;

        TbsFramework.Cells.Cell originCell = targeting.actorUnit.Cell;
        TbsFramework.Cells.Cell destinationCell = destination;


        // The old cell is freed and the new one claimed before Cell is reassigned, so occupancy
        // matches the unit's new position.
        targeting.actorUnit.Cell.IsTaken = false;
        destination.IsTaken = true;
        targeting.actorUnit.Cell = destination;


        gm.teleported(targeting.actorUnit, originCell, destinationCell);

        ReferenceManager.instance.achievementManager.TriggerAllOverThePlaceAchievement();

        



    }

    public void shieldUp()
    {

        if (targetForShield == null)
        {
            return;

        }

        // A unit with no armor left gets no shield from this card.
        if(targetForShield.currentArmor <= 0)
        {
            return;

        }

        targetForShield.replenishShield(getShieldGain());

    }

    public override void applyDamage(object sender, System.EventArgs e)
    {

    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        energyCost = 0;
    }

    public override CardType getCardType()
    {
        return CardType.DEFENSE;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.VANGUARD;
    }

}
