/*
 * A card that vents all heat from the current player's units. cardAction clears each unit's heat
 * in turn and points the targeting at it. setHetCostProjected previews the cooling on the heat bar
 * of every player ship. An upgrade lowers the energy cost by one.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class ThermalPurge : Card
{
    public override void Start()
    {
        base.Start();
    }
    public override void cardAction()
    {
        base.cardAction();
        foreach (BaseUnit u in gm.cellGridManager.GetCurrentPlayerUnits())
        {
            // Pointing the targeting at each unit in turn leaves it on the last unit the loop
            // visits.
            targeting.targetedUnit = u;
            // Units with zero heat are skipped, so removeHeat is only asked to remove a positive
            // amount equal to all current heat.
            if (u.currentHeat > 0)
                u.removeHeat(u.currentHeat);
            
        }
    }

    public override void setHetCostProjected(BaseUnit selectedShip)
    {
        getHeatCost();
        // The preview covers all player ships, not only the selected one. The delta passed is
        // minus the current heat: a ship at 4 heat shows a projected change of -4, down to zero.
        foreach (Unit u in cellGrid.GetPlayerShipUnits())
        {
            if (((BaseUnit)u).currentHeat >= 0)
            {
                ((BaseUnit)u).heatProgressBar.updateBar(((BaseUnit)u).currentHeat, ((BaseUnit)u).getHeatCapacity(), ((-1) * ((BaseUnit)u).currentHeat));
            }
        }
        
    }
    public override void applyDamage(object sender, System.EventArgs e)
    {
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade lowers energyCost by exactly one.
        energyCost--;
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
        return CardFaction.COUNTER_HORROR;
    }
}
