/*
 * Fires one volley from every muzzle of the unit at a single target, but applies damage only once.
 * Act turns the unit toward the target and waits until the fired flag is set or the unit's armor
 * reaches zero. It then plays the attack trigger and waits for the attack animation to end before
 * clearing the flags. fire spawns the projectiles, and applyDamage, hooked to the first one, deals
 * the hit through the target's DefendHandler.
 */
using System.Collections;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TbsFramework.Units.Abilities
{
    public class HermitAbility : AttackAbility
    {
        public GameObject projectilePrefab;
        public GameObject explosionPrefab;
        public GameObject secondaryExplosionPrefab;

        protected override void Start()
        {
            base.Start();
        }

        private void Update()
        {
        }

        public override IEnumerator Act(CellGrid cellGrid)
        {
            if (CanPerform(cellGrid) && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))

            {
                target = UnitToAttack.gameObject;
                lookAtTargetAnimation(target.gameObject);

                while (!fired && unit.currentArmor > 0)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                // Resetting first drops any trigger still pending, so the attack animation starts
                // once.
                unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
                unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");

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
            // Starts the inherited coroutine by its string name, so renaming that method would
            // break this call only at run time.
            StartCoroutine("delayFired");
        }

        public override void fire()
        {
            var i = 0;
            foreach (GameObject muzzle in ((BaseUnit) (unit)).muzzles)
            {
                Canon projectile = Instantiate(projectilePrefab, muzzle.transform.position, muzzle.transform.rotation)
                    .GetComponent<Canon>();
                projectile.target = target.gameObject.transform.position;
                projectile.unit = unit;
                projectile.name = unit.name;
                projectile.canRicochet = false;
                projectile.targetUnit = target.GetComponent<Unit>();
                // Only the first projectile carries the damage handler: with three muzzles, three
                // shells fly but the target is hit once.
                if (i == 0)
                {
                    projectile.ProjectileHitTarget += applyDamage;
                }

                i++;
            }

            unit.ActionPoints = 0;
        }

        public void applyDamage(object sender, System.EventArgs e)
        {
            SoundEffectManager.instance.chargeImpact();
            target.GetComponent<Unit>()
                .DefendHandler(unit, getAttackDamage(target.GetComponent<Unit>()), TbsFramework.Units.AttackType.OTHER, false);
        }
    }
}
