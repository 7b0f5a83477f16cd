/*
 * Extends a segmented unit by one tail segment and does nothing else in combat. Grow only acts
 * when the segment has no next link and GetCellToUse returns a cell. It then spawns a segment on
 * that cell, links it into the prev/next chain with the same head, and registers it with the grid.
 * Every target is refused by canAttack, and Act calls fireAttack and then waits until fired is
 * set.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Pathfinding;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    public class TailGrowAbility : EliteAttack
    {
        protected override void Start()
        {
            base.Start();
        }

        public void Grow()
        {
            logger.Info("grow tail ");
            // A segment that already has a next link is not the end of the chain, so it does not
            // grow; only the last segment adds a tail.
            var currentTail = unit.GetComponent<Snacke>().next;
            if (currentTail != null)
            {
                return;
            }

            var pickedCell = GetComponent<Snacke>().GetCellToUse();
            if (pickedCell == null)
            {
                return;
            }

            // The Tail animator flag moves from this segment to the new one, which is set at the
            // end, so only the newest segment plays the tail animation.
            unit.unitSprite.gameObject.GetComponent<Animator>().SetBool("Tail", false);
            GrowthTick growth = ((Snacke)unit).head.gameObject.GetComponentInChildren<GrowthTick>();

            SoundEffectManager.instance.snekGrow();
            var usePrefab = growth.tailPrefab;
            // useSecondPrefab on the head's GrowthTick selects the alternate tail prefab.
            if (growth.useSecondPrefab) usePrefab = growth.tailPrefab2;
            GameObject instantiatedTail = Instantiate(usePrefab, pickedCell.transform.position,
                Quaternion.identity);
            instantiatedTail.transform.parent = gm.cellGridManager.unitRoot.transform;

            // Links are set in both directions and head is copied, so the new segment joins the
            // same chain as this unit.
            instantiatedTail.GetComponent<Snacke>().prev = unit.GetComponent<Snacke>();
            unit.GetComponent<Snacke>().next = instantiatedTail.GetComponent<Snacke>();

            instantiatedTail.GetComponent<Snacke>().head = unit.GetComponent<Snacke>().head;

            // Registering with the grid manager and setting Cell places the segment on pickedCell
            // before its laser is initialised.
            gm.cellGridManager.AddUnit(instantiatedTail.GetComponent<Transform>(), pickedCell);
            instantiatedTail.GetComponent<Unit>().Cell = pickedCell;
            instantiatedTail.GetComponent<Snacke>().initializeLaser();
            instantiatedTail.GetComponent<Unit>().unitSprite.gameObject.GetComponent<Animator>().SetBool("Tail", true);
        }

        protected override void fireAttack()
        {
            firingComplete();
        }

        public override bool canAttack(Unit other, Cell sourceCell)
        {
            return false;
        }

        public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell)
        {
            return canAttack(other, sourceCell);
        }

        /// <summary>
        /// fired is cleared before fireAttack so the loop waits for this firing, polling every 0.1
        /// s.
        /// </summary>
        public override IEnumerator Act(CellGrid cellGrid)
        {
            fired = false;
            fireAttack();
            while (!fired)
            {
                yield return new WaitForSeconds(.1f);
            }

            yield return null;
        }
    }
}
