/*
 * Attack ability that hits a target and pushes it away. Act turns toward the target, waits until
 * fired is set or armor runs out, and triggers the attack animation. It then always waits for
 * attackAnimationEnded before a half-second pause. fire deals the damage and calls pushToCell with
 * 2, or 3 when enraged.
 */
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using UnityEngine;

public class HandAbility : AttackAbility
{
    public GameObject laserPrefab;
    public EnrageBase enrage;

    public bool waitForAnimation;
    private Unit targetUnit;

    protected override void Start()
    {
        base.Start();
        // Needs an EnrageBase on the same object, because fire reads enrage.enraged.
        enrage = this.gameObject.GetComponent<EnrageBase>();
    }

    public override IEnumerator Act(CellGrid cellGrid)
    {
        if (CanPerform(cellGrid) && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))
        {
            target = UnitToAttack.gameObject;

            this.lookAtTargetAnimation(UnitToAttack.gameObject, null);

            while (!fired && this.unit.currentArmor > 0)
            {
                yield return new WaitForSeconds(0.1f);
            }
            this.unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
            this.unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");

            // Stored because fire takes no target argument.
            targetUnit = UnitToAttack.GetComponent<Unit>();

            fired = false;

            while (!attackAnimationEnded)
            {
                yield return new WaitForSeconds(0.1f);
            }
            attackAnimationEnded = false;
            yield return new WaitForSeconds(0.5f);
        }
        yield return null;
    }

    protected override void fireAttack()
    {
        StartCoroutine("delayFired");
    }


    public override void fire()
    {
        int attackValue = getAttackDamage(targetUnit);

        targetUnit.DefendHandler(this.unit, attackValue, AttackType.OTHER);

        // The hex direction from this unit's cell to the target's cell, passed to pushToCell with
        // the cell offset so the push points away from the attacker.
        Vector3 r = (this.unit.Cell as Hexagon).GetDirection(targetUnit.Cell);
        targetUnit.pushToCell(r, targetUnit.Cell.transform.position - this.unit.Cell.transform.position,2 + ((enrage.enraged)?1:0),0);
    }

}
