/*
 * Missile attack card. cardAction pays the heat cost and launches the missile with no target
 * object, and the damage is dealt separately in applyDamage to the currently targeted unit.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class LRMissile : Card
{
    public GameObject missilePrefab;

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
        fireMissile(targeting.actorUnit, missilePrefab, null, false);
    }

    /// <summary>
    /// The missile damage lives here, not in cardAction, so nothing is dealt at launch. attackType
    /// is set only after DefendHandler has run.
    /// </summary>
    public override void applyDamage(object sender, EventArgs e)
    {
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.MISSILE, false);
        attackType = AttackType.MISSILE;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade lowers the energy cost by one.
        energyCost--;
    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.COUNTER_HORROR;
    }
}
