/*
 * When the artifact's unit gains heat and is left with no remaining heat, creates a
 * "liquidnitrogen" card and puts it directly into the hand. The handler is attached to the unit's
 * heat event through a BaseUnit cast and detached on destroy.
 */
using System.Collections.Generic;
using TbsFramework.Units;
using UnityEngine;

public class HeatSink : ArtifactBase
{
    public int numOfCoolingCards = 2;

    public override void Initialize()
    {
        base.Initialize();

        ((BaseUnit) unit).UnitHeatGained += UnitHeatGained;
    }

    void OnDestroy()
    {
        if (unit != null)
        {
            ((BaseUnit) unit).UnitHeatGained -= UnitHeatGained;
        }
    }

    public void UnitHeatGained(object sender, System.EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        // Ignores heat events raised for any unit other than this artifact's.
        var heatSinkUnit = (Unit) sender;

        if (heatSinkUnit != unit)
        {
            return;
        }

        // Only an exact remaining value of zero triggers, giving one card per such gain.
        if (((BaseUnit) unit).getRemainingHeat() == 0)
        {
            logger.Info("Max heat reached, adding cooldown card to hand.");

            //Create the cards
            var coolingCard = gameManager.cardManager.createCardFromName("liquidnitrogen");

            gameManager.DrawCardsToHandDirectly(new List<Card>
            {
                coolingCard.GetComponent<Card>()
            }, true);

            popupName();
        }
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.INDUSTRIALS;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.EPIC;
    }
}
