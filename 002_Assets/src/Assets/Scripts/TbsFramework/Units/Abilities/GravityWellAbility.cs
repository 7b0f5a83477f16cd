/*
 * Gives every player ship that carries a payload one stack of kinetic stress, then moves this
 * ability's own unit to a random cell. The tick manager adds the status when a ship has none. The
 * jump shows a portal at both ends and a sprite tween that fades out, snaps to the new position
 * and fades back in. Cell occupancy is updated at once, not after the tween. Act fires only when
 * CanPerform allows it, then polls the inherited fired flag every 0.1 s.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Players;
using TbsFramework.UI.HUD;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UIElements;
using Random = System.Random;

namespace TbsFramework.Units.Abilities
{
    /// <summary>
    /// Adds kinetic stress to player ships and teleports to a random cell.
    /// </summary>
    /// <seealso cref="AttackAbility" />
    public class GravityWellAbility : EliteAttack
    {
        public GameObject portalPrefab;

        protected override void Start()
        {
            base.Start();
        }



        protected override void fireAttack()
        {
            // The loop variable shadows the inherited unit field only inside the loop; after it,
            // unit again means the unit that owns this ability.
            foreach (Unit unit in cellGridManager.GetPlayerShipUnitsWithPayload())
            {
                var stressTick = unit.gameObject.GetComponentInChildren<KineticStressTick>();
                if (stressTick == null)
                {
                    // The cast assumes the status created for this key is a KineticStressTick.
                    stressTick = (KineticStressTick) tickManager.addStatus(unit, "kineticstresstick");
                }

                stressTick.addStack(1);
            }

            logger.Info("Teleporting to a random location");
            var cell = getRandomTeleportCell();


            Instantiate(portalPrefab, transform.position, Quaternion.identity);
            Instantiate(portalPrefab, cell.transform.position, Quaternion.identity);
            Sequence s = DOTween.Sequence();
            s.Append(unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(0, 0.5f));
            // A zero-length move makes the jump instant, and placing it between the two
            // half-second fades keeps it hidden while the sprite is invisible.
            s.Append(unit.gameObject.transform.DOMove(cell.transform.position, 0f));
            s.Append(unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(1, 0.5f));

            // The old cell must be freed before Cell is reassigned, or the new cell would be the
            // one marked free.
            unit.Cell.IsTaken = false;
            unit.Cell = cell;
            unit.Cell.IsTaken = true;

            firingComplete();
        }


        public override bool canAttack(Unit other, Cell sourceCell)
        {
            if (other == null) return false;

            if (other.disabledThisCombat) return false;
            return true;
        }

        // Don't need to know what cell the unit is actually in.
        public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell)
        {
            return canAttack(other, sourceCell);
        }

        public override IEnumerator Act(CellGrid cellGrid)
        {
            if (CanPerform(cellGrid))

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
}
