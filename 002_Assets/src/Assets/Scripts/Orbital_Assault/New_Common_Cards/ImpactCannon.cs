/*
 * Cannon attack card that fires one shot per muzzle after the acting unit turns toward its target;
 * each hit deals damage and then pushes the targeted unit toward a random neighbouring cell.
 * cardAction hooks fireAction to UnitTurningComplete. fireAction charges heat, unhooks itself and
 * launches the shots, whose hits arrive in applyDamage. The upgrade adds 3 damage.
 */
using System;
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

public class ImpactCannon : Card
{
    public GameObject canonPrefab;

    public override void Start()
    {
        base.Start();

        if (gm != null)
        {
        }
    }

    public override void cardAction()
    {
            targeting.actorUnit.UnitTurningComplete += fireAction;
            targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
    
        base.cardAction();
    }

    public void fireAction(object sender, EventArgs e)
    {
        addHeatCost();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        int ctr = 0;
        foreach (var turretPos in targeting.actorUnit.muzzles)
        {
            // Only the first muzzle passes true as the third argument; later ones pass false.
            if (ctr == 0)
            {
                fireCanon(
                    targeting.actorUnit, 
                    canonPrefab, 
                    true,
                    targeting.targetedUnit,
                    false, false);    
            }
            else
            {
                fireCanon(
                    targeting.actorUnit, 
                    canonPrefab, 
                    false,
                    targeting.targetedUnit,
                    false, false);
            }

            ctr++;
        }
    }

    public override void applyDamage(object sender, EventArgs e)
    {
        var canon = (Canon)sender;

        var attackDamage = getAttackDamage();
        
        canon.targetUnit.DefendHandler(targeting.actorUnit, attackDamage, AttackType.CANON, false);
        attackType = AttackType.CANON;
        // The push runs on every call of applyDamage, so each reported hit pushes the target
        // again.
        var neighbouringCells = targeting.targetedUnit.Cell.GetNeighbours(cellGrid.Cells);
        // The neighbour is picked with battleRandom, and the cast requires that cell to be a
        // Hexagon. The push vector runs from the actor's cell to the chosen neighbour and uses
        // twice the target's collisionDamage.
        var spawnCell = neighbouringCells[RandomManager.instance.battleRandom.Next(0, neighbouringCells.Count)];
        var direction = (spawnCell as Hexagon).GetDirection(targeting.targetedUnit.Cell);
        targeting.targetedUnit.pushToCell(direction, spawnCell.transform.position - targeting.actorUnit.Cell.transform.position, effectTimes, targeting.targetedUnit.collisionDamage*2);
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
        return CardFaction.VANGUARD;
    }
}
