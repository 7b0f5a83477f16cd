/*
 * Elite curse that adds one ShrinkCurse stack to every player ship unit carrying a payload. Act
 * clears fired and calls fireAttack. fireAttack plays the attack animation, a particle pulse and a
 * pentagram effect on the target, then schedules applyEffect for 0.5 s later. applyEffect adds the
 * stacks and calls firingComplete, and Act polls until fired is set.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TbsFramework.Cells;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    public class ShrinkAbility : EliteAttack
    {
        public GameObject pentagramEffect;
        protected override void fireAttack()
        {
            //animation
            m_Animator.ResetTrigger("Attack");
            m_Animator.SetTrigger("Attack");
            particlePulse.Play();

            var pentagramEffectObject =  Instantiate(pentagramEffect, transform.position, Quaternion.identity);
            // Parenting the effect to the target makes it follow that unit.
            pentagramEffectObject.transform.SetParent(UnitToAttack.transform);
            SoundEffectManager.instance.eldritchMagic();
            
            // Invoke finds applyEffect by its name, so renaming that method would stop this call
            // from reaching it.
            Invoke("applyEffect",0.5f); //hit timing on the animation
        }

        public void applyEffect()
        {
            foreach (var playerUnit in cellGridManager.GetPlayerShipUnitsWithPayload())
            {
                
                var shrinkStatus = playerUnit.gameObject.GetComponentInChildren<ShrinkCurse>();
                if (shrinkStatus == null)
                {
                    // The status is created on first use and then stacked: a unit that already
                    // holds 2 stacks ends with 3.
                    shrinkStatus =  (ShrinkCurse)tickManager.addStatus(playerUnit,"shrinkcurse");
                }
                shrinkStatus.addStack(1);
            }

            firingComplete();
        }
        
        public override bool canAttack(Unit other, Cell sourceCell)
        {
          
            // Only null or combat-disabled units are rejected; range and cells are not checked.
            if (other == null)
            {
               return false;
            }
            if(other.disabledThisCombat)
            {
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
