/*
 * Active only in the card store, where it refuses card services: each query returns false and
 * schedules a flash 1.2 seconds later.
 */
using UnityEngine;

public class OngoingMaintenanceBM : BattleModifierBase, CardServicesOffering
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

    public bool CardServicesOfferingAllowed()
    {
        this.Invoke("blink",1.2f);
        return false;
    }
}
