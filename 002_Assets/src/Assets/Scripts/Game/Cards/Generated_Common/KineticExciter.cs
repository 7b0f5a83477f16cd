/*
 * Plays a laser attack that also knocks the hit ship into the nearest other ship it can see.
 * Playing the card hooks fireAction to the actor's UnitTurningComplete event and starts the
 * turn-to-face animation, so the shot only fires once the turn finishes. fireAction deals the
 * laser damage, picks the knockback partner, frees both cells and builds a DOTween sequence. In
 * that sequence the hit ship charges, the partner is shoved, firingComplete applies collision
 * damage, and KnockBackHandler settles both ships on their new cells. The target and unit fields
 * carry the chosen pair from fireAction to these later callbacks.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using UnityEngine;
using TbsFramework.Cells;
using TbsFramework.Units;

public class KineticExciter : Card
{
    /// <summary>
    /// The nearest ship found near the laser-hit ship; it is pushed into a free neighbouring cell.
    /// </summary>
    BaseUnit target;
    /// <summary>
    /// The ship hit by the laser; it charges into target's position.
    /// </summary>
    BaseUnit unit;
    public GameObject laserPrefab;

    public override void Start()
    {
        base.Start();
        if (gm != null)
        {
        }
    }
    /// <summary>
    /// Runs once the actor has turned to face its target. It finishes the laser attack first and
    /// only then looks for a knockback partner, so the damage lands even when no knockback happens.
    /// </summary>
    public void fireAction(object sender, EventArgs e)
    {
        addHeatCost();
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.LASER, false);
        attackType = AttackType.LASER;
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Unsubscribing here keeps one play of the card from firing again on later turns of the
        // same actor.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit, false);

        unit = targeting.targetedUnit;

        Cell unitStartCell = unit.Cell;

        // Candidates are player 1 ships that the hit ship's hexagon has line of sight to. The hit
        // ship itself is removed right after.
        List<Unit> units = cellGrid.GetAllUnitsWithPayload().FindAll(u => u.PlayerNumber == 1).Where(u => ((Hexagon)unit.Cell).inLineOfSight(u.Cell)).ToList();
        units.Remove(unit);

        // Player 3 ships are only tried when no player 1 ship qualifies, so the nearest player 3
        // ship never wins over a farther player 1 ship.
        if (units.Count == 0)
        {
            //check monsters now
            units = cellGrid.GetAllUnitsWithPayload().FindAll(u => u.PlayerNumber == 3).Where(u => ((Hexagon)unit.Cell).inLineOfSight(u.Cell)).ToList();
            units.Remove(unit);
        }

        if (units.Count == 0)
        {
            //no units to knock back 
            return;
        }

        // OrderBy is a stable sort, so when ships tie on distance the one earlier in the grid's
        // list is chosen.
        target = (BaseUnit)units.OrderBy(u => unit.Cell.GetDistance(u.Cell)).Take(1).ToList()[0];
        Cell unitFinishCell = target.Cell;
        Cell targetStartCell = target.Cell;
        List<Cell> neighbours = target.GetComponent<Unit>().Cell.GetNeighbours(cellGrid.Cells);
        // Both start cells are released before the search. If the hit ship is adjacent to the
        // partner, its own start cell can therefore be picked as the partner's destination.
        unitStartCell.IsTaken = false;
        targetStartCell.IsTaken = false;

        Cell destination = null;
        // Takes the first free neighbour in the order GetNeighbours returns them. There is no
        // preference for pushing straight away from the charger.
        foreach (Cell neighbour in neighbours)
        {
            if (!neighbour.IsTaken)
            {
                destination = neighbour;
                break;
            }
        }

        // With no free neighbour nothing moves, so the cells released above are marked taken again
        // before leaving.
        if (destination == null)
        {
            //nowhere to knock the target back to
            unitStartCell.IsTaken = true;
            targetStartCell.IsTaken = true;
            return;
        }

        // Keeps the cell's x and y but uses a fixed z of -0.01, in place of the cell's own depth.
        Vector3 destinationProper = new Vector3(destination.gameObject.transform.position.x, destination.gameObject.transform.position.y, -0.01f);

        int moveDistance = unit.Cell.GetDistance(target.GetComponent<Unit>().Cell);

        Sequence mySequence = DOTween.Sequence();

        // The charge lasts 0.1 s per cell of distance, so a partner 3 cells away is reached after
        // 0.3 s.
        mySequence.Append(unit.transform.DOMove(target.transform.position, moveDistance * 0.1f).SetEase(Ease.InCubic));
        mySequence.Append(target.transform.DOMove(destinationProper, 0.2f).SetEase(Ease.OutQuad).OnComplete(firingComplete));
        SoundEffectManager.instance.chargeMonsterCharge();
        // The random spin starts exactly when the charge ends. Its angle comes from
        // battleRandom.Next(-180, 180), which gives -180 to 179 degrees. Insert returns the
        // sequence, so the OnComplete here belongs to the whole sequence and moves both ships onto
        // their cells only after every tween has finished.
        mySequence.Insert(unit.Cell.GetDistance(target.GetComponent<Unit>().Cell) * 0.1f, target.GetComponent<Unit>().unitOrientation.transform.DORotate(new Vector3(0, 0, RandomManager.instance.battleRandom.Next(-180, 180)), 0.5f, RotateMode.LocalAxisAdd).SetEase(Ease.OutCubic)).OnComplete(() =>
        {
            KnockBackHandler(
                unitStartCell,
                unitFinishCell,
                targetStartCell,
                destination);
        });
        target.knockedBackThisTurn = true;
        unit.knockedBackThisTurn = true;
        unitStartCell.IsTaken = false;
        targetStartCell.IsTaken = false;
    }

    /// <summary>
    /// Commits the moves on the grid: the partner goes from its start cell to the free neighbour,
    /// and the hit ship goes from its start cell to the partner's old cell.
    /// </summary>
    void KnockBackHandler(Cell unitStartCell, Cell unitFinishCell, Cell targetStartCell, Cell destination)
    {
        target.GetComponent<Unit>().knockbackComplete(targetStartCell, destination);
        unit.knockbackComplete(unitStartCell, unitFinishCell);
    }

    /// <summary>
    /// Subscribes before the look-at animation starts, so the turn-complete event cannot fire
    /// before fireAction is listening.
    /// </summary>
    public override void cardAction()
    {
        base.cardAction();

        //grab the actor.
        targeting.actorUnit.UnitTurningComplete += fireAction;

        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);

    }

    /// <summary>
    /// Called when the shove tween completes. Each ship takes its own collisionDamage, and the hit
    /// ship is passed as the attacker for both hits.
    /// </summary>
    public void firingComplete()
    {
        SoundEffectManager.instance.collision();
        target.DefendHandler(unit, target.collisionDamage, AttackType.COLLISION, false);
        unit.DefendHandler(unit, unit.collisionDamage, AttackType.COLLISION, false);
        SoundEffectManager.instance.genericDamage();
    }

    /// <summary>
    /// Left empty because all the damage is dealt in fireAction and firingComplete.
    /// </summary>
    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        cardRemainsInHand = true;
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
