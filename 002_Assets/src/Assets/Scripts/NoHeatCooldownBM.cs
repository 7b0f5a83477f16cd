/*
 * In battle, heat gain and heat loss are 0 for every unit. For player 0, heat cooldown becomes
 * negative half the loss using integer division, so a loss of 5 returns -2, and other players get
 * 0.
 */
using TbsFramework.Units;

public class NoHeatCooldownBM : BattleModifierBase, UnitHeatModifierInterface
{
    public override void Initialize()
    {
        
    }

    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public int heatGain(int heat, int gain, Unit unit)
    {
        return 0;
    }

    public int heatLoss(int heat, int heatLoss, Unit unit)
    {
        return 0;
    }

    public int heatCoolDown(int heat, int heatLoss, Unit unit)
    {
        if (unit.PlayerNumber == 0)
        {
            return -heatLoss / 2;
        }
        return 0;
    }

    public override string textAnnouncement()
    {
        return "Your ship's Heat Cooldown is halved for this fight!";
    }
}
