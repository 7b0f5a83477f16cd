/*
 * Snacke, a chained unit, fires a missile at the target its Aggro component has selected. Damage
 * is the base attack plus tailLength times damagePerTailNode. tailLength is recorded 0.25 s after
 * the enemy turn starts by counting linked segments up to the first one with no armor. fireAttack
 * then caps it at the chain's current length, so losing segments during the turn lowers the bonus
 * and gaining them does not raise it. Act skips the range and target checks and waits for fired.
 * canAttack rejects only null targets and units disabled for the combat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    
    public class SnackeAttack : EliteAttack
    {
        public GameObject missilePrefab;
        /// <summary>
        /// Example: with 3 tail segments counted, the bonus is 3 × 2 = 6.
        /// </summary>
        public int damagePerTailNode = 2;
        public int tailLength;
        
        protected override void Start()
        {
            base.Start();
            // OnDestroy removes this subscription.
            this.gm.cellGridManager.EnemyTurnStarted += CellGridManagerOnEnemyTurnStarted;
        }

        private void CellGridManagerOnEnemyTurnStarted(object sender, EventArgs e)
        {
            StartCoroutine(recordLength());
        }

        /// <summary>
        /// Each node that has a next link is counted, so the last segment never is. Example: a head
        /// with three followers counts 3. Counting stops at the first node whose armor is at or
        /// below zero, so a dead head gives 0.
        /// </summary>
        private IEnumerator recordLength()
        {
            //this is called before move happens
            yield return new WaitForSeconds(0.25f);
            int counter = 0;
            Snacke currentTail = unit.GetComponent<Snacke>();
            while (currentTail != null && currentTail.next != null)
            {
                if (currentTail.currentArmor <= 0)
                {
                    break;
                }
                
                counter++;
                currentTail = currentTail.next;
            }

            tailLength = counter;
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.gm.cellGridManager.EnemyTurnStarted -= CellGridManagerOnEnemyTurnStarted;
        }

        protected override void fireAttack()
        {
            m_Animator.ResetTrigger("Attack");
            m_Animator.SetTrigger("Attack");
            //Read tail length.
            int counter = 0;
            Snacke currentTail = unit.GetComponent<Snacke>();
            while (currentTail != null && currentTail.next != null)
            {
                counter++;
                currentTail = currentTail.next;
            }
            // This count ignores armor, and the minimum keeps the lower value. Example: 3 recorded
            // and 2 now linked gives 2.
            tailLength = Mathf.Min(counter, tailLength);
            SoundEffectManager.instance.snekShoot();
            Missile missile = Instantiate(missilePrefab, transform.position, transform.rotation).GetComponent<Missile>();
            // The target is taken from Aggro's selection, replacing any UnitToAttack set earlier.
            UnitToAttack = unit.gameObject.GetComponent<Aggro>().selectedTarget;
            missile.target = UnitToAttack.transform;
            missile.targetUnit = UnitToAttack;
            missile.actorUnit = unit;
            // Damage is applied only when the missile reports a hit.
            missile.ProjectileHitTarget += applyDamage;
            
            unit.ActionPoints = 0;
            
           // This is called right after launch, without waiting for the missile to land.
           firingComplete();
        }
        
        public void applyDamage(object sender, EventArgs e)
        {
            // The bonus uses tailLength at the moment of impact. Example: base 5 with tailLength 3
            // gives 5 + 6 = 11.
            int damage = getAttackDamage(((Missile)sender).targetUnit.GetComponent<Unit>()) + tailLength * damagePerTailNode;
            ((Missile)sender).targetUnit.GetComponent<Unit>().DefendHandler(unit, damage, AttackType.OTHER, false);
        }
        
        public override string getAttackDamageText(Unit t)
        {
            try
            {
               int counter = 0;

               Snacke currentTail = unit.GetComponent<Snacke>();
               while (currentTail != null && currentTail.next != null)
               {
                   counter++;
                   currentTail = currentTail.next;
               }

               int tailDmg = 0;
               // On any turn other than player 0's, the preview uses the same cap as fireAttack.
               // On player 0's turn it shows the full current chain.
               if (gm.cellGridManager.CurrentPlayerNumber != 0)
               {
                   tailDmg = Mathf.Min(counter, tailLength);
               }
               else
               {
                   tailDmg = counter;
               }
               
                int ret = getAttackDamage(t) + tailDmg * damagePerTailNode;
               
                // The number is wrapped in a damage style tag and followed by the damage icon
                // sprite.
                return "<style=damage>" + ret + "</style><sprite name=\"damageIcon\">";
            }
            catch (Exception _)
            {
            }

            // This empty string is returned after any exception while building the text.
            return("");
        }

        /// <summary>
        /// There is no range or cell check here, so any live target that is not disabled for the
        /// combat is allowed.
        /// </summary>
        public override bool canAttack(Unit other, Cell sourceCell)
        {
            if (other == null)
            {
                return false;
            }

            if (other.disabledThisCombat) //disabled this combat
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The target's cell is ignored, and the call goes to the two-argument check.
        /// </summary>
        public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell)
        {
            return canAttack(other, sourceCell);
        }

        public override IEnumerator Act(CellGrid cellGrid)
        {
            // Only CanPerform is checked. fired is cleared before fireAttack so the loop waits for
            // this shot.
            if (CanPerform(cellGrid))
            {
                fired = false;
                fireAttack();
                while (!fired)
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }

            yield return null;
        }
    }
}
