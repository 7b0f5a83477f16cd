/*
 * Damage scales with how many SparkyAttackAbility instances the grid manager reports. Act turns on
 * the attack animation and waits for attackAnimationEnded. fire applies the damage at once, plays
 * the effect on the unit's muzzles, and clears action points. getAttackDamage and the preview both
 * recompute the link count on each call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Cells;
using TbsFramework.Grid;
using DG.Tweening;
using System.Linq;
namespace TbsFramework.Units.Abilities
{
    public class SparkyAttackAbility : AttackAbility
    {
        public int linkRange = 4;
        public int linkDamage = 2;//how much damage per successful link to another sparky attack ability

        public GameObject electricityPrefab;
        private Unit targetUnit;
        private int linkBonus;


        protected override void Start()
        {
            base.Start();
        }
        public override IEnumerator Act(CellGrid cellGrid)
        {
            if (CanPerform(cellGrid) && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))
            {
                target = UnitToAttack.gameObject;

                // The `as` filter keeps only SparkyAttackAbility entries from GetAttackAbilities.
                List<AttackAbility> abilities = cellGridManager.GetAttackAbilities().Where(s => s as SparkyAttackAbility != null).ToList();
                List<SparkyAttackAbility> linkedAttacks = new List<SparkyAttackAbility>();
                foreach (AttackAbility a in abilities)
                {
                    linkedAttacks.Add((SparkyAttackAbility)a);

                }
                // One fewer than the count, the same offset getAttackDamage applies.
                linkBonus = abilities.Count - 1;
                unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
                unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");

                // attackAnimationEnded is not reset here, so if it is already true the wait ends
                // at once.
                while (!attackAnimationEnded)
                    yield return new WaitForSeconds(.1f);
            }
            yield return null;
        }
        public override void fire()
        {
            gameObject.GetComponent<EnemyAttackAnimation>().fireAnimation(target, unit.muzzles);
            // Damage is applied at the same moment the visual starts; there is no projectile
            // travel to wait for.
            target.GetComponent<Unit>().DefendHandler(this.unit, getAttackDamage(target.GetComponent<Unit>()), AttackType.OTHER, false); // does not need to be shieldable
            SoundEffectManager.instance.genericDamage();
            fired = true;
            unit.ActionPoints = 0;
        }
        protected override void fireAttack() { }

        public override int getAttackDamage(Unit target)
        {
            List<AttackAbility> abilities = cellGridManager.GetAttackAbilities().Where(s => s as SparkyAttackAbility != null).ToList();
            // With AttackDamage 3, three Sparky abilities, linkDamage 2 and a modifier of -1, the
            // result is 3 + 2*2 - 1 = 6. Max keeps it from going below 0, for example when the
            // list is empty and the link term becomes -2.
            return Mathf.Max(AttackDamage + (abilities.Count - 1) * linkDamage + getDamageModifiers(AttackDamage, target), 0);
        }

        public override string getAttackDamageText(Unit target)
        {
            int attackDamage = getAttackDamage(target);
            return LocalHelper.wrap(attackDamage.ToString(), "damage") + LocalHelper.wrapSprite("damageIcon");
        }
        private void Update()
        {

        }
    }
}
