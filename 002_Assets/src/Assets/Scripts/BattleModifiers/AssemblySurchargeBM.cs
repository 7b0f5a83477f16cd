/*
 * Ship-store modifier that contributes +50 to ship upgrade cost until an upgrade happens.
 * Initialize subscribes to the ShipUpgraded event of whichever store managers exist, and the
 * handler sets applied, which switches the surcharge off.
 */
using UnityEngine;

public class AssemblySurchargeBM : BattleModifierBase, ShipUpgradeModifier
{
    public bool applied = false;

    public override void Initialize()
    {
        var shipStoreManager = ReferenceManager.instance.shipStoreManager;
        var siloUpgradesManager = ReferenceManager.instance.siloUpgradesManager;
        
        if (shipStoreManager != null)
        {
            shipStoreManager.ShipUpgraded += ShipUpgraded;
        }

        if (siloUpgradesManager != null)
        {
            siloUpgradesManager.ShipUpgraded += ShipUpgraded;
        }
    }

    private void ShipUpgraded(object sender, ShipUpgradedEventArgs e)
    {
        applied = true;
    }

    public override bool conditionMet()
    {
        return navigationManager.currentScene == NavigationManager.SceneEnums.ShipStore;
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Rare;
    }

    public int shipUpgradeModifier(int cost)
    {
        // CheckTicks lowers numberOfShipStores on each ship-store visit. Example: a count of 1
        // becomes 0 on the first visit, so the surcharge applies; a later visit drops it to -1,
        // and this check fails.
        if (details.numberOfShipStores > -1 && !applied)
        {
            Invoke("blink",1.2f);
            return 50;
        }

        return 0;
    }
}
