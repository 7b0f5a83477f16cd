/*
 * At the start of each player turn, flashes and gives every player ship one or two madness stacks.
 * It reuses a MadnessTick already under the ship or adds one, and shows a name popup.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class SeveredConnectionBM : BattleModifierBase
{
    public override void Initialize()
    {
        gm.cellGridManager.PlayerTurnStarted += CellGridManagerOnPlayerTurnStarted;
    }

    private void CellGridManagerOnPlayerTurnStarted(object sender, System.EventArgs e)
    {
        blink();
        foreach (var pu in gm.cellGridManager.GetPlayerShipUnits())
        {
            var t = pu.gameObject.GetComponentInChildren<MadnessTick>();

            if (t == null)
            {
                t = tickManager.addStatus(pu,"madnesstick") as MadnessTick;
            }

            // Because the upper bound is exclusive, Next(1, 3) yields 1 or 2, rolled separately
            // for each ship.
            var s = RandomManager.instance.battleRandom.Next(1, 3);
            t.addStack(s);
            popupText(details.name,pu.transform);
        }
    }

    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Epic;
    }
}
