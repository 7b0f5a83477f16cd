/*
 * Cannon attack whose damage grows with the number of enemy units set to hit the acting ship.
 * cardAction hooks fireAction to the actor's UnitTurningComplete event and turns the actor toward
 * the target. fireAction then charges heat, unhooks itself and fires one shell per muzzle. Each
 * shell reaches applyDamage, which scans the enemy units and adds effectTimes for each one whose
 * aggro list holds the actor or whose selected AI ability has boardAOE set. GetAttackDamageDryRun
 * repeats the same scan for previews. ConditionMet allows play only when at least one such enemy
 * exists for the currently selected ship.
 */
using UnityEngine;
using TbsFramework.Cells;
using System.Linq;
using TbsFramework.Units;

public class ProvokedBombardment : Card
{


    public GameObject canonPrefab;

 


    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        if (gm != null)
        {

        }

    }

    public override void cardAction()
    {
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();
    }

    public void fireAction(object sender, System.EventArgs e)
    {

        addHeatCost();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Removing the handler stops the next turn of this unit from firing the card again.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        int counter = 0;
 
        foreach (GameObject item in targeting.actorUnit.muzzles)
        {

            if (counter == 0)
            {
                // Only the first muzzle passes true to fireCanon; the rest pass false.
                fireCanon(targeting.actorUnit, canonPrefab, true, targeting.targetedUnit);
            }
            else
            {
                fireCanon(targeting.actorUnit, canonPrefab, false, targeting.targetedUnit);

            }

            counter++;
        }



    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
        Canon canon = (Canon)sender;

        int damage = getAttackDamage(); 

        // Enemies with no game object, no attack AI action or no selected ability are skipped, so
        // only enemies that have chosen an attack can add to the damage.
        foreach (Unit item in cellGrid.GetPlayerEnemyUnits())
        {

            if(item == null)
            {
                continue;

            }

            if(item.gameObject == null)
            {
                continue;

            }

            if (item._attackAIAction == null)
            {
                continue;

            }

            if (item._attackAIAction.selectedAbility == null)
            {
                continue;

            }


            // Example: base damage 5, effectTimes 2 and three qualifying enemies give 5 + 2 + 2 +
            // 2 = 11. An enemy that passes both tests still adds only once.
            if (item.gameObject.GetComponent<Aggro>().getAggroedUnit().Contains(targeting.actorUnit) || item._attackAIAction.selectedAbility.boardAOE)
            {
                damage += effectTimes;
            }
        }



        // The bonus is added after getAttackDamage, so it is not scaled by whatever that method
        // applies.
        canon.targetUnit.DefendHandler(targeting.actorUnit, damage, AttackType.CANON);

        attackType = AttackType.CANON;
    }

    public override bool ConditionMet()
    {
  

       

        // The check uses the ship held by the ship selection manager rather than
        // targeting.actorUnit. With no ship selected, the card cannot be played.
        if(gm.shipSelectionManager.currentShip == null)
        {
            return false;

        }

        foreach (Unit item in cellGrid.GetPlayerEnemyUnits())
        {

            if(item == null)
            {
                continue;

            }

            if (item.gameObject == null)
            {
                continue;

            }

            if (item._attackAIAction == null)
            {
                continue;

            }

            if (item._attackAIAction.selectedAbility == null)
            {
                continue;

            }

            // A single qualifying enemy is enough, so the scan stops at the first match.
            if (item.gameObject.GetComponent<Aggro>().getAggroedUnit().Contains(gm.shipSelectionManager.currentShip) || item._attackAIAction.selectedAbility.boardAOE)
            {
                return true;
            }
        }


       

        return false;
    }

    public override int GetAttackDamageDryRun(TbsFramework.Units.Unit actorUnit, TbsFramework.Units.Unit targetUnit)
    {
        int damage = getAttackDamage();


        foreach (Unit item in cellGrid.GetPlayerEnemyUnits())
        {

            if(item == null)
            {
                continue;

            }

            if (item.gameObject == null)
            {
                continue;

            }

            if (item._attackAIAction == null)
            {
                continue;

            }

            if (item._attackAIAction.selectedAbility == null)
            {
                continue;

            }

            if (item.gameObject.GetComponent<Aggro>().getAggroedUnit().Contains(targeting.actorUnit) || item._attackAIAction.selectedAbility.boardAOE)
            {
                damage += effectTimes;
            }
        }

        return damage;

    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade raises the bonus per qualifying enemy by one.
        effectTimes++;

    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.CANNON_WARRIORS;
    }

}
