/*
 * Turns the card into a two-step plasma attack. cardAction marks the actor as attacking, hooks
 * fireAction to the actor's UnitTurningComplete event and starts the turn toward the target. When
 * the turn ends, fireAction charges heat, unhooks itself and fires one plasma shot per muzzle.
 * Each shot later reaches applyDamage, which adds effectTimes for each status effect on the hit
 * unit, and upgrading raises that per-effect bonus.
 */
using UnityEngine;
using TbsFramework.Cells;

public class Prey : Card
{


    public GameObject plasmaPrefab;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        if (gm != null)
        {

        }

    }

    public void fireAction(object sender, System.EventArgs e)
    {

        addHeatCost();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Unhooking here stops a later turn of the same unit from firing this card again.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        int counter = 0;
        foreach (GameObject item in targeting.actorUnit.muzzles)
        {

            // Only the first muzzle passes true to firePlasma; every other muzzle passes false.
            if(counter == 0)
            {
                firePlasma(targeting.actorUnit, plasmaPrefab, true, targeting.targetedUnit);
            }
            else
            {
                firePlasma(targeting.actorUnit, plasmaPrefab, false, targeting.targetedUnit);

            }

            counter++;
        }



    }

    public override void cardAction()
    {
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
        Canon plasma = (Canon)sender;
        // Example: 3 status effects with effectTimes 2 add 6 to attackDamage before
        // getAttackDamage scales the total.
        int bonus = plasma.targetUnit.statusEffects.Count * effectTimes;


        plasma.targetUnit.DefendHandler(targeting.actorUnit, getAttackDamage(attackDamage + bonus), AttackType.PLASMA, false);
        attackType = AttackType.PLASMA;
    }

    public override int GetAttackDamageDryRun(TbsFramework.Units.Unit actorUnit, TbsFramework.Units.Unit targetUnit)
    {
        int bonus = targeting.targetedUnit.statusEffects.Count * effectTimes;
        return getAttackDamage(attackDamage + bonus);
    }



    public override void upgradeCard()
    {
        base.upgradeCard();
        effectTimes++;

    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.DOMINION;
    }

}
