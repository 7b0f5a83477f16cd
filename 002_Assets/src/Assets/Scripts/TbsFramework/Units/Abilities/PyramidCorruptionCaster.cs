/*
 * Area ability for an enemy caster. Once its attack animation finishes, it rolls a corruption
 * stack count for each player ship with payload it can attack and adds that count to the ship's
 * corruption status. Start caches the enrage component and tick manager and seeds the working
 * range from the defaults. fire raises that range by four while enraged and restores it
 * afterwards, so getAbilityText normally shows the default range.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TbsFramework.Grid;
using TbsFramework.Cells;
using UnityEngine;
using UnityEngine.Serialization;

namespace TbsFramework.Units.Abilities
{
   public class PyramidCorruptionCaster : AttackAbility
   {
     public PyramidHexCasterEnrage enrage;
      public TickManager tickManager;
      public int corruptionMinMadnessStacks = 2;
      public int corruptionMadnessStacks = 6;
      public int corruptionStackMin;
      public int corruptionStackMax;
      
      protected override void Start()
      {
         base.Start();
         enrage = gameObject.GetComponent<PyramidHexCasterEnrage>();
         tickManager = ReferenceManager.instance.tickManager;
         // The working range is kept apart from the defaults because fire shifts it for a single
         // cast.
         corruptionStackMin = corruptionMinMadnessStacks;
         corruptionStackMax = corruptionMadnessStacks;
      }
      public override IEnumerator Act(CellGrid cellGrid)
      {

         if (CanPerform(cellGrid))
         {

              target = UnitToAttack.gameObject;
            unit.ActionPoints = 0;

            unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
            unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");
            SoundEffectManager.instance.eldritchMagic();

            // Polls every 0.1 s until the animation end flag is set, then waits 0.5 s more before
            // the coroutine finishes.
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
            // With the default values 2 and 6, the enraged roll range becomes 6 to 10.
            corruptionStackMin = corruptionMinMadnessStacks+4;
            corruptionStackMax = corruptionMadnessStacks+4;
         }
         
         //add individually for each
         foreach (var playerUnit in cellGridManager.GetPlayerShipUnitsWithPayload())
         {
            if (canAttack(playerUnit, unit.Cell))
            {
               var addedCorruption = RandomManager.instance.battleRandom.Next(corruptionStackMin, corruptionStackMax);
               var corruptionTick = playerUnit.gameObject.GetComponentInChildren<CorruptionTick>();
               // An existing corruption status is reused so stacks accumulate; a ship without one
               // gets it from the tick manager.
               if (corruptionTick == null)
               {
                  corruptionTick =  (CorruptionTick)tickManager.addStatus(playerUnit,"corruptiontick");
               }
               corruptionTick.addStack(addedCorruption);
            }
         }
         // Resets the range so the enraged bonus does not carry into the next cast or the
         // displayed text.
         corruptionStackMin = corruptionMinMadnessStacks;
         corruptionStackMax = corruptionMadnessStacks;
      }
      
      public override string getAbilityText(Unit target)
      {
         return "<style=purple>(" + corruptionStackMin + "-" + corruptionStackMax + ")</style><sprite name=\"madness\">";
      }
   }
}
