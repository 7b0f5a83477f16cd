/*
 * Skelly's attack has three steps. It turns toward its target, waits for the fired flag, then
 * plays the attack animation and waits for it to end. fire launches one Canon from every muzzle,
 * but only the first shot carries the damage handler, so the target is hit once however many
 * muzzles the unit has. That single hit also adds one heat to the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.HOMMExample;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    
    public class SkellyAttack : AttackAbility
    {

        public GameObject projectilePrefab;
        public GameObject explosionPrefab;
        public GameObject secondaryExplosionPrefab;

        protected override void Start()
        {
            base.Start();
        }

        void Update()
        {
            
        }
        

        public override IEnumerator Act(CellGrid cellGrid)
        {
            if (CanPerform(cellGrid) && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))
            {
                
                target = UnitToAttack.gameObject;
                
                lookAtTargetAnimation(target, null);
                
                // The wait also ends if armor reaches zero, so the coroutine does not hang while
                // it waits for the fired flag.
                while (!fired && unit.currentArmor > 0)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                // ResetTrigger clears any trigger still pending from earlier, so SetTrigger starts
                // the attack animation exactly once.
                unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
                unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");
                // fired and attackAnimationEnded are cleared after use so the next attack waits
                // again.
                fired = false;
                while (!attackAnimationEnded)
                {
                   
                    yield return new WaitForSeconds(0.1f);
                }

                attackAnimationEnded = false;
            }
            yield return null;
        }

        protected override void fireAttack()
        {
            // The coroutine is started by its name as a string, so the name must match the method
            // exactly.
            StartCoroutine("delayFired");
        }

        public override void fire()
        {
            int counter = 0;
            
            // With three muzzles, three shots fly but only the first one (counter 0) applies
            // damage. With no muzzles, no damage is dealt.
            foreach (GameObject muzzle in ((BaseUnit)unit).muzzles)
            {
                Canon shot =
                    Instantiate(projectilePrefab, muzzle.transform.position, muzzle.transform.rotation)
                        .GetComponent<Canon>();
                shot.target = target.gameObject.transform.position;
                shot.unit = unit;
                shot.name = unit.name;
                shot.canRicochet = false;
                shot.targetUnit = target.GetComponent<Unit>();
                if (counter == 0)
                {
                    shot.ProjectileHitTarget += applyDamage;
                }

                counter++;
            }

            // Action points are zeroed once all shots have been spawned.
            unit.ActionPoints = 0;
        }

       
        
        
        /// <summary>
        /// This is subscribed only to the first shot, so damage is worked out when that shot hits,
        /// not when it is fired. It also adds 1 heat to the target.
        /// </summary>
        public void applyDamage(object sender, EventArgs e)
        {
            target.GetComponent<Unit>().DefendHandler(unit, getAttackDamage(target.GetComponent<Unit>()), AttackType.OTHER, false);
            target.GetComponent<BaseUnit>().addHeat(1);
        }

    }
}
