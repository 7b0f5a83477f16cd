/*
 * When the battle is ready in act 4 at a Rift map point, restores the first payload ship's armor
 * to its maximum. Without a payload ship nothing happens.
 */
using TbsFramework.Cells;
using TbsFramework.Units;


public class RehabilitateBM : BattleModifierBase
{
    public override void battleReady(object sender, System.EventArgs e)
    {
        base.battleReady(sender, e);
        if (gm.actNum == 4 && gm.sectorData.mapPointType == WarmholeManager.MapPointType.Rift)
        {
            var l = gm.cellGridManager.GetPayloadShip();
            if(l.Count == 0)
                return;
            l[0].currentArmor = l[0].maxArmor;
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
