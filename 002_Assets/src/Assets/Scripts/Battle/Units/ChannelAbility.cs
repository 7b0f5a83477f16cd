/*
 * An elite ability that channels instead of striking. fireAttack plays the animation, particles
 * and sound and attaches a pentagram to the target; half a second later, applyEffect gives one
 * stack of the channelingtick status to each other enemy-side unit that doesn't already carry one.
 * Act starts this directly and polls fired every 0.1 s.
 */
using System.Collections;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using TbsFramework.Cells;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    public class ChannelAbility : EliteAttack
    {
        public GameObject pentagramEffect;
        protected override void fireAttack()
        {
            m_Animator.ResetTrigger("Attack");
            m_Animator.SetTrigger("Attack");
            particlePulse.Play();
            GameObject p = Instantiate(pentagramEffect, transform.position, Quaternion.identity);
            p.transform.SetParent(UnitToAttack.transform);
            SoundEffectManager.instance.eldritchMagic();
            Invoke("applyEffect", 0.5f);
        }

        public void applyEffect()
        {
            foreach (var unit in cellGridManager.GetPlayerEnemyUnits())
            {
                // A unit with a ChannelingTick anywhere beneath it is skipped, so each unit gets
                // the status once.
                if (unit != this.unit && unit.gameObject.GetComponentInChildren<ChannelingTick>() == null)
                {
                    ((ChannelingTick) tickManager.addStatus(unit, "channelingtick")).addStack(1);
                }
            }

            firingComplete();
        }

        /// <summary>
        /// Any non-null unit not disabled for the combat qualifies, whatever its distance or side.
        /// </summary>
        public override bool canAttack(Unit other, Cell sourceCell)
        {
            if (other == null)
            {
                return false;
            }
            if(other.disabledThisCombat){
                return false;
            }
            return true;
        }
    
        public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell)
        {
            return canAttack(other, sourceCell);
        }
        
        public override IEnumerator Act(TbsFramework.Grid.CellGrid cellGrid)
        {
            fired = false;
            fireAttack();
            while (!fired)
            {
                yield return new WaitForSeconds(0.1f);
            }
            yield return null;
        }
    }
}
