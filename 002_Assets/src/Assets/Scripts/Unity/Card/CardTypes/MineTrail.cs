/*
 * Playing the card plays a buff sound and adds one stack of the mine-trail status to the targeted
 * unit. It reuses an existing status component under the unit, or adds one through the tick
 * manager. Upgrading makes the card an initiative card rather than changing the stack count.
 */
using TbsFramework.Cells;
using UnityEngine;

public class MineTrail : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        SoundEffectManager.instance.genericBuff();
        if (targeting.actorUnit != null && getCardType() == CardType.ATTACK)
        {
            targeting.actorUnit.attackedThisTurn = true;
        }

        var tickEffect = targeting.targetedUnit.gameObject.GetComponentInChildren<MineTrailTick>();

        if (tickEffect == null)
        {
            tickEffect = (MineTrailTick) tickManager.addStatus(targeting.targetedUnit, "minetrailtick");
        }

        tickEffect.addStack(1);
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        initiativeCard = true;
    }

    public override CardType getCardType()
    {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.ASTRO_MEGACORP;
    }
}
