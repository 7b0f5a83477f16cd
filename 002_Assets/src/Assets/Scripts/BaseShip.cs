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
