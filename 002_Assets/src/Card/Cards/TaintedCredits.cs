/*
 * An attack whose damage is the player's credit divided by effectTimes, rounded down and never
 * below zero. It keeps attackDamage current by listening for credit changes from Start until
 * OnDestroy. The hit lands once the actor has turned toward its target, and then the credit visual
 * plays.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class TaintedCredits : Card
{
    public GameObject creditPrefab;

    public override void Start()
    {
        base.Start();
        if(gm != null && ReferenceManager.instance.playerManager != null){
            ReferenceManager.instance.playerManager.onCreditChange += OnCreditChange;
            // Uses integer division; for example, 130 credit with an effectTimes of 40 gives 3
            // damage.
            int dmg = ReferenceManager.instance.playerManager.credit/(+effectTimes);
            // Clamping at 0 keeps a negative credit from giving negative damage.
            attackDamage = Math.Max(dmg, 0);
        }

    }

    private void OnDestroy()
    {
        if(ReferenceManager.instance != null && ReferenceManager.instance.playerManager != null){
            // Unsubscribes, so the player manager stops calling this card once it is destroyed.
            ReferenceManager.instance.playerManager.onCreditChange -= OnCreditChange;
        }
    }

    private void OnCreditChange(object sender, CreditChangeArgs e)
    {
        int dmg = ReferenceManager.instance.playerManager.credit/(+effectTimes);
        attackDamage = Math.Max(dmg, 0);
        // Refreshes the card's displayed stats with the new damage.
        initCardStats(false);
    }

    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit)
    {
        // The preview is worked out from the current credit with the same formula as the stored
        // value.
        return Math.Max(ReferenceManager.instance.playerManager.credit/effectTimes,0);
    }

    public void fireAction(System.Object sender,EventArgs e){
        addHeatCost();
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), TbsFramework.Units.AttackType.OTHER, false);
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Removes itself from the event, so one play deals one hit.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        this.fireCredits(targeting.actorUnit, creditPrefab, targeting.targetedUnit);
    }


    public override void cardAction()
    {

        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();

    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {

    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        range += 2;
        // Upgrading sets the divisor to exactly 40 rather than adjusting it, and adds 2 range.
        effectTimes = 40;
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
