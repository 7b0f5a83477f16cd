/*
 * A plasma attack that can leave radioactive ground behind. Playing it pays heat and turns the
 * actor toward the target; when turning completes, fireAction unsubscribes itself and fires one
 * plasma shot per muzzle. On each hit, if the target's armor is gone, radioactive mist is placed
 * on its cell and on all neighbouring cells, and the target gains radioactive stacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class NuclearTomb : Card
{
    public GameObject plasmaPrefab;
    public GameObject radioactiveMist;

    public override void Start()
    {
        base.Start();

        attackType = AttackType.PLASMA;    
    }

    public void fireAction(object sender, System.EventArgs e){
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        int count = 0;
        foreach (GameObject muzzle in targeting.actorUnit.muzzles)
        {
            if (count == 0)
            {
                firePlasma(targeting.actorUnit, plasmaPrefab, true, targeting.targetedUnit);
            }
            else
            {
                firePlasma(targeting.actorUnit, plasmaPrefab, false, targeting.targetedUnit);
            }
            count++;
        }
    }

    /// <summary>
    /// Reports whether a target is selected whose armor plus shield does not exceed attackDamage;
    /// for example, armor 3 and shield 2 against attackDamage 6 gives 5 &lt;= 6, which is true.
    /// </summary>
    public override bool ConditionMet(){
        if (!targeting.isTargeting)
            return false;
        if (targeting.targetedUnit == null)
            return false;

        return targeting.targetedUnit.currentArmor + targeting.targetedUnit.currentShield <= attackDamage;
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
    
        ((Canon) sender).targetUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.PLASMA);

        var poisonMists = cellGrid.GetPoisonMist().ToArray();
        // Maps each cell to its existing mist, so a cell that already has mist gets more stacks
        // instead of a second mist object.
        var map = new Dictionary<Cell, PoisonMist>();
        foreach (var mist in poisonMists) {
            map[mist.cell] = mist;
        }

        // Check if the plasma dealt damage to hull, and if so place radioactive mist
        if (targeting.targetedUnit.currentArmor <= 0)
        {
            // Add mist to own cell, and all cells adjacent
            var cells = targeting.targetedUnit.Cell.GetNeighbours(cellGrid.Cells);
            cells.Add(targeting.targetedUnit.Cell);
            foreach (var cell in cells)
            {
                if(map.Keys.Contains(cell)) {
                    // The stacks added equal the prefab's effectForNumOfTurns value.
                    map[cell].addStacks(radioactiveMist.GetComponent<PoisonMist>().effectForNumOfTurns);
                    continue;
                }
                var mist = Instantiate(radioactiveMist, cell.gameObject.transform.position, Quaternion.identity);
                mist.GetComponent<PoisonMist>().cell = cell;
                cellGrid.AddPoisonMist(mist.GetComponent<PoisonMist>());
            }

            // Apply radioactive tick to the target
            var tickEffect = targeting.targetedUnit.gameObject.GetComponentInChildren<RadioactiveTick>();
            if (tickEffect == null)
            {
                tickEffect = (RadioactiveTick) tickManager.addStatus(targeting.targetedUnit.gameObject.GetComponent<Unit>(), "radioactivetick");
            }
            // statusStacks sets how many radioactive stacks each qualifying hit adds; with several
            // muzzles, the armor check and the stacking run once per shot.
            tickEffect.addStack(statusStacks);

        }
    }

    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();

        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        attackDamage += 3;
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
        return CardFaction.DOMINION;
    }
}
