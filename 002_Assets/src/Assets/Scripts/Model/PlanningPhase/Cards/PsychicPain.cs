/*
 * Curse card whose effect happens when it is drawn. It deals attackDamage as eldritch damage, with
 * no attacker, to the payload-carrying player ship that has the highest current shield. If there
 * is no such ship, it returns before base.onCardDrawn runs. Playing the card only charges heat and
 * runs the base card action.
 */
using UnityEngine;
using TbsFramework.Cells;
using TbsFramework.Units;
using System;

public class PsychicPain : Card
{


  

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        if (gm != null)
        {

        }

    }

    public override void onCardDrawn()
    {
        SoundEffectManager.instance.curseCardTrigger();


        if(gm.cellGridManager.GetPlayerShipUnitsWithPayload().Count == 0)
        {
            return;
        }

        Unit targetForShield = gm.cellGridManager.GetPlayerShipUnitsWithPayload()[0];

        // Because the comparison is strict, the first ship in list order wins ties. Example:
        // shields 3, 7, 7 pick the second ship.
        foreach (Unit item in gm.cellGridManager.GetPlayerShipUnitsWithPayload())
        {

            if(targetForShield.currentShield < item.currentShield)
            {
                targetForShield = item;

            }
        }

        targetForShield.DefendHandler(null, attackDamage, AttackType.ELDRITCH, false);
        attackType = AttackType.ELDRITCH;


        base.onCardDrawn();
    }

    public override void cardAction()
    {

        base.cardAction();
        addHeatCost();

        
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {

    }

    public override void upgradeCard()
    {
        base.upgradeCard();
     

    }

    public override CardType getCardType()
    {
        return CardType.CURSE;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.JINXED;
    }
}
