/*
 * Adds the card's statusStacks to each drone status already present on each player ship: shield,
 * attack, cooling and explosive. Missing statuses are not created, so a ship without drone
 * statuses gains nothing. When upgraded, the card is no longer marked for depletion.
 */
using TbsFramework.Grid;
using TbsFramework.Cells;
using UnityEngine;

public class Cohesion : Card
{
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        SoundEffectManager.instance.genericBuff();
        SoundEffectManager.instance.dronesAdded();

        // Iterates the player ships returned by the grid manager; if there are none, the card only
        // plays its sounds.
        foreach (var unit in gm.cellGridManager.GetPlayerShipUnitsWithPayload())
        {
            // The cast to Component reaches the GameObject, so its children can be searched for
            // status components.
            var component = (Component)unit;

            ShieldDroneTick shieldStatus = component.gameObject.GetComponentInChildren<ShieldDroneTick>();
            // Each drone type is checked on its own. A ship that has only an attack drone status
            // gets stacks on that status alone.
            if (shieldStatus != null)
            {
                shieldStatus.addStack(statusStacks);
            }

            AttackDroneTick attackStatus = component.gameObject.GetComponentInChildren<AttackDroneTick>();
            if (attackStatus != null)
            {

                attackStatus.addStack(statusStacks);
            }

            CoolingDroneTick coolingStatus = component.gameObject.GetComponentInChildren<CoolingDroneTick>();
            if (coolingStatus != null)
            {

                coolingStatus.addStack(statusStacks);
            }

            ExplosiveDroneTick explosiveStatus = component.gameObject.GetComponentInChildren<ExplosiveDroneTick>();
            if (explosiveStatus != null)
            {
                explosiveStatus.addStack(statusStacks);
            }
        }
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
        // Do nothing intentionally
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        depleteCard = false;
    }
    public override Card.CardType getCardType()
    {
        return CardType.TECH;
    }

    public override Card.CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.EXPEDITIONARIES;
    }
}
