/*
 * Attack card that teleports the payload ship to an empty targeted cell and then deals eldritch
 * damage to armoured units next to where it lands. cardAction updates cell occupancy and notifies
 * gm at once. The fade-out, jump and fade-in run as a DOTween sequence, and its completion calls
 * teleportDone, which does the damage. getHighlightArea puts the landing cell first in its list,
 * and GetAttackDamageDryRun relies on that to predict hits. Both methods do nothing if the grid
 * has no payload ship.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class RecallAttack : Card {
    public GameObject portalPrefab;
    public GameObject secondaryExplosionEffect;
    public GameObject electricityPrefab;

    public override void Start() {
        base.Start();

        CustomProjectionEnabled = true;
    }

    public override void cardAction() {
        base.cardAction();
       
        addHeatCost();
        List<Unit> units = cellGrid.GetPayloadShip();
        if (units.Count == 0)
            return;
        // Only the first payload ship is used.
        Unit payload = units[0];
        //teleport here
        Vector3 payloadPos = payload.gameObject.transform.position;
        Vector3 targetedPos =targeting.targetedCell.transform.position;
        Instantiate(portalPrefab, payloadPos, Quaternion.identity);
        Instantiate(portalPrefab, targetedPos, Quaternion.identity);

        Sequence teleportSequence = DOTween.Sequence();
        // OnComplete is set on the sequence that Append returns, so teleportDone runs after the
        // whole fade-out, move and fade-in, not after the first fade.
        teleportSequence.Append(payload.unitSprite.GetComponent<SpriteRenderer>()
                .DOFade(0f, .5f))
            .OnComplete(teleportDone);
      
        teleportSequence.Append(payload.gameObject.transform.DOMove(targetedPos, 0.0f));
        teleportSequence.Append(payload.unitSprite.GetComponent<SpriteRenderer>()
            .DOFade(1f, .5f));
        // Occupancy changes before the animation ends: the old cell is freed and the landing cell
        // is marked taken. payload.Cell already points at the landing cell when teleportDone reads
        // it.
        payload.Cell.IsTaken = false;
        Cell targetCell = targeting.targetedCell;
        Cell payloadCell=payload.Cell;
        Cell temp = targetCell;
       targetCell.IsTaken = true;
        payload.Cell = targetCell;

        // gm gets the payload, the cell it left and the cell it now holds; temp is the same cell
        // as targetCell.
        gm.teleported(payload, payloadCell, temp);
        
        
    }

    public void teleportDone() {
        List<Unit> units = cellGrid.GetPayloadShip();
        if (units.Count == 0)
            return;
        Unit payload = units[0];
        Cell payloadCell = payload.Cell;
        var neighbours = payloadCell.GetNeighbours(cellGrid.Cells);
        foreach (var n in neighbours)
        {
            Vector3 neighboursPos = n.gameObject.transform.position;
            GameObject eff=Instantiate(secondaryExplosionEffect, new Vector3(neighboursPos.x,neighboursPos.y,neighboursPos.z),
                Quaternion.identity);
        }

        foreach (var unit in cellGrid.GetAllAttackableUnitsWithPayload(false).ToArray())
        {
            if (unit == payload)
                continue;
            // Only units within one cell of the landing cell that still have armour are hit, and
            // the payload itself is skipped. Damage is computed for each unit with the payload as
            // attacker.
            if (payload.Cell.GetDistance(unit.Cell) <= 1 && unit.currentArmor>0)
            {
                LaserAnimation laser = Instantiate(electricityPrefab, new Vector3(0, 0, 0),
                    Quaternion.identity).GetComponent<LaserAnimation>();
                laser.startObject = payload.gameObject;
                laser.endObject =unit.gameObject;
                laser.Fire(1f);
                unit.DefendHandler(payload,getAttackDamage((BaseUnit)payload,(BaseUnit)unit),AttackType.ELDRITCH);
                attackType =AttackType.ELDRITCH;
                // When a hit drops a player 1 unit that is not named asteroids to zero armour,
                // every player ship with a MadnessTick loses effectTimes stacks. This happens
                // again for each such unit.
                if (unit.gameObject.GetComponent<BaseUnit>().UnitName != "asteroids" &&
                    unit.currentArmor <=0 && unit.PlayerNumber == 1)
                {
                    foreach (var ship in cellGrid.GetPlayerShipUnits())
                    {
                        MadnessTick madnessTick = ship.gameObject.GetComponentInChildren<MadnessTick>();
                        if (madnessTick != null)
                        {
                            madnessTick.removeStack(effectTimes);
                        }
                    }
                }
                
            }
        }
        // Reported once after the loop, even if no unit was hit.
        payload.unitFiredThisTurn(AttackType.ELDRITCH,this);
    }

    public override void applyDamage(object sender, EventArgs e) {
    }

    public override void upgradeCard() {
        base.upgradeCard();
        attackDamage += 2;
    }

    public override CardType getCardType() {
        return CardType.ATTACK;
    }


    public override CardRarity getCardRarity() {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction() {
        return CardFaction.COUNTER_HORROR;
    }

    public override List<ProjectionStats> GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit,
        List<Cell> highlightCells) {
        List<Unit> units = cellGrid.GetPayloadShip();
        if (units.Count == 0)
            return new List<ProjectionStats>();
        Unit payload = units[0];
        // Base damage is computed once against the hovered target and reused for every projected
        // unit.
        int baseDamage = getAttackDamage((BaseUnit)payload, (BaseUnit)targetUnit);
        
        List<ProjectionStats> projections = new List<ProjectionStats>();
        foreach (var unit in cellGrid.GetAllAttackableUnitsWithPayload(false).ToArray())
        {
          
            if (unit == payload)
                continue;
            // highlightCells[0] is the landing cell because getHighlightArea adds it first. The
            // distance and armour test matches the one in teleportDone.
            if (highlightCells[0].GetDistance(unit.Cell) <= 1 && unit.currentArmor>0)
            {
              
                projections.Add(new ProjectionStats(baseDamage, (BaseUnit)unit, 0));
              
            }
        }

        return projections;
    }

    public override List<Cell> getHighlightArea(Cell centerCell) {
        // Obstacle or occupied cells are not valid landing spots; they return null and leave the
        // current projection in place.
        if (centerCell.IsObsticle || centerCell.IsTaken) {
            return null;
        }
        
        targeting.StopProjection();

        List<Cell> highlightCells = new List<Cell>();
         highlightCells.Add(centerCell);
          var neighbourCells = centerCell.GetNeighbours(highlightCells)
                 .Where(c=>!c.IsObsticle);
          highlightCells.AddRange(neighbourCells);
        
    

        targeting.StartProjection(highlightCells);
      

        return highlightCells;
    }
}
