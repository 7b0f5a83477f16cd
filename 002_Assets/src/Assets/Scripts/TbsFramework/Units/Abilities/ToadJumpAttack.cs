/*
 * Makes the unit dash into a target, push it to a cell next to the target, damage it, and then
 * surround its own new position with corruption mist. Act picks the target, waits for the firing
 * to finish, plays the attack animation and, once attackAnimationEnded is set, calls
 * releaseCorruption. fireAttack builds a DOTween sequence: the unit moves onto the target, the
 * target is pushed to the chosen cell, firingComplete applies damage, and KnockBackHandler commits
 * both units' cells when the sequence ends. unitFinishCell carries the target's starting cell from
 * fireAttack to releaseCorruption. The sequence is tagged so that losing all armor can stop it.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;
using SmartConsole;
using RNGNeeds;

namespace TbsFramework.Units.Abilities
{
    /// <summary>
    /// Dash attack that knocks the target back and releases corruption around the unit
    /// </summary>
    public class ToadJumpAttack : EliteAttack
    {
        public bool waitForAnimation = false;
        Unit targetUnit;
        public GameObject corruptionMist;

        /// <summary>
        /// Set in fireAttack to the target's starting cell, where the unit ends its dash;
        /// releaseCorruption reads it, so it must run after fireAttack.
        /// </summary>
        private Cell unitFinishCell;

        protected override void Start()
        {
            base.Start();
            unit.UnitAttacked += UnitOnUnitAttacked;
        }

        private void UnitOnUnitAttacked(object sender, AttackEventArgs e)
        {
            // When armor is zero or below, the dash sequence is killed by its id without
            // completing, so its damage and knockback callbacks do not run.
            if (unit.currentArmor <= 0)
            {
                DOTween.Kill("toadDashMonsterAnim");
            }
        }

        public override IEnumerator Act(CellGrid cellGrid)
        {
            // Nothing happens unless the ability can perform and UnitToAttack is attackable from
            // this unit's cell.
            if (CanPerform(cellGrid) && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))
            {
                target = UnitToAttack.gameObject;

                // Collects the grid cells whose cube coordinates lie on the hex line from this
                // unit to UnitToAttack, so units standing on that line can be found.
                var lineToTarget = ((Hexagon)unit.Cell).cubeLineDraw((Hexagon)unit.Cell, (Hexagon)UnitToAttack.Cell);
                List<Cell> cells_in_line_probably = new List<Cell>();
                foreach (Cell c in cellGrid.Cells)
                {
                    if (lineToTarget.Contains(((Hexagon)c).CubeCoord))
                    {
                        cells_in_line_probably.Add(c);
                    }
                }

                //get closest unit in line of sight
                if (!((Hexagon)unit.Cell).inLineOfSight(UnitToAttack.Cell))
                {
                    // When UnitToAttack is out of sight, the nearest other attackable unit on the
                    // line becomes the target. For example, units on the line at distances 3 and 2
                    // make the one at 2 the target. With no unit on the line, target stays
                    // UnitToAttack.
                    var minDistance = 10000f;
                    var minObject = target;
                    foreach (Unit u in cellGrid.GetAllAttackableUnitsWithPayload(true))
                    {
                        if (u == this.unit)
                        {
                            continue;
                        }

                        if (u.gameObject == target)
                        {
                            continue;
                        }

                        if (!cells_in_line_probably.Contains(u.Cell))
                        {
                            continue;
                        }

                        if (u.Cell.GetDistance(unit.Cell) < minDistance)
                        {
                            minObject = u.gameObject;
                            minDistance = u.Cell.GetDistance(unit.Cell);
                        }
                    }

                    target = minObject;
                }
                var targetUnit = target.GetComponent<Unit>();
                // The dash only happens when the possibly replaced target is in sight and is
                // either adjacent or has an empty neighbour to be pushed into.
                if (((Hexagon)this.unit.Cell).inLineOfSight(targetUnit.Cell))
                {
                    if (unit.Cell.GetNeighbours(cellGrid.Cells).Contains(targetUnit.Cell) ||
                        targetUnit.Cell.hasEmptyNieghbourCell(cellGrid.Cells))
                    {
                        lookAtTargetAnimation(target.gameObject);
                        // Waits until fired is set or the unit has no armor left; a killed
                        // sequence never reaches firingComplete, so the armor check is what ends
                        // the wait then.
                        while (!fired && unit.currentArmor > 0)
                        {
                            yield return new WaitForSeconds(.1f);
                        }

                        // Any pending attack trigger is cleared before it is set again.
                        unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
                        unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");
                        fired = false;
                        while (!attackAnimationEnded)
                        {
                            yield return new WaitForSeconds(.1f);
                        }

                        // attackAnimationEnded is not set in this class; clearing it here makes
                        // the next Act wait for a new animation.
                        attackAnimationEnded = false;
                        // Corruption is spread around unitFinishCell only after the animation,
                        // followed by a 0.25 s pause.
                        releaseCorruption();
                        yield return new WaitForSeconds(.25f);
                    }
                }
            }

            yield return null;
        }

        public override void turningComplete()
        {
        }

        /// <summary>
        /// Stealthed units and units disabled this combat are rejected before the base check, and
        /// every target is refused while this unit's engine is disabled.
        /// </summary>
        public override bool canAttack(Unit other, Cell sourceCell)
        {
            //FROG SPECIFIC -- skip stealth
            if (other == null)
            {
                return false;
            }

            if (other.disabledThisCombat || other.stealthMode)
            {
                return false;
            }

            if (!base.canAttack(other, sourceCell))
            {
                return false;
            }

            //check if we're disabled, we skip then.
            if (unit.isEngineDisabled())
            {
                return false;
            }

            return true;
        }

        public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell)
        {
            return canAttack(other, sourceCell);
        }

        protected override void fireAttack()
        {
            List<Cell> neighbours = target.GetComponent<Unit>().Cell.GetNeighbours(cellGridManager.Cells);
            var lineToTarget = ((Hexagon)unit.Cell).cubeLineDraw((Hexagon)unit.Cell, (Hexagon)UnitToAttack.Cell);
            Cell destination = null;
            Cell unitStartCell = unit.Cell;
            unitFinishCell = target.GetComponent<Unit>().Cell;
            Cell targetStartCell = target.GetComponent<Unit>().Cell;
            float minDistance = float.MaxValue;

            // Destination is the target's neighbour nearest this unit that is free and on the line
            // to UnitToAttack, or this unit's own cell. The own cell scores distance 0, so it wins
            // whenever the unit is adjacent, and the target is pushed into the cell the unit
            // leaves.
            foreach (Cell n in neighbours)
            {
                if ((!n.IsTaken && lineToTarget.Contains(((Hexagon)n).CubeCoord)) || unit.Cell == n)
                {
                    if (n.GetDistance(unit.Cell) < minDistance)
                    {
                        destination = n;
                        minDistance = n.GetDistance(unit.Cell);
                    }
                }
            }

            //drop destination restrictions
            if (destination == null)
            {
                // The fallback keeps only the free-or-own-cell rule. If that also finds nothing,
                // the firing ends with no damage and no action points left, and setting fired
                // releases Act's wait.
                foreach (Cell n in neighbours)
                {
                    if (!n.IsTaken || unit.Cell == n)
                    {
                        if (n.GetDistance(unit.Cell) < minDistance)
                        {
                            destination = n;
                            minDistance = n.GetDistance(unit.Cell);
                        }
                    }
                }

                if (destination == null)
                {
                    fired = true;
                    unit.ActionPoints = 0;
                    return;
                }
            }

            Vector3 destinationPosition = destination.gameObject.transform.position;
            destinationPosition = new Vector3(destinationPosition.x, destinationPosition.y, -.01f);
            Sequence tweenSequence = DOTween.Sequence();
            var sprite = base.gameObject.GetComponent<Unit>().unitOrientation;
            SoundEffectManager.instance.toadyCharge();

            // Dash time is 0.1 s per cell, so a target 3 cells away is reached in 0.3 s with a
            // cubic ease-in. The push then takes 0.2 s, and firingComplete deals damage when it
            // ends.
            tweenSequence.Append(transform.DOMove(target.transform.position, unit.Cell.GetDistance(target.GetComponent<Unit>().Cell) * .1f).SetEase(Ease.InCubic));
            tweenSequence.Append(target.transform.DOMove(destinationPosition, .2f).SetEase(Ease.OutQuad).OnComplete(firingComplete));
            // The spin starts when the dash ends and lasts 0.5 s, by a random angle from the
            // battle random source. The OnComplete here is on the whole sequence, so
            // KnockBackHandler runs 0.3 s after the push ends, after the damage.
            tweenSequence.Insert((unit.Cell.GetDistance(target.GetComponent<Unit>().Cell) * .1f),
                target.GetComponent<Unit>().unitOrientation.transform
                    .DORotate(new Vector3(0, 0, RandomManager.instance.battleRandom.Next(-180, 180)), .5f, RotateMode.LocalAxisAdd)
                    .SetEase(Ease.OutCubic)).OnComplete(() =>
            {
                KnockBackHandler(unitStartCell, unitFinishCell, targetStartCell, destination);
            });
            tweenSequence.SetId("toadDashMonsterAnim");
            // Both start cells are freed as soon as the tweens are built; the new cells are
            // committed later in KnockBackHandler.
            unitStartCell.IsTaken = false;
            targetStartCell.IsTaken = false;

            target.GetComponent<Unit>().knockedBackThisTurn = true;
        }

        /// <summary>
        /// The target moves from its start cell to destination, and the unit moves from its start
        /// cell to the target's old cell.
        /// </summary>
        private void KnockBackHandler(Cell unitStartCell, Cell unitFinishCell, Cell targetStartCell, Cell destination)
        {
            target.GetComponent<Unit>().knockbackComplete(targetStartCell, destination);
            unit.knockbackComplete(unitStartCell, unitFinishCell);
        }

        /// <summary>
        /// Each neighbour of unitFinishCell gets two more stacks if it already has mist; otherwise
        /// a new mist object is created there and registered with the grid manager.
        /// </summary>
        public void releaseCorruption()
        {
            SoundEffectManager.instance.corruptionCloud();
            //spawn corrupt cloud on tiles adjacent to final location
            unit.Cell = unitFinishCell;
            
            List<Cell> targetCells = unit.Cell.GetNeighbours(cellGridManager.Cells);
            List<CorruptionMist> mists = cellGridManager.GetCorruptionMist();
            // Existing mists are indexed by cell; if two mists share a cell, the later one in the
            // list is the one that gets stacks.
            var cellsCurruptionDict = new Dictionary<Cell, CorruptionMist>();
            foreach (CorruptionMist mist in mists)
            {
                cellsCurruptionDict[mist.cell] = mist;
            }

            foreach (var cell in targetCells)
            {
                //check if corruption
                if (cellsCurruptionDict.Keys.Contains(cell))
                {
                    cellsCurruptionDict[cell].addStacks(2);
                }
                else
                {
                    GameObject instantiatedMist = Instantiate(corruptionMist,
                        new Vector3(cell.gameObject.transform.position.x, cell.gameObject.transform.position.y,
                            cell.gameObject.transform.position.z), Quaternion.identity);
                    cellGridManager.AddCorruptionMist(instantiatedMist.GetComponent<CorruptionMist>());
                    instantiatedMist.GetComponent<CorruptionMist>().cell = cell;

                    //skip turn
                    instantiatedMist.GetComponent<CorruptionMist>().skipFirstTurn = true;
                    instantiatedMist.GetComponent<CorruptionMist>().instPlayerNumber = 1;
                }
            }
        }

        /// <summary>
        /// Activation sets skipMoveAction on the unit and turns off board mode, which needs a
        /// ToadHighlightRange component on this object.
        /// </summary>
        public override void activateAbility()
        {
            abilityActive = true;
            unit.skipMoveAction = true;
            base.activateAbility();
            this.gameObject.GetComponent<ToadHighlightRange>().boardMode = false;
        }

        public override void deactivateAbility()
        {
            base.deactivateAbility();
            abilityActive = false;
        }

        /// <summary>
        /// Runs when the push tween ends: it applies damage as AttackType.OTHER, sets fired for
        /// Act, and leaves the unit with no action points.
        /// </summary>
        public override void firingComplete()
        {
            target.GetComponent<Unit>().DefendHandler(unit, getAttackDamage(target.GetComponent<Unit>()), AttackType.OTHER, false);
            SoundEffectManager.instance.genericDamage();
            fired = true;
            unit.ActionPoints = 0;
        }
    }
}
