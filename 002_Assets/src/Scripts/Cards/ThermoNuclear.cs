/*
 * An area missile card. cardAction fires one missile from the acting unit at the targeted cell,
 * carrying the targeted AOE cells, then adds heat. When the missile reports impact through
 * applyDamage, every attackable unit standing in those cells takes missile damage from the actor.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class ThermoNuclear : Card
{
    public GameObject missilePrefab;
    public override void Start()
    {
        base.Start();
    }

    public void fireAction()
    {
        // The targeted cell's transform is the missile's destination, and aoeCells is the set
        // later used to decide who is hit.
        fireMissileAOE(targeting.actorUnit, missilePrefab, targeting.targetedCell.gameObject.transform, targeting.aoeCells, true);
        
    }
    public override void applyDamage(object sender, System.EventArgs e)
    {
        // ToArray takes a snapshot, so changes to the underlying list while DefendHandler runs
        // don't disturb the loop.
        foreach(Unit unit in cellGrid.GetAllAttackableUnitsWithPayload(false).ToArray())
        {
            // Only units whose current cell is one of the stored AOE cells are hit. Each hit unit
            // takes the full getAttackDamage amount.
            if (targeting.aoeCells.Contains(unit.Cell))
            {
                unit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.MISSILE);
                attackType = AttackType.MISSILE;
            }
        }
        
    }
    public override void cardAction()
    {
        base.cardAction();
        fireAction();
        addHeatCost();
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade adds 2 to the base attack damage.
        attackDamage = attackDamage + 2;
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
        return CardFaction.ASTRO_MEGACORP;
    }
}
