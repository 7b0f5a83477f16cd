/*
 * Attack card in which the actor charges at the target once its turn completes. The actor takes
 * the target's cell and the target is knocked into the first free neighbour cell. If no neighbour
 * is free, the target stays put and the actor moves back. A DOTween sequence animates the charge,
 * the knockback and a random spin. When the whole sequence completes, the cells are updated and
 * the target takes attackDamage times the starting distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;
using DG.Tweening;
using TbsFramework.Grid;

public class ShipRam : Card
{
    /// <summary>
    /// Holds the distance measured in fireAction for use in firingComplete once the tween ends.
    /// Other code can also write it, since it is public.
    /// </summary>
    public int hexDist;

    public override void Start()
    {
        base.Start();
    }

    public void fireAction(object sender, EventArgs e)
    {
        // The attack is recorded on the actor before the heat and the movement are applied.
        targeting.actorUnit.unitFiredThisTurn(targeting.targetedUnit, AttackType.OTHER, false, this);


        addHeatCost();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        BaseUnit target = targeting.targetedUnit;
        BaseUnit unit = targeting.actorUnit;
        Cell unitStartCell = unit.Cell;
        Cell unitFinishCell = targeting.targetedUnit.Cell;
        Cell targetStartCell = targeting.targetedUnit.Cell;
        // The actor's cell is freed before the search. If the actor is next to the target, its own
        // cell can become the knockback destination, which makes the two units swap cells.
        unit.Cell.IsTaken = false;


        List<Cell> neighbors = target.GetComponent<TbsFramework.Units.Unit>().Cell.GetNeighbours(cellGrid.Cells);
        Cell destination = null;
        foreach (var cell in neighbors)
        {
            if (!cell.IsTaken)
            {
                destination = cell;
                break;
            }
        }

        // With no free neighbour, the target is knocked back onto its own cell and the actor
        // finishes where it started.
        if (destination == null)
        {
            destination = targetStartCell;
            unitFinishCell = unitStartCell;
        }

        // Only x and y come from the destination cell; z is fixed at -0.01.
        Vector3 pos = new Vector3(destination.gameObject.transform.position.x, destination.gameObject.transform.position.y, -0.01f);

        // The distance is taken before anything moves, so it is the charge length. An adjacent
        // target gives 1.
        hexDist = unit.Cell.GetDistance(target.GetComponent<TbsFramework.Units.Unit>().Cell);

        Sequence s = DOTween.Sequence();
        SoundEffectManager.instance.chargeMonsterCharge();
        // The charge takes 0.1 seconds per cell, so 4 cells take 0.4 seconds. The target's
        // 0.2-second knockback is appended after it.
        s.Append(unit.transform.DOMove(target.transform.position, 0.1f * hexDist).SetEase(Ease.InCubic));
        s.Append(target.transform.DOMove(pos, 0.2f).SetEase(Ease.OutQuad));
        // The spin starts as the charge ends, by a random angle from -180 up to 179 degrees.
        // OnComplete is attached to the whole sequence, so KnockBackHandler runs only after every
        // part has finished, including any move back.
        s.Insert(unit.Cell.GetDistance(target.GetComponent<TbsFramework.Units.Unit>().Cell) * 0.1f, target.GetComponent<TbsFramework.Units.Unit>().unitOrientation.transform.DORotate(new Vector3(0, 0, RandomManager.instance.battleRandom.Next(-180, 180)), 0.5f, RotateMode.LocalAxisAdd).SetEase(Ease.OutCubic))
            .OnComplete(() => KnockBackHandler(unitStartCell, unitFinishCell, targetStartCell, destination, target, unit));
        // The move back is appended only in the no-space case and takes as long as the charge.
        if (unitFinishCell == unitStartCell)
        {
            s.Append(unit.transform.DOMove(new Vector3(unitStartCell.transform.position.x, unitStartCell.transform.position.y, unit.transform.position.z), 0.1f * hexDist));
        }

        unitStartCell.IsTaken = false;
        targetStartCell.IsTaken = false;
        target.GetComponent<TbsFramework.Units.Unit>().knockedBackThisTurn = true;
        // Card interaction is enabled again right away, while the tween is still running.
        gm.enableCardInteractability();
    }

    private void KnockBackHandler(Cell unitStartCell, Cell unitFinishCell, Cell targetStartCell, Cell destination, BaseUnit target, Unit unit)
    {
        target.GetComponent<TbsFramework.Units.Unit>().knockbackComplete(targetStartCell, destination);
        unit.knockbackComplete(unitStartCell, unitFinishCell);
        // Damage comes after both knockbacks are complete, so it is dealt to the target on its
        // final cell.
        firingComplete();
    }

    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit)
    {
        var dist = actorUnit.Cell.GetDistance(targetUnit.Cell);
        // The preview uses the current distance. For example, attackDamage 3 at 4 cells passes 12
        // to getAttackDamage.
        return getAttackDamage(attackDamage * dist);
    }
    
    public override void cardAction()
    {
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);

        base.cardAction();
    }

    public void firingComplete()
    {
        SoundEffectManager.instance.collision();
        // Uses hexDist as stored when the charge started. With attackDamage 2 and hexDist 3, 6 is
        // passed to getAttackDamage.
        targeting.targetedUnit.GetComponent<TbsFramework.Units.Unit>().DefendHandler(targeting.actorUnit, getAttackDamage(attackDamage * hexDist), AttackType.OTHER, false);
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade adds one damage per cell charged.
        attackDamage++;
    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override bool isCardConditionSatisfied(BaseUnit unit)
    {
        // The double negation reduces to a call on isEngineDisabled, so a unit fails when the base
        // check fails or when its engine is disabled.
        if (base.isCardConditionSatisfied(unit) == false || !unit.isEngineDisabled() == false)
            return false;

        return true;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.CANNON_WARRIORS;
    }
}
