/*
 * Tech card that moves heat from the acting unit to the targeted unit, limited to what the target
 * can still take, and then draws one card from the deck; its upgrade sets cardRemainsInHand.
 */
using Mirror;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Players;
using TbsFramework.UI;
using TbsFramework.UI.Tooltips;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
public class HeatTransfer : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        // The clamp caps the amount moved at the target's free capacity, and a negative heat value
        // moves nothing: actor heat 5 with room 3 moves 3 and leaves the actor at 2.
        int heat = Mathf.Clamp(targeting.actorUnit.currentHeat, 0, targeting.targetedUnit.getAvailableHeatCapacity());
        targeting.actorUnit.removeHeat(heat);
        targeting.targetedUnit.addHeat(heat);
        SoundEffectManager.instance.shipCooled();
        SoundEffectManager.instance.shipOverheated();
        gm.drawFromDeckToHand(1);
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        cardRemainsInHand = true;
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
        return CardFaction.INDUSTRIALS;
    }
}
