/*
 * Spawns summoned minions for the eel boss through the current encounter. Act clears fired, calls
 * fireAttack and polls until firingComplete has set it. fireAttack starts numOfEnemies spawn
 * coroutines and marks firing complete at once, without waiting for the spawns to finish. Targets
 * are accepted under the same rules as the other elite attacks.
 */
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;

namespace TbsFramework.Units.Abilities{
	/// <summary>
	/// Eel boss ability that summons minions
	/// </summary>
	public class EelSummon:EliteAttack{
		public int numOfEnemies = 2;
		public GameObject minion;

		protected override void Start() {
			base.Start();
		}

		protected override void fireAttack(){
			logger.Info("Summon minions ");
			
			EncounterManager encounterManager = ReferenceManager.instance.encounterManager;
			SoundEffectManager.instance.eelSpawnSummons();
			
			for (int i = 0; i < numOfEnemies; i++) {
				
				// Each spawn runs as its own coroutine on this component, so the minions appear
				// over the following frames.
				StartCoroutine(encounterManager.currentEncounter.SpawnEnemyAsync(minion, false,gm.cellGridManager.Cells, false, null, true));
				SoundEffectManager.instance.enemyInstantSpawn();
				
			}
			
				firingComplete();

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
			
				fired = false;
				fireAttack();
				while (!fired) {
					yield return new WaitForSeconds(.1f);
				}

				yield return null;
				
			}
		
	}

}
