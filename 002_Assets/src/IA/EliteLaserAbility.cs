/*
 * Fires lasers for an elite enemy. Damage is applied the moment fireAttack runs, and one laser is
 * drawn from each of the unit's muzzles to the target. Act turns toward the target first, and its
 * callback fires and completes the attack. There is no post-hit delay as in the base class.
 */
using System.Collections;
using System.Collections.Generic;
using TbsFramework;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;

namespace TbsFramework.Units.Abilities {

    public class EliteLaserAbility : EliteAttack {
        public GameObject laserPrefab;
        protected override void fireAttack() {
            if(target == null) return;
            m_Animator.ResetTrigger("Attack");
            m_Animator.SetTrigger("Attack");
            // Damage lands before any laser is spawned and is aimed at UnitToAttack, while the
            // null check above uses target.
            this.UnitToAttack.DefendHandler(this.unit, this.getAttackDamage(this.UnitToAttack), TbsFramework.Units.AttackType.OTHER, false);
            
            if(attackSound != null)
                attackSound.Post(SoundEffectManager.instance.gameObject);

            BaseUnit unit = this.unit as BaseUnit;
            // One laser is created per muzzle. With no muzzles, no beam is drawn, but the damage
            // above has already been dealt.
            foreach (GameObject m in unit.muzzles) {
                GameObject laser = Instantiate(laserPrefab, new Vector3(0,0,0), Quaternion.identity);
                LaserAnimation laserAnimation = laser.GetComponent<LaserAnimation>();
                laserAnimation.startObject = m;
                laserAnimation.endObject = this.UnitToAttack.gameObject;
                laserAnimation.Fire(0.5f);
            }
        }
        public override IEnumerator Act(CellGrid cellGrid) {
            // Requires both that the ability can be performed and that the unit can attack the
            // target from its current cell.
            if (this.CanPerform(cellGrid) && this.UnitReference.IsUnitAttackable(this.UnitToAttack, this.UnitReference.Cell)) {
                target = UnitToAttack.gameObject;
                this.fired = false;
                this.lookAtTargetAnimation(target.gameObject, turningComplete);
                while (!fired) {
                    yield return new WaitForSeconds(0.1f);
                }
            }
            yield return null;
        }
    }
}
