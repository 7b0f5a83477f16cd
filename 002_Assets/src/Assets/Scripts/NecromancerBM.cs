using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

// The Bound's own mod (RunInitManager adds "necromancer"): a corpse consumed next to a ship cools it and
// gives it shield; at the start of the player's turn the corpses next to a ship are consumed.
// NecromancerUpgradedBM replaces it, cooling more and raising corpses from the kills.
public class NecromancerBM : BattleModifierBase
{
    /// <summary>
    /// Unit names whose corpses are never consumed.
    /// </summary>
    private List<string> corpseMinions = new List<string>();

    public override void Initialize()
    {
        gm.cellGridManager.PlayerTurnStarted += CellGridManagerOnPlayerTurnStarted;
        corpseMinions.Add("boomball");
        corpseMinions.Add("corruptionball");
        corpseMinions.Add("poisonball");
        corpseMinions.Add("asteroids");
    }

    /// <summary>
    /// Each consumed corpse cools the ship by 1 heat and gives shield worked out by getShieldGain
    /// from a base of 1.
    /// </summary>
    public void triggerCorpseEffect(BaseShip ship)
    {
        blink();
        ship.removeHeat(1);
        var sg = getShieldGain(1, ship, ship);
        ship.replenishShield(sg);
    }

    private void CellGridManagerOnPlayerTurnStarted(object sender, System.EventArgs e)
    {
        // Unity null check: the handler can still be called after this modifier is destroyed, and
        // StartCoroutine must not run on it then.
        if (this == null)
        {
            return;
        }
        StartCoroutine(activateEffect());
    }

    private IEnumerator activateEffect()
    {
        yield return new WaitForSeconds(0.5f);
        // Both loops walk copies so they keep going if terminate changes the corpse or ship lists.
        foreach (var u in gm.cellGridManager.GetPlayerShipUnits().ToArray())
        {
            foreach (var c in gm.cellGridManager.Corpses.ToArray())
            {
                // Every entry in Corpses must be a BaseUnit or this cast throws.
                var nc = (BaseUnit)c;
                // A corpse counts when it is within one cell of any player ship.
                if (c.isCorpse
                    && !corpseMinions.Contains(nc.UnitName)
                    && u.Cell.GetDistance(c.Cell) <= 1)
                    c.gameObject.GetComponent<Corpse>().terminate();
            }
        }
    }

    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }
}
