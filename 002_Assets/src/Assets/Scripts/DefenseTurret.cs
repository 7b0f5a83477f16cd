/*
 * Defense card that spawns a turret at the current player's unit nearest the targeted cell. It
 * then moves the turret to that cell, parents it under the grid's unit root and registers it with
 * the grid manager.
 */
using System;
using TbsFramework.Units;
using UnityEngine;

public class DefenseTurret : Card
{

    public GameObject turret;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        SoundEffectManager.instance.turretLaunch();
        // The large starting value lets the first unit within that distance become the candidate.
        // Vector2.Distance ignores z.
        float distnaceVar = 100000000;
        Unit closestUnit = new Unit();
        
        foreach(var unit in cellGrid.GetCurrentPlayerUnits())
        {

            if(Vector2.Distance(unit.transform.position, targeting.targetedCell.transform.position) < distnaceVar)
            {
                distnaceVar = Vector2.Distance(unit.transform.position, targeting.targetedCell.transform.position);
                // The strict < keeps the earlier unit when two units are equally close.
                closestUnit = unit;
            }

        }



        var turretUnit= GameObject.Instantiate(turret, closestUnit.transform.position, closestUnit.transform.rotation)
            .GetComponent<Turret>();
        // Parenting under unitRoot keeps the turret with the grid's other units in the scene
        // hierarchy.
        turretUnit.gameObject.transform.parent = cellGrid.unitRoot.transform;
        turretUnit.moveToCell(targeting.targetedCell);
        
        gm.cellGridManager.AddTurretUnit(turretUnit.GetComponent<Turret>());
        
        
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
        
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        energyCost = 0;
        
    }

    public override CardType getCardType()
    {
        return CardType.DEFENSE;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.CANNON_WARRIORS;
    }
}
