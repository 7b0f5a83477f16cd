/*
 * Cannon attack that draws cards when played and, once the actor has turned, fires one cannon shot
 * per muzzle. applyDamage takes a Canon as its sender and damages that Canon's target.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class DrawingFire : Card
{

    public GameObject canonPrefab;
    
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        attackType = AttackType.CANON;
    }

    public override void cardAction()
    {

        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();
        // Draws statusStacks cards right away, before any shot lands. Each upgrade raises the
        // count by one.
        gm.drawFromDeckToHand(statusStacks);
    }


    public void fireAction(System.Object sender, EventArgs e)
    {

        addHeatCost();

        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        int i = 0;
        foreach(GameObject m in targeting.actorUnit.muzzles)
        {
            // Only the first muzzle passes true; every other muzzle passes false.
            if(i == 0)
            {
                fireCanon(targeting.actorUnit, canonPrefab, true, targeting.targetedUnit);
                
            }
            else
            {
                fireCanon(targeting.actorUnit, canonPrefab, false, targeting.targetedUnit);
            }
            
            i++;
        }

    }
    

    public override void applyDamage(System.Object sender, EventArgs e)
    {
        // The sender must be a Canon, because any other type makes this cast throw.
        Canon c = (Canon)sender;


        int damage = getAttackDamage();

        // Damage goes to the Canon's own target and is dealt on behalf of the acting unit.
        c.targetUnit.DefendHandler(targeting.actorUnit, damage, AttackType.CANON);
    }
    
    public override void upgradeCard()
    {
        base.upgradeCard();
        statusStacks++;

    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.EPIC;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.COUNTER_HORROR;
    }
}
