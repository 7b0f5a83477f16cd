/*
 * Card-store modifier for card removal and upgrade costs, keyed on the store's serviceCount. While
 * serviceCount is 0, the modifiers return 0 and the set-to-zero queries can make the service free,
 * blinking the slot. Once serviceCount is non-zero, each service gets a flat 25 discount instead.
 */
using UnityEngine;

public class ComplimentaryServiceBM : BattleModifierBase, CardRemovalModifier, CardUpgradeModifier
{


    public override void Initialize()
    {
    }

    public override bool conditionMet()
    {
        return navigationManager.currentScene == NavigationManager.SceneEnums.CardStore;
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Rare;
    }


    public int cardRemovalModifier(int cost)
    {
        if (ReferenceManager.instance.storeManager.serviceCount != 0)
        {
            return -25;
        }

        return 0;
    }

    public bool setCardRemovalToZero()
    {
        if (ReferenceManager.instance.storeManager.serviceCount != 0)
        {
            return false;
        }

        Invoke("blink",1.2f);
        // Free service needs numberOfCardStores above -1, and CheckTicks lowers it on each
        // card-store visit. Example: a count of 1 becomes 0 on the first visit, so service is
        // free; on the second visit it drops to -1, so service is not free.
        return details.numberOfCardStores > -1;
    }

    public int cardUpgradeModifier(int cost)
    {
        if (ReferenceManager.instance.storeManager.serviceCount != 0)
        {
            return -25;
        }

        return 0;
    }

    public bool setCardUpgradeToZero()
    {
        if (ReferenceManager.instance.storeManager.serviceCount != 0)
        {
            return false;
        }

        Invoke("blink",1.2f);
        return details.numberOfCardStores > -1;
    }
}
