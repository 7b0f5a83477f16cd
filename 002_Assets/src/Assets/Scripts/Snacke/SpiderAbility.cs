/*
 * Ensnares the target with engine-lock stacks. If the target is a player 0 unit that already
 * carries an EngineLockTick, fire just deals damage. Otherwise it attaches a pentagram effect,
 * adds 2 stacks (creating the tick if absent), and makes the target taunt-locked on this spider
 * with value 100. Its own firingComplete sets fired, attackAnimationEnded and zero action points
 * together, and Act's wait loops depend on those flags.
 */
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Cells;
using TbsFramework.Grid;
using System.Collections;
using DG.Tweening;

namespace TbsFramework.Units.Abilities
{
    public class SpiderAbility : AttackAbility
    {
        public GameObject engineLockEffect;
        public GameObject pentagramEffect;
        private GameManager gm;

        public EnrageBase enrage;
        protected override void Start()
        {
            base.Start();
            gm = ReferenceManager.instance.gameManager;

            enrage = gameObject.GetComponent<EnrageBase>();
        }

        protected override void fireAttack()
        {

            
            
            StartCoroutine(nameof(delayFired));
        }

        public bool hasEngineLock(GameObject g)
        {
            if (g.GetComponentInChildren<EngineLockTick>() != null){
                    return true;
                }
            return false;
        }
        public override void fire()
        {
           
            Unit u=UnitToAttack.GetComponent<Unit>();

            // Both conditions must hold; an engine-locked unit of another player still gets more
            // stacks instead.
            if(hasEngineLock(u.gameObject) && u.PlayerNumber==0){
                int attackDamage = getAttackDamage(UnitToAttack);
                UnitToAttack.DefendHandler(this.unit, attackDamage, AttackType.OTHER, false);
                    firingComplete();
                return;
            }

            

            // Spawned at the spider's position, then parented to the target so it follows that
            // unit.
            Instantiate(pentagramEffect,transform.position, Quaternion.identity).transform.SetParent(UnitToAttack.transform);

            SoundEffectManager.instance.eldritchMagic();

            EngineLockTick ett=UnitToAttack.gameObject.GetComponentInChildren<EngineLockTick>();
            if (ett == null) {
                // The status is created through the tick manager only when none is found among the
                // target's children.
                ett = (EngineLockTick)gm.tickManager.addStatus(UnitToAttack, "enginelocktick");
            }

            ett.addStack(2);
            tauntOnEnsnare();



            
            
            firingComplete();
        }

        public void tauntOnEnsnare(){
            // Requires an Aggro component on the spider's unit; 100 is the taunt value passed to
            // it.
            unit.gameObject.GetComponent<Aggro>().taunt(UnitToAttack, 100);
        }
        public virtual void firingComplete()
        {
            // Setting all three together lets both wait loops in Act finish.
            fired = true;
            unit.ActionPoints = 0;
            attackAnimationEnded=true;
        }
        public override IEnumerator Act(CellGrid cellGrid)
        {


            if (CanPerform(cellGrid) && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))
            {
                lookAtTargetAnimation(UnitToAttack.gameObject);


                SoundEffectManager.instance.spideyAttack();

                // Stops waiting once fire has run, or if the spider's armor drops to zero.
                while (!fired && unit.currentArmor>0)
                    yield return new WaitForSeconds(.1f);

                unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
                unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");



                // firingComplete already set attackAnimationEnded, so after a normal fire this
                // wait ends at once. The flag is then cleared for the next attack.
                fired = false;
                while (!attackAnimationEnded)
                    yield return new WaitForSeconds(.1f);
                yield return new WaitForSeconds(.2f);
                attackAnimationEnded = false;

            }
            yield return null;
        }




    }

}
