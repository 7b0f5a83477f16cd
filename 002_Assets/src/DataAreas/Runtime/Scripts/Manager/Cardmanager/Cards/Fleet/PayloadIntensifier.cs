/*
 * Missile attack card that grows stronger while it sits in hand. Start subscribes unitFired to the
 * game manager's UnitFired event. Each missile fired by a unit whose PlayerNumber is not 1 while
 * this card is in hand adds one to attackDamage and refreshes the shown stats for the current
 * ship. Playing the card pays heat and launches one missile, and applyDamage then hits the
 * targeted unit.
 */
using System;
using UnityEngine;
using TbsFramework.Cells;
using TbsFramework.Units;

//HMS Agincourt

public class PayloadIntensifier : Card
{
    public GameObject missilePrefab;

    public override void Start()
    {
        base.Start();

        // If gm is null, the card never subscribes and never grows.
        if (gm != null)
        {
            gm.UnitFired += unitFired;
        }
    }

    public void unitFired(System.Object sender, TbsFramework.Units.FiredEventArgs e)
    {
        // All three must hold: the card is in hand, the shot is a missile, and the attacker is not
        // player 1.
        if (!(gm.cardManager.cardsInHand.Contains(this) && e.AttackType == AttackType.MISSILE && e.Attacker.PlayerNumber != 1)) return;

        // Nothing in this card resets the gain, so three qualifying shots take attackDamage from 6
        // to 9.
        attackDamage++;
        setModifiedStats(gm.shipSelectionManager.currentShip);
    }

    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();

        fireMissile(targeting.actorUnit, missilePrefab, null, false);
    }

    public override void applyDamage(System.Object sender, System.EventArgs e)
    {
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.MISSILE);
        attackType = AttackType.MISSILE;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // After the upgrade, the card is no longer depleted on play.
        depleteCard = false;
    }


    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }


    public override CardRarity getCardRarity()
    {
        return CardRarity.EPIC;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.ASTRO_MEGACORP;
    }
}
