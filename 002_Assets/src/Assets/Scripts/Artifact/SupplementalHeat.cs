/*
 * Raises the ship's heat capacity by 2 when picked up and marks the artifact consumed; removal
 * takes the 2 back.
 */
using System;
using TbsFramework.Units;

public class SupplementalHeat : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
    }
    
    public override void OnRemoval(ShipData shipData, int shipIndex)
    {
        // Capacity never drops below 1: a capacity of 2 becomes 1, not 0.
        shipData.heatCapacity = Math.Max(shipData.heatCapacity - 2, 1);
    }

    public override void OnPickUp(ShipData shipData, int shipIndex)
    {
        shipData.heatCapacity += 2;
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
