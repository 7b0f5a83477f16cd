/*
 * Gives a repair value of 2 in battle. Picking it up removes the first PerseveranceBM from the
 * battle mod list, so one must exist or m[0] throws.
 */
using System.Linq;
using TbsFramework.Units;

public class PerseveranceUpgradedBM : BattleModifierBase
{
    ShipManager shipManager;
    
    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }
    
    public override void OnPickUp()
    {
        base.OnPickUp();
        var battleMods = ReferenceManager.instance.battleModManager;
        var m  = battleMods.battleMods
            .Where(x => x.GetComponent<PerseveranceBM>() != null).ToList();
        battleMods.removeMod(m[0]);
    }

    public int GetRepairValue()
    {
        return 2;
    }
}
