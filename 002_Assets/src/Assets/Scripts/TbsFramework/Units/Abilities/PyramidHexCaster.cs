/*
 * Enemy area ability that, after its attack animation, gives each player ship with payload it can
 * attack a random number of madness stacks through the tick manager. Start seeds the working
 * minimum and maximum from the defaults. fire raises both by four while the enrage component
 * reports enraged, rolls once per ship, and then restores them, which keeps getAbilityText showing
 * the default range between casts.
 */
using System.Collections;
using DG.Tweening;
using TbsFramework.Grid;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
   public class PyramidHexCaster : AttackAbility
   {
      public PyramidHexCasterEnrage enrage;
      public TickManager tickManager;
      public int defaultMinMadnessStacks = 2;
      public int defaultMaxMadnessStacks = 6;
      public int madnessStackMin;
      public int madnessStackMax;
      protected override void Start()
      {
         base.Start();
         enrage = gameObject.GetComponent<PyramidHexCasterEnrage>();
         tickManager = ReferenceManager.instance.tickManager;
         madnessStackMin = defaultMinMadnessStacks;
         madnessStackMax = defaultMaxMadnessStacks;
      }
      public override IEnumerator Act(CellGrid cellGrid)
      {

         if (CanPerform(cellGrid))
         {

              target = UnitToAttack.gameObject;
            unit.ActionPoints = 0;

            unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
            unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");
              
            // Holds the coroutine until the animation end flag is set, checking every 0.1 s.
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
         if (enrage.enraged)
         {
            // For example, 2 and 6 become 6 and 10 for this cast only.
            madnessStackMin = defaultMinMadnessStacks+4;
            madnessStackMax = defaultMaxMadnessStacks+4;
         }
         
         //add individually for each
         foreach (var playerUnit in cellGridManager.GetPlayerShipUnitsWithPayload())
         {
            if (canAttack(playerUnit, unit.Cell))
            {
               // Each ship gets its own roll, so stack counts can differ between targets.
               var addedMadness = RandomManager.instance.battleRandom.Next(madnessStackMin, madnessStackMax);
               ReferenceManager.instance.tickManager.AddMadness(playerUnit, addedMadness);
            }
         }
         madnessStackMin = defaultMinMadnessStacks;
         madnessStackMax = defaultMaxMadnessStacks;
      }
      
      public override string getAbilityText(Unit target)
      {
         return "<style=purple>(" + madnessStackMin + "-" + madnessStackMax + ")</style><sprite name=\"madness\">";
      }
      
   }
}
