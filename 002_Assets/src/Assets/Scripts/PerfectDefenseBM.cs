/*
 * When the battle is ready, picks one of the player's ships with payload using the battle random
 * stream. That ship gets shield from getShieldGain with a base of 15.
 */
using System.Linq;
using TbsFramework.Units;

public class PerfectDefenseBM : BattleModifierBase
{
    void Act()
    {
        blink();
        var l = gm.cellGridManager.GetPlayerShipUnitsWithPayload();
        var u = l[RandomManager.instance.battleRandom.Next(0, l.Count)];
        var sg = getShieldGain(15, u,u);
        u.replenishShield(sg);
    }
    
    public override void battleReady(object sender, System.EventArgs e)
    {
        base.battleReady(sender, e);
        Act();
    }
    
    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Rare;
    }
}
