/*
 * At battle start, deals 4 damage of type OTHER to each enemy of the player and blinks the slot.
 */
using System;
using TbsFramework.Units;
using Random = UnityEngine.Random;

public class AutomaticTurretBM : BattleModifierBase
{
    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    void Act()
    {
        blink();
        var enemies = gm.cellGridManager.GetPlayerEnemyUnits();
        foreach (var unit in enemies)
        {
            unit.DefendHandler(null, 4, AttackType.OTHER);
        }
    }

    public override void battleReady(object sender, EventArgs e)
    {
        // The base call runs first, so the turn counter ticks before the damage is dealt.
        base.battleReady(sender, e);
        Act();
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Rare;
    }
}
