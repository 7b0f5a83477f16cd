/*
 * Grants shields across GetPlayerEnemyUnits. When the ability is enraged, every unit in that list,
 * including the caster, gets 2 shield. Otherwise only bosses other than the caster get 3. Act
 * fires without checking CanPerform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Cells;
using TbsFramework.Grid;
using DG.Tweening;
namespace TbsFramework.Units.Abilities
{
    public class SparePartsBuffShield : EliteAttack
    {
        protected override void fireAttack()
        {
            
            foreach (Unit unit in cellGridManager.GetPlayerEnemyUnits())
            {
                // The enraged branch applies to every listed unit, boss or not; a null enrage
                // falls through to the boss-only rule.
                if(enrage != null && enrage.enraged){

                    unit.replenishShield(2);
                }
                else if(unit.isBoss && unit!=this.unit){
                    unit.replenishShield(3);
                }
            }



            firingComplete();
        }
        public override bool canAttack(Unit other, Cell sourceCell)
        {
            if (other == null)
                return false;
            if (other.disabledThisCombat)
                return false;
            

            return true;
        }
        public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell)
        {
            return this.canAttack(other, sourceCell);
        }
        public override IEnumerator Act(CellGrid cellGrid)
        {
            // Unlike the other abilities, there is no CanPerform check; it fires and polls every
            // 0.1 seconds until fired is true.
            fired = false;
                fireAttack();
                while (!fired)
                    yield return new WaitForSeconds(.1f);
            yield return null;
        }
    }
}
