/*
 * Handles a poison ball that, once destroyed, releases poison mist over its cell and the
 * neighbouring cells and damages every attackable unit with a payload standing there. On its own
 * turn it faces its target. When fireAttack runs, it deals one point to a target of player 3 or 4,
 * or otherwise deals its attack damage to itself. The destroy handler, subscribed in Start, adds
 * two stacks to mist already on an affected cell and spawns new mist on the others.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    public class PoisonBallAttackAbility : AttackAbility
    {
        public GameObject poisonMist;

        protected override void Start()
        {
            base.Start();
            unit.UnitDestroyed += unitDestroyed;
        }

        public override IEnumerator Act(CellGrid cellGrid)
        {
            if (CanPerform(cellGrid) && canAttack(UnitToAttack, UnitReference.Cell))

            {
                target = UnitToAttack.gameObject;
                lookAtTargetAnimation(UnitToAttack.gameObject);

                // fired is set by setFired half a second after fireAttack; the armor check ends
                // the wait if armor drops to zero first.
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
                UnitToAttack.DefendHandler(unit, 1, TbsFramework.Units.AttackType.OTHER, false);
            }
            else
            {
                // getAttackDamage is computed against the unit itself here, as it is for the
                // explosion damage below.
                unit.DefendHandler(unit, getAttackDamage(unit), TbsFramework.Units.AttackType.OTHER, false);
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
            // Unsubscribing first makes each subscription run this explosion once.
            unit.UnitDestroyed -= unitDestroyed;
            List<Cell> losScan = new List<Cell>(); // The cells the missile should reach, centered on the cell it destroyed
            
            SoundEffectManager.instance.poisonballBang();
            if (unit.IsMoving)
            {
                // Starts from a large sentinel distance so the first path step always wins;
                // movementPath must hold at least one cell or cell stays null.
                float dist = 1000000000;
                Cell cell = null;
                foreach (Cell step in unit.movementPath)
                {
                    float distTemp =
                        Vector2.Distance(step.gameObject.transform.position, gameObject.transform.position);
                    if (distTemp < dist)
                    {
                        dist = distTemp;
                        cell = step;
                    }
                }

                losScan.Add(cell);
                losScan.AddRange(cell.GetNeighbours(losScan));
            }
            else
            {
                losScan.Add(unit.Cell);
                losScan.AddRange(unit.Cell.GetNeighbours(losScan));
            }


            GameObject tempMist;
            PoisonMist[] poisonMistArray = cellGridManager.GetPoisonMist().ToArray();

            var poisonMistCellDictionary = new Dictionary<Cell, PoisonMist>();
            foreach (var temp in poisonMistArray)
            {
                // One mist is kept per cell; a later entry for the same cell replaces an earlier
                // one in the map.
                poisonMistCellDictionary[temp.cell] = temp;
            }

            //Check out every cell that has poison mist, if the combat cells contains any cells that have poison, increase strength by 2
            //otherwise summon new mist and add to cell grid manager's poison mist list
            foreach (Cell cell in losScan)
            {
                if (poisonMistCellDictionary.Keys.Contains(cell))
                {
                    poisonMistCellDictionary[cell].addStacks(2);
                }
                else
                {
                    tempMist = Instantiate(poisonMist,
                        new Vector3(cell.gameObject.transform.position.x, cell.gameObject.transform.position.y,
                            cell.gameObject.transform.position.z),
                        Quaternion.identity);
                    tempMist.GetComponent<PoisonMist>().cell = cell;
                    tempMist.GetComponent<PoisonMist>().skipFirstTurn = true;
                    cellGridManager.AddPoisonMist(tempMist.GetComponent<PoisonMist>());
                }
            }

            // ToArray takes a snapshot, so units removed by DefendHandler during the loop cannot
            // break the enumeration; null entries are skipped.
            foreach (Unit curUnit in cellGridManager.GetAllAttackableUnitsWithPayload(false).ToArray())
            {
                if (curUnit == null)
                {
                    continue;
                }
                
                if (losScan.Contains(curUnit.Cell))
                {
                    curUnit.DefendHandler(unit, getAttackDamage(unit),
                        TbsFramework.Units.AttackType.OTHER, false);
                }
            }
            // Frees unit.Cell even when the blast was centred on a path step, as in the moving
            // case.
            unit.Cell.IsTaken = false;
        }
    }
}
