/*
 * Gives an enemy unit a limited lifetime and a volley of missiles that add madness. Start shows a
 * countdown and subscribes to the unit's destruction and to the start of each player turn, and
 * each player turn then advances the countdown on the unit's status panel. Act waits on the fired
 * and attackAnimationEnded flags and on the projectile field. fire launches one homing missile for
 * each player ship unit that carries a payload, and each hit calls applyDamage to add a random
 * number of madness stacks.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using TbsFramework.Grid;
using TbsFramework.Cells;
using UnityEngine;
using UnityEngine.Serialization;

namespace TbsFramework.Units.Abilities
{
   public class Portal_Madness_Ability : AttackAbility
   {
      public GameObject 
         projectilePrefab,
         missilePrefab;
      public EnrageBase enrage;

      public Canon projectile;

      /// <summary>
      /// numberOfTurns counts the player turns seen so far, starting from its serialized value;
      /// totalNumOfTurnsAlive is the last turn that still shows a countdown.
      /// </summary>
      public int 
         numberOfTurns ,
         totalNumOfTurnsAlive = 2,
         madnessStackMin,
         madnessStackMax;

      protected override void Start()
      {
         base.Start();
         enrage = gameObject.GetComponent<EnrageBase>();
         
         unit.UnitDestroyed += UnitOnUnitDestroyed;
         cellGridManager.PlayerTurnStarted += CellGridManagerOnPlayerTurnStarted;

         var popupText = LocalHelper.GetValueForKeyInUI("countdown");
         // The first countdown is 2 - numberOfTurns, which reads 2 when numberOfTurns starts at 0,
         // while the unit's own counter is set to 2 whatever that value is.
         popupTextManager.spawnText(popupText + (2 - numberOfTurns), unit.transform, "string");
         unit.numberOfTurns = 2;
         unit.GetComponent<ShowStatusBigPanel>().forceUpdateUnitText();
      }
      
      private void CellGridManagerOnPlayerTurnStarted(object sender, System.EventArgs e)
      {
         // The turn is counted before the test: with totalNumOfTurnsAlive at 2, the first turn
         // shows 1, the second shows 0, and from the third turn on nothing is shown or updated.
         numberOfTurns += 1;
         if (numberOfTurns <= totalNumOfTurnsAlive)
         {
            var popupText = LocalHelper.GetValueForKeyInUI("countdown");
            var establishedNumberOfTurns = totalNumOfTurnsAlive - numberOfTurns;
            popupTextManager.spawnText(popupText + establishedNumberOfTurns, unit.transform, "string");
            unit.numberOfTurns = establishedNumberOfTurns;
            unit.GetComponent<ShowStatusBigPanel>().forceUpdateUnitText();
         }
      }

      protected override void OnDestroy()
      {
         base.OnDestroy();
         // Only this unsubscription is guarded, because unit may already be gone during teardown.
         if (unit != null)
         {
            unit.UnitDestroyed -= UnitOnUnitDestroyed;
         }
         cellGridManager.PlayerTurnStarted -= CellGridManagerOnPlayerTurnStarted;
      }
      
      private void UnitOnUnitDestroyed(object sender, AttackEventArgs e)
      {
         StartCoroutine(delayDeathAnim());
      }

      IEnumerator delayDeathAnim()
      {
         // After a 0.2 s wait the Die trigger is reset and then set, so it fires once even if it
         // was already pending.
         yield return new WaitForSeconds(0.2f);
         unit.unitSprite.GetComponent<Animator>().ResetTrigger("Die");
         unit.unitSprite.GetComponent<Animator>().SetTrigger("Die");
      }

      public override IEnumerator Act(CellGrid cellGrid)
      {

         if (CanPerform(cellGrid))
         {
            target = UnitToAttack.gameObject;
            lookAtTargetAnimation(UnitToAttack.gameObject);
            // Polls every 0.1 s until fired is set, and stops waiting early once the unit's armor
            // is 0 or below.
            while (!fired && unit.currentArmor > 0)
            {
               yield return new WaitForSeconds(0.1f);
            }

            unit.unitSprite.GetComponent<Animator>().ResetTrigger("Attack");
            unit.unitSprite.GetComponent<Animator>().SetTrigger("Attack");
            fired = false;
            while (!attackAnimationEnded)
            {
               yield return new WaitForSeconds(0.1f);
            }
            attackAnimationEnded = false;

            // Holds the action open until the projectile field is cleared.
            while (projectile != null)
            {
               yield return new WaitForSeconds(0.1f);
            }

         }
         yield return null;
      }


      protected override void fireAttack()
      {
         // StartCoroutine is given a string here, so a method named delayFired must exist on this
         // component's class or on a base class.
         StartCoroutine("delayFired");
      }

      public override void fire()
      {

         foreach (var playerUnit in cellGridManager.GetPlayerShipUnitsWithPayload())
         {
            var muzzle = unit.muzzles[0];

            var missile = Instantiate(missilePrefab, muzzle.transform.position, Random.rotation);
            var missileScript = missile.GetComponent<Missile>();
            
            SoundEffectManager.instance.missileSound();
            
            missileScript.target = playerUnit.transform;
            missileScript.targetUnit = playerUnit;
            missileScript.actorUnit = unit;
            // Each missile reports its hit through ProjectileHitTarget, and applyDamage reads the
            // target back from that missile.
            missileScript.ProjectileHitTarget += applyDamage;
         }

         // Action points are zeroed once, after the loop; this happens even when there are no
         // eligible units and no missiles are spawned.
         unit.ActionPoints = 0;
      }
      
      public override string getAttackDamageText(Unit target)
      {
         var damage = Mathf.Max(AttackDamage + getDamageModifiers(AttackDamage, target), 0);

         // The tooltip shows the madness stack range, for example "(2-5)" with min 2 and max 5,
         // instead of a damage number.
         return  "<style=purple>(" + madnessStackMin + "-" + madnessStackMax + ")</style> <sprite name=\"madness\">";
      }

      public void applyDamage(object sender, System.EventArgs e)
      {
         var missile = (Missile) sender;
         // Each hit makes its own draw from the battle random source between madnessStackMin and
         // madnessStackMax, so missiles in one volley can add different amounts.
         var addedMadness = RandomManager.instance.battleRandom.Next(madnessStackMin, madnessStackMax);
         ReferenceManager.instance.tickManager.AddMadness(missile.targetUnit, addedMadness);
         SoundEffectManager.instance.chargeImpact();
      }
      IEnumerator popupTextDelay(int stacksAdd)
      {
         // After 0.2 s, shows the added stacks above the current target together with the
         // localized PlasmaBuildup label.
         yield return new WaitForSeconds(0.2f);
         var text = LocalHelper.GetValueForKeyInKeyword("PlasmaBuildup");
         popupTextManager.spawnText("+" + stacksAdd + " " + text, target.transform, "string");
      }
   }
}
