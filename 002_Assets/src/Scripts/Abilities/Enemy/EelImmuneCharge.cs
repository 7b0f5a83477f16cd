/*
 * Runs a boss ability that teleports, summons charger minions and then releases one beam attack at
 * every player ship carrying a payload. Activation teleports the unit and then calls
 * summonChargers after the fade tween, or at once if no teleport cell is found. While active,
 * turnEnded counts enemy turns and OnUnitDestroyed recounts chargers, hiding the immunity effect
 * once none remain. Act triggers the surviving chargers, then fires; damage grows by chargingValue
 * for each charger counted. ResetAbility restores the base damage and the counters after firing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using UnityEngine;

namespace TbsFramework.Units.Abilities{

	/// <summary>
	/// Eel boss ability: teleports, summons chargers and releases a charged attack
	/// </summary>
	public class EelImmuneCharge:EliteAttack{
		// prefab of the projectile spawned
		public GameObject projectilePrefab;
		public int numOfEnemies = 4;
		public GameObject minion;
		/// <summary>
		/// Hidden in the inspector; not read or written by the code in this class.
		/// </summary>
		[HideInInspector] public int chargingAttack;

		public bool
			maxTurnsReached;

		/// <summary>
		/// Counts enemy turns ended while the ability is active; cleared by ResetAbility.
		/// </summary>
		public int turnsEnded;

		public int maxTurns = 2;

		public bool switchAllowed;

		public int chargersCount;

		/// <summary>
		/// Copied from the summoned charger's own chargingValue and added once per remaining
		/// charger in the damage formula.
		/// </summary>
		public int chargingValue;

		public GameObject immuneEffect;

		public TMPro.TextMeshProUGUI damageText;

		public GameObject electricityPrefab;

		/// <summary>
		/// Captured in Start, before any change, so ResetAbility can restore AttackDamage.
		/// </summary>
		private int startingAttackDamage;

		/// <summary>
		/// Holds the chargers from the last summon; destroyed entries compare equal to null and are
		/// skipped in Act.
		/// </summary>
		private List<EelChargerAbility> chargers;

		public GameObject portalPrefab;
		

		protected override void Start() {
			base.Start();
			gm.cellGridManager.EnemyTurnEnded += turnEnded;
			gm.OnUnitDestroyed += OnUnitDestroyed;
			startingAttackDamage = AttackDamage;
		}

		protected void OnDestroy() {
			// Unsubscribes from the grid and game manager events that were added in Start.
			gm.cellGridManager.EnemyTurnEnded -= turnEnded;
			gm.OnUnitDestroyed -= OnUnitDestroyed;
		}

		public void OnUnitDestroyed(object sender, EventArgs e) {
			if (!abilityActive) {
				return;
			}
			// Chargers are recounted from the grid, so any destroyed unit triggers a recount, not
			// only a charger.
			chargersCount = getChargersRemaining();
			logger.Info("OnUnitDestroyed: enemyCount: " + chargersCount);
			if (chargersCount > 0 ) {
				return;
			}

			logger.Info("All chargers lost, losing immunity");
			immuneEffect.SetActive(false);
		}
		
		public void turnEnded(object sender, EventArgs e) {
			if (!abilityActive) {
				return;
			}
			turnsEnded++;

			logger.Info("turnsEnded :"+turnsEnded);

			// Exact equality means the flag is set only on the turn the count reaches maxTurns;
			// later turns leave it set until reset.
			if (turnsEnded != maxTurns) {
				return;
			}

			maxTurnsReached = true;
			logger.Info("maxTurnsReached true");

		}
		protected override void fireAttack(){
			logger.Info("Releasing attack");
			unit.unitSprite.GetComponent<Animator>().ResetTrigger("Attack");
			unit.unitSprite.GetComponent<Animator>().SetTrigger("Attack");
			SoundEffectManager.instance.eelAttack();
			SoundEffectManager.instance.eldritchMagic();

			// Every player ship with a payload gets a beam and direct damage; the damage is
			// computed before ResetAbility clears chargersCount.
			foreach (var playerShipWithPayload in gm.cellGridManager.GetPlayerShipUnitsWithPayload()) {
				GameObject objectBeam = UnityEngine.Object.Instantiate(electricityPrefab, new Vector3(0, 0, 0), Quaternion.identity);
				LaserAnimation beam = objectBeam.GetComponent<LaserAnimation>();

				beam.startObject = this.gameObject;
				beam.endObject = playerShipWithPayload.gameObject;
				beam.Fire(.5f);
				var damage = getAttackDamage(playerShipWithPayload.GetComponent<Unit>());
				playerShipWithPayload.GetComponent<Unit>().DefendHandler(this.unit, damage, AttackType.OTHER, false);
				
			}

			ResetAbility();
			// Signals completion after one second, which lets the beams play before Act's fired
			// loop ends.
			Invoke("firingComplete", 1f);

		}

		public override void activateAbility() {
			
			base.activateAbility();
			ActivateImmunityAndSummon();
		}

		public override void deactivateAbility() {
			
			base.deactivateAbility();
			
		}

		private void ActivateImmunityAndSummon() {
			if (!abilityActive) {
				return;
			}
			if (unit == null) {
				return;
			}
			logger.Info("Teleporting to a random location");
			var targetCell = getRandomTeleportCell(2, 6, unit.Cell);
			if (targetCell != null) {
				Instantiate(portalPrefab, this.transform.position,Quaternion.identity);
				Instantiate(portalPrefab, targetCell.transform.position,Quaternion.identity);
				var teleportSequence = DOTween.Sequence();
				teleportSequence.Append(unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(0,.5f))
					.Append(unit.gameObject.transform.DOMove(targetCell.transform.position, 0))
					.Append(unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(1,.5f)).OnComplete(() => {
						summonChargers();
					});
					
				// Cell occupancy moves at once while the sprite is still fading, so the target
				// cell counts as taken during the tween.
				unit.Cell.IsTaken = false;
				unit.Cell = targetCell;
				unit.Cell.IsTaken = true;
			}
			else {
				summonChargers();
			}
			
		}

		public void summonChargers() {
			logger.Info("Summoning chargers");
			immuneEffect.SetActive(true);
			damageText.text = AttackDamage.ToString();
			this.switchAllowed = false;

			var text = LocalHelper.GetValueForKeyInUI("charging");
			popupTextManager.spawnText(string.Format(text), unit.transform, "string");
			
			SoundEffectManager.instance.eldritchMagic();
			SoundEffectManager.instance.eelChargingUp();
			
			List<Cell> availableCells = new List<Cell>();
			int radius = 3;

			do {
				// The radius grows from 3 by one until enough free cells are found or radius 10
				// has been searched; e.g. 2 free cells at radius 3 and 5 at radius 4 stop the loop
				// with 5 cells.
				availableCells = ((Hexagon)unit.Cell).GetCellsInRadius(unit.Cell, cellGridManager.Cells, radius,false).Where(c => !c.IsTaken).ToList();
				radius +=1 ;

			} while (availableCells.Count < numOfEnemies && radius <= 10);
			
			
			
			chargers = new List<EelChargerAbility>();
			
			// Spawns min(numOfEnemies, free cells) chargers, picking cells at random without
			// repeats; with 4 wanted and 5 free, 4 are placed.
			for (int i = 0; i < Math.Min(numOfEnemies, availableCells.Count); i++) {
				var cell = availableCells[RandomManager.instance.battleRandom.Next(0, availableCells.Count)];
				availableCells.Remove(cell);
				
				
				
				var newMinion = Instantiate(minion, cell.transform.position, Quaternion.identity);
				newMinion.GetComponent<Unit>().Cell = cell;
				newMinion.GetComponent<EelChargerAbility>().eelBoss = this.unit;
				// Summoned chargers join player 1 and are registered with the grid on their cell,
				// which is marked taken.
				newMinion.GetComponent<Unit>().PlayerNumber = 1;
				newMinion.transform.parent = gm.cellGridManager.unitRoot.transform;
				cell.IsTaken = true;

				
				gm.cellGridManager.AddUnit(newMinion.GetComponent<Transform>(),cell, null);
				
				chargers.Add(newMinion.GetComponent<EelChargerAbility>());
				// Every charger overwrites this value, so the last one spawned decides it.
				chargingValue = newMinion.GetComponent<EelChargerAbility>().chargingValue;

			}

			chargersCount = chargers.Count;

		}

		private void ResetAbility() {
			logger.Info("ResetAbility");
			// Clears the charge and re-enables ability switching, which summonChargers turned off.
			AttackDamage = startingAttackDamage;
			immuneEffect.SetActive(false);
			chargersCount = 0;
			turnsEnded = 0;
			this.maxTurnsReached = false;
			this.switchAllowed = true;
		}

		private int getChargersRemaining() {
			if (!abilityActive) {
				return 0;
			}
			var count = 0;

			foreach(var minions in this.gm.cellGridManager.GetAllUnits().ToArray()) {
				// A charger is recognised by its GameObject name containing "EelCharger", not by
				// its component.
				if (minions.name.Contains("EelCharger")) {
					count++;
				}
			}

			return count;
		}
		

		 /// <summary>
		 /// Any non-null unit not disabled this combat is a valid target, with no range check.
		 /// </summary>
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
		    
				chargersCount = getChargersRemaining();
				logger.Info("enemyCount: " + chargersCount);
				foreach (var charger in chargers) {
					if (charger == null) {
						continue;
					}
					
					charger.triggerCharger();
				}

				// The 1.5 s pause for the charger animations happens only when at least one
				// charger remains.
				if (chargersCount != 0) {
					yield return new WaitForSeconds(1.5f);
				}
				
				fireAttack();
				while (!fired) {
					yield return new WaitForSeconds(.1f);
				}

				yield return null;
			
		}

		public override bool canSwitchAbility() {

			logger.Info("canSwitchAbility: " + switchAllowed);
			return switchAllowed;
		}

		public override int getAttackDamage(Unit targetedUnit) {

			return getEelChargeDamage( targetedUnit);
			
		}

		private int getEelChargeDamage(Unit targetedUnit) {

			// Damage is the base plus one chargingValue per remaining charger, plus modifiers,
			// floored at 0; e.g. base 5 with 3 chargers worth 2 gives 11 before modifiers.
			var damage = startingAttackDamage;
			for (int i = 0; i < chargersCount; i++) {
				damage += chargingValue;
			}
			return Mathf.Max(damage + getDamageModifiers(damage, targetedUnit), 0);
		}

		public override string getAttackDamageText(Unit targetedUnit) {
			
			var damage = getEelChargeDamage(targetedUnit);
			
			var s1 = "<style=damage>"; 
			var s2 = "</style><sprite name=\"damageIcon\">";

			string attackDamage = damage.ToString();

			string attackText = s1 + attackDamage + s2;
			return attackText;		
		}

	}

}
