/*
 * At battle start, after the base tick, blinks and puts into stealth one player ship unit with a
 * payload, chosen with battleRandom.
 */
using TbsFramework.Cells;
using TbsFramework.Units;

public class CosmicVeilBM : BattleModifierBase
{
    private static int MAX_ALLOWED = 1;

    void Act()
    {
        blink();
        var units = gm.cellGridManager.GetPlayerShipUnitsWithPayload();
        var chosenUnit = RandomManager.instance.battleRandom.Next(0, units.Count);

        
        units[chosenUnit].enterStealth();
    }

    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public override void battleReady(object sender, System.EventArgs e)
    {
        base.battleReady(sender,e);
        Act();
    }


    void Update()
    {
        
    }
}
