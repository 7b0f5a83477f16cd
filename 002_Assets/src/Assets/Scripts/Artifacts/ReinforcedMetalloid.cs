/*
 * As a consumable, adds 5 to both max and current armor on pick-up and takes the max bonus back on
 * removal. Each change is written to ShipData, and also to the in-battle ship when it can be
 * found.
 */
using System;

public class ReinforcedMetalloid : ArtifactBase, Consumable
{
    public override void Initialize()
    {
        base.Initialize();
    }

    public override void OnRemoval(ShipData shipData, int shipIndex)
    {
        // Max armor never drops below 1, and current armor is clamped to the new max: max 12 with
        // current 11 becomes max 7 with current 7.
        var newMaxArmor = Math.Max(shipData.maxArmor - 5, 1);
        var currentArmor = shipData.currentArmor;
        if (currentArmor > newMaxArmor)
        {
            currentArmor = newMaxArmor;
        }

        // If the ship lookup throws, the empty catch swallows it and only ShipData is changed.
        try
        {
            unit = ReferenceManager.instance.shipManager.ships[shipIndex];
            unit.maxArmor = newMaxArmor;
            unit.currentArmor = currentArmor;
        }
        catch
        {
        }

        shipData.maxArmor = newMaxArmor;
        shipData.currentArmor = currentArmor;
    }

    public override void OnPickUp(ShipData shipData, int shipIndex)
    {
        try
        {
            unit = ReferenceManager.instance.shipManager.ships[shipIndex];
            unit.maxArmor += 5;
            unit.currentArmor += 5;
        }
        catch
        {
        }

        shipData.maxArmor += 5;
        shipData.currentArmor += 5;
        setConsumed(true);
    }
}
