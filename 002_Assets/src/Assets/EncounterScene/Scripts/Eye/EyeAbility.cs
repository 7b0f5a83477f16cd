/*
 * Attack ability that fires a chaining laser. Act turns toward the target and waits until fired is
 * set or the unit's armor runs out, then triggers the attack animation. It then either waits for
 * attackAnimationEnded or fires the beams at once. fire reuses the stored targetUnit, so it must
 * run after Act has set it. fireBeams damages the target, then jumps to the nearest player unit
 * within two cells that has not been hit, halving the damage each jump.
 */
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using UnityEngine;

public class EyeAbility : AttackAbility
{
    public GameObject laserPrefab;

    public bool waitForAnimation;

    private Unit targetUnit;

    protected override void Start()
    {
        base.Start();
    }

    public override IEnumerator Act(CellGrid cellGrid)
    {
        if (CanPerform(cellGrid) && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))
        {
            target = UnitToAttack.gameObject;

            this.lookAtTargetAnimation(UnitToAttack.gameObject, null);

            // Polls every 0.1 s; if the unit has no armor left, the wait also ends.
            while (!fired && this.unit.currentArmor > 0)
            {
                yield return new WaitForSeconds(0.1f);
            }
            this.unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
            this.unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");

            // Stored because fire takes no target argument.
            targetUnit = UnitToAttack.GetComponent<Unit>();
            
            // Reset so the next Act waits again.
            fired = false;

            if (waitForAnimation)
            {
                while (!attackAnimationEnded)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                attackAnimationEnded = false;
            }
            else
            {
                fireBeams(targetUnit);
                yield return new WaitForSeconds(0.5f);
            }
        }
        yield return null;
    }

    public override void fire()
    {
        fireBeams(targetUnit);
    }

    protected override void fireAttack()
    {
        StartCoroutine("delayFired");
    }

    private void fireBeams(Unit UnitToAttack)
    {
        int attackValue = getAttackDamage(UnitToAttack);

        UnitToAttack.DefendHandler(this.unit, attackValue, AttackType.OTHER);
        SoundEffectManager.instance.genericDamage();
        GameObject currLaser = Instantiate(laserPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        var beem = currLaser.GetComponent<LaserAnimation>();
        beem.startObject = ((BaseUnit)this.unit).muzzles[0];
        beem.endObject = UnitToAttack.gameObject;
        beem.Fire(0.5f);

        Unit currentTarget = UnitToAttack;

        List<Unit> attackedUnits = new List<Unit> {currentTarget};

        // Integer halving per jump: a hit of 10 gives jumps of 5, 2 and 1, then 0 ends the chain
        // after three jumps.
        attackValue = attackValue / 2;
        var i = 0;
        while (attackValue != 0)
        {
            // Candidates are player units within two cells of the last unit hit, excluding any
            // unit already hit, so no unit is struck twice.
            var possibleTargets = cellGridManager.GetPlayerShipUnitsWithPayload().FindAll(u => u.Cell.GetDistance(currentTarget.Cell) <= 2 && !attackedUnits.Contains(u));
            
            if(possibleTargets.Count == 0)
                break;
            
            int lowestDist = 100000000;
            Unit currTarg = null;
            // Picks the nearest candidate; on a tie, the first one found is kept.
            foreach (var unit in possibleTargets)
            {
                if (unit.Cell.GetDistance(currentTarget.Cell) < lowestDist)
                {
                    currTarg = unit;
                    lowestDist = unit.Cell.GetDistance(currentTarget.Cell);
                }
            }

            currentTarget = currTarg;
            attackedUnits.Add(currentTarget);

            currentTarget.DefendHandler(this.unit, attackValue, AttackType.OTHER);

            GameObject currLaser2 = Instantiate(laserPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            var beem2 = currLaser2.GetComponent<LaserAnimation>();
            // Each beam starts at the previous beam's end unit, so the beams form a visible chain.
            beem2.startObject = beem.endObject;
            beem2.endObject = currentTarget.gameObject;
            beem2.Fire(0.5f);

            beem = beem2;
            attackValue = attackValue / 2;
            if (i == 30)
            {
                //stop the chain after 30 jumps
                attackValue = 0;
            }

            i++;
        }
    }
}
