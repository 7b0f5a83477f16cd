/*
 * Drives an enemy that charges in a straight hex line at a target and shoves it into a cell next
 * to where it stood. Act picks the victim: normally the intended target, or, without line of
 * sight, the nearest attackable unit lying on the cube line toward it. It then waits until fired
 * is set or the unit's armor drops to zero. fireAttack chooses the knockback cell and plays a
 * DOTween sequence whose completion moves both units, applies damage and sets fired. Armor hitting
 * zero while the dash runs kills that sequence by its id. In that case its OnComplete callback,
 * and so the damage, never runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MoreMountains.Feedbacks;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;


namespace TbsFramework.Units.Abilities
{
    public class DashAttackAbility : AttackAbility
    {
        public DeclareTargetIntent declareTargetIntent;

        protected override void Start()
        {
            base.Start();
            // Lets armor damage taken mid-turn stop the dash animation.
            unit.UnitAttacked += this.UnitOnUnitAttacked;
        }

        private void UnitOnUnitAttacked(object sender, AttackEventArgs e)
        {
            if (unit.currentArmor<=0)
            {
                // Kills the sequence tagged in fireAttack without completing it, so
                // KnockBackHandler is skipped. Act's wait loop also ends because armor is at or
                // below zero.
                DOTween.Kill("dashMonsterAnim");
            }
            
        }

        public override IEnumerator Act(CellGrid cellGrid)
        {
            // The 0.5 s pause runs even when the unit then cannot act.
            yield return new WaitForSeconds(.5f);
            if (CanPerform(cellGrid) && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))
            {
                
                target = UnitToAttack.gameObject;
                // Every hex on the straight line from this unit to the intended target. It is
                // matched against all grid cells to get the cells the dash would cross.
                List<Vector3> cubeLine = ((Hexagon) unit.Cell).cubeLineDraw((Hexagon) unit.Cell, (Hexagon)UnitToAttack.Cell);
                List<Cell> destinationCells = new List<Cell>();

                foreach (Cell cell in cellGrid.Cells)
                {
                    if (cubeLine.Contains(((Hexagon) cell).CubeCoord))
                    {
                        destinationCells.Add(cell);
                    }
                }

                // When the intended target is not in line of sight, the charge hits the first unit
                // in its path instead. That is the attackable unit on the line with the smallest
                // distance, excluding itself and the original target. If none qualifies, the
                // original target is kept.
                if (!((Hexagon) unit.Cell).inLineOfSight(UnitToAttack.Cell))
                {
                    // Starts above any expected grid distance so the first unit on the line always
                    // replaces it.
                    float smallestDistance = 10000;
                    GameObject smallestDistanceGameObject = target;

                    foreach (Unit attackableUnit in cellGrid.GetAllAttackableUnitsWithPayload(true))
                    {
                        if (attackableUnit == this.unit ||
                            attackableUnit.gameObject == this.target ||
                            !destinationCells.Contains(attackableUnit.Cell))
                        {
                            continue;
                        }

                        if (attackableUnit.Cell.GetDistance(unit.Cell) < smallestDistance)
                        {
                            smallestDistanceGameObject = attackableUnit.gameObject;
                            smallestDistance = attackableUnit.Cell.GetDistance(unit.Cell);
                        }
                    }

                    target = smallestDistanceGameObject;
                }

                Unit targetUnit = target.GetComponent<Unit>();
                if (((Hexagon)unit.Cell).inLineOfSight(targetUnit.Cell))
                {
                    // The charge only starts if the target is adjacent or has a free neighbour to
                    // be knocked into. Otherwise Act ends without waiting.
                    if (unit.Cell.GetNeighbours(cellGrid.Cells).Contains(targetUnit.Cell) ||
                        targetUnit.Cell.hasEmptyNieghbourCell(cellGrid.Cells))
                    {
                        lookAtTargetAnimation(target.gameObject);
                        // fired is set by firingComplete or by the no-destination path in
                        // fireAttack. Losing all armor also ends the wait, because the killed
                        // sequence would never set it.
                        while (!fired && unit.currentArmor>0)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        // Reset so the next turn's wait loop starts from false.
                        fired = false;
                        yield return new WaitForSeconds(0.25f);
                    }
                }
            }

            yield return null;
        }

        public override bool canAttack(Unit other, Cell sourceCell)
        {
            // Rejects missing, disabled-for-combat and stealthed targets, and refuses while this
            // unit's engine is disabled, before deferring to the base checks.
            if (other == null) return false;
            if (other.disabledThisCombat) return false;
            if (other.stealthMode) return false;
            if (unit.isEngineDisabled()) return false;
            if (!base.canAttack(other, sourceCell)) return false;



            if (unit.isEngineDisabled())
            {
                return false;
            }

            return true;
        }

        public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell)
        {
            // The target's cell argument is ignored, and only the unit and source cell decide.
            return canAttack(other, sourceCell);
        }


        /// <summary>
        /// Picks the cell the target is pushed into, then animates the dash. The attacker ends on
        /// the target's old cell, and the target moves to the chosen neighbour of it.
        /// </summary>
        protected override void fireAttack()
        {
            List<Cell> neighbourCells = target.GetComponent<Unit>().Cell.GetNeighbours(cellGridManager.Cells);
            List<Vector3> cubeLine = ((Hexagon)unit.Cell).cubeLineDraw((Hexagon)unit.Cell, (Hexagon)UnitToAttack.Cell);
            Cell destination = null;

            Cell unitStartCell = unit.Cell;
            Cell unitFinishCell = target.GetComponent<Unit>().Cell;
            Cell targetStartCell = target.GetComponent<Unit>().Cell;
            float smallestDistance = float.MaxValue;

            foreach (Cell neighbour in neighbourCells)
            {
                // Because && binds tighter than ||, a neighbour qualifies if it is free and on the
                // charge line, or if it is the attacker's own cell. The own cell has distance 0
                // and so always wins, making an adjacent attacker swap places with its target.
                if (neighbour.IsTaken == false && cubeLine.Contains(((Hexagon) neighbour).CubeCoord) ||
                    unit.Cell == neighbour)
                {
                    if (neighbour.GetDistance(unit.Cell) < smallestDistance)
                    {
                        destination = neighbour;
                        smallestDistance = neighbour.GetDistance(unit.Cell);
                    }
                }
            }

            // Fallback when no free neighbour lies on the line: any free neighbour, or the
            // attacker's own cell, nearest to the attacker.
            if (destination == null)
            {
                foreach (Cell neighbour in neighbourCells)
                {
                    if (neighbour.IsTaken == true && unit.Cell != neighbour)
                    {
                        continue;
                    }

                    if (neighbour.GetDistance(unit.Cell) < smallestDistance)
                    {
                        destination = neighbour;
                        smallestDistance = neighbour.GetDistance(unit.Cell);
                    }
                }

                // No free cell around the target, so the turn ends with no movement and no damage.
                if (destination == null)
                {
                    fired = true;
                    unit.ActionPoints = 0;
                    return;
                }
            }



            Vector3 pos = destination.gameObject.transform.position;
            pos = new Vector3(pos.x, pos.y, -.01f);

            Sequence sequence = DOTween.Sequence();
            var image = gameObject.GetComponent<Unit>().unitOrientation;
            SoundEffectManager.instance.chargeMonsterCharge();
            // Dash time scales with distance at 0.1 s per cell, so a target 4 cells away is
            // reached in 0.4 s. The knockback move of 0.2 s follows it.
            sequence.Append(transform.DOMove(target.transform.position, unit.Cell.GetDistance(target.GetComponent<Unit>().Cell) * 0.1f).SetEase(Ease.InCubic));
            sequence.Append(target.transform.DOMove(pos, 0.2f).SetEase(Ease.OutQuad));
            // The random spin of the target's sprite is inserted at the moment the dash ends, so
            // it overlaps the knockback. OnComplete is attached to the whole sequence.
            sequence.Insert(unit.Cell.GetDistance(target.GetComponent<Unit>().Cell) * 0.1f,
                    target.GetComponent<Unit>().unitOrientation.transform.DORotate(new Vector3(0, 0, RandomManager.instance.battleRandom.Next(-180,180)), 0.5f,RotateMode.LocalAxisAdd)
                        .SetEase(Ease.OutCubic))
                .OnComplete(() => KnockBackHandler(unitStartCell, unitFinishCell, targetStartCell, destination));
            // This id is what UnitOnUnitAttacked kills when armor runs out.
            sequence.SetId("dashMonsterAnim");
            // Both start cells are freed at once, while the animation plays. knockbackComplete
            // later receives the start and finish cells for each unit.
            unitStartCell.IsTaken = false;
            targetStartCell.IsTaken = false;
            target.GetComponent<Unit>().knockedBackThisTurn = true;
        }

        /// <summary>
        /// Commits the target's move first, then the attacker's, then applies damage through
        /// firingComplete.
        /// </summary>
        private void KnockBackHandler(Cell unitStartCell, Cell unitFinishCell, Cell targetStartCell, Cell destination)
        {
            target.GetComponent<Unit>().knockbackComplete(targetStartCell, destination);
            unit.knockbackComplete(unitStartCell, unitFinishCell);
            firingComplete();
        }


        public void firingComplete()
        {
            // Units with PlayerNumber 1 take no damage from the charge, but the sound plays and
            // the turn still ends.
            if (target.GetComponent<Unit>().PlayerNumber != 1)
            {
                target.GetComponent<Unit>().DefendHandler(unit, getAttackDamage(target.GetComponent<Unit>()), AttackType.OTHER, bypassShield: false);
            }

            SoundEffectManager.instance.genericDamage();
            fired = true;
            unit.ActionPoints = 0f;
        }

        public override int getAttackDamage(Unit target)
        {
            int ritualBuff = 0;
            
            // Base damage plus modifiers, clamped so it is never negative. ritualBuff is always 0
            // here.
            return Mathf.Max(AttackDamage + getDamageModifiers(AttackDamage, target)+ritualBuff, 0);
        }
        
        IEnumerator setNextTarget()
        {
            yield return new WaitForSeconds(1);
            
            
            ((AggroRandom)aggro).selectNewTarget();
            
            yield return new WaitForSeconds(1);
            fired = true;
            unit.ActionPoints = 0f;
        }

        private void onTurningComplete()
        {
        }
    }
}
