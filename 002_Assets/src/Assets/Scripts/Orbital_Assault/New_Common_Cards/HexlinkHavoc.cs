/*
 * Epic tech card that places a hexlinktick status on the targeted unit and records on that status
 * which unit cast it. It deals no direct damage, and its upgrade sets rewindCard.
 */
using System;
using Mirror;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Players;
using TbsFramework.UI;
using TbsFramework.UI.Tooltips;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
public class HexlinkHavoc : Card
{
    public override void Start()
    {
        base.Start();

        if (gm != null)
        {
        }
    }

    public override void cardAction()
    {
        base.cardAction();
        
        addHeatCost();
        SoundEffectManager.instance.genericBuff();
        var existingStatus = targeting.targetedUnit.gameObject.GetComponentInChildren<HexlinkTick>();
        // tickManager creates the status from the hexlinktick key, and the cast requires the
        // result to be a HexlinkTick; storing the actor on it gives the status its source unit.
        var statusEffect = (HexlinkTick)tickManager.addStatus(targeting.targetedUnit, "hexlinktick");
        statusEffect.actorUnit = targeting.actorUnit;
    }


    /// <summary>
    /// Damage previews show 0 because the card deals no direct damage.
    /// </summary>
    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit)
    {
        return 0;
    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        rewindCard = true;
    }

    public override CardType getCardType()
    {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.EPIC;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.VANGUARD;
    }
}
