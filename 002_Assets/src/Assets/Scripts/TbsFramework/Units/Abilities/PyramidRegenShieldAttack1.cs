/*
 * Pyramid attack whose effect depends on the PyramidEnrage state. Act saves the grid it was called
 * with, spends all action points and waits for the attack animation. fire then either restores 2
 * shield to each of the current player's other units or, while enraged, damages UnitToAttack and
 * shows a laser effect. fire reads the saved grid, so Act must have run before it.
 */
using System.Collections;
using DG.Tweening;
using TbsFramework.Cells;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    public class PyramidRegenShieldAttack1 : AttackAbility
    {
        

        public GameObject laserPrefab;
        public PyramidEnrage enrage;
        /// <summary>
        /// Set in Act and read in fire to get the current player's units.
        /// </summary>
        private Grid.CellGrid cellGrid;

        protected override void Start()
        {
            base.Start();
            enrage = gameObject.GetComponent<PyramidEnrage>();
        }

        public override IEnumerator Act(Grid.CellGrid cellGrid)
        {

            if (CanPerform(cellGrid))
            {
                 this.cellGrid = cellGrid;
                 target = UnitToAttack.gameObject;
                 unit.ActionPoints = 0;

                 unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
                 unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");

                 while (!attackAnimationEnded)
                 {
                    yield return new WaitForSeconds(0.1f);
                 }
                 
                 yield return new WaitForSeconds(0.5f);
            }

            yield return null;
        }

        protected override void fireAttack()
        {
        }

        public override void fire()
        {
            
            if (!enrage.enraged)
            {
                foreach (var playerUnit in cellGrid.GetCurrentPlayerUnits())
                {
                    // Null entries are skipped and the caster itself is excluded, so only the
                    // other units gain shield.
                    if (playerUnit == null)
                    {
                        continue;
                    }
                    if (playerUnit == unit)
                    {
                        continue;
                    }

                    playerUnit.replenishShield(2);
                }
            }
            else
            {
                // The Unit component of UnitToAttack is what fireBeams receives as its target.
                fireBeams(UnitToAttack.GetComponent<Unit>());
            }
        }
        private void fireBeams(Unit UnitToAttack) 
        {
            // Damage is applied before the laser animation is spawned, so the hit lands at once
            // and the beam only shows it.
            var damage = getAttackDamage(UnitToAttack);
            UnitToAttack.DefendHandler(unit, damage, AttackType.OTHER, false);
            //shoot the laser cannon
            var laserAnimation = Instantiate(laserPrefab, 
               new Vector3(0, 0, 0),
                             Quaternion.identity).GetComponent<LaserAnimation>();
            // The beam starts at the first muzzle, so muzzles needs at least one entry.
            laserAnimation.startObject = unit.muzzles[0];
            laserAnimation.endObject = UnitToAttack.gameObject;
            SoundEffectManager.instance.pyramidAttack();
            laserAnimation.Fire(0.5f);
        }
        
        public override string getAbilityText(Unit target)
        {
          
            // The tooltip always shows the 2-point shield, even while the unit is enraged.
            return "<style=blue>" + 2 + "</style><sprite name=\"shieldIcon\">";
        }
      
        
    }
}
