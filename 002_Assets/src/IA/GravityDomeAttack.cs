/*
 * Creates a gravity dome. While the unit exists, hexes within radius 2 of its cell are flagged as
 * gravity-affected and cost one extra movement point, and OnDestroy reverts both. canAttack
 * reports false for every target. Act plays the sprite's attack animation, plus the dome's
 * animation when a shield is up, and waits for attackAnimationEnded.
 */
using System.Collections;
using System.Collections.Generic;
using TbsFramework;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;

namespace TbsFramework.Units.Abilities {
    public class GravityDomeAttack : AttackAbility {

        public GameObject missilePrefab;
        private GameManager gm;

        public Animator dome;
        public List<Unit> buffedUnits;
        protected override void Start() {
            base.Start();
            this.gm = ReferenceManager.instance.gameManager;
            // The unit's cell must be a Hexagon. Movement cost rises by one, e.g. from 1 to 2.
            foreach (Cell c in ((Hexagon)unit.Cell).GetCellsInRadius(unit.Cell, cellGridManager.Cells, 2, false)) {
                c.IsGravityEffectActive = true;
                c.MovementCost = c.MovementCost + 1;
            }
        }
        public override bool canAttack(Unit other, Cell sourceCell) {
            // Refuses every target and cell in both overloads.
            return false;
        }
        public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell) {
            return false;
        }
        public override IEnumerator Act(CellGrid cellGrid) {
            if (this.CanPerform(cellGrid) && this.UnitReference.IsUnitAttackable(this.UnitToAttack, this.UnitReference.Cell)) {

                target = UnitToAttack.gameObject;
                unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
                unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");
                if (unit.currentShield != 0) {
                    dome.ResetTrigger("attack");
                    dome.SetTrigger("attack");
                }
                this.fired = false;
                // Polls attackAnimationEnded every 0.1 seconds, then clears it so the next Act
                // waits again.
                while (!attackAnimationEnded) {
                    yield return new WaitForSeconds(0.1f);
                }
                attackAnimationEnded = false;
                yield return new WaitForSeconds(0.5f);
            }
            yield return null;
        }
        protected override void fireAttack() {
            // Starts the delayFired coroutine by name.
            StartCoroutine("delayFired");
        }
        public override void fire() {
            
        }
        public void OnDestroy() {
            // Subtracting one undoes Start's increase only for the same hexes, which requires the
            // unit to still occupy the cell it had when Start ran.
            foreach (Cell c in ((Hexagon)unit.Cell).GetCellsInRadius(unit.Cell, cellGridManager.Cells, 2, false)) {
                c.IsGravityEffectActive = false;
                c.MovementCost = c.MovementCost - 1;
            }
        }
    }
}
