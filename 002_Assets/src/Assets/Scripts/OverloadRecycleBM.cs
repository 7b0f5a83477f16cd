/*
 * Sums the damage dealt during player 0's turn and, once the total reaches 12, adds an energy gain
 * tick worth 1 energy. The activated flag blocks further triggers until turnEnded resets both
 * fields. The running total is shown on the slot.
 */
using TbsFramework.Units;

public class OverloadRecycleBM : BattleModifierBase
{
    int totalDamageDealt;
    bool activated;
    public override void Initialize()
    {
        gm.UnitDefended += GmOnUnitDefended;
        bmSlot.numOfturnsText.gameObject.SetActive(true);
        bmSlot.numOfturnsText.text = totalDamageDealt.ToString();
    }

    private void GmOnUnitDefended(object sender, AttackEventArgs e)
    {
        if (gm.cellGridManager.CurrentPlayerNumber != 0 || activated)
            return;

        // Damage with no attacker counts too, and the defender may be any unit. Hits of 5, 4 and 3
        // reach 12 on the third hit.
        if(e.Attacker != null
           && e.Attacker.PlayerNumber!= 0)
            return;

        totalDamageDealt += e.Damage;
        if (totalDamageDealt >= 12)
        {
            var eg = tickManager.addStatus(null, "energygaintick") as EnergyGainTick;
            eg.energyGain = 1;
            activated = true;
            blink();
        }
        bmSlot.numOfturnsText.gameObject.SetActive(true);
        bmSlot.UpdateDetails();
        bmSlot.numOfturnsText.text = totalDamageDealt.ToString();
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Epic;
    }
    public override void turnEnded(object sender, System.EventArgs e)
    {
        base.turnEnded(sender, e);
        activated = false;
        totalDamageDealt = 0;
    }

    public override string GetExtraInfo()
    {
        return totalDamageDealt.ToString();
    }
}
