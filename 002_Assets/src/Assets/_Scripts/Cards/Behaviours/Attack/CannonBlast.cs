/*
 * Range-1 cannon attack that damages and shoves its target. cardAction turns the actor and defers
 * firing to fireAction, which adds heat and launches one Canon per muzzle. When a Canon reaches
 * applyDamage, the card deals getAttackDamage() as canon damage to that Canon's target. It then
 * calls pushToCell on the targeted unit, passing effectTimes and twice that unit's
 * collisionDamage.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class CannonBlast : Card
{
    public GameObject canonPrefab;

    public override void Start()
    {
        base.Start();
        // The attack type is set at Start, so it is already CANON before any shot is taken.
        attackType = AttackType.CANON;
    }
    

    public override void cardAction()
    {
        targeting.actorUnit.MarkAsAttacking(this.targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();
    }
    
    public void fireAction(object sender, EventArgs e)
    {
        addHeatCost();
        targeting.actorUnit.MarkAsAttacking(this.targeting.targetedUnit);
        // Unsubscribing keeps later turns of the actor from firing again.
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        int i = 0;
        foreach (GameObject muzzle in targeting.actorUnit.muzzles)
        {
            if (i == 0)
            {
                fireCanon(targeting.actorUnit, canonPrefab, true, targeting.targetedUnit);
            }
            else
            {
                fireCanon(targeting.actorUnit, canonPrefab, false, targeting.targetedUnit);
            }

            i++;
        }
    }

    public override void applyDamage(object sender, EventArgs e)
    {
        // The cast throws if the sender is not a Canon.
        Canon realCanon = (Canon)sender;
        int damage = getAttackDamage();
        realCanon.targetUnit.DefendHandler(targeting.actorUnit, damage, AttackType.CANON);
        
        
        
        List<Cell> neighbors = targeting.targetedUnit.Cell.GetNeighbours(cellGrid.Cells);

        Cell original = (targeting.actorUnit.Cell);
        // The direction runs from the attacker's hexagon toward the target's cell; the as-cast
        // gives null on a non-Hexagon cell.
        Vector3 direct = (original as Hexagon).GetDirection(targeting.targetedUnit.Cell);
            // Runs on every applyDamage call, so each Canon that reaches it requests another push.
            targeting.targetedUnit.pushToCell(direct, original.transform.position - targeting.actorUnit.Cell.transform.position,
                effectTimes, targeting.targetedUnit.collisionDamage*2);
    }
    
    public override int getRange(BaseUnit target = null)
    {
        // Only adjacent units can be targeted.
        return 1;
    }



    public override void upgradeCard()
    {
        base.upgradeCard();
        // The upgrade sets fixed values rather than adding: damage becomes 8 and effectTimes
        // becomes 3 whatever they were before.
        this.attackDamage = 8;
        this.effectTimes = 3;
    }

    public override CardType getCardType()
    {
        return Card.CardType.ATTACK;
    }
    
    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.COMMON;
    }
    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.VANGUARD;
    }

}
