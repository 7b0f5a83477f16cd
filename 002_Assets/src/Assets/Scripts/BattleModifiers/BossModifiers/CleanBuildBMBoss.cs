/*
 * Repairs 15 armor after each ship upgrade, capped at maximum armor. In battle it listens to the
 * game manager's ShipUpgraded event and repairs the first ship in shipData. In the ship store, the
 * silo event uses that same handler. The store's own event instead repairs the upgraded ship,
 * writes the repair to its save file and refreshes its repair-list entry.
 */
using System;
using UnityEngine;

public class CleanBuildBMBoss : BattleModifierBase
{
    int repairValue = 15;

    public override void Initialize()
    {
        if (NavigationManager.instance.IsBattleScene())
        {
            ReferenceManager.instance.gameManager.ShipUpgraded += SiloShipUpgraded;
        }
        else if (NavigationManager.instance.currentScene == NavigationManager.SceneEnums.ShipStore)
        {
            
            var siloShipUpgradesManager = ReferenceManager.instance.siloUpgradesManager;
            if (siloShipUpgradesManager != null)
            {
                siloShipUpgradesManager.ShipUpgraded += SiloShipUpgraded;
            }
            

            var shipStore = ReferenceManager.instance.shipStoreManager;
            if (shipStore != null)
            {
                shipStore.ShipUpgraded += ShipUpgraded;
            }
        }
    }

    void SiloShipUpgraded(object sender, ShipUpgradedEventArgs e)
    {
        var ship = ReferenceManager.instance.shipManager.shipData[0];
        // Example: currentArmor 40 with maxArmor 50 gives min(50, 55) = 50, while currentArmor 20
        // gives 35.
        var statRepair = Math.Min(ship.maxArmor,ship.currentArmor + repairValue);
        ship.currentArmor = statRepair;

        if (ReferenceManager.instance.shipStoreManager != null)
        {
            // Refreshes the first repair-list entry so it matches shipData[0].
            ReferenceManager.instance.shipStoreManager.listOfShipsToRepair[0].updateArmorDetails(statRepair);
        }
    }

    void ShipUpgraded(object sender, ShipUpgradedEventArgs e)
    {
        var ship = e.Ship.shipData;
        var statRepair = (int)Math.Min(ship.maxArmor,ship.currentArmor + repairValue);
        e.Ship.updateArmorDetails(statRepair);
        ReferenceManager.instance.shipManager.repairShipSaveFile(e.Ship.shipSaveID, statRepair);

        if (ReferenceManager.instance.shipStoreManager != null)
        {
            // The repair list is indexed by the upgraded ship's shipIndex.
            ReferenceManager.instance.shipStoreManager.listOfShipsToRepair[e.Ship.shipData.shipIndex].updateArmorDetails(statRepair);
        }

    }

    public override bool conditionMet()
    {
        return true;
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }
}
