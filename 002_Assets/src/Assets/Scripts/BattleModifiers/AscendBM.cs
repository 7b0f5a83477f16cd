/*
 * Contributes to the player's card draw through PlayerNumberOfCardDrawInterface, but only in boss
 * and rift sectors.
 */
using UnityEngine;

public class AscendBM : BattleModifierBase, PlayerNumberOfCardDrawInterface
{
    public override void Initialize()
    {
        
    }

    public override bool conditionMet()
    {
        return NavigationManager.instance.IsBattleScene();
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }

    public int numberOfCardsToDraw(int numCardsToDraw)
    {
        // Returns 1 in a boss or rift sector and blinks the slot 1.2 seconds later; elsewhere it
        // returns 0, and the incoming count is ignored.
        if (gm.sectorData.mapPointType == WarmholeManager.MapPointType.Boss ||
            gm.sectorData.mapPointType == WarmholeManager.MapPointType.Rift)
        {
            Invoke("blink",1.2f);
            return 1;
        }
        else
        {
            return 0;
        }
    }
}
