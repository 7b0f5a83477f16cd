/*
 * Attack card that fires one missile at a random enemy unit that is neither immune nor under a
 * stasis field, and applies the damage when the missile reports its hit through applyDamage. The
 * random pick uses battleRandom, and both damage previews return nothing because the target is
 * only chosen at play time. The upgrade adds 2 damage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using Random = System.Random;
public class HomingMissile : Card
{
    public GameObject missilePrefab;
    public override void Start()
    {
        base.Start();

        attackType = AttackType.MISSILE;
    }

    public override void cardAction()
    {
        base.cardAction();
        
        addHeatCost();
            // Tail units, immune units and units with statisFieldEnabled are left out; if none
            // remain, the card does nothing beyond the base action and the heat cost.
            var highlighted = cellGrid.GetPlayerEnemyUnitsExcludeTails().Where(u =>
            {
                return u.isImmune == false && u.statisFieldEnabled == false;
            }).ToList();
            var validTargets = highlighted;
            if (validTargets.Count == 0)
            {
                return;
            }

            // The upper bound of Next is exclusive, so any index from 0 to Count-1 can be chosen.
            var target = validTargets[RandomManager.instance.battleRandom.Next(0, validTargets.Count)];
            fireMissile(
                targeting.actorUnit, 
                missilePrefab, 
                (BaseUnit)target, 
                false);
    }

    public override void applyDamage(object sender, EventArgs e)
    {
        var missile = (Missile)sender;

        var targetUnit = missile.targetUnit;
        // The card's target is replaced with the unit the missile actually hit before damage is
        // dealt.
        targeting.targetedUnit = (BaseUnit)targetUnit;
        targetUnit.DefendHandler(missile.actorUnit, getAttackDamage(), AttackType.MISSILE, false);
    }

    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit)
    {
        return 0;
    }

    public override List<ProjectionStats> GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit, List<Cell> highlightCells)
    {
        return new List<ProjectionStats>();
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        attackDamage += 2;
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
        return CardFaction.ASTRO_MEGACORP;
    }
}
