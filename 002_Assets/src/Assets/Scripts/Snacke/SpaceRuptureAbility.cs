/*
 * Turns a hex area around the target into a delayed hazard. fire gathers the cells within radius 3
 * of the target's cell plus that cell, highlights them, registers this ability as an effect on
 * each, and subscribes to PlayerTurnEnded. When the player turn ends, the handler unsubscribes,
 * clears the highlight and effect on every cell, spawns an explosion on each, and damages every
 * unit not owned by player 1 once. It then sets targetCells to null. OnDestroy also unsubscribes
 * and clears any cells still pending.
 */
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Cells;
using TbsFramework.Grid;
using System;
using System.Collections;
using TbsFramework.Cells.Effects;
using TbsFramework.HOMMExample;
using DG.Tweening;
namespace TbsFramework.Units.Abilities
{
    public class SpaceRuptureAbility : EliteAttack, CellEffectInterface
    {
        public GameObject portalPrefab;
        /// <summary>
        /// Non-null only while a detonation is pending; the turn-end handler resets it to null.
        /// </summary>
        public List<Cell> targetCells;
        public GameObject secondaryExplosionEffect;


        protected override void Start()
        {
            base.Start();


        }

        

        public override void activateAbility()
        {
            base.activateAbility();



        }






        protected override void fireAttack()
        {

        // Starts the inherited delayFired coroutine by name instead of calling fire directly.
        StartCoroutine(nameof(delayFired));
        }
        public override void fire()
        {
            SoundEffectManager.instance.spaceRuptureCast();
            // The centre cell is added explicitly. If the radius list already holds it, the
            // hitUnits check still stops a unit being damaged twice.
            targetCells = ((Hexagon)UnitToAttack.Cell).GetCellsInRadius(UnitToAttack.Cell, cellGridManager.Cells, 3);
            targetCells.Add(UnitToAttack.Cell);
            
            foreach (Cell c in targetCells)
            {
                ((Hexagon)c).highlightHazard();
                ((HOMMHex)c).addEffect(this, true);
                
            }
            // Subscribed once per cast; the handler removes itself first, so it runs for only one
            // turn end.
            cellGridManager.PlayerTurnEnded += CellGridManagerOnPlayerTurnEnded;

            firingComplete();
        }
        private void CellGridManagerOnPlayerTurnEnded(object sender, System.EventArgs e)
        {
            cellGridManager.PlayerTurnEnded -= CellGridManagerOnPlayerTurnEnded;
            // Returns early if the area was already cleared, for example after OnDestroy.
            if (targetCells == null)
            {
                return;
            }
            SoundEffectManager.instance.spaceRuptureCrush();
            List<Unit> hitUnits = new List<Unit>();
            foreach (Cell c in targetCells)
            {
                
                ((Hexagon)c).dehighlightHazard();
                ((HOMMHex)c).removeEffect(this);
                Instantiate(secondaryExplosionEffect, new Vector3(c.gameObject.transform.position.x, c.gameObject.transform.position.y, c.gameObject.transform.position.z), Quaternion.identity);
                foreach (Unit u in c.GetCurrentUnits())
                {
                    // Units of player 1 are skipped, and hitUnits ensures a unit standing in
                    // several listed cells is hit only once.
                    if (u.PlayerNumber != 1 && !hitUnits.Contains(u))
                    {
                        // AttackDamage is overwritten with 16 before getAttackDamage runs, so this
                        // blast always starts from 16.
                        AttackDamage = 16;
                        hitUnits.Add(u);
                        u.DefendHandler(unit, getAttackDamage(u), AttackType.ELDRITCH, false); // does not need to be shieldable
                        SoundEffectManager.instance.genericDamage();
                    }

                }
            }

            targetCells = null;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // A null check guards against a manager that is already gone during teardown.
            if (cellGridManager != null)
                cellGridManager.PlayerTurnEnded -= CellGridManagerOnPlayerTurnEnded;
            if (targetCells != null)
                foreach (Cell c in targetCells)
                {
                    // Unity's overloaded equality makes destroyed cells compare equal to null, so
                    // they are skipped.
                    if (c==null)
                    {
                        continue;
                    }
                    ((Hexagon)c).dehighlightHazard();
                    ((HOMMHex)c).removeEffect(this);
                }
            
        }

        public override bool canAttack(Unit other, Cell sourceCell)
        {
            if (other == null)
                return false;
            if (other.disabledThisCombat)
                return false;
            
            return true;
        }
        public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell)
        {
            return this.canAttack(other, sourceCell);
        }
        public override IEnumerator Act(CellGrid cellGrid)
        {
            if (CanPerform(cellGrid))
            {
                fired = false;
                // Act does not call fireAttack; it triggers the animation and waits for
                // attackAnimationEnded to become true, which this class never sets itself.
                unit.unitSprite.GetComponent<Animator>().ResetTrigger("Attack");
                unit.unitSprite.GetComponent<Animator>().SetTrigger("Attack");
                attackAnimationEnded = false;
                while (!attackAnimationEnded)
                    yield return new WaitForSeconds(.1f);
            }

            yield return null;
        }

        public void endEffect()
        {
        }

        /// <summary>
        /// The effect cannot be destroyed, does not block other effects, and shows the
        /// spacerupturetick keyword.
        /// </summary>
        public bool destroyableEffect()
        {
            return false;
        }

        public bool preventAddingEffects()
        {
            return false;
        }

        public string getKeywordID()
        {
            return "spacerupturetick";
        }

        public string getSpecialText()
        {
            return "";
        }

        public void forceDestroy()
        {

        }
    }
}
