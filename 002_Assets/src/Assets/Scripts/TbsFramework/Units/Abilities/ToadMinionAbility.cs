/*
 * Gives a unit a passive effect instead of an attack: when it is destroyed, its attacker loses all
 * corruption stacks and a localised popup reports it. The attack members do nothing: CanPerform is
 * false, and Act, fire and fireAttack do nothing, although canAttack accepts any unit. destroySelf
 * raises the unit's self-destroyed event and then destroys the game object.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TbsFramework.AttackLines;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;
using SmartConsole;

namespace TbsFramework.Units.Abilities
{
    /// <summary>
    /// Clears the attacker's corruption when this unit is destroyed
    /// </summary>
    public class ToadMinionAbility : EliteAttack
    {
        public Unit toadBoss;
        Unit targetUnit;

        protected override void Start()
        {
            base.Start();
            unit.UnitDestroyed += OnUnitDestroyed;
            popupTextManager = ReferenceManager.instance.popupTextManager;
        }

        /// <summary>
        /// Nothing changes if there is no attacker, if this component is already destroyed (Unity's
        /// overloaded == then reports it as null), or if the attacker has no CorruptionTick.
        /// </summary>
        public void OnUnitDestroyed(object sender, AttackEventArgs e)
        {
            if (e.Attacker == null)
            {
                return;
            }
            if (this == null) {
                return;
            }
            var corruptionTick = e.Attacker.GetComponentInChildren<CorruptionTick>();
            if (corruptionTick == null)
            {
                return;
            }

            // Removing the tick's full current stack count clears all corruption at once.
            corruptionTick.removeStack(corruptionTick.stack);
            string textToUse = LocalHelper.GetValueForKeyInUI("corruption_removed");
            popupTextManager.spawnText(textToUse, e.Attacker.transform, "string");
            
        }

        public override bool canAttack(Unit other, Cell sourceCell)
        {
            return true;
        }

        public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell)
        {
            return canAttack(other, sourceCell);
        }

        public override IEnumerator Act(CellGrid cellGrid)
        {
            yield return null;
        }

        public override bool CanPerform(CellGrid cellGrid)
        {
            return false;
        }

        public override void fire()
        {
            return; //no auto attack
        }

        public void destroySelf()
        {
            // The event is raised before Destroy is requested on the game object.
            unit.invokeUnitSelfDestroyed();
            Destroy(base.gameObject);
        }

        protected override void fireAttack()
        {
            return;
        }

        private void Update()
        {
        }
    }
}
