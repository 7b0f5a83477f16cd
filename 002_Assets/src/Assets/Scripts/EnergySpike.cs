/*
 * Tech card that adds heat cost and gives the acting ship statusStacks charge stacks. Each upgrade
 * adds three more stacks.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class EnergySpike : Card
{

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    

    public override void cardAction()
    {
        
        base.cardAction();
        addHeatCost();
        SoundEffectManager.instance.genericBuff();

        // An existing charge status on the actor is reused, so repeated plays add to one stack
        // count instead of creating a second component.
        ChargeTick chargeTick = targeting.actorUnit.gameObject.GetComponentInChildren<ChargeTick>();
        if (chargeTick == null)
        {
            chargeTick = (ChargeTick)tickManager.addStatus(targeting.actorUnit, "chargetick");
        }
        chargeTick.addStack(statusStacks);

    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
        
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        statusStacks += 3;

    }

    public override CardType getCardType()
    {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.EPIC;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.STELLARIUM_UNION;
    }
}
