/*
 * Ritual that deals 8 eldritch damage, with no attacker, to every enemy unit except tails.
 * GetBoardDryRun projects 8 for the same set of units.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TbsFramework.Cells;
using TbsFramework.Units;
using System.Collections.Generic;

public class EldritchBlast : RitualCard
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();

    }

    public override void upgradeCard()
    {
        base.upgradeCard();
    }

    public override List<ProjectionStats> GetBoardDryRun()
    {
        List<ProjectionStats> projections = new List<ProjectionStats>();
        // The preview reads from gm.cellGridManager and the ritual reads from cellGrid; both call
        // GetPlayerEnemyUnitsExcludeTails.
        foreach (BaseUnit unit in gm.cellGridManager.GetPlayerEnemyUnitsExcludeTails())
        {
            projections.Add(new ProjectionStats(8, unit));
        }
        return projections;
    }
    public override void cardRitualAction()
    {
        foreach (BaseUnit unit in cellGrid.GetPlayerEnemyUnitsExcludeTails())
        {
            unit.DefendHandler(null, 8, AttackType.ELDRITCH);
            attackType = AttackType.ELDRITCH;
        }
        // The damage sound plays once after the loop, not once per unit.
        SoundEffectManager.instance.genericDamage();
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
    
}
