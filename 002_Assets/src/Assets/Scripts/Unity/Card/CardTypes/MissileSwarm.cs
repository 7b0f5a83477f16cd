/*
 * Fires a random missile barrage from every player ship that can take the heat. While the card is
 * targeting, cells within six hexes of any player ship are highlighted. On play, each eligible
 * ship gains missileHeat heat and launches effectTimes missiles, each at a randomly chosen enemy
 * in range. When a missile lands, applyDamage resolves the hit against that missile's own target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HighlightPlus2D;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class MissileSwarm : Card
{
    /// <summary>
    /// Heat each firing ship pays, charged per ship rather than once per card.
    /// </summary>
    private int missileHeat = 1;
    public int numberOfAttacks;
    public GameObject missilePrefab;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        targeting.OnTargetingStarted += OnTargetingStarted;
        targeting.OnTargetingStopped += OnTargetingStopped;
    }

    private void OnTargetingStopped(object sender, System.EventArgs e)
    {
        cellGrid.Cells[0].deHighlightArea(cellGrid.Cells);
    }
    private void OnTargetingStarted(object sender, System.EventArgs e)
    {
        // Compute union of cells within radius 6 for each player ship
        var unionCells = new HashSet<Cell>();
        // A hash set keeps cells shared by overlapping ship ranges from appearing twice.
        foreach (var shipUnit in cellGrid.GetPlayerShipUnits())
        {
            foreach (var cell in ((Hexagon) shipUnit.Cell).GetCellsInRadius(shipUnit.Cell, cellGrid.Cells, 6, false))
            {
                unionCells.Add(cell);
            }
        }
        
        cellGrid.Cells[0].highlightArea(unionCells.ToList());
    }

    /// <summary>
    /// The card is playable when at least one player ship can afford the heat and is not in a
    /// stasis field or disabled for the combat or the turn; the unit argument is not consulted.
    /// </summary>
    public override bool isCardConditionSatisfied(BaseUnit unit)
    {        
        var tempHeat = missileHeat;

        foreach(BaseUnit actorUnit in cellGrid.GetPlayerShipUnits().ToArray()){
            if(actorUnit.canAffordHeat(tempHeat) && ! actorUnit.statisFieldEnabled && ! actorUnit.disabledThisCombat && ! actorUnit.disabledThisTurn)
                return true;
        }

        return false;

    }

    public override void cardAction()
    {
        base.cardAction();

        var tempHeat = missileHeat;
        
        foreach (Unit unit in cellGrid.GetPlayerShipUnits().ToArray())
        {
            var actor = (BaseUnit) unit;

            if(actor == null)
            return;

            if (actor.canAffordHeat(tempHeat) && ! actor.statisFieldEnabled && ! actor.disabledThisCombat && ! actor.disabledThisTurn)
            {
                actor.addHeat(tempHeat);

                // Enemies in range are looked up again for each missile, and the random pick means
                // one enemy can take several missiles. When no enemy is in range, that missile is
                // skipped and the heat stays paid.
                for (int i = 0; i < effectTimes; i++)
                {
                    // Get list of enemy units that are in range of the card
                    var inRangeEnemyUnits = cellGrid.GetPlayerEnemyUnitsExcludeTails().FindAll(u=>u.Cell.GetDistance(actor.Cell) <= getRange());
                    if (inRangeEnemyUnits.Count == 0)
                        continue;

                    // Pick a random enemy unit from the list
                    Unit targetUnit = inRangeEnemyUnits[RandomManager.instance.battleRandom.Next(0, inRangeEnemyUnits.Count)];
                    fireMissile(actor, missilePrefab, (BaseUnit)targetUnit, false);
                }
            }
        }
    }

    /// <summary>
    /// Shows the projected heat on the bar of each player ship that can afford missileHeat; the
    /// selectedShip argument is not used.
    /// </summary>
    public override void setHetCostProjected(BaseUnit selectedShip)
    {
        var tempHeat = missileHeat;
        
        foreach (Unit unit in cellGrid.GetPlayerShipUnits())
        {
            if(((BaseUnit) unit).canAffordHeat(tempHeat))
                ((BaseUnit) unit).heatProgressBar.updateBar(((BaseUnit)unit).currentHeat, ((BaseUnit)unit).getHeatCapacity(), tempHeat);
            
        }        
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        effectTimes += 1;
    }

    /// <summary>
    /// Sets targetedUnit to the missile's target and computes damage from that missile's own
    /// shooter and target, since missiles from several ships may be in flight at once.
    /// </summary>
    public override void applyDamage(object sender, System.EventArgs e)
    {
        Unit im = ((Missile) sender).targetUnit;
        targeting.targetedUnit = (BaseUnit) im;
        im.DefendHandler(((Missile)sender).actorUnit, getAttackDamage((BaseUnit) ((Missile)sender).actorUnit, (BaseUnit) ((Missile)sender).targetUnit), AttackType.MISSILE);
        attackType = AttackType.MISSILE;
    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.ASTRO_MEGACORP;
    }
}
