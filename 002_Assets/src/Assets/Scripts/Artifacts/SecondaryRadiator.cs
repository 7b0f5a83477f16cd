/*
 * Raises the ship's heat cooldown rate by one on pick-up and lowers it by one on removal, never
 * below 1, so a rate of 1 stays at 1.
 */
using System;

public class SecondaryRadiator : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
    }

    public override void OnRemoval(ShipData shipData, int shipIndex)
    {
        shipData.heatCooldownRate = Math.Max(shipData.heatCooldownRate - 1, 1);
    }

    public override void OnPickUp(ShipData shipData, int shipIndex)
    {
        shipData.heatCooldownRate++;
        setConsumed(true);
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.COUNTER_HORROR;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.COMMON;
    }
}
