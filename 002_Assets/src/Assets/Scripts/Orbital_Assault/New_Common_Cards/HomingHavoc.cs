/*
 * Rare attack card that pulls every homingmissile card out of the deck and fires one missile per
 * removed card at randomly chosen enemy units. cardAction charges heat, depletes those cards and
 * starts delayedAttacks. Each missile's hit comes back through applyDamage, which retargets the
 * card to that missile's unit and deals damage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mirror;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Players;
using TbsFramework.UI;
using TbsFramework.UI.Tooltips;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = System.Random;
public class HomingHavoc : Card
{
    public GameObject missilePrefab;
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();

        var homingMissiles = gm.cardManager.getCardsFromDeckByName("homingmissile");
        // With no homingmissile cards in the deck nothing is fired, and the heat cost has already
        // been charged by this point.
        if (homingMissiles.Count == 0)
        {
            return;
        }

        gm.depleteCardsFromDeck(homingMissiles);
        StartCoroutine(delayedAttacks(0.2f, homingMissiles.Count));
    }

    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit)
    {
        return 0;
    }

    IEnumerator delayedAttacks(float time, int times)
    {
        // Shots start 2 seconds in and are spaced by time: with 3 missiles and 0.2 they go out at
        // about 2.2, 2.4 and 2.6 seconds.
        yield return new WaitForSeconds(2f);
        for (int i = 0; i < times; i++)
        {
            yield return new WaitForSeconds(time);
            targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
            var possibleTargets = cellGrid.GetPlayerEnemyUnitsExcludeTails();
            // If no enemy units remain, the rest of the missiles are dropped; a fresh list of
            // enemies is read for each shot.
            if (possibleTargets.Count == 0)
            {
                yield break;
            }
            var chosenTarget = possibleTargets[RandomManager.instance.battleRandom.Next(0, possibleTargets.Count)];
            fireMissile(
                targeting.actorUnit, 
                missilePrefab, 
                (BaseUnit)chosenTarget, 
                false);
        }
    }

    public override void applyDamage(object sender, EventArgs e)
    {
        var missile = (Missile)sender;

        var targetUnit = missile.targetUnit;
        targeting.targetedUnit = (BaseUnit)targetUnit;
        targetUnit.DefendHandler(missile.actorUnit, getAttackDamage(), AttackType.MISSILE, false);
        attackType = AttackType.MISSILE;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        attackDamage += 2;
    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.ASTRO_MEGACORP;
    }
}
