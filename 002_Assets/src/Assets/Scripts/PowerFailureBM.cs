/*
 * When the battle is ready, picks one random player ship using the battle random stream. It adds
 * one disable stack to that ship's existing DisableTick, or to a new one from the tick manager,
 * and pops up the modifier's name there.
 */
using System.Linq;

public class PowerFailureBM : BattleModifierBase
{
    void Act()
    {
        blink();
        var l = gm.cellGridManager.GetPlayerShipUnits();
        var u = l[RandomManager.instance.battleRandom.Next(0, l.Count)];
        var t = u.gameObject.GetComponentInChildren<DisableTick>();
        if (t == null)
        {
            t = tickManager.addStatus(u.GetComponent<TbsFramework.Units.Unit>(), "disabletick") as DisableTick;
        }
        t.addStack(1);
        popupText(details.name,u.transform);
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
