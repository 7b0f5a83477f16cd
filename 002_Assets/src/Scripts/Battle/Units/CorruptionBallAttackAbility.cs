/*
 * An attack ability for a unit that bursts into corruption mist when destroyed. Its attack follows
 * the same rule as BoomAttackAbility: 1 damage to a target of player 3 or 4, otherwise its own
 * attack damage to itself. The UnitDestroyed handler, subscribed in Start, finds the centre cell,
 * adds mist to the affected cells and damages the attackable units standing on them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    public class CorruptionBallAttackAbility : AttackAbility
    {
        public GameObject corruptionMist;
        
        protected override void Start()
        {
            base.Start();
            unit.UnitDestroyed += unitDestroyed;
        }

        public override IEnumerator Act(TbsFramework.Grid.CellGrid cellGrid)
        {
            if (CanPerform(cellGrid) && canAttack(UnitToAttack, UnitReference.Cell))
            {
                target = UnitToAttack.gameObject;
                
                lookAtTargetAnimation(UnitToAttack.gameObject);
                while (!fired && unit.currentArmor > 0)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                
                fired = false;
                yield return new WaitForSeconds(0.5f);

            }

            yield return null;
        }
        
        protected override void fireAttack()
        {
            if (UnitToAttack.PlayerNumber == 3 || UnitToAttack.PlayerNumber == 4)
            {
                UnitToAttack.DefendHandler(unit, 1, AttackType.OTHER);
            }
            else
            {
                unit.DefendHandler(unit, getAttackDamage(unit), AttackType.OTHER);
            }
            StartCoroutine(setFired());
        }

        IEnumerator setFired()
        {
            yield return new WaitForSeconds(0.5f);
            fired = true;
        }

        public void gameStarted(object sender, System.EventArgs e)
        {
            unit.UnitDestroyed += unitDestroyed;
        }
        
        public void unitDestroyed(object sender, System.EventArgs e)
        {
            unit.UnitDestroyed -= unitDestroyed;
            List<Cell> affected = new List<Cell>();
            SoundEffectManager.instance.corruptionCloud();
            // A unit killed mid-walk has a null Cell, so the path cell nearest its position is
            // used as the centre.
            if (unit.IsMoving)
            {
                float minDistance = 1000000000;
                Cell cloestCell = null;
                foreach (Cell c in unit.movementPath)
                {
                    float s = Vector2.Distance(c.gameObject.transform.position, gameObject.transform.position);
                    if (s < minDistance)
                    {
                        minDistance = s;
                        cloestCell = c;
                    }
                }
                affected.Add(cloestCell);
                affected.AddRange(cloestCell.GetNeighbours(affected));
            }
            else
            {
                affected.Add(unit.Cell);
                affected.AddRange(unit.Cell.GetNeighbours(affected));
            }

            GameObject corruption;
            List<CorruptionMist> corruptions = cellGridManager.GetCorruptionMist();
            // Indexes existing mist by cell; if two share a cell, the later one in the list wins.
            Dictionary<Cell, CorruptionMist> sees = new Dictionary<Cell, CorruptionMist>();
            foreach (var s in corruptions)
            {
                sees[s.cell] = s;
            }
                foreach (var c in affected)
                {
                    // A cell with mist gets 2 more stacks. A cell without gets a new mist,
                    // registered with the grid, bound to the cell, set to skip its first turn and
                    // given player number 1.
                    if (sees.Keys.Contains(c))
                    {
                        sees[c].addStacks(2);
                    }
                    else
                    {
                        corruption = Instantiate(corruptionMist,
                            new Vector3(c.gameObject.transform.position.x, c.gameObject.transform.position.y,
                                c.gameObject.transform.position.z),
                            Quaternion.identity);
                        cellGridManager.AddCorruptionMist(corruption.GetComponent<CorruptionMist>());
                        corruption.GetComponent<CorruptionMist>().cell = c;
                        corruption.GetComponent<CorruptionMist>().skipFirstTurn = true;
                        corruption.GetComponent<CorruptionMist>().instPlayerNumber = 1;
                    }
                }

                // Damage comes after the mist, using getAttackDamage of the exploding unit, over a
                // copied array.
                Unit[] units = cellGridManager.GetAllAttackableUnitsWithPayload().ToArray();
                for (int i = 0; i < units.Length; i++)
                {
                    if (units[i] != null && affected.Contains(units[i].Cell))
                    {
                        units[i].DefendHandler(unit, getAttackDamage(unit), AttackType.OTHER);
                    }
                }

                // Frees the exploding unit's cell regardless of other occupants.
                unit.Cell.IsTaken = false;
        }
    }
}
