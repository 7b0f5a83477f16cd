/*
 * Removes effectTimes heat from every player ship and spawns a cooling effect at each ship's
 * position and rotation. An upgrade makes the card cost no energy.
 */
using TbsFramework.Grid;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;
public class CoolantDispersal : Card
{
    public GameObject coolingEffect;
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        SoundEffectManager.instance.shipCooled();
        // Each unit is cast to BaseUnit to reach removeHeat, so every unit returned as a player
        // ship must be a BaseUnit.
        foreach (Unit unit in cellGrid.GetPlayerShipUnits())
        {
            ((BaseUnit)unit).removeHeat(effectTimes);
            GameObject expl = Instantiate(coolingEffect, unit.transform.position, unit.transform.rotation);


        }
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
        // Do nothing intentionally
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        energyCost = 0;
    }
    public override Card.CardType getCardType()
    {
        return CardType.TECH;
    }

    public override Card.CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.COUNTER_HORROR;
    }
}
