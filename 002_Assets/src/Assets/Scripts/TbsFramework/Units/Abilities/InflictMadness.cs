/*
 * Adds a random number of madness stacks to each attackable enemy unit when it fires, with the
 * range held in madnessStackMin and madnessStackMax. Each time the owning unit is attacked while
 * the ability is active, both bounds rise by one and the intent text is refreshed. Firing uses the
 * raised range and then resets both bounds to their defaults. Act fires on every call and polls
 * the inherited fired flag until it is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Players;
using TbsFramework.UI.HUD;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UIElements;
using Random = System.Random;

namespace TbsFramework.Units.Abilities
{
    /// <seealso cref="AttackAbility" />
    public class InflictMadness : EliteAttack

    {
        public int defaultMinMadnessStacks = 2;
        public int defaultMaxMadnessStacks = 6;

        public int madnessStackMin;
        public int madnessStackMax;

        protected override void Start()
        {
            base.Start();
            unit.UnitAttacked += onUnitAttacked;
            // Copying the defaults here lets the inspector values of the default fields set the
            // starting range.
            madnessStackMin = defaultMinMadnessStacks;
            madnessStackMax = defaultMaxMadnessStacks;
        }

        protected override void fireAttack()
        {
            var madstack = 0;
            foreach (Unit unit in cellGridManager.GetEnemyAttackableUnits())
            {
                // System.Random.Next excludes the upper bound: with the defaults 2 and 6 each unit
                // gets 2 to 5 stacks, and after two hits 4 to 7.
                madstack = RandomManager.instance.battleRandom.Next(madnessStackMin, madnessStackMax);
                ReferenceManager.instance.tickManager.AddMadness(unit, madstack);
                logger.Info("Adding madness: " + madstack);
            }

            madnessStackMin = defaultMinMadnessStacks;
            madnessStackMax = defaultMaxMadnessStacks;

            firingComplete();
        }

        public void onUnitAttacked(object sender, AttackEventArgs e)
        {
            if (!abilityActive) return;

            // Only hits with a known attacker raise the range.
            if (e.Attacker == null) return;

            madnessStackMin++;
            madnessStackMax++;
            gameObject.GetComponent<DeclareTargetIntent>().damageText.text = getAttackDamageText(null);
            popupTextManager.spawnText("<style=purple>+" + 1 + "</style> <sprite name=madness>", unit.transform);
        }


        public override bool canAttack(Unit other, Cell sourceCell)
        {
            if (other == null) return false;

            if (other.disabledThisCombat) return false;
            return true;
        }

        // Don't need to know what cell the unit is actually in.
        public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell)
        {
            return canAttack(other, sourceCell);
        }

        public override IEnumerator Act(CellGrid cellGrid)
        {
            fired = false;
            fireAttack();
            while (!fired)
            {
                yield return new WaitForSeconds(0.1f);
            }


            yield return null;
        }

        public override string getAttackDamageText(Unit target)
        {
            var dam = Mathf.Max(AttackDamage + getDamageModifiers(AttackDamage, target), 0);
            // The target argument is not used by the text, which is why onUnitAttacked can pass
            // null.
            return "<style=purple>(" + madnessStackMin + "-"
                   + madnessStackMax + ")</style> <sprite name=\"madness\">";
        }
    }
}
