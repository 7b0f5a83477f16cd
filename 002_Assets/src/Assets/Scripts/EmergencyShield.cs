/*
 * Defense card that adds heat cost and gives the targeted unit one stack of the emergency shield
 * status. The tick manager creates that status the first time.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Grid.GridEvents;
using TbsFramework.Units;
using TMPro;
using UnityEngine;

public class EmergencyShield : Card
{
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        
    }


    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();
        SoundEffectManager.instance.genericBuff();

        // Checking the children first keeps repeat casts on one status component, which gains
        // stacks instead of being duplicated.
        EmergencyShieldTick emergencyShieldTick = targeting.targetedUnit.gameObject.GetComponentInChildren<EmergencyShieldTick>();
        if (emergencyShieldTick == null)
        {
            emergencyShieldTick = (EmergencyShieldTick)tickManager.addStatus(targeting.targetedUnit, "emergencyshieldtick");
        }

        // This always adds one stack, whatever statusStacks holds. The upgrade only removes the
        // energy cost.
        emergencyShieldTick.addStack(1);
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
        
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        energyCost = 0;

    }

    public override CardType getCardType()
    {
        return CardType.DEFENSE;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.INDUSTRIALS;
    }
}
