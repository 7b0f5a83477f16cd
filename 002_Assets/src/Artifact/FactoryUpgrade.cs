/*
 * One-shot stat upgrade for a ship. Pickup adds 2 max shield, 2 max and current armor, and 1
 * movement; removal takes them back with floors of 1. Each method writes both the live battle unit
 * looked up by shipIndex and the persistent ShipData, so the two stay consistent.
 */
using UnityEngine;

public class FactoryUpgrade : ArtifactBase
{
    public override void OnRemoval(ShipData shipData, int shipIndex)
    {
        // Floors at 1, so a max shield of 2 drops to 1, not 0.
        int maxShield = System.Math.Max(shipData.maxShield - 2, 1);
        int maxArmor = System.Math.Max(shipData.maxArmor - 2, 1);
        int currentArmor = shipData.currentArmor;
        // Current armor must not exceed the reduced maximum. For example, 5 of 6 becomes 4 of 4.
        if (currentArmor > maxArmor)
        {
            currentArmor = maxArmor;
        }

        float moveRange = System.Math.Max(shipData.movementRange - 1f, 1f);

        // Any exception while finding or updating the live unit is swallowed, so ShipData below is
        // still updated when no ship exists at that index.
        try
        {
            unit = ReferenceManager.instance.shipManager.ships[shipIndex];

            unit.maxShield = maxShield;
            unit.maxArmor = maxArmor;
            unit.currentArmor = currentArmor;
            unit.TotalMovementPoints = moveRange;
            unit.MovementPoints = moveRange;
            // Shield is refilled to the new maximum rather than reduced in proportion.
            unit.currentShield = unit.maxShield;
        }
        catch
        {
            // ignored
        }

        shipData.maxShield = maxShield;
        shipData.maxArmor = maxArmor;
        shipData.currentArmor = currentArmor;
        shipData.movementRange = moveRange;
    }

    public override void OnPickUp(ShipData shipData, int shipIndex)
    {
        try
        {
            unit = ReferenceManager.instance.shipManager.ships[shipIndex];

            unit.maxShield += 2;
            unit.maxArmor += 2;
            unit.currentArmor += 2;
            unit.TotalMovementPoints += 1;
            unit.MovementPoints += 1;
            unit.currentShield = unit.maxShield;
        }
        catch
        {
            // ignored
        }

        shipData.maxShield += 2;
        shipData.maxArmor += 2;
        shipData.currentArmor += 2;
        shipData.movementRange += 1;

        // Marks the artifact consumed once the bonus has been applied.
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
