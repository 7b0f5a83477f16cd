/*
 * Attack card that launches a missile from the actor without a target transform and adds its heat
 * cost. Damage and mines come afterwards, in applyDamage. It hits the targeted unit with missile
 * damage and then starts a coroutine. The coroutine scatters up to effectTimes proximity mines
 * onto distinct random cells within two cells of that unit, skipping the unit's own cell and every
 * player ship's cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class Scatterbomb : Card
{
    public GameObject proximityMine;
    public GameObject missilePrefab;

    override public void Start()
    {
        base.Start();
    }

    override public void cardAction()
    {
        base.cardAction();

        addHeatCost();
        fireMissile(targeting.actorUnit, missilePrefab, null, false);
    }

    public override void applyDamage(object sender, EventArgs e)
    {
        SoundEffectManager.instance.clusterMinesSound();
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.MISSILE, false);
        attackType = AttackType.MISSILE;

        // A coroutine is used so that the mines are created one per frame instead of all at once.
        StartCoroutine(createMines());
    }

    private IEnumerator createMines()
    {
        // Candidate cells are those at distance 2 or less from the target, minus the target's own
        // cell. The list may still hold cells taken by other units.
        List<Cell> emptyCells = gm.cellGridManager.Cells.Where(c => c.GetDistance(targeting.targetedUnit.Cell) <= 2 && c != targeting.targetedUnit.Cell).ToList();
        foreach (Unit u in cellGrid.GetPlayerShipUnitsWithPayload())
        {
            // Removing a cell that is not in the list does nothing, so ships out of range need no
            // check.
            emptyCells.Remove(u.Cell);
        }

        // The loop ends at effectTimes mines or when no candidates remain. For example,
        // effectTimes 5 with 3 free cells places 3 mines.
        for (int count = 0; count < effectTimes && emptyCells.Count > 0; count++)
        {
            // Next with an exclusive upper bound always yields a valid index into the list.
            var randomCell = emptyCells[RandomManager.instance.battleRandom.Next(0, emptyCells.Count)];
            // The chosen cell is dropped so that no two mines from one play land on the same cell.
            emptyCells.Remove(randomCell);
            // Each mine spawns at the target's position, is parented under unitRoot, and then
            // moves out to its chosen cell.
            GameObject mine = Instantiate(proximityMine, targeting.targetedUnit.transform.position, Quaternion.identity);
            ProximityMineUnit mineUnit = mine.GetComponent<ProximityMineUnit>();
            mineUnit.gameObject.transform.parent = cellGrid.unitRoot.transform;
            mineUnit.moveToCell(randomCell);
            cellGrid.AddMineUnit(mineUnit);
            yield return null;
        }
    }

    override public void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade adds two more mines.
        effectTimes += 2;
    }

    override public CardType getCardType()
    {
        return CardType.ATTACK;
    }

    override public CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.ASTRO_MEGACORP;
    }
}
