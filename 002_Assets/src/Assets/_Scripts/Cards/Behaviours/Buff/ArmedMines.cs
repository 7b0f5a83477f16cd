/*
 * Tech card that plays a sound and sets armed to true on every proximity mine the grid returns. It
 * adds no heat.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class ArmedMines : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        SoundEffectManager.instance.magnetizeMines();
        // Mines already armed stay armed, and an empty mine list makes the loop do nothing.
        foreach (ProximityMineUnit mine in cellGrid.GetMineUnits())
        {
            mine.armed = true;
        }
    }
    

    
  

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade lowers the energy cost by 1.
        this.energyCost-=1;
    }
    
    public override CardType getCardType()
    {
        return Card.CardType.TECH;
    }
    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.RARE;
    }
    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.ASTRO_MEGACORP;
    }
}
