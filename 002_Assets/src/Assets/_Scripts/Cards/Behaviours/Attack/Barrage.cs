/*
 * Fires effectTimes missiles from a coroutine, one every 0.1 s, and adds heat once after the last
 * one. Each launch stores the current getAttackDamage() in missileDamage. applyDamage deals that
 * stored value to the targeted unit as missile damage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class Barrage : Card
{
    public int numberOfAttacks;

    public GameObject missilePrefab;
    /// <summary>
    /// Refreshed just before each launch, so applyDamage uses the value from the most recent shot.
    /// </summary>
    private int missileDamage;

    public override void Start()
    {
        base.Start();
        this.attackType = AttackType.MISSILE;
    }


    IEnumerator delayedAttacks(float time)
    {
        // The loop reads effectTimes on each pass, so the shot count follows the card's current
        // value.
        for (int i = 0; i < effectTimes; i++)
        {
            yield return new WaitForSeconds(time);
            fireAction();
        }

        addHeatCost();
    }

    public void fireAction()
    {
        this.missileDamage = getAttackDamage();
        fireMissile(this.targeting.actorUnit, missilePrefab, null);
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
        targeting.targetedUnit.DefendHandler(this.targeting.actorUnit, missileDamage, AttackType.MISSILE);
    }
    
    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit)
    {
        // For example, 5 damage with effectTimes 3 previews 15.
        return getAttackDamage() * effectTimes;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade adds one more missile to the volley.
        this.effectTimes+=1;
    }

    public override void cardAction()
    {
        base.cardAction();
        StartCoroutine(delayedAttacks(0.1f));
    }


    public override CardType getCardType()
    {
        return Card.CardType.ATTACK;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.RARE;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.ASTRO_MEGACORP;
    }
}
