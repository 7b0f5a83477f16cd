/*
 * Deploys a turret onto the targeted cell. It finds the current player's unit nearest that cell by
 * straight-line Vector2 distance. The turret prefab is spawned at that unit's position and
 * rotation and parented under the grid's unit root. The turret is then sent moving to the target
 * cell and registered with the cell grid manager.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class AttackTurret : Card
{
    public GameObject turret;

    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        SoundEffectManager.instance.turretLaunch();
        
        // Calculate which unit is closet to the target:
        float closestDistance = 100000000;
        Unit closestUnit = new Unit();
        foreach(Unit unit in cellGrid.GetCurrentPlayerUnits()){
            if (Vector2.Distance(unit.transform.position, this.targeting.targetedCell.transform.position) < closestDistance)
            {
                closestDistance = Vector2.Distance(unit.transform.position, this.targeting.targetedCell.transform.position);
                closestUnit = unit;
            }
        }
        
        // Spawning at the nearest unit makes the turret appear to travel out from that unit to the
        // cell.
        Turret turretUnit = Instantiate(turret, closestUnit.transform.position, closestUnit.transform.rotation).GetComponent<Turret>();
        // Parenting under unitRoot keeps the turret alongside the other units in the scene
        // hierarchy.
        turretUnit.gameObject.transform.parent = cellGrid.unitRoot.transform;
        turretUnit.moveToCell(targeting.targetedCell);
        gm.cellGridManager.AddTurretUnit(turretUnit.GetComponent<Turret>());
    }
    
    
    public override void applyDamage(object sender, System.EventArgs e)
    {
        
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // When upgraded, the card costs no energy.
        this.energyCost = 0;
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
        return CardFaction.CANNON_WARRIORS;
    }

}
