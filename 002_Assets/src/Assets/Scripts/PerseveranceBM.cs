/*
 * Active in battle only. Initialize does nothing and GetRepairValue always returns 1.
 */
using TbsFramework.Units;

public class PerseveranceBM : BattleModifierBase
{
    ShipManager shipManager;
    
    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public override void Initialize()
    {
        
    }

    public int GetRepairValue()
    {
        return 1;
    }
}
