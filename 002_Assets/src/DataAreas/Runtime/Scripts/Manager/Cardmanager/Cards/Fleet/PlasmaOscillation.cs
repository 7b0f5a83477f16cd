/*
 * Plasma attack card whose shot jumps between enemy units and leaves a random status on each unit
 * it hits. cardAction pays heat and waits for the actor's UnitTurningComplete to run fireAction.
 * fireAction resets the bounce count and fires a single projectile at the target. Each hit runs
 * applyDamage, which deals damage and rolls a status. While fewer than effectTimes bounces have
 * happened, applyDamage also spawns a half-speed projectile from the hit unit toward a random
 * nearby armored enemy and wires the same applyDamage to it. bounceNum is the state shared along
 * that chain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Cells;
using TbsFramework.Units;

public class PlasmaOscillation : Card
{
    public GameObject plasmaPrefab;

    /// <summary>
    /// Counts bounces spawned during the current play.
    /// </summary>
    int bounceNum;

    public override void Start()
    {
        base.Start();

        if (!(gm == null))
        {
        }

        attackType = AttackType.PLASMA;
    }

    public void fireAction(System.Object sender, System.EventArgs e)
    {
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        // Resetting here stops bounces from an earlier play from using up this play's budget.
        bounceNum = 0;

        // Only one projectile starts the chain, however many muzzles the actor has.
        firePlasma(targeting.actorUnit, plasmaPrefab, true, targeting.targetedUnit, false);
    }
    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();

        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
    }


    public override void applyDamage(System.Object sender, System.EventArgs e)
    {
        // The sender must be a Canon, both for the first shot and for every bounce.
        Canon canon = (Canon)sender;

        canon.targetUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.PLASMA);

        // A status is rolled on every hit, including bounces.
        applyRandomStatusEffect(canon.targetUnit);

        

        // With effectTimes 2, hit one spawns a bounce (bounceNum 1), hit two spawns another
        // (bounceNum 2), and hit three ends the chain, so there are three hits at most.
        if (bounceNum < effectTimes)
        {
            // Candidates must have armor left, be within grid distance 2 of the unit just hit, and
            // not be that unit; an earlier target can be hit again.
            List<Unit> validBounceUnits = cellGrid.GetPlayerEnemyUnitsExcludeTails().FindAll(
            delegate (Unit u)
            {
                return u.currentArmor > 0 && canon.targetUnit.Cell.GetDistance(u.Cell) <= 2 && u != canon.targetUnit;
            }
            );

            // If no candidate exists, the chain ends early with no sound and no projectile.
            if (validBounceUnits.Count == 0) return;
            // Next's upper bound is exclusive, so the index always falls inside the list.
            Unit bounceUnit = validBounceUnits[RandomManager.instance.battleRandom.Next(0, validBounceUnits.Count)];

            SoundEffectManager.instance.plasmaSound();

            // The new projectile starts at the hit unit, using the rotation of the Canon that just
            // landed.
            GameObject plasmaObj = Instantiate(plasmaPrefab, canon.targetUnit.transform.position, canon.gameObject.transform.rotation);
            Canon plasma = plasmaObj.GetComponent<Canon>();

            // The vector points from the bounce target toward the projectile, so 180 is added; for
            // a target straight along +x, atan2 gives 180 and the sum 360 faces +x.
            Vector3 vectorToTarget = plasma.transform.position - bounceUnit.unitSprite.transform.position;
            vectorToTarget.Normalize();
            float targetAngle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
            plasma.transform.rotation = UnityEngine.Quaternion.Euler(plasma.transform.rotation.x, plasma.transform.rotation.y, 180f + targetAngle);

            // The destination point and both unit references point at the bounce target.
            plasma.target = bounceUnit.transform.position;
            plasma.targetUnit = bounceUnit;

            plasma.unit = bounceUnit;

            // The bounce is counted when spawned, before it lands.
            bounceNum++;
            // Each projectile is a fresh prefab instance, so every bounce flies at half the prefab
            // speed rather than halving again each time.
            plasma.speed /= 2;
            plasma.ProjectileHitTarget += applyDamage;
        }
    }

    public void applyRandomStatusEffect(Unit unit)
    {
        if (unit == null)
        {
            return;
        }

        // Next(0, 5) yields 0 to 4, which the cases cover, so default is never reached.
        int rand = RandomManager.instance.battleRandom.Next(0, 5);

        switch (rand)
        {
            default:
                break;

            case 0:
                LockOnTick lockontick = unit.gameObject.GetComponentInChildren<LockOnTick>();
                if (lockontick == null)
                {
                    lockontick = (LockOnTick)tickManager.addStatus(unit, "lockontick");
                }
                // Stack sizes differ by status: 4 for lock-on, suppress and slow, 1 for disable, 3
                // for radioactive.
                lockontick.addStack(4);
                break;

            case 1:
                SuppressTick suppresstick = unit.gameObject.GetComponentInChildren<SuppressTick>();
                if (suppresstick == null)
                {
                    suppresstick = (SuppressTick)tickManager.addStatus(unit, "suppresstick");
                }
                suppresstick.addStack(4);
                break;

            case 2:
                SlowTick slowtick = unit.gameObject.GetComponentInChildren<SlowTick>();
                if (slowtick == null)
                {
                    slowtick = (SlowTick)tickManager.addStatus(unit, "slowtick");
                }
                slowtick.addStack(4);
                break;

            case 3:
                DisableTick disabletick = unit.gameObject.GetComponentInChildren<DisableTick>();
                if (disabletick == null)
                {
                    disabletick = (DisableTick)tickManager.addStatus(unit, "disabletick");
                }
                disabletick.addStack(1);
                break;

            case 4:
                RadioactiveTick radioactivetick = unit.gameObject.GetComponentInChildren<RadioactiveTick>();
                if (radioactivetick == null)
                {
                    radioactivetick = (RadioactiveTick)tickManager.addStatus(unit, "radioactivetick");
                }
                radioactivetick.addStack(3);
                break;
        }
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade marks the card as an initiative card.
        initiativeCard = true;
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
        return CardFaction.COUNTER_HORROR;
    }
}
