/*
 * On each enemy turn start, this ability waits a quarter second and records how many tail links it
 * has, stopping at the first segment with no armor left. When fired, it recounts every link, caps
 * the recorded tailLength to that count, and launches one missile at each unit from
 * GetEnemyAttackableUnits. Each missile adds tailLength times damagePerTailNode to the base damage
 * when it lands. The damage preview uses the same formula, but on player 0's turn it counts the
 * whole chain instead of the capped value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Cells;
using TbsFramework.Grid;
using System;
using UnityEngine.UI;
namespace TbsFramework.Units.Abilities
{
    public class SnackeAttackAOE : EliteAttack
    {
        /// <summary>
        /// Attack that targets all player units at once;
        /// </summary>
        public GameObject missilePrefab;



        /// <summary>
        /// Extra damage per counted tail link; with the default 2 and a tailLength of 3, every hit
        /// deals base + 6.
        /// </summary>
        public int damagePerTailNode = 2;



        /// <summary>
        /// Set at enemy turn start and capped in fireAttack, then read when each missile lands, not
        /// when it is launched.
        /// </summary>
        public int tailLength;










        protected override void Start()
        {
            base.Start();
            // The matching unsubscribe is in OnDestroy, so a destroyed instance is no longer
            // called when the event is raised.
            gm.cellGridManager.EnemyTurnStarted += CellGridManagerOnEnemyTurnStarted;

        }
        private void CellGridManagerOnEnemyTurnStarted(object sender, System.EventArgs e)
        {
            StartCoroutine(recordLength());
        }

        private IEnumerator recordLength()
        {
        // The count is taken 0.25 seconds after the turn starts rather than inside the event
        // itself.
        yield return new WaitForSeconds(0.25f);
        int bodytemp = 0;
        // Walks from this unit's Snacke along next and stops before the last node, so it counts
        // links. For head→A→B→C with all armor above zero, the loop visits head, A and B and gives
        // 3.
        for (Snacke snacke = unit.GetComponent<Snacke>(); snacke != null && snacke.next != null; snacke = snacke.next)
        {

            // The first node at zero armor ends the count, so nodes behind it are not counted; if
            // A is at 0 in head→A→B→C, the result is 1.
            if (snacke.currentArmor <= 0)
            {

                break;
            }
            bodytemp++;
            }

            tailLength = bodytemp;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            gm.cellGridManager.EnemyTurnStarted -= CellGridManagerOnEnemyTurnStarted;
        }
        protected override void fireAttack()
        {
            m_Animator.ResetTrigger("Attack");
            m_Animator.SetTrigger("Attack");
            int bodytemp=0;
            // Same walk without the armor check, so every link counts.
            for (Snacke snacke = unit.GetComponent<Snacke>();snacke !=null && snacke.next!=null; snacke=snacke.next)
            {
                bodytemp++;
            }

            

            // Min lets the recorded length only shrink. If 3 were recorded and 2 links remain, the
            // result is 2. If 1 was recorded and there are 3 links, it stays 1.
            tailLength = Mathf.Min(bodytemp, tailLength);







            SoundEffectManager.instance.snekShoot();

            List<Unit> attackableUnits= cellGridManager.GetEnemyAttackableUnits();
            // The loop variable shadows the unit field, so this.unit is used for the missile's
            // actor.
            foreach(Unit unit in attackableUnits){
                GameObject missile = Instantiate(missilePrefab, transform.position, transform.rotation);
                Missile m = missile.GetComponent<Missile>();
                m.target = unit.transform;
                m.targetUnit = unit;
                m.actorUnit = this.unit;
                // Damage is not applied here; applyDamage runs when each missile reports a hit.
                m.ProjectileHitTarget += applyDamage;
            }
            // Action points are cleared and completion is signalled at once, without waiting for
            // the missiles to land.
            unit.ActionPoints = 0;
            firingComplete();
        }
        public void applyDamage(object sender, System.EventArgs e)
        {
            // For base damage 4, tailLength 3 and damagePerTailNode 2, the target takes 4 + 3*2 =
            // 10.
            int attackDamage = getAttackDamage(((Missile)sender).targetUnit.GetComponent<Unit>()) + tailLength * damagePerTailNode;
            ((Missile)sender).targetUnit.GetComponent<Unit>().DefendHandler(unit, attackDamage, AttackType.OTHER, false); // does not need to be shieldable
        }
        public override bool canAttack(Unit other, Cell sourceCell)
        {
            

            // Neither overload checks range or sourceCell; any non-null unit not disabled this
            // combat is a valid target.
            if (other == null)
                return false;
            if (other.disabledThisCombat)
                return false;
            
            return true;
        }
        public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell)
        {
            

            return this.canAttack(other, sourceCell);
        }

        public override string getAttackDamageText(Unit t)
        {
            try
            {
                int bodytemp = 0;
                for (Snacke snacke = unit.GetComponent<Snacke>(); snacke != null && snacke.next != null; snacke = snacke.next)
                {
                    bodytemp++;
                }
                int bodiesToUse = 0;

                // On player 0's turn the stored tailLength may not reflect the current chain, so
                // the full link count is shown. Otherwise the value is capped the same way as in
                // fireAttack.
                bool condition = gm.cellGridManager.CurrentPlayerNumber == 0;

                if (!condition)
                {
                    bodiesToUse = Mathf.Min(bodytemp, tailLength);
                }
                else
                {
                    bodiesToUse = bodytemp;
                }
                int attackDamage = getAttackDamage(t) + bodiesToUse * damagePerTailNode;
                return LocalHelper.wrap(attackDamage.ToString(), "damage") + LocalHelper.wrapSprite("damageIcon");
            }
            catch (Exception)
            {
                // Any exception while building the preview yields an empty string instead of
                // propagating.
                return "";
            }

        }
        public override IEnumerator Act(CellGrid cellGrid)
        {
            if (CanPerform(cellGrid))
            {
                // Polls every 0.1 seconds after fireAttack until fired becomes true.
                fired = false;
                fireAttack();
                while (!fired)
                    yield return new WaitForSeconds(.1f);
            }
            yield return null;
        }



    }
}
