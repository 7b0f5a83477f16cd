using System.Linq;
using UnityEngine;

/// <summary>
/// The card store of a sector: what its services (upgrading a card, removing a card) cost, with the battle
/// mods' price modifiers applied, and how many services were bought during this visit.
/// </summary>
public class StoreManager : MonoBehaviour
{
    public int baseUpgradeCost = 75;
    public int baseRemovalCost = 75;

    // services bought during this visit
    public int serviceCount;

    public int upgradeCost
    {
        get
        {
            var mods = ReferenceManager.instance.CardUpgradeModifiers.ToArray();
            if (mods.Any(m => m.setCardUpgradeToZero()))
            {
                return 0;
            }
            return Mathf.Max(baseUpgradeCost + mods.Sum(m => m.cardUpgradeModifier(baseUpgradeCost)), 0);
        }
    }

    public int removalCost
    {
        get
        {
            var mods = ReferenceManager.instance.CardRemovalModifiers.ToArray();
            if (mods.Any(m => m.setCardRemovalToZero()))
            {
                return 0;
            }
            return Mathf.Max(baseRemovalCost + mods.Sum(m => m.cardRemovalModifier(baseRemovalCost)), 0);
        }
    }

    // the store offers its services unless a battle mod forbids them
    public bool servicesOffered()
    {
        return ReferenceManager.instance.CardServicesOfferings.All(m => m.CardServicesOfferingAllowed());
    }

    public void serviceUsed()
    {
        serviceCount++;
    }

    private void OnEnable()
    {
        ReferenceManager.instance.storeManager = this;
        serviceCount = 0;
    }

    private void OnDisable()
    {
        if (ReferenceManager.instance.storeManager == this)
        {
            ReferenceManager.instance.storeManager = null;
        }
    }
}
