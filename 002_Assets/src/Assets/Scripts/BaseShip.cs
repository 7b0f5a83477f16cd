using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ship of the player's fleet: a unit that carries artifacts, can be repaired between fights, and grows by tiers.
/// ShipManager spawns it in battle from its saved ShipData.
/// </summary>
public class BaseShip : BaseUnit
{
    [Header("=================================================================")]
    [Header("SHIP")]
    public int tier = 1;
    public int price;
    [Tooltip("What each tier adds to the ship, the first entry being tier 1")]
    public List<TierData> tierData = new List<TierData>();

    [Header("Availability")]
    public bool starterShip;
    public bool notRewardable;
    public bool availableInRewards = true;
    public bool availableInShops = true;

    [Tooltip("The artifacts instantiated on the ship for this battle")]
    public List<ArtifactBase> artifactsInst = new List<ArtifactBase>();

    // repairs the armor of the ship in battle, up to its max armor
    public void repairShip(int amount)
    {
        if (amount <= 0 || currentArmor <= 0)
        {
            return;
        }
        replenishArmor(Mathf.Min(amount, maxArmor - currentArmor));
    }

    // shows the ship's name over it when it becomes the selected ship
    public void displayName()
    {
        string shipName = UnitName;
        if (shipDetails != null && shipDetails.shipData != null && !string.IsNullOrEmpty(shipDetails.shipData.shipDisplayName))
        {
            shipName = shipDetails.shipData.shipDisplayName;
        }
        else if (shipDetails != null && !string.IsNullOrEmpty(shipDetails.name))
        {
            shipName = shipDetails.name;
        }
        if (popupTextManager != null && !string.IsNullOrEmpty(shipName))
        {
            popupTextManager.spawnText(shipName, transform, "string");
        }
    }

    [Serializable]
    public class TierData
    {
        public int armor;
        public int shield;
        public int movePoints;
        public int cooldown;
        public int artifactSlots;
        public int heat;
    }
}
