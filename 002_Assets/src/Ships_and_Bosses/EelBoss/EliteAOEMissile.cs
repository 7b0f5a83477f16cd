/*
 * Fires missile salvos from the unit's muzzles at every player ship carrying a payload. Act checks
 * the chosen target, stores it and runs fireAttack, then waits for fired before a half-second
 * pause. Each missile's hit event calls applyDamage, which works out damage for that missile's
 * target when it hits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;

namespace TbsFramework.Units.Abilities{

	/// <summary>
	/// Elite attack firing missiles at every player ship carrying a payload
	/// </summary>
	public class EliteAOEMissile:EliteAttack{
		
		public GameObject missilePrefab;
		
		/// <summary>
		/// Missiles fired at each payload ship per attack.
		/// </summary>
		public int effectTimes = 1;

		protected override void fireAttack() {
				
			// fireAttack relies on Act having set target first.
			if (this.target == null) {
				return;
			}
			
			m_Animator.ResetTrigger("Attack");
			m_Animator.SetTrigger("Attack");

			int i = 0;
			
				foreach (var playerShipWithPayload in cellGridManager.GetPlayerShipUnitsWithPayload()) {
					// The muzzle index restarts for every ship, so with 3 missiles and 2 muzzles
					// each ship is fired at from muzzles 0, 1, 0.
					i = 0;
					for (int j = 0; j < effectTimes; j++) {
						//turret to use is mod (j) the number of turrets
						GameObject toAttack = ((BaseUnit)unit).muzzles[i];
					
						GameObject objectMissile =
							UnityEngine.Object.Instantiate(missilePrefab, toAttack.transform.position,
							                                            toAttack.transform.rotation);
						SoundEffectManager.instance.missileSound();
						Missile missile = objectMissile.GetComponent<Missile>();
						missile.target = playerShipWithPayload.transform;
						missile.targetUnit = playerShipWithPayload;
						missile.actorUnit = this.unit;

						missile.ProjectileHitTarget += this.applyDamage;
						i++;
						i %= ((BaseUnit)this.unit).muzzles.Count;
						
						
					}
				}

		firingComplete();
		

		}

		public void applyDamage(object sender, EventArgs e) {
			((Missile)sender).targetUnit.DefendHandler(((Missile)sender).actorUnit, getAttackDamage(((Missile)sender).targetUnit), AttackType.OTHER, false);
		}

		 public override bool canAttack(Unit other, Cell sourceCell) {
		    if (other == null) {
			    return false;
		    }
		    
		    if (other.disabledThisCombat) {
			    return false;
		    }

		    return true;
		}
		
		
		 public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell) {
		    return this.canAttack(other, sourceCell);
		}

		 public override IEnumerator Act(CellGrid cellGrid) {
		
				// Only the chosen unit is checked here, yet fireAttack hits every payload ship.
				if (this.canAttack(this.UnitToAttack, this.UnitReference.Cell)) {
					this.target = this.UnitToAttack.gameObject;

					fired = false;
					
		
					fireAttack();
					while (!fired) {
						yield return new WaitForSeconds(.1f);
					}
					yield return new WaitForSeconds(.5f);
				}
		
			yield return null;
		
		}

		
		
	}

}
