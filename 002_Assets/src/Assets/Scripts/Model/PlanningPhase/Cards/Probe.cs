/*
 * Plays a missile card in three steps. It first draws effectTimes cards into the hand. It then
 * starts effectTimes coroutines, each waiting 0.1 seconds before firing one missile. Heat is
 * charged at the end. Each missile hit resolves in applyDamage at getAttackDamage against the
 * current target, and the damage preview multiplies that by effectTimes. Upgrading adds one to
 * both the draw count and the missile count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Cells;

public class Probe : Card
{


    public GameObject missilePrefab;

    private int muzzleCounter = 0;

    public override void Start()
    {
        base.Start();
        attackType = AttackType.MISSILE;

    }

    IEnumerator delayedAttacks(float time)
    {
        yield return new WaitForSeconds(time);
        fireAction();

    }

    public void fireAction()
    {
        fireMissile(targeting.actorUnit, missilePrefab);

    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        effectTimes++;

    }

    public override void applyDamage(object sender, System.EventArgs e)
    {

        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.MISSILE);
    }

    public override int GetAttackDamageDryRun(TbsFramework.Units.Unit actorUnit, TbsFramework.Units.Unit targetUnit)
    {
        return getAttackDamage() * effectTimes;
    }

    public override void cardAction()
    {

        base.cardAction();

        gm.drawFromDeckToHand(effectTimes);

        // All coroutines start in the same frame with the same delay, so the missiles launch
        // together rather than one after another.
        for (int i = 0; i < effectTimes; i++)
        {
            StartCoroutine(delayedAttacks(0.1f));
        }

        addHeatCost();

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
        return CardFaction.ASTRO_MEGACORP;
    }

}
