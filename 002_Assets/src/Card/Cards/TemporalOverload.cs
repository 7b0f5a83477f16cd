/*
 * A laser attack that becomes playable and costs zero for a turn once a player ship is in stasis.
 * That happens in two ways: a ship enters stasis while this card is in hand, or the card is drawn
 * while any player ship already has its stasis field on. The active flag holds this state for
 * ConditionMet and is cleared on play. The shot fires when the actor finishes turning.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class TemporalOverload : Card
{
    public GameObject laserPrefab;
    /// <summary>
    /// Set by either stasis path, read by ConditionMet, and cleared in cardAction.
    /// </summary>
    private Boolean active;
    public override void Start()
    {
        base.Start();
        if(gm != null){
            OnCardDrawn += cardDrawn;
            gm.OnShipEnteredStasis += shipEnteredStasis;
        }

    }
    public void shipEnteredStasis(System.Object sender, EventArgs e)
    {
        // Copies that are not in hand are ignored; only the copy in hand is armed.
        if (!gm.cardManager.cardsInHand.Contains(this))
        {
            return;
        }
        active = true;
        setEnergyCostZeroForATurn(this.gameObject);
    }
    public void cardDrawn(System.Object sender, EventArgs e)
    {
        foreach(Unit unit in gm.cellGridManager.GetPlayerShipUnits())
        {
            if (unit.statisFieldEnabled)
            {
                active = true;
                setEnergyCostZeroForATurn(this.gameObject);
                // One ship in stasis is enough, so the loop stops at the first.
                return;
            }
        }
    }

    public void fireAction(System.Object sender, EventArgs e)
    {
        addHeatCost();
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), TbsFramework.Units.AttackType.LASER, false);
        attackType = AttackType.LASER;
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Removes itself from the event, so one play deals one hit.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        this.fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit);

    }

    public override bool ConditionMet()
    {
        return active;
    }

    public override void cardAction()
    {
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        // Cleared on play, so the card needs a new stasis trigger before ConditionMet is true
        // again.
        active = false;
        base.cardAction();
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading adds 4 damage.
        attackDamage += 4;
    }

    public override Card.CardType getCardType()
    {
        return Card.CardType.ATTACK;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.RARE;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.VANGUARD;
    }
}
