/*
 * Ensnares instead of dealing damage. It attaches a pentagram effect to the target and, half a
 * second later, adds one engine-lock stack to each player ship unit with payload. Act fires
 * immediately without turning and waits until applyEffect calls firingComplete.
 */
using System.Collections;
using System.Collections.Generic;
using TbsFramework;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;

namespace TbsFramework.Units.Abilities {

    public class EliteEnsnare : EliteAttack {
        public GameObject engineLockEffect;
        public GameObject pentagramEffect;
        protected override void fireAttack() {
            // Unlike the base version there are no null checks, so the animator, particle pulse
            // and pentagram prefab must all be assigned.
            m_Animator.ResetTrigger("Attack");
            m_Animator.SetTrigger("Attack");
            particlePulse.Play();
            GameObject pentagram = Instantiate(pentagramEffect, this.transform.position, Quaternion.identity);
            pentagram.transform.SetParent(UnitToAttack.transform);
            SoundEffectManager.instance.eldritchMagic();
            // Invoke looks the method up by name, so this string has to match applyEffect. That
            // delayed call is what ends the wait in Act.
            Invoke("applyEffect", 0.5f);
        }
        public void applyEffect() {
            List<Unit> playerUnitsToEngineLock = cellGridManager.GetPlayerShipUnitsWithPayload();

            foreach (Unit u in playerUnitsToEngineLock) {
                EngineLockTick eleIcon = u.gameObject.GetComponentInChildren<EngineLockTick>();
                // Units without an EngineLockTick child receive one through the tick manager. The
                // cast requires addStatus to return an EngineLockTick for "enginelocktick".
                if (eleIcon == null) {
                    eleIcon = (EngineLockTick) tickManager.addStatus(u, "enginelocktick");
                }
                eleIcon.addStack(1);
            }
            firingComplete();
        }
        
        /// <summary>
        /// Range and cells are ignored, and only units disabled this combat are refused. other must
        /// not be null.
        /// </summary>
        public override bool canAttack(Unit other, Cell sourceCell) {
            if (other.disabledThisCombat) {
                return false;
            }
            return true;
        }
        public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell) {
            return this.canAttack(other, sourceCell);
        }

        public override IEnumerator Act(CellGrid cellGrid) {
            this.fired = false;
            this.fireAttack();
            while (!fired) {
                yield return new WaitForSeconds(0.1f);
            }
            yield return null;
        }
    }
}
