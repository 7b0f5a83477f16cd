/*
 * When the battle is ready, gives each player ship with payload three stacks of regenerate shield.
 * It reuses a RegenerateShieldTick found in the ship's children or adds one through the tick
 * manager, and shows a name popup for each ship.
 */
using UnityEngine;

public class RegenerateShieldBattleMod : BattleModifierBase
{
    void Act()
    {
        blink();
        foreach (var u in gm.cellGridManager.GetPlayerShipUnitsWithPayload())
        {
            var t = u.gameObject.GetComponentInChildren<RegenerateShieldTick>();
            if (t == null)
            {
                t = tickManager.addStatus(u.GetComponent<TbsFramework.Units.Unit>(), "regenerateshieldtick") as RegenerateShieldTick;
            }
            t.addStack(3);
            popupText(details.name,u.transform);
        }
    }

    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public override void battleReady(object sender, System.EventArgs e)
    {
        base.battleReady(sender, e);
        Act();
    }
}
