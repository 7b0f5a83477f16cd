/*
 * Active in the ship store. repairCostModifier hands the price back unchanged and schedules a
 * flash 1.2 seconds after each query.
 */
using UnityEngine;

public class ProprietaryComponentsBM : BattleModifierBase, RepairCostModifier
{
    public override void Initialize()
    {
    }

    public override bool conditionMet()
    {
        return navigationManager.currentScene == NavigationManager.SceneEnums.ShipStore;
    }
    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }

    public int repairCostModifier(int price)
    {
        this.Invoke("blink",1.2f);
        return price;
    }
}
