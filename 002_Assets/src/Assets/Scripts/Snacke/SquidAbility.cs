/*
 * A ranged attack that also applies plasma buildup. Act turns toward the target and waits for
 * fired, then plays the attack animation. It waits for attackAnimationEnded, then waits until the
 * last projectile is gone. fire spawns one Canon per muzzle aimed at the target's position, but
 * only the first one subscribes to the hit event. So damage and one plasma stack apply once,
 * however many muzzles there are.
 */
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Cells;
using TbsFramework.Grid;
using System;
using System.Collections;
using UnityEngine.SceneManagement;

namespace TbsFramework.Units.Abilities
{
    public class SquidAbility : AttackAbility
    {
        public GameObject projectilePrefab;

        public GameObject explosionPrefab;
        public GameObject secondaryExplosionPrefab;


        public EnrageBase enrage;
        /// <summary>
        /// Holds the most recently spawned Canon; Act polls until it compares equal to null, which
        /// Unity's equality does once the object is destroyed.
        /// </summary>
        public Canon projectile;

        protected override void Start()
        {
            base.Start();

            enrage = gameObject.GetComponent<EnrageBase>();
        }

        public override IEnumerator Act(CellGrid cellGrid)
        {


            if (CanPerform(cellGrid) && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))
            {

                target = UnitToAttack.gameObject;
                lookAtTargetAnimation(base.UnitToAttack.gameObject);
                

                // Stops waiting once fired is set, or if this unit's armor reaches zero.
                while (!fired && unit.currentArmor>0)
                    yield return new WaitForSeconds(.1f);

                unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
                unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");


                fired = false;
                while (!attackAnimationEnded)
                    yield return new WaitForSeconds(.1f);
                attackAnimationEnded = false;
                while (projectile != null)
                    yield return new WaitForSeconds(.1f);
            }
            yield return null;
        }
        protected override void fireAttack()
        {

            StartCoroutine(nameof(delayFired));
        }
        public override void fire()
        {

            int i = 0;
            foreach (GameObject muzzle in unit.muzzles)
            {
                // Overwritten on each muzzle, so only the last projectile is tracked.
                projectile = Instantiate(projectilePrefab, muzzle.transform.position, muzzle.transform.rotation).GetComponent<Canon>();
                projectile.target = target.gameObject.transform.position;
                projectile.unit = unit;
                projectile.canRicochet = false;
                projectile.name=unit.name;
                projectile.targetUnit=target.GetComponent<Unit>();
                // Only the first projectile triggers applyDamage.
                if (i == 0)
                    projectile.ProjectileHitTarget += applyDamage;
                i++;
            }

            unit.ActionPoints = 0;
            
        }

        public void applyDamage(object sender, System.EventArgs e)
        {
            target.GetComponent<Unit>().DefendHandler(this.unit, getAttackDamage(target.GetComponent<Unit>()), AttackType.OTHER, false); // does not need to be shieldable
            SoundEffectManager.instance.chargeImpact();
            // Each hit adds one plasma buildup stack.
            int n=1;
            
	    PlasmaBuildupTick plasmatick = target.GetComponentInChildren<PlasmaBuildupTick>();
		    if (plasmatick == null)
		    {
			    // A new tick receives both explosion prefabs and starts at n stacks; an existing
			    // tick just gains n.
			    plasmatick = (PlasmaBuildupTick)ReferenceManager.instance.tickManager.addStatus(target.GetComponent<Unit>(), "plasmabuilduptick");
			    plasmatick.explosionEffect = explosionPrefab;
			    plasmatick.secondaryExplosionEffect = secondaryExplosionPrefab;
			    plasmatick.setStack(n);
		    }
		    else {
			    plasmatick.addStack(n);
	         	}
            StartCoroutine(popupTextDelay(n));

	
            
        }

        private IEnumerator popupTextDelay(int stacksAdd){

            yield return new WaitForSeconds(.2f);
            string t=LocalHelper.GetValueForKeyInKeyword("PlasmaBuildup");
            // Shown 0.2 seconds after the hit as "+1 " followed by the localized PlasmaBuildup
            // keyword.
            popupTextManager.spawnText("+"+stacksAdd.ToString()+" "+t, target.transform,"string");
        }
    }

}
