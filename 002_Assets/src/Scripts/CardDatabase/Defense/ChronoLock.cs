/*
 * Activates the actor's stasis field and strikes every enemy except tails. For each enemy, an
 * electricity beam is drawn from the actor to it and the card's damage is applied. Afterwards
 * targeting is switched off and heat is added. GetCustomDryRun lists one hit per enemy, and
 * getHighlightArea returns an empty area.
 */
using System.Collections.Generic;
using TbsFramework.Grid;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class ChronoLock : Card
{
    public GameObject electricityPrefab;
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        CustomProjectionEnabled = true;
    }

    public override void cardAction()
    {
        base.cardAction();

        // isActive is set on the ShipDestroyedStasisField before NoTimeToDie is called on it, and
        // the actor must carry that component.
        targeting.actorUnit.gameObject.GetComponent<ShipDestroyedStasisField>().isActive = true;
        targeting.actorUnit.gameObject.GetComponent<ShipDestroyedStasisField>().NoTimeToDie(targeting.actorUnit, true);
        foreach (BaseUnit other in gm.cellGridManager.GetPlayerEnemyUnitsExcludeTails())
        {
            // Each beam is spawned at the origin, and its start and end objects are set before
            // Fire is called.
            GameObject electricity = Instantiate(electricityPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            LaserAnimation laser = electricity.GetComponent<LaserAnimation>();
            laser.startObject = targeting.actorUnit.gameObject;
            laser.endObject = other.gameObject;
            laser.Fire(1);
            other.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.OTHER, false);
        }
        gm.cellGridManager.SetTargetingToFalse();
        addHeatCost();
    }

    public override List<ProjectionStats> GetCustomDryRun(Unit actorUnit, Unit targetUnit)
    {
        int damage = getAttackDamage();
        List<ProjectionStats> projectionStats = new List<ProjectionStats>();
        foreach (BaseUnit other in gm.cellGridManager.GetPlayerEnemyUnitsExcludeTails())
        {
            projectionStats.Add(new ProjectionStats(damage, other, 0));
        }

        return projectionStats;
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
        // Do nothing intentionally, damage is applied in card action
    }

    /// <summary>
    /// Returns an empty list rather than null, so no cells are highlighted.
    /// </summary>
    public override List<Cell> getHighlightArea(Cell centerCell)
    {
        return new List<Cell>();
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        cardRemainsInHand = true;
    }
    public override Card.CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override Card.CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.VANGUARD;
    }
}
