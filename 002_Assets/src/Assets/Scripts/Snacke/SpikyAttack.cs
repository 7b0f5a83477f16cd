/*
 * A countdown bomb unit. Each Act or non-channelling trigger increments a turn counter and shows
 * the remaining count until it reaches 3. On that turn, Act tweens the unit onto its first aggroed
 * target, damages it on arrival, and destroys itself. The non-channelling path instead explodes in
 * place; its fire() call does nothing, so no damage is dealt. Whenever the unit is attacked by
 * anything other than a proximitymine, it retaliates with a missile dealing 1 plus modifiers.
 */
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Cells;
using TbsFramework.Grid;
using System;
using System.Collections;
using DG.Tweening;

namespace TbsFramework.Units.Abilities
{
    public class SpikyAttack : AttackAbility
    {

        public GameObject missilePrefab;
        public EnrageBase enrage;
        private CellGrid cellGrid;
        private int numberOfTurns;
        public GameObject explosionEffect;
        private bool movedToTarget;

        public float movementSpeed = 1f;

        protected override void Start()
        {
            base.Start();
            enrage = gameObject.GetComponent<EnrageBase>();
            unit.UnitAttacked += onUnitAttacked; //Add delegate for when unit gets attacked;
            // unit.numberOfTurns holds the remaining count for display, while the private
            // numberOfTurns counts up from 0.
            unit.numberOfTurns = 3;
            unit.GetComponent<ShowStatusBigPanel>().forceUpdateUnitText();

        }


        public void onUnitAttacked(object sender, AttackEventArgs e)
        {
            if (e.Attacker == null)
                return;

            // Matched by UnitName string, so only a unit named exactly proximitymine is exempt.
            if (e.Attacker.UnitName == "proximitymine")//exception for proximity mine being called from enemy control
                return;


            SoundEffectManager.instance.spikyRetaliate();
            GameObject missile = Instantiate(missilePrefab, transform.position, transform.rotation);
            Missile m = missile.GetComponent<Missile>();
            m.target = e.Attacker.transform;
            m.targetUnit = e.Attacker;
            m.actorUnit = unit;
            m.ProjectileHitTarget += applyMissileDamage;

        }
        public void applyMissileDamage(object sender, System.EventArgs e)
        {
            // Base damage is 1. A modifier of +2 gives 3; a modifier of -3 is clamped to 0.
            int attackDamage = Mathf.Max(1 + getDamageModifiers(1, ((Missile)sender).targetUnit), 0);
            ((Missile)sender).targetUnit.DefendHandler(((Missile)sender).actorUnit, attackDamage, AttackType.OTHER, false);
        }



        public override IEnumerator TriggerNonChannelingBehaviour()
        {
            // Shares the counter with Act, so both paths advance one countdown. The first call
            // shows 2, the second shows 1, and the third detonates.
            numberOfTurns++;
            unit.unitSprite.GetComponent<Animator>().SetInteger("Turns", numberOfTurns);
            if (numberOfTurns < 3)
            {
                string t= LocalHelper.GetValueForKeyInUI("countdown");
                int x = 3 - numberOfTurns;
                popupTextManager.spawnText(t + x.ToString(), unit.transform, "string");
                unit.numberOfTurns = x;
                unit.GetComponent<ShowStatusBigPanel>().forceUpdateUnitText();

                SoundEffectManager.instance.spikyTick();
                yield return new WaitForSeconds(.5f);
            }
            else
            {
                Instantiate(explosionEffect,new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.identity);
                // fire is empty, so this branch only shows the explosion and sound before removal.
                fire();
                SoundEffectManager.instance.spikyAttack();
                unit.invokeUnitSelfDestroyed();
                // The GameObject is removed 0.1 seconds later rather than immediately.
                Invoke("destroySelf", .1f);
            }
            yield return null;
        }


        public override IEnumerator Act(CellGrid cellGrid)
        {

            List < Unit >aggroedUnit = aggro.getAggroedUnit();
            // With no aggroed unit nothing happens, and the countdown does not advance.
            if (aggroedUnit.Count==0){
                yield return null;
                yield break;
            }
            // The first aggroed unit is always the one chased on detonation.
            UnitToAttack=aggroedUnit[0];
            target=UnitToAttack.gameObject;

            if (CanPerform(cellGrid))
            {
                this.cellGrid = cellGrid;
                unit.ActionPoints = 0;
                numberOfTurns++;
                unit.unitSprite.GetComponent<Animator>().SetInteger("Turns", numberOfTurns);
                if (numberOfTurns < 3)
                {
                    string t= LocalHelper.GetValueForKeyInUI("countdown");
                    int x = 3 - numberOfTurns;
                    popupTextManager.spawnText(t + x.ToString(), unit.transform, "string");
                    unit.numberOfTurns = x;
                    unit.GetComponent<ShowStatusBigPanel>().forceUpdateUnitText();

                    SoundEffectManager.instance.spikyTick();
                    yield return new WaitForSeconds(.5f);
                }
                else
                {
                    // dealDamage runs when the tween completes and sets movedToTarget, which the
                    // loop below waits for.
                    moveToTarget(target);
                    fire();
                    SoundEffectManager.instance.spikyAttack();
                    while (!movedToTarget)
                        yield return new WaitForSeconds(.1f);
                    unit.invokeUnitSelfDestroyed();
                    Invoke("destroySelf", .1f);
                }
            }
            yield return null;
        }
        public void destroySelf()
        {


            Destroy(gameObject);
        }

        public void moveToTarget(GameObject t)
        {
            // Duration is distance divided by movementSpeed; 3 units at speed 1 take 3 seconds.
            // The move uses an InCubic ease.
            base.gameObject.transform.DOMove(t.transform.position, Vector2.Distance(base.transform.position, t.transform.position) / movementSpeed).SetEase(Ease.InCubic).OnComplete(dealDamage);

        }


        public void dealDamage()
        {
            // Hides the sprite on impact before the object is destroyed.
            unit.unitSprite.SetActive(false);
            Instantiate(explosionEffect, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.identity);
            movedToTarget = true;
            int attackDamage = getAttackDamage(UnitToAttack);
            target.GetComponent<Unit>().DefendHandler(this.unit, attackDamage, AttackType.OTHER, false); // does not need to be shieldable

        }
        protected override void fireAttack() { }

        public override void fire()
        {

        }

        public override string getAttackDamageText(Unit target)
        {
            // Returns an empty string when the clamped damage is 0, so no preview is shown.
            int attackDamage = Mathf.Max(AttackDamage + getDamageModifiers(AttackDamage, target), 0);
            if (attackDamage == 0)
                return "";
            return LocalHelper.wrap(attackDamage.ToString(), "damage") + LocalHelper.wrapSprite("damageIcon");
        }



    }

}
