/*
 * A slime possesses its target. fireAttack moves the slime onto the target's cell, hides its
 * health bar, turns off its own collider, skips its move, and marks the target disabled for the
 * turn. It also subscribes to the target's attacked, destroyed and stasis-field events. On every
 * Act while it is possessing, the slime damages its host. When the host is attacked by someone
 * other than the slime, or is destroyed or put in stasis, the slime unsubscribes, slides to the
 * first free neighbouring cell if there is one, and restores its collider, health bar and
 * movement.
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
    
    public class SlimeAttackAbility : AttackAbility
    {
        /// <summary>
        /// This bar is hidden while the slime possesses a unit and shown again on release.
        /// </summary>
        public GameObject healthBar;
        public Unit currentTarget;
        /// <summary>
        /// This is the unit currently possessed. Null means the slime is free, and fireAttack then
        /// takes UnitToAttack.
        /// </summary>
        public Unit possesed;
        
        public override IEnumerator Act(CellGrid cellGrid)
        {
            
            // The range check uses canAttack here rather than the unit's IsUnitAttackable.
            if (CanPerform(cellGrid) && canAttack(UnitToAttack, UnitReference.Cell))
            {
                target = UnitToAttack.gameObject;
                lookAtTargetAnimation(UnitToAttack.gameObject, null);
                SoundEffectManager.instance.slimeAttack();
                // This waits until fireAttack sets fired, or until the slime's armor reaches zero.
                while (!fired && unit.currentArmor > 0)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                yield return new WaitForSeconds(1.25f);
                fired = false;
                // Damage goes to the possessed unit. This can differ from UnitToAttack when the
                // possession carries over from an earlier turn.
                possesed.DefendHandler(unit, getAttackDamage(possesed), AttackType.OTHER, false);
                SoundEffectManager.instance.genericDamage();
                
                yield return new WaitForSeconds(0.5f);
            }

            yield return null;
        }
        
        protected override void fireAttack()
        {
            //if possesed has not been set, go find it
            if (possesed == null)
            {
                possesed = UnitToAttack;
            }

            target = possesed.gameObject;

            // The slime is moved under the shared unit root rather than staying under its previous
            // parent.
            unit.transform.parent = cellGridManager.unitRoot.transform;
            healthBar.SetActive(false);
            // The slime now shares the host's cell, so both units stand on one cell.
            unit.Cell = target.GetComponent < Unit>().Cell;
            
            this.gameObject.GetComponent<EnemyAttackAnimation>().fireAnimation(target, ((BaseUnit)unit).muzzles);
            target.GetComponent<Unit>().disabledThisTurn = true; //Disable target
            fired = true;
            // These subscriptions are removed by either unitAttacked or unitDestroyed, whichever
            // runs first.
            target.GetComponent<Unit>().UnitAttacked += unitAttacked;
            this.GetComponent<CircleCollider2D>().enabled = false;
            target.GetComponent<Unit>().UnitDestroyed += unitDestroyed;
            
            if (target.GetComponent<ShipDestroyedStasisField>() != null)
            {
                // Stasis on the host is handled the same way as its destruction.
                target.GetComponent<ShipDestroyedStasisField>().OnStasisField += unitDestroyed;
            }
            
            unit.skipMoveAction = true;
        }
        
        

        /// <summary>
        /// This sets fired after a 0.75 s delay.
        /// </summary>
        IEnumerator firedDelayed()
        {
            yield return new WaitForSeconds(.75f);
            fired = true;
        }

        void unitAttacked(object sender, AttackEventArgs e)
        {
            //this means other is buffing, though this is a bit of a hack 
            if (e.Attacker == unit)
            {
                // Attacks made by the slime itself stop here, so its own damage in Act never ends
                // the possession.
                return;
            }

            target.GetComponent<Unit>().UnitAttacked -= unitAttacked;
            target.GetComponent<Unit>().UnitDestroyed -= unitDestroyed;
            
            List<Cell> availableCells = new List<Cell>();
            List<Cell> unavailable = new List<Cell>();
            
            
            //only neighbours that are not currently taken, excluding the cell the unit being possessed is currently on.
            unavailable.Add(unit.Cell);
            // Only the cells next to the slime's current cell, which is the host's cell, are
            // considered.
            foreach (Cell cell in unit.Cell.GetNeighbours(unavailable))
            {
                if (!cell.IsTaken){
                
                    availableCells.Add(cell);
                }
            }
            

            unit.transform.parent = cellGridManager.unitRoot.transform;

            // With no free neighbour, the slime stays on the host's cell, but everything after
            // this block still runs and it is released.
            if (availableCells.Count != 0)
            {
                // The 1 s tween is only visual. The cell assignment changes at once.
                transform.DOMove(availableCells[0].transform.position, 1);
                // The old cell value is reset before the slime is assigned its new cell.
                unit.resetCellVal();

                unit.Cell = availableCells[0];
            }
            this.GetComponent<CircleCollider2D>().enabled = true;
            // In C#, removing a handler that is no longer subscribed has no effect, so these
            // repeated removals are harmless.
            target.GetComponent<Unit>().UnitAttacked -= unitAttacked;
            target.GetComponent<Unit>().UnitDestroyed -= unitDestroyed;
           
            if (target.GetComponent<ShipDestroyedStasisField>() != null)
            {
                target.GetComponent<ShipDestroyedStasisField>().OnStasisField -= unitDestroyed;
            }
            
            healthBar.SetActive(true);
            unit.skipMoveAction = false;
            // Clearing this makes the next fireAttack possess the current UnitToAttack.
            possesed = null;
        }

        /// <summary>
        /// This runs the same release as unitAttacked, without the attacker check. It is also
        /// subscribed to the host's stasis-field event.
        /// </summary>
        void unitDestroyed (object sender, EventArgs e)
            {
                target.GetComponent<Unit>().UnitAttacked -= unitAttacked;
                target.GetComponent<Unit>().UnitDestroyed -= unitDestroyed;
                
                List<Cell> availableCells = new List<Cell>();
                List<Cell> unavailable = new List<Cell>();
            
            
                //only neighbours that are not currently taken, excluding the cell the unit being possessed is currently on.
                unavailable.Add(unit.Cell);
                foreach (Cell cell in unit.Cell.GetNeighbours(unavailable))
                {
                    if (!cell.IsTaken){
                
                        availableCells.Add(cell);
                    }
                }
            
            
                unit.transform.parent = cellGridManager.unitRoot.transform;

                if (availableCells.Count != 0)
                {
                    transform.DOMove(availableCells[0].transform.position, 1);
                    unit.resetCellVal();

                    unit.Cell = availableCells[0];
                }
                this.GetComponent<CircleCollider2D>().enabled = true;
                target.GetComponent<Unit>().UnitAttacked -= unitAttacked;
                target.GetComponent<Unit>().UnitDestroyed -= unitDestroyed;
                
                if (target.GetComponent<ShipDestroyedStasisField>() != null)
                {
                    target.GetComponent<ShipDestroyedStasisField>().OnStasisField -= unitDestroyed;
                }
                
                healthBar.SetActive(true);
                
                unit.skipMoveAction = false;
                possesed = null;
            }
    }
}
