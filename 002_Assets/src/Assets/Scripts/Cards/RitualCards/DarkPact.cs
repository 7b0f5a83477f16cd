/*
 * Ritual that strikes every active unit with armor below 15 using eldritch damage, with the card
 * itself as the damage source. DefendHandler is given 0 damage and no attacker. The
 * postShieldDamage and postArmorDamage overrides return the values used after the shield and armor
 * steps. GetBoardDryRun marks the same set of units.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TbsFramework.Cells;
using TbsFramework.Units;

public class DarkPact : RitualCard, DamageInterface
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
    }

    public override void cardRitualAction()
    {
        addHeatCost();
        // Iterates a copy, so changes to the active unit list during damage do not break the loop.
        foreach (BaseUnit unit in cellGrid.GetAllActiveUnitsWithPayload().ToArray())
        {
            if (unit.currentArmor < 15)
            {
                // No attacker is passed. Passing this lets the overrides below take part in the
                // damage calculation.
                unit.DefendHandler(null, 0, this, AttackType.ELDRITCH);
                attackType = AttackType.ELDRITCH;
            }
        }
    }

    public override List<ProjectionStats> GetBoardDryRun()
    {
        List<ProjectionStats> projections = new List<ProjectionStats>();
        // Uses the same below-15 armor filter as the ritual, but reads units through
        // gm.cellGridManager rather than cellGrid.
        foreach (BaseUnit unit in gm.cellGridManager.GetAllActiveUnitsWithPayload())
        {
            if (unit.currentArmor < 15)
            {
                projections.Add(new ProjectionStats(1000, unit, 0, true));
            }
        }
        return projections;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
    }
    public override Card.CardType getCardType()
    {
        return Card.CardType.ATTACK;
    }
    
    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.COMMON;
    }
    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.RITUAL;
    }

    /// <summary>
    /// Ignores the shield and damage figures and returns the unit's current armor. For a unit with
    /// armor 10, this returns 10.
    /// </summary>
    public override int postShieldDamage(Unit unit, int shieldDamage, int originalDamage, int remainingDamage)
    {
        return unit.currentArmor;
    }
    /// <summary>
    /// Passes remainingDamage through unchanged.
    /// </summary>
    public override int postArmorDamage(Unit unit, int armorDamage, int originalDamage, int remainingDamage)
    {
        return remainingDamage;
    }
}
