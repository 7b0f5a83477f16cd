/*
 * Hits the current target and pushes it away from the attacker. fireAttack only plays the
 * animation; Act turns toward the target, waits, then deals damage and shoves the target 2 cells,
 * or 3 when enraged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Cells;
using TbsFramework.Grid;
using DG.Tweening;
namespace TbsFramework.Units.Abilities
{

    public class SparePartsKnockBack : EliteAttack
    {
        protected override void fireAttack()
        {
            m_Animator.ResetTrigger("Attack");
            m_Animator.SetTrigger("Attack");
        }
        public override IEnumerator Act(CellGrid cellGrid)
        {


            // Validity is checked from the attacker's own cell.
            if (canAttack(UnitToAttack, UnitReference.Cell))
            {
                target = UnitToAttack.gameObject;
                fired = false;
                lookAtTargetAnimation(target, turningComplete);
                // Waits for fired to become true after the turn-to-face animation started with
                // turningComplete, then pauses 0.4 seconds before the hit.
                while (!fired)
                    yield return new WaitForSeconds(0.1f);
                yield return new WaitForSeconds(.4f);
                Unit t = target.GetComponent<Unit>();

                t.DefendHandler(unit, getAttackDamage(t), AttackType.OTHER, false);
                // Direction from the attacker's cell toward the target, so the push moves the
                // target away from the attacker.
                Vector3 direction = (unit.Cell as Hexagon).GetDirection(t.Cell);
                int y = 2;
                // enrage is dereferenced without a null check here.
                if (enrage.enraged)
                    y = 3;
                t.pushToCell(direction, t.Cell.transform.position - unit.Cell.transform.position, y, 0);
                yield return new WaitForSeconds(.5f);
            }
            yield return null;
        }




    }
}
