/*
 * Makes the unit lash a tongue at a target, damage it and drag it to the free cell nearest the
 * target around the unit. Act picks the target, using the nearest unit on the line if UnitToAttack
 * is out of sight. It then waits for fired and plays the attack animation with the pulling flag
 * on. fire chooses the destination, spawns the tongue and runs a DOTween sequence. tongueHit deals
 * damage when the tip reaches the target, and the sequence's completion commits the move and calls
 * firingComplete, which destroys the tongue and clears the flags. While followTarget is true,
 * Update turns the unit toward the target every frame.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TbsFramework.AttackLines;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;
using SmartConsole;
using Unity.Mathematics;

namespace TbsFramework.Units.Abilities
{
    /// <summary>
    /// Tongue attack that pulls the target next to the unit
    /// </summary>
    public class ToadPullAbility : EliteAttack
    {
        //public tongue thing
        public bool waitForAnimation = false;
        Unit targetUnit;
        public GameObject tonguePrefab;
        /// <summary>
        /// True from fire until firingComplete; Update rotates the unit only while it is set.
        /// </summary>
        public bool followTarget = false;


        /// <summary>
        /// Chosen in fire and read again in firingComplete to set the target's Cell.
        /// </summary>
        private Cell destinationCell;
        /// <summary>
        /// Created in fire and destroyed in firingComplete.
        /// </summary>
        private GameObject tongue;

        protected override void Start()
        {
            base.Start();
        }

        public override IEnumerator Act(CellGrid cellGrid)
        {
            if (CanPerform(cellGrid) && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))
            {
                target = UnitToAttack.gameObject;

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
                    // If UnitToAttack is out of sight, the nearest other attackable unit whose
                    // cell lies on the hex line to it becomes the target. If no unit is on the
                    // line, the target is unchanged.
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
                // The pull needs sight of the final target and either adjacency or an empty cell
                // next to it.
                if (((Hexagon)this.unit.Cell).inLineOfSight(targetUnit.Cell))
                {
                    if (unit.Cell.GetNeighbours(cellGrid.Cells).Contains(targetUnit.Cell) ||
                        targetUnit.Cell.hasEmptyNieghbourCell(cellGrid.Cells))
                    {
                        lookAtTargetAnimation(target.gameObject);
                        // Waits until firingComplete sets fired or the unit has no armor left.
                        while (!fired && unit.currentArmor > 0)
                        {
                            yield return new WaitForSeconds(.1f);
                        }

                        unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
                        unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");
                        // pulling stays on until firingComplete turns it off.
                        unit.unitSprite.GetComponent<Animator>().SetBool("pulling", true);
                        fired = false;
                        while (!attackAnimationEnded)
                        {
                            yield return new WaitForSeconds(.1f);
                        }

                        // attackAnimationEnded is cleared so the next Act waits for a new
                        // animation.
                        attackAnimationEnded = false;

                        yield return new WaitForSeconds(.25f);
                    }
                }
            }

            yield return null;
        }

        public override void turningComplete()
        {
        }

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
            // The coroutine is started by its name string, so a coroutine method named delayFired
            // must exist on this component.
            this.StartCoroutine("delayFired");
        }

        /// <summary>
        /// Searches cells within radius 1, 2 and so on of the unit and stops after the first pass
        /// that finds a free cell, picking the one nearest the target in world space. For example,
        /// if radius 1 is full and radius 2 has free cells 1.5 and 2.2 from the target, the 1.5 one
        /// is picked.
        /// </summary>
        public override void fire()
        {
            followTarget = true;
            var minDistance = 1000000000f;
            destinationCell = null;
            var distanceIndex = 0;
            

            while (destinationCell == null)
            {
                distanceIndex++;


                var tiles1 = ((Hexagon)unit.Cell).GetCellsInRadius(unit.Cell, cellGridManager.Cells, distanceIndex, false);
                foreach (var c in tiles1)
                {
                    if (!c.IsTaken)
                    {
                        var dist = Vector2.Distance(c.gameObject.transform.position,
                            target.gameObject.transform.position);
                        if (dist < minDistance)
                        {
                            minDistance = dist;
                            destinationCell = c;
                        }
                    }
                }
            }



            Cell unitStartCell = target.GetComponent<Unit>().Cell;
            // distance counts cells from the destination to the target and scales every tween at
            // 0.1 s per cell.
            var distance = destinationCell.GetDistance(target.GetComponent<Unit>().Cell);

            Vector3 destinationPosition = destinationCell.gameObject.transform.position;
            destinationPosition = new Vector3(destinationPosition.x, destinationPosition.y, -.01f);
            // The tongue's LaserAnimation starts at the unit's first muzzle and the tip is placed
            // there, so the unit must be a BaseUnit with at least one muzzle.
            tongue = Instantiate(tonguePrefab,Vector3.zero,Quaternion.identity);
            var lAnim = this.tongue.GetComponent<LaserAnimation>();
            lAnim.startObject = ((BaseUnit) unit).muzzles[0];
            var tongueTip = tongue.transform.Find("tongueTip");
            tongueTip.transform.position = lAnim.startObject.transform.position;
            SoundEffectManager.instance.toadyTongueLash();
            Sequence tweenSequence = DOTween.Sequence();
            // With distance 4, the tip reaches the target at 0.4 s and tongueHit deals damage. Tip
            // and target then travel together to the destination from 0.4 s to 0.8 s, when the
            // sequence completes.
            tweenSequence.Append(tongueTip.transform.DOMove(target.transform.position, distance * .1f).SetEase(Ease.InCubic).OnComplete(tongueHit));
            tweenSequence.Append(tongueTip.transform.DOMove(destinationPosition, distance * .1f).SetEase(Ease.InCubic));
            tweenSequence.Insert(distance * .1f, target.transform.DOMove(destinationPosition, distance*.1f).SetEase(Ease.InCubic));
            tweenSequence.OnComplete(() =>
            {
                KnockBackHandler(unitStartCell, destinationCell);
            });
            // The target's old cell is freed at once; the destination is committed after the tween
            // by knockbackComplete and firingComplete.
            unitStartCell.IsTaken = false;
        }

        /// <summary>
        /// The move is committed first, then firingComplete sets fired, which releases Act's wait.
        /// </summary>
        private void KnockBackHandler(Cell unitStartCell, Cell unitFinishCell)
        {
            target.GetComponent<Unit>().knockbackComplete(unitStartCell, unitFinishCell);
            firingComplete();
        }

        private void tongueHit()
        {
            target.GetComponent<Unit>().DefendHandler(unit, getAttackDamage(target.GetComponent<Unit>()), AttackType.OTHER, false);
        }

        public override void activateAbility()
        {
            // Base activation runs before the flags are set, and a ToadHighlightRange component
            // must be on this object.
            base.activateAbility();
            abilityActive = true;
            unit.skipMoveAction = true;
            this.gameObject.GetComponent<ToadHighlightRange>().boardMode = false;
        }

        public override void deactivateAbility()
        {
            base.deactivateAbility();
            abilityActive = false;
        }

        public override void firingComplete()
        {
            Destroy(tongue);
            // The target's Cell is only updated while target is set; fired, action points and the
            // flags are reset either way.
            if (target != null)
            {
                target.GetComponent<Unit>().Cell = destinationCell;
            }

            fired = true;
            unit.ActionPoints = 0;
            followTarget = false;
            unit.unitSprite.gameObject.GetComponent<Animator>().SetBool("pulling", false);
        }

        public void Update()
        {
            if (followTarget)
            {
                // Points the orientation object along the vector to the target by rotating about
                // z. Atan2 returns radians, and 57.29578 converts them to degrees for
                // Quaternion.Euler. For example, a target straight above gives 90 degrees.
                Vector3 direction = target.transform.position - unit.unitOrientation.transform.position;
                        
                direction.Normalize();
                        //figure out where to rotate the baby boy
            
                float angle = Mathf.Atan2(direction.y, direction.x) * 57.29578f;
                var angularVelocity = new Vector3(0f, 0f, angle);
                unit.unitOrientation.transform.localRotation = Quaternion.Euler(angularVelocity);
                
            }
        }
    }
}
