/*
 * Missile attack whose shot count equals the number of distinct drone types on the acting unit.
 * cardAction counts them once and starts a coroutine. The coroutine fires one missile every 0.1 s
 * per drone type and adds heat after the last one. applyDamage deals getAttackDamage() as missile
 * damage to the targeted unit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class BallisticDrones : Card
{
    public GameObject missilePrefab;

    /// <summary>
    /// Cached in cardAction, so the coroutine uses the drone count from the moment the card was
    /// played.
    /// </summary>
    private int numberOfUniqueDrones;
    
    
    public override void Start()
    {
        base.Start();
        this.attackType = AttackType.MISSILE;
    }

    IEnumerator delayedAttacks(float time)
    {
        // The activation sound plays only when at least one drone type is present.
        if (numberOfUniqueDrones != 0)
        {
            SoundEffectManager.instance.dronesActivated();
        }

        for (int i = 0; i < numberOfUniqueDrones; i++)
        {
            yield return new WaitForSeconds(time);
            fireAction();
        }

        // Heat is added after the loop, even when zero drones produced no shots.
        addHeatCost();
    }

    public void fireAction()
    {
        fireMissile(this.targeting.actorUnit, missilePrefab, null);
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
        targeting.targetedUnit.DefendHandler(this.targeting.actorUnit, getAttackDamage(), AttackType.MISSILE);
    }

    /// <summary>
    /// Counts types rather than instances: two ShieldDroneTick children still add 1, so the result
    /// ranges from 0 to 4.
    /// </summary>
    int GetNumberOfUniqueDrones()
    {
        int drones = 0;
        if (targeting.actorUnit.gameObject.GetComponentInChildren<ShieldDroneTick>() != null)
        {
            drones += 1;
        }
        if (targeting.actorUnit.gameObject.GetComponentInChildren<AttackDroneTick>() != null)
        {
            drones += 1;
        }
        if (targeting.actorUnit.gameObject.GetComponentInChildren<CoolingDroneTick>() != null)
        {
            drones += 1;
        }
        if (targeting.actorUnit.gameObject.GetComponentInChildren<ExplosiveDroneTick>() != null)
        {
            drones += 1;
        }

        return drones;
    }

    public override void cardAction()
    {
        base.cardAction();
        numberOfUniqueDrones = GetNumberOfUniqueDrones();
        StartCoroutine(delayedAttacks(0.1f));
    }
    
    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit)
    {
        int drones = GetNumberOfUniqueDrones();
        // For example, damage 6 with shield and attack drones previews 12; with no drones it
        // previews 0.
        return getAttackDamage()*drones;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each missile gains 4 damage, so a unit with 3 drone types previews 12 more.
        this.attackDamage += 4;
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
        return CardFaction.EXPEDITIONARIES;
    }
}
