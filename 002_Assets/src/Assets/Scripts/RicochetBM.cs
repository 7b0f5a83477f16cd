/// <summary>
/// Gives each player ship one ricochet stack at initialization, reusing an existing child
/// RicochetTick or adding one through the tick manager. Reports Common rarity.
/// </summary>
public class RicochetBM : BattleModifierBase
{
    public override void Initialize()
    {
        foreach (var u in gm.cellGridManager.GetPlayerShipUnits())
        {
            var t = u.gameObject.GetComponentInChildren<RicochetTick>();
            if (t == null)
            {
                t = tickManager.addStatus(u,"ricochettick") as RicochetTick;
            }

            t.addStack(1);
        }
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }
}
