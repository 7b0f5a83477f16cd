/*
 * Controls a charger minion that feeds energy to the eel boss with a beam and then removes itself.
 * The boss calls triggerCharger to play this minion's attack animation, and the beam paths both
 * end in the Die animation and destroySelf, which raises the unit's self-destroyed event before
 * destroying the object. Damage is not dealt to any target: canAttack always refuses, and
 * AttackDamage is set from chargingValue.
 */
using System;
using System.Collections;
using TbsFramework.Cells;
using UnityEngine;

namespace TbsFramework.Units.Abilities{

	/// <summary>
	/// Charger minion ability that channels energy into the eel boss
	/// </summary>
	public class EelChargerAbility:EliteAttack{
		// beam prefab linking the charger to the eel boss
		public GameObject electricityPrefab;
		/// <summary>
		/// Set by the boss when it spawns this minion; the beams draw toward this unit.
		/// </summary>
		public Unit eelBoss;
		private Unit targetUnit;
		public int chargingValue;
		public TMPro.TextMeshProUGUI damageText;
		

		protected override void Start() {
			base.Start();
			// Ties the base attack damage to the charge this minion adds to the boss.
			AttackDamage = chargingValue;
		}

		public override bool canAttack(Unit other, Cell sourceCell) {
			return false;
		}


		/// <summary>
		/// Overriden act function
		/// </summary>
		/// <param name="cellGrid"></param>
		public override IEnumerator Act(TbsFramework.Grid.CellGrid cellGrid){
			if (CanPerform(cellGrid)) {
					this.target = this.UnitToAttack.gameObject;
					this.unit.unitSprite.GetComponent<Animator>().ResetTrigger("Attack");
					this.unit.unitSprite.GetComponent<Animator>().SetTrigger("Attack");
					attackAnimationEnded = false;
					// Polls every 0.1 s for the animation-end flag before playing the death
					// animation and hiding the execution outline.
					while (!attackAnimationEnded) {
						yield return new WaitForSeconds(.1f);
					}
					eelBoss.GetComponent<EelImmuneCharge>();
					unit.unitSprite.GetComponent<Animator>().ResetTrigger("Die");
					unit.unitSprite.GetComponent<Animator>().SetTrigger("Die");
					unit.unitExecutionOutline.gameObject.SetActive(false);
					yield return new WaitForSeconds(2);
					
				
			}
            yield return null;
		}

		public override void fire(){
			this.eelBoss.GetComponent<EelImmuneCharge>();
			
			SoundEffectManager.instance.eelChargingUp();
			

			GameObject objectBeam = UnityEngine.Object.Instantiate(electricityPrefab, new Vector3(0, 0, 0), Quaternion.identity);
			LaserAnimation beam = objectBeam.GetComponent<LaserAnimation>();

			beam.startObject = this.gameObject;
			beam.endObject = eelBoss.gameObject;
			
			eelBoss.unitSprite.GetComponent<Animator>().ResetTrigger("Attack");
			eelBoss.unitSprite.GetComponent<Animator>().SetTrigger("Attack");
			beam.Fire(.5f);


			// Spends all action points so the minion takes no further action this turn.
			this.unit.ActionPoints = 0;
		}

		/// <summary>
		/// Called from the boss's Act for each surviving charger; it only plays sound and
		/// animation.
		/// </summary>
		public void triggerCharger() {
			SoundEffectManager.instance.eelChargingUp();
			unit.unitSprite.GetComponent<Animator>().ResetTrigger("Attack");
			unit.unitSprite.GetComponent<Animator>().SetTrigger("Attack");
		}

		public override void attackAnimEndedEvent() {
			unit.unitSprite.GetComponent<Animator>().ResetTrigger("Die");
			unit.unitSprite.GetComponent<Animator>().SetTrigger("Die");
			unit.unitExecutionOutline.gameObject.SetActive(false);
			// Destruction is delayed one second so the Die animation can play.
			Invoke("destroySelf",1f);
		}

		public void endIt() {
			unit.unitSprite.GetComponent<Animator>().ResetTrigger("Die");
			unit.unitSprite.GetComponent<Animator>().SetTrigger("Die");
			unit.unitExecutionOutline.gameObject.SetActive(false);
			
			Invoke("destroySelf", 1f);
		}

		public void destroySelf() {
			// The event is raised before Destroy so listeners still see a live unit.
			unit.invokeUnitSelfDestroyed();
			Destroy(gameObject);
		}

		protected override void fireAttack(){
			GameObject objectBeam = UnityEngine.Object.Instantiate(electricityPrefab, new Vector3(0, 0, 0), Quaternion.identity);
			LaserAnimation beam = objectBeam.GetComponent<LaserAnimation>();
			
			beam.startObject = this.gameObject;
			beam.endObject = eelBoss.gameObject;
			
			eelBoss.unitSprite.GetComponent<Animator>().ResetTrigger("Attack");
			eelBoss.unitSprite.GetComponent<Animator>().SetTrigger("Attack");
			beam.Fire(.5f);
			
			// The beam gets half a second before endIt starts the death sequence, so the object is
			// gone about 1.5 s after firing.
			Invoke("endIt", .5f);
		}
		
		void Update () {
		}

		public override string getAbilityText(Unit target) {
			var s1 = "<style=purple>";
			string s2 = "</style>";

			// Shows the charge value in the purple style rather than a damage figure.
			string attackText = s1 + chargingValue. ToString() + s2;

			return attackText;
		}
		
	}

}
