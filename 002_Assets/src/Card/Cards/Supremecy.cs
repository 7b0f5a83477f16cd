/*
 * A plasma attack card that gets cheaper each time a status is added to a unit. Once the acting
 * unit has turned to face its target, it fires one plasma shot per muzzle of that unit. Discounts
 * come from the tick manager's TickAdded event, which Start subscribes to. The shot is started by
 * the actor's UnitTurningComplete event, and applyDamage hits the target unit carried by the
 * firing Canon.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class Supremecy : Card
{
    public GameObject plasmaPrefab;
    public override void Start()
    {
        base.Start();
        // Without gm the card is not in a battle, so it does not subscribe.
        if (gm != null)
        {
            tickManager.TickAdded += statusAdded;
        }
    }

    public void statusAdded(System.Object sender, EventArgs e)
    {
        // Any exception, such as a sender with no BaseStatusEffect, is swallowed and the event is
        // ignored.
        try
        {
            if (sender == null)
            {
                return;
            }
            // A status that is not attached to a unit gives no discount.
            if (((GameObject)sender).GetComponent<BaseStatusEffect>().unit != null)
            {
                // Each unit status lowers the cost by effectTimes; with an effectTimes of 1, three
                // such statuses make the card 3 cheaper.
                addEnergyCostBonus(-effectTimes, this.gameObject);
                // Playable states are refreshed only while this card is in hand.
                if (gm.cardManager.cardsInHand.Contains(this))
                {
                    gm.setCardsPlayableState();
                }
            }
        }catch(System.Exception)
        {
        }
    }

    public void fireAction(System.Object sender,EventArgs e){
        addHeatCost();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Removes itself from the event, so one play fires only once even if the actor turns
        // again.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        int counter = 0;
        foreach(GameObject muzzle in targeting.actorUnit.muzzles){
            // Only the call for the first muzzle passes true.
            if(counter == 0){
                this.firePlasma(targeting.actorUnit, plasmaPrefab, true, targeting.targetedUnit);
            }else{
                this.firePlasma(targeting.actorUnit, plasmaPrefab, false, targeting.targetedUnit);    
            }
            counter++;
        }
    }


    public override void cardAction()
    {
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Subscribes before the turn animation starts, so fireAction is already registered when
        // the turn completes.
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();

    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
        ((Canon)sender).targetUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), TbsFramework.Units.AttackType.PLASMA, false);
        attackType = AttackType.PLASMA;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading adds 5 damage.
        attackDamage += 5;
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
        return Card.CardFaction.DOMINION;
    }
}
