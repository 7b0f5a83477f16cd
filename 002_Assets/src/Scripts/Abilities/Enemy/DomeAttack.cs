/*
 * Drives a dome-shaped enemy ship that attacks with missiles and reacts to its shield and
 * surroundings. Start subscribes to the unit's shield and cell events so the dome animator and the
 * edge masks stay in step with the unit. Act plays the attack animations and waits for the
 * animation-end flag, while fire spawns one missile per attackable enemy whose hit event calls
 * applyDamage. As a shield and defense hook, the class only affects units adjacent to the dome's
 * cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;

namespace TbsFramework.Units.Abilities{
	

	/// <summary>
	/// Attack class for DomeShip prototype
	/// </summary>
	public class DomeAttack:AttackAbility,DisableShieldDefenseInterface, DefenseModifierInterface

	{
		// missile prefab spawned by the attack
		public GameObject missilePrefab;
		private GameManager gm;
		public Animator dome;
		
		
		
		/// <summary>
		/// Not read or written by the code in this class.
		/// </summary>
		public List<Unit> buffedUnits;
		/// <summary>
		/// One mask per hex direction, indexed in the same order that getDirectionVectors yields
		/// directions, so it needs at least as many entries as there are directions.
		/// </summary>
		public List<GameObject> masks;

		protected override void Start(){
			base.Start();
			gm = ReferenceManager.instance.gameManager;
			this.unit.ShieldDestroyed += this.UnitOnShieldDestroyed;
			this.unit.ShieldReplinished += this.UnitOnShieldReplinished;
			this.unit.OnUnitCellOccupied += this.UnitOnOnUnitCellOccupied;
			setMasks();
		}

		/// <summary>
		/// A mask is shown where the hex has no cell in that direction (the grid edge) and hidden
		/// where a neighbour exists; it runs on Start and whenever the unit's cell changes.
		/// </summary>
		public void setMasks() {
			var cell = unit.Cell as Hexagon;
			var i = 0;
			foreach (var dir in cell.getDirectionVectors()) {
				if (cell.getCellInDirection(dir) != null) {
					masks[i].SetActive(false);
				}else {
					masks[i].SetActive(true);
				}
				i++;
			}
		}

		void UnitOnOnUnitCellOccupied(object sender, CellOccupiedArgs e){
			setMasks();
		}
		
		void UnitOnShieldReplinished(object sender, ShieldReplenishedArgs e){
			// Fires only on the transition from no shield to some shield, so a top-up from 2 to 4
			// plays nothing, while 0 to 3 does.
			if(e.PreviousShieldVal <= 0 && e.ShieldVal > 0){
				dome.ResetTrigger("shieldRegained");
				dome.SetTrigger("shieldRegained");
			}
		}

		void UnitOnShieldDestroyed(object sender, AttackEventArgs e){
			dome.ResetTrigger("shieldDestroyed");
			dome.SetTrigger("shieldDestroyed");
		}

		/// <summary>
		/// Overriden act function
		/// </summary>
		/// <param name="cellGrid"></param>
		public override IEnumerator Act(CellGrid cellGrid){
			if(this.CanPerform(cellGrid)){
				if(UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell)){
					
						
						
						this.target = this.UnitToAttack.gameObject;
						this.unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
						this.unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");
						// The dome only plays its own attack animation while the unit still has
						// shield.
						if (this.unit.currentShield != 0) {
							this.dome.ResetTrigger("attack");
							this.dome.SetTrigger("attack");
						}
						


						fired = false;

						// Polls every 0.1 s until attackAnimationEnded is set elsewhere, then
						// clears it so the next Act waits again.
						while (!attackAnimationEnded) {
							yield return new WaitForSeconds(.1f);
						}
						attackAnimationEnded = false;
						yield return new WaitForSeconds(.5f);
						// The clone animation plays only if at least one neighbouring cell is
						// free.
						if (unit.Cell.GetNeighbours(cellGridManager.Cells).Where(x => x.IsTaken == false).ToList().Count != 0) {
							this.unit.unitSprite.GetComponent<Animator>().ResetTrigger("clone");
							this.unit.unitSprite.GetComponent<Animator>().SetTrigger("clone");
							yield return new WaitForSeconds(.5f);
						}
						
				}

				
			}
            yield return null;
		}

		protected override void fireAttack() {
			// Starts the base coroutine by its name, so the method must keep the name
			// "delayFired".
			base.StartCoroutine("delayFired");
		}
		public void domeEffect() {
			var neighbours = unit.Cell.GetNeighbours(cellGridManager.Cells);
			// The loop variable shadows the field, so this.unit is the dome and unit is the enemy;
			// each adjacent enemy is pushed along the direction from the dome's cell to its own
			// cell.
			foreach (var unit in cellGridManager.GetEnemyAttackableUnits()) {
				if (neighbours.Contains(unit.Cell)) {
					var dir = ((Hexagon)this.unit.Cell).GetDirection(unit.Cell);
					unit.pushToCell(dir, Vector3.zero, 3, unit.collisionDamage);
				}
			}
		}




		public override void fire(){
			// One missile per attackable enemy is spawned at the dome; each carries its own
			// target, so applyDamage can find it when it hits.
			foreach (var enemy in cellGridManager.GetEnemyAttackableUnits()) {
				GameObject objectMissile = UnityEngine.Object.Instantiate(missilePrefab, this.transform.position, this.transform.rotation);
				Missile missile = objectMissile.GetComponent<Missile>();
				missile.target = enemy.transform;
				missile.targetUnit = enemy;
				missile.actorUnit = this.unit;

				missile.ProjectileHitTarget += this.applyDamage;
			}
			
			
			this.unit.ActionPoints = 0;
		}

		/// <summary>
		/// Damage is computed when the missile hits rather than when it is fired, using the
		/// target's state at that moment.
		/// </summary>
		public void applyDamage(object sender, EventArgs e) {
			((Missile)sender).targetUnit.GetComponent<Unit>().DefendHandler(this.unit, this.getAttackDamage(((Missile)sender).targetUnit.GetComponent<Unit>()), AttackType.OTHER, false);
		}

		/// <summary>
		/// Returns true only when this unit is the target and the attacker stands exactly one cell
		/// away.
		/// </summary>
		public bool shieldDisabled(int shieldDamage, Unit actorUnit, Unit targetUnit) {
			if (actorUnit == null) {
				return false;
			}
			if (targetUnit != this.unit) {
				return false;
			}

			if (actorUnit.Cell.GetDistance(unit.Cell) == 1) {
				return true;
			}
			else {
				return false;
			}
		}

		public int defenseModifier(int damage, Unit actorUnit, Unit targetUnit, AttackType attackType) {
			if (targetUnit == null) {
				return 0;
			}

			if (targetUnit.PlayerNumber != 1) {
				return 0;
			}

			if (targetUnit.Cell.GetDistance(unit.Cell) != 1) {
				return 0;
			}

			// Applies only to player-1 targets adjacent to the dome; integer division rounds down,
			// so 7 damage gives 3.
			return damage / 2;
		}

	}

}
