/*
 * Elite ability that stores psychic damage as stacks on its own unit and releases them on every
 * player ship unit at once, and that teleports the unit away when it is attacked. Each activation
 * adds 20 stacks to a PsychicDamageTick status, creating the status if needed. fireAttack turns
 * the current stack count into AttackDamage, empties the stacks and hits every payload-carrying
 * player ship with a laser effect. The damage tooltip reads the same stacks but does not clear
 * them.
 */
using System.Collections;
using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
   public class PsychicDamageAbility : EliteAttack
   {
      public GameObject portalPrefab;
      public GameObject electricityPrefab;

      protected override void Start()
      {
         base.Start();
         unit.UnitAttacked += onUnitAttacked;
      }
      
      public override void activateAbility()
      {
         // Unity's overloaded equality makes this check true for a destroyed component, so
         // activation is skipped once the component has been destroyed.
         if (this == null)
         {
            return;
         }
         base.activateAbility();
         // base.activateAbility decides whether the ability is active, and stacks are added only
         // when it is.
         if(!abilityActive)
            return;

         var psychicDamageStatus = unit.gameObject.GetComponentInChildren<PsychicDamageTick>();
         if (psychicDamageStatus == null)
         {
            psychicDamageStatus =  (PsychicDamageTick)tickManager.addStatus(unit,"psychicdamagetick");
         }
         // Stacks build up across activations: two activations without a firing in between give
         // 40.
         psychicDamageStatus.addStack(20);
      } 

      protected override void fireAttack()
      {
         
         var psychicDamageStatus = unit.gameObject.GetComponentInChildren<PsychicDamageTick>();
         if (psychicDamageStatus == null)
         {
            AttackDamage = 0;
         }
         else
         {
            // Damage equals the stacks held at firing time, and the stacks are then cleared so
            // they cannot be spent twice; with no status the attack deals 0 before modifiers.
            AttackDamage = psychicDamageStatus.getStack();
            psychicDamageStatus.setStack(0);
         }
         
         SoundEffectManager.instance.eelAttack();
         SoundEffectManager.instance.eldritchMagic();
         foreach (var playerUnit in gm.cellGridManager.GetPlayerShipUnitsWithPayload())
         {
            //shoot the laser cannon
            var laserAnimation = Instantiate(electricityPrefab, 
               new Vector3(0, 0, 0),
                              Quaternion.identity).GetComponent<LaserAnimation>();
            laserAnimation.startObject = gameObject;
            laserAnimation.endObject = playerUnit.gameObject;
            laserAnimation.Fire(0.5f);
            // Damage is worked out for each target so that modifiers specific to that target
            // apply.
            var damage = getAttackDamage(playerUnit.GetComponent<Unit>());
            playerUnit.GetComponent<Unit>().DefendHandler(unit, damage, AttackType.OTHER, false);
         }
         firingComplete();
      }
      public override string getAttackDamageText(Unit target)
      {
         var psychicDamageStatus = unit.gameObject.GetComponentInChildren<PsychicDamageTick>();
         if (psychicDamageStatus == null)
         {
            AttackDamage = 0;
         }
         else
         {
            AttackDamage = psychicDamageStatus.getStack();
         }
         
         var damage = Mathf.Max(AttackDamage + getDamageModifiers(AttackDamage, target), 0);
         // A total of zero, for example with no stacks and no positive modifiers, gives an empty
         // tooltip instead of "0".
         if (damage == 0)
         {
            return "";
         }
         return  "<style=damage>" + damage +"</style><sprite name=\"damageIcon\">";
      }

      public void onUnitAttacked(object sender, AttackEventArgs e)
      {
         if (!abilityActive)
         {
            return;
         }
         
         logger.Info("Teleporting to a random location");
         // If no cell is returned, the unit stays where it is and no portals are spawned.
         var cell = getRandomTeleportCell(1, 3, unit.Cell);
         if (cell == null)
         {
            return;
         }
         
         Instantiate(portalPrefab, transform.position, Quaternion.identity);
         Instantiate(portalPrefab, cell.transform.position, Quaternion.identity);
         
         // The move tween has zero duration, so the unit jumps while it is invisible, between the
         // 0.5 s fade-out and the 0.5 s fade-in.
         Sequence tween = DOTween.Sequence();
         tween.Append(unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(0, 0.5f));
         tween.Append(unit.gameObject.transform.DOMove(cell.transform.position, 0));
         tween.Append(unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(1, 0.5f));
         
         // Cell occupancy changes at once, before the tween finishes, so grid logic sees the new
         // position immediately.
         unit.Cell.IsTaken = false;
         unit.Cell = cell;
         unit.Cell.IsTaken = true;
      }
      
      public override bool canAttack(Unit other, Cell sourceCell)
      {
          
            // Targets are judged only on whether they exist and on the disabledThisCombat flag;
            // distance and both cells are ignored.
            if (other == null)
            {
               return false;
            }
            if(other.disabledThisCombat)
            {
               return false;
            }
            return true;
      }

      public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell)
      {
         return canAttack(other, sourceCell);
      }

      public override IEnumerator Act(TbsFramework.Grid.CellGrid cellGrid)
      {
         
         // fired is cleared first so the wait below cannot pass on a true value left over from an
         // earlier attack; Act does not check CanPerform.
         fired = false;
         fireAttack();
         while (!fired)
         {
            yield return new WaitForSeconds(0.1f);
         }

         yield return null;
      }

   }
}
