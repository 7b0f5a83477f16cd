/*
 * This exploding slime possesses a unit the same way the plain slime does, but it also becomes
 * immune while possessing. It registers itself as an effect on the hex, which turns on the
 * posterize shader keyword. turns counts its Acts while possessing, and on the second one it shows
 * explosion effects on its cell and every adjacent cell. It then damages every other attackable
 * unit within that range and destroys itself. A host attacked by the player ends the possession
 * after a one-frame wait, and a destroyed host ends it in place. After a teleport, the slime
 * checks whether it now shares its cell and possesses or releases to match. The
 * CellEffectInterface members report a non-destroyable effect with the keyword "slime".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Febucci.UI.Core;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.HOMMExample;
using UnityEngine;
using UnityEngine.Playables;

namespace TbsFramework.Units.Abilities
{
    
    public class SlimeExplodeAttackAbility : AttackAbility, CellEffectInterface
    {
        public GameObject secondaryExplosionEffect;
        public GameObject healthBar;
        public Unit currentTarget;
        public Unit possesed;
        public Cell effectOnCell;
        /// <summary>
        /// Act raises this before it resolves, and the explosion fires at 2. Example: the
        /// possessing Act takes it from 0 to 1, and the next Act takes it to 2 and explodes.
        /// Teleports set it to 1 or 0, and release sets it to 0.
        /// </summary>
        public int turns;
        private GameManager _gameManager;

        protected override void Start()
        {
            base.Start();
            
            // The game manager may be missing. The subscription is skipped then, and OnDestroy
            // checks the same field before it unsubscribes.
            _gameManager = ReferenceManager.instance.gameManager;
            if (_gameManager != null)
            {
                _gameManager.OnTeleport += GameManagerOnOnTeleport;
            }
            
            // The tween swings _PosterizeGamma from 1 to 8 and back in one-second legs, with no
            // loop limit. possessOn and possessOff toggle the POSTERIZE_ON keyword on the same
            // material.
            this.unit.unitSprite.GetComponent<SpriteRenderer>().material.SetFloat("_PosterizeGamma", 1);
            DOTween.To(() => this.unit.unitSprite.GetComponent<SpriteRenderer>().material.GetFloat("_PosterizeGamma"), x =>
            {
                this.unit.unitSprite.GetComponent<SpriteRenderer>().material.SetFloat("_PosterizeGamma", x);
            }, 8, 1).SetEase(Ease.InOutQuad).SetLoops(-1,LoopType.Yoyo);
            

        }

        /// <summary>
        /// After a teleport, the code counts the units on the slime's cell. If the slime is alone,
        /// it releases. Otherwise it possesses the other unit, and turns is set to 1 so the
        /// following Act explodes. If several other units share the cell, the last one in the loop
        /// becomes the host.
        /// </summary>
        private void GameManagerOnOnTeleport(object sender, OnTeleportEventArgs e)
        {
            if (unit == null)
            {
                return;
            }

            if (unit.Cell.GetCurrentUnits().Count == 1)
            {
                unit.skipMoveAction = false;
                possesed = null;
                turns = 0;
                healthBar.SetActive(true);
                unit.isImmune = false;
                // On release, the aggro component is told to choose a new target.
                this.aggro.triggerSelectNewTarget();
                possessOff();
            }
            else
            {
                foreach (Unit u in unit.Cell.GetCurrentUnits())
                {
                    if (u != unit)
                    {
                        possesed = u;
                        turns = 1;
                        unit.isImmune = true;
                    }
                }

                possessOn();
            }

            // The cell is marked taken in both branches.
            unit.Cell.IsTaken = true;
        }

        /// <summary>
        /// The cast requires the cell to be a HOMMHex, and any other cell type throws. effectOnCell
        /// records where the effect was added.
        /// </summary>
        public void possessOn()
        {
            ((HOMMHex)this.unit.Cell).addEffect(this, true);
            effectOnCell = this.unit.Cell;
            this.unit.unitSprite.GetComponent<SpriteRenderer>().material.EnableKeyword("POSTERIZE_ON");
            
        }

        public void possessOff()
        {
            // The removal is only attempted once an effect has been added, and it is removed from
            // the cell the unit stands on now.
            if (effectOnCell != null)
            {
                ((HOMMHex)unit.Cell).removeEffect(this);
            }
            this.unit.unitSprite.GetComponent<SpriteRenderer>().material.DisableKeyword("POSTERIZE_ON");
            // This re-enables the collider that fireAttack turned off.
            this.GetComponent<CircleCollider2D>().enabled = true;
            
        }
        public override IEnumerator Act(CellGrid cellGrid)
        {
            
            if (CanPerform(cellGrid) && canAttack(UnitToAttack, UnitReference.Cell))
            {
                // turns is counted before the wait, so the value at the explosion check includes
                // this Act.
                turns++;
                target = UnitToAttack.gameObject;
                lookAtTargetAnimation(UnitToAttack.gameObject, null);
                SoundEffectManager.instance.slimeAttack();
                while (!fired && unit.currentArmor > 0)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                yield return new WaitForSeconds(1.25f);
                fired = false;
                //attack pulse.
                if (turns == 2)
                {

                    foreach (Cell cell in cellGrid.Cells)
                    {
                        // A distance of 1 or less covers the slime's own cell (distance 0) and
                        // every adjacent cell.
                        if (this.unit.Cell.GetDistance(cell) <= 1)
                        {
                            Instantiate(this.secondaryExplosionEffect, new Vector3(cell.gameObject.transform.position.x, cell.gameObject.transform.position.y, cell.gameObject.transform.position.z), Quaternion.identity);
                        }
                    }
                    
                    // ToArray takes a snapshot, so the loop walks a fixed array while units take
                    // damage.
                    foreach (Unit u in cellGrid.GetAllAttackableUnitsWithPayload(false).ToArray())
                    {
                        if (u != this.unit)
                        {
                            if (this.unit.Cell.GetDistance(u.Cell) <= 1)
                            {
                                u.DefendHandler(unit, getAttackDamage(u), AttackType.OTHER, false);
                            }
                        }
                    }
                    // The cell is saved first because selfDestruct removes the slime, and the cell
                    // is still needed after it.
                    Cell tempCell = this.unit.Cell;
                    this.unit.selfDestruct();
                    // If the host survives the blast, its cell stays marked taken.
                    if (possesed != null && possesed.currentArmor > 0)
                    {
                        //Is stasis fieldor ally in the cell, don't free it.
                       tempCell.IsTaken = true; 
                    }
                    
                }
                // This sound plays on every Act that passes the checks, whether or not the slime
                // explodes.
                SoundEffectManager.instance.genericDamage();
                yield return new WaitForSeconds(0.5f);
                
            }
            yield return null;
        }
        
        protected override void fireAttack()
        {
            //if possesed has not been set, go find it
            if (possesed == null)
            {
                possesed = UnitToAttack;
            }

            target = possesed.gameObject;

            unit.transform.parent = cellGridManager.unitRoot.transform;
            healthBar.SetActive(false);
            unit.Cell = target.GetComponent < Unit>().Cell;
            
            this.gameObject.GetComponent<EnemyAttackAnimation>().fireAnimation(target, ((BaseUnit)unit).muzzles);
            target.GetComponent<Unit>().disabledThisTurn = true; //Disable target
            fired = true;
            target.GetComponent<Unit>().UnitAttacked += unitAttacked;
            this.GetComponent<CircleCollider2D>().enabled = false;
            target.GetComponent<Unit>().UnitDestroyed += unitDestroyed;
            
            if (target.GetComponent<ShipDestroyedStasisField>() != null)
            {
                target.GetComponent<ShipDestroyedStasisField>().OnStasisField += unitDestroyed;
            }
            
             unit.skipMoveAction = true;
             unit.isImmune = true;
            possessOn();
        }

        /// <summary>
        /// On destruction, the slime unsubscribes from the host's attacked and destroyed events and
        /// from the teleport event, then calls possessOff.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (target != null)
            {
                target.GetComponent<Unit>().UnitAttacked -= unitAttacked;
                target.GetComponent<Unit>().UnitDestroyed -= unitDestroyed;
            }
            if (_gameManager != null)
            {
                _gameManager.OnTeleport -= GameManagerOnOnTeleport;
            }
            possessOff();
        }

        /// <summary>
        /// This sets fired after a 0.75 s delay.
        /// </summary>
        IEnumerator firedDelayed()
        {
            yield return new WaitForSeconds(.75f);
            fired = true;
        }

        /// <summary>
        /// There are three early exits: the slime is already gone, the slime itself was the
        /// attacker, or an attacker with a player number other than 0 hit the host. An attack with
        /// a null attacker goes on to release.
        /// </summary>
        void unitAttacked(object sender, AttackEventArgs e)
        {
            if (unit == null)
            {
                return;
            }
            //this means other is buffing, though this is a bit of a hack 
            if (e.Attacker == unit)
            {
                return;
            }

            if (e.Attacker != null && e.Attacker.PlayerNumber != 0) //Our target was attacked, but not by the player
            {
                return;
            }
            
            // The cell effect and shader keyword are removed at once, and the rest of the release
            // runs in the coroutine.
            possessOff(); //Disable a bit of the effect, we're gone.
            StartCoroutine(unitAttackedSeq(e));
        }

        /// <summary>
        /// Yielding a plain value such as 2 makes Unity resume the coroutine on the next frame, so
        /// the damage is processed before the slime moves.
        /// </summary>
        IEnumerator unitAttackedSeq(AttackEventArgs e)
        {
            //Wait for damage to calculate
            yield return 2;
            
            // The slime unsubscribes here whether or not a free neighbour is found.
            target.GetComponent<Unit>().UnitAttacked -= unitAttacked;
            target.GetComponent<Unit>().UnitDestroyed -= unitDestroyed;
            
            List<Cell> availableCells = new List<Cell>();
            List<Cell> unavailable = new List<Cell>();
            
            
            //only neighbours that are not currently taken, excluding the cell the unit being possessed is currently on.
            unavailable.Add(unit.Cell);
            foreach (Cell cell in unit.Cell.GetNeighbours(unavailable))
            {
                if (!cell.IsTaken){
                
                    availableCells.Add(cell);
                }
            }

            // With no free neighbour, nothing below runs. The slime stays on the host's cell,
            // immune, with turns and possesed unchanged and its collider still disabled.
            if (availableCells.Count != 0)
            {
                unit.transform.parent = cellGridManager.unitRoot.transform;

                transform.DOMove(availableCells[0].transform.position, 1);
                unit.resetCellVal();
            
                unit.Cell = availableCells[0];
                this.GetComponent<CircleCollider2D>().enabled = true;
                target.GetComponent<Unit>().UnitAttacked -= unitAttacked;
                target.GetComponent<Unit>().UnitDestroyed -= unitDestroyed;
           
                if (target.GetComponent<ShipDestroyedStasisField>() != null)
                {
                    target.GetComponent<ShipDestroyedStasisField>().OnStasisField -= unitDestroyed;
                }
            
                healthBar.SetActive(true);
                unit.skipMoveAction = false;
                unit.isImmune = false;
                possesed = null;
                turns = 0;
            }
        }

        /// <summary>
        /// A destroyed host releases the slime where it stands, with no move. Its state is reset
        /// and possessOff removes the cell effect and keyword.
        /// </summary>
        void unitDestroyed (object sender, EventArgs e)
        {
            
            if (unit == null)
            {
                return;
            }
            
            target.GetComponent<Unit>().UnitAttacked -= unitAttacked;
                target.GetComponent<Unit>().UnitDestroyed -= unitDestroyed;

                                    if (target.GetComponent<ShipDestroyedStasisField>() != null)
                                    {
                                        target.GetComponent<ShipDestroyedStasisField>().OnStasisField -= unitDestroyed;
                                    }

                                    healthBar.SetActive(true);


                                    unit.skipMoveAction = false;
                                    
                                    unit.isImmune = false;
                                    turns = 0;
                possesed = null;
                possessOff();
            }
        
        /// <summary>
        /// Ending the effect does nothing for this ability.
        /// </summary>
        public void endEffect()
        {
            
        }

        /// <summary>
        /// Returning false reports the effect as one that cannot be destroyed.
        /// </summary>
        public bool destroyableEffect()
        {
            return false;
        }

        public bool preventAddingEffects()
        {
            return false;
        }

        /// <summary>
        /// This is the keyword ID the cell effect reports.
        /// </summary>
        public string getKeywordID()
        {
            return("slime");
        }

        public string getSpecialText()
        {
            return("");
        }

        /// <summary>
        /// The GameObject is deactivated, not destroyed, so OnDestroy does not run.
        /// </summary>
        public void forceDestroy()
        {
            gameObject.SetActive(false);
        }
    }
}
