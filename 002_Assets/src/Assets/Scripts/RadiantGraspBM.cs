/*
 * At initialization, each player ship's maximum heat modifier rises by one and the ship takes one
 * heat. Active only in battle scenes.
 */
using UnityEngine;

public class RadiantGraspBM : BattleModifierBase
{
    public override void Initialize()
    {
        foreach (var u in gm.cellGridManager.GetPlayerShipUnits())
        {
            ((BaseUnit)u).maxHeatMod++;
            ((BaseUnit)u).addHeat(1);
        }
    }

    public override bool conditionMet()
    {
        return NavigationManager.instance.IsBattleScene();
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }
}
