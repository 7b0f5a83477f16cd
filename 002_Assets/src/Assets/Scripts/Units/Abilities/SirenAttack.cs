/*
 * Siren's attack deals no damage. She teleports to a random free cell, shown by a portal at each
 * end and a sprite fade, and then pulls the player's ships toward her. Each ship that carries a
 * payload and is not disabled moves to the nearest free cell it can reach that no earlier ship has
 * claimed, and it gets no move-point refill for that move. Act waits until every ship has stopped,
 * then clears the drain blink and the attack animation flag. fireAttack and fire are empty, so no
 * projectile or attack graphic is drawn.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.HOMMExample;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    
    public class SirenAttack : AttackAbility
    {
        /// <summary>
        /// Start overwrites this with the PyramidEnrage component on the same GameObject, replacing
        /// any Inspector value.
        /// </summary>
        public PyramidEnrage enrage;
        /// <summary>
        /// Act stores this before it calls getRandomTeleportCell, which reads its Cells.
        /// </summary>
        private CellGrid cellGrid;
        public GameObject portalPrefab;
        protected override void Start()
        {
            base.Start();
            enrage = this.gameObject.GetComponent<PyramidEnrage>();
        }

        public override IEnumerator Act(CellGrid cellGrid)
        {
            // When either check fails, the coroutine yields once and does nothing else.
            if (CanPerform(cellGrid) && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))
            {
                
                this.cellGrid = cellGrid;
                target = UnitToAttack.gameObject;
                unit.unitSprite.GetComponent<Animator>().SetBool("attack", true);
                SoundEffectManager.instance.sirenCall();
                // All action points are spent at the start, before any teleport or movement
                // happens.
                unit.ActionPoints = 0;
                
                //teleport
                Cell newCell = getRandomTeleportCell();
                
                //Spawn primary effect
                Instantiate(portalPrefab, this.transform.position, Quaternion.identity);

                // The first portal was placed at the old position before the move, and this one
                // marks the destination.
                Instantiate(portalPrefab, newCell.transform.position, Quaternion.identity);

                // The sequence fades out over 0.5 s, snaps to the new cell with a zero-length
                // move, then fades back in over 0.5 s. It runs on its own while the cell
                // bookkeeping below happens at once.
                Sequence s = DOTween.Sequence();
                
                s.Append(unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(0, 0.5f));
                s.Append(unit.gameObject.transform.DOMove(newCell.transform.position, 0));
                s.Append(unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(1, 0.5f));
                // The old cell is freed and the new one marked taken before the scoring below, so
                // no ship can choose the siren's own cell.
                unit.Cell.IsTaken = false;
                unit.Cell = newCell;
                unit.Cell.IsTaken = true;
                Dictionary<Cell, float> cellScores = new Dictionary<Cell, float>();
                List<(Cell, float)> sortedCells = new List<(Cell, float)>();
                
                //calculate which cells are closest to her, so the ships move towards. 
                foreach (Cell cell in this.cellGrid.Cells)
                {
                    if (cell != unit.Cell)
                    {
                        // The score is the grid distance, so a cell two steps from the siren
                        // scores 2.
                        cellScores[cell] = unit.Cell.GetDistance(cell);
                        sortedCells.Add((cell, cellScores[cell]));
                    }
                }
                // sort score from least effective cells to most effective cells. 
                sortedCells.Sort((a, b) => a.Item2.CompareTo(b.Item2));
                
                //let the player be able to see the blink before ships move.
                yield return new WaitForSeconds(1.5f);

                //ships move towards her to depart.
                List<Unit> ships = new List<Unit>();
                // The list created just above is replaced by the grid's list of player ships with
                // payload.
                ships = this.cellGrid.GetPlayerShipUnitsWithPayload();

                List<Cell> destinations = new List<Cell>();
                foreach (Unit ship in ships)
                {
                    // Disabled ships are skipped and stay where they are.
                    if (!ship.getIsDisabled())
                    {
                        // This runs before the ship's availableDestinations is read in the check
                        // below.
                        ship.GetComponent<MoveAbility>().OnAbilitySelected(cellGrid);
                        MoveAbility ma = ship.GetComponent<MoveAbility>();
                        foreach ((Cell, float) pair in sortedCells)
                        {
                            // A cell must be free, not already claimed by an earlier ship in this
                            // loop, and reachable by this ship. A ship with no such cell does not
                            // move, and no popup is shown for it.
                            if (!pair.Item1.IsTaken && !destinations.Contains(pair.Item1) && ma.availableDestinations.Contains(pair.Item1) )
                            {
                                ma.Destination = pair.Item1;
                                ship.doNotRefillMovePoints = true; //this ensures no energy is regen on the move, so the Enemy stay-in-place animation is persistent.
                                destinations.Add(pair.Item1);
                                
                                
                                ship.GetComponent<NegativeBlinkAnim>().enabled = true; //Lets the player know their energy is being drained.
                                
                                string text = LocalHelper.GetLocalizedTextInTable("movement_depleted", "battle_local");
                                // The popup appears at the siren's position, not at the ship's.
                                popupTextManager.spawnText(text, gameObject.transform.position);
                                // Each move runs as its own coroutine, so the ships travel
                                // together. The break keeps the first, and therefore nearest,
                                // matching cell.
                                StartCoroutine(ship.GetComponent<MoveAbility>().Act(cellGrid)); 
                                break; 
                            }
                        }
                    }
                }
                // This polls every 0.1 s until no ship in the list reports IsMoving.
                while (shipsStillMoving(ships))
                {
                    yield return new WaitForSeconds(0.1f);
                }
                foreach (Unit ship in ships)
                {
                    // The blink is turned off on every listed ship, including ships that never
                    // moved.
                    ship.GetComponent<NegativeBlinkAnim>().enabled = false;
                }
                unit.unitSprite.GetComponent<Animator>().SetBool("attack", false);
            }

            yield return null;
        }

        /// <summary>
        /// Returns true at the first unit that is moving, and false for an empty list.
        /// </summary>
        private bool shipsStillMoving (List<Unit> ships) //Returns true if any of the ships are moving.
        {
            foreach (Unit u in ships)
            {
                if (u.IsMoving)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The new cell is picked uniformly from every cell not marked taken, using the battle's
        /// shared random source. Next's upper bound is exclusive, so every index is valid. With no
        /// free cell, Next(0, 0) returns 0 and indexing the empty list throws.
        /// </summary>
        private Cell getRandomTeleportCell()
        {
            // cells where there's no unit on the cell. 
            List<Cell> availableCells = cellGrid.Cells.Where(cell => !cell.IsTaken).ToList();
            

            return availableCells[RandomManager.instance.battleRandom.Next(0,availableCells.Count)];
        }

        /// <summary>
        /// This is left empty so that no projectile or effect is spawned.
        /// </summary>
        protected override void fireAttack()
        {
           //no attack graphic.
            
        }

        public override void fire()
        {
            //no attack graphic
        }
    }
}
