/*
 * Laser attack card that strikes only after the acting unit has turned to face its target.
 * cardAction hooks fireAction to UnitTurningComplete and starts the turn. fireAction applies the
 * damage directly through DefendHandler, unhooks itself so each play hits once, and spawns the
 * laser visual, which leaves applyDamage empty. When the player's energy is not 0, the actor then
 * takes statusStacks damage itself.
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
public class HighPoweredDrain : Card
{
    /// <summary>
    /// FormerlySerializedAs makes Unity load data saved under the name missilePrefab into this
    /// field.
    /// </summary>
    [FormerlySerializedAs("missilePrefab")] public GameObject laserPrefab;
    public override void Start()
    {
        base.Start();

        if (gm != null)
        {
        }
    }

    public void fireAction(object sender, EventArgs e)
    {
        if (targeting.actorUnit.currentArmor <= statusStacks)
        {
        }

        addHeatCost();
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.LASER, false);
        attackType = AttackType.LASER;
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        fireLaser(
            targeting.actorUnit, 
            laserPrefab, 
            targeting.targetedUnit,
            false);
        if (gm.playerCurrentEnergy != 0)
        {
            targeting.actorUnit.DefendHandler(targeting.actorUnit, statusStacks, AttackType.LASER, true);
        }
        
    }

    public override void cardAction()
    {
            // The handler is attached before the turn starts, so it is already listening when
            // UnitTurningComplete is raised.
            targeting.actorUnit.UnitTurningComplete += fireAction;
            targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();
    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        attackDamage += 4;
    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.VANGUARD;
    }
}
