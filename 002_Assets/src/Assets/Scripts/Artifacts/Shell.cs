/*
 * Adds 5 to max shield on pick-up, both on the in-battle ship when found and in ShipData. On
 * removal, lowers max shield by 5 with a floor of 1.
 */
using System;

public class Shell : ArtifactBase, Consumable
{
    public override void Initialize()
    {
        base.Initialize();
    }

    public override void OnRemoval(ShipData shipData, int shipIndex)
    {
        var newMaxShield = Math.Max(shipData.maxShield - 5, 1);

        try
        {
            unit = ReferenceManager.instance.shipManager.ships[shipIndex];
            unit.maxShield = newMaxShield;
            // Removal refills the live ship's shield to the new max, while ShipData keeps its
            // current shield unchanged.
            unit.currentShield = unit.maxShield;
        }
        catch
        {
        }

        shipData.maxShield = newMaxShield;
    }

    public override void OnPickUp(ShipData shipData, int shipIndex)
    {
        try
        {
            unit = ReferenceManager.instance.shipManager.ships[shipIndex];
            unit.maxShield += 5;
            unit.currentShield += 5;
        }
        catch
        {
        }

        shipData.maxShield += 5;
        setConsumed(true);
    }
}
