/*
 * Tech card that, after the base play and heat cost, gives the acting unit effectTimes movement
 * points, removes statusStacks heat from it, and spawns the cooling effect at the targeted unit's
 * position.
 */
using System;
using UnityEngine;
using TbsFramework.Cells;

//HMS Bellwether

public class OverclockedEngines : Card
{
    public GameObject coolingEffect;

    public override void Start()
    {
        base.Start();

        if (!(gm == null))
        {

        }
    }

    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();

        SoundEffectManager.instance.genericBuff();
        SoundEffectManager.instance.shipCooled();

        // Movement and cooling go to actorUnit; only the visual effect uses targetedUnit.
        targeting.actorUnit.addMovementPoints(effectTimes);

        targeting.actorUnit.removeHeat(statusStacks);
        Instantiate(coolingEffect, targeting.targetedUnit.transform.position, targeting.targetedUnit.transform.rotation);
    }

    public override void applyDamage(System.Object sender, System.EventArgs e)
    {

    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade adds two movement points per play.
        effectTimes += 2;
    }

    public override CardType getCardType()
    {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.COUNTER_HORROR;
    }
}
