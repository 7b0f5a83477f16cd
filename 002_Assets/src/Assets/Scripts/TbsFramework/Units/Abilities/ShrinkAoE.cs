/*
 * Elite attack that teleports the caster next to its target and then blasts everything around its
 * new cell. fireAttack picks a random free neighbour of UnitToAttack's cell and spawns portals at
 * both ends. It then runs a fade-out, an instant move and a fade-in, and teleportFinished is
 * called when that sequence completes. teleportFinished spawns explosion effects, damages units
 * within 2 cells and calls firingComplete, which Act waits on through the fired flag.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TbsFramework.Grid;
using TbsFramework.Cells;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    public class ShrinkAoE : EliteAttack
    {
        public GameObject portalPrefab;
        public GameObject secondaryExplosionEffect;
        protected override void fireAttack()
        {
            //find the neighbor that has an empty cell
            var playerUnit = UnitToAttack;
            if(playerUnit == null)
            {
               return;
            }
            var neighbours = playerUnit.GetComponent<Unit>().Cell.GetNeighbours(cellGridManager.Cells);
            var actorLocation = unit.gameObject.transform.position;
            if (neighbours.Count > 0)
            {
               // The first pick is random; if that cell is taken, it is removed and further random
               // picks are drawn from the remaining neighbours until a free cell comes up or the
               // list is empty.
               var cell = neighbours[RandomManager.instance.battleRandom.Next(0,neighbours.Count)];
               if (cell.IsTaken)
               {
                  neighbours.Remove(cell);
                  // For example, with 6 neighbours of which 5 are taken, each failed pick removes
                  // one cell from the list until the free cell is drawn or none remain.
                  while (cell.IsTaken && neighbours.Count > 0)
                  {
                     cell =  neighbours[RandomManager.instance.battleRandom.Next(0,neighbours.Count)];
                  
                     neighbours.Remove(cell);
                  }
                  
                  if (cell == null)
                  {
                     logger.Warn("no empty cells to teleport to");
                     firingComplete();
                     return;
                  }
                  // If the last cell drawn is still taken, every neighbour was occupied, so the
                  // caster stays put and the attack ends.
                  if (cell.IsTaken)
                  {
                     logger.Warn("no empty cells to teleport to");
                     firingComplete();
                     return;
                  }
               }

               var teleportLocation = cell.transform.position;

               Instantiate(portalPrefab, actorLocation, Quaternion.identity);
               Instantiate(portalPrefab, teleportLocation, Quaternion.identity);

               Sequence tween = DOTween.Sequence();
               tween.Append(unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(0, 0.5f));
               tween.Append(unit.gameObject.transform.DOMove(teleportLocation, 0));
               // teleportFinished runs only when the fade-in completes, about 1 s after the
               // sequence starts.
               tween.Append(unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(1, 0.5f)).OnComplete(() => teleportFinished());

               // The unit's cell is reassigned at once, before the tween ends.
               unit.Cell = cell;
            }
            else
            {
               firingComplete();
            }
        }

        private void teleportFinished()
        {
            foreach (var cell in cellGridManager.Cells)
            {
               // Explosion effects are placed on every cell within distance 2, except the caster's
               // own cell.
               if(unit.Cell.GetDistance(cell) <= 2 && unit.Cell != cell) 
               {
                  Instantiate(secondaryExplosionEffect, new Vector3(cell.gameObject.transform.position.x, cell.gameObject.transform.position.y, cell.gameObject.transform.position.z), Quaternion.identity);
               }
            }
            
            foreach (var playerUnit in cellGridManager.GetAllAttackableUnitsWithPayload(false).ToArray())
            {
               if (playerUnit == unit)
               {
                  continue;
               }

               // The caster itself and units with PlayerNumber 1 are skipped; every other
               // attackable unit within distance 2 takes damage.
               if (playerUnit.PlayerNumber == 1)
               {
                  continue;
               }
               if (unit.Cell.GetDistance(playerUnit.Cell) <= 2)
               {
                  playerUnit.DefendHandler(unit, getAttackDamage(playerUnit), AttackType.OTHER, false);
               }
            }

            
            firingComplete();
        }
        
       
        
        public override bool canAttack(Unit other, Cell sourceCell)
        {
          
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
            // This overload accepts any unit, including null or disabled ones, which the
            // two-argument check would reject.
            return true;
        }

        public override IEnumerator Act(TbsFramework.Grid.CellGrid cellGrid)
        {
         
            // fired is cleared first so that the loop below waits for this attack to finish.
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
