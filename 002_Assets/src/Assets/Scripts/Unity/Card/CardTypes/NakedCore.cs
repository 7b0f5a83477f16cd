/*
 * A tech card that spends heat, plays a buff sound and gives the targeted unit two stacks of the
 * radioactive-trail status. It reuses an existing status component found under the unit, or adds
 * one through the tick manager. The stack count is fixed; upgrading only turns it into an
 * initiative card.
 */
using TbsFramework.Cells;
using UnityEngine;

public class NakedCore : Card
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
        var tickEffect = targeting.targetedUnit.gameObject.GetComponentInChildren<RadioactiveTrailTick>();

        if (tickEffect == null)
        {
            tickEffect = (RadioactiveTrailTick) tickManager.addStatus(targeting.targetedUnit, "radioactivetrailtick");
        }

        tickEffect.addStack(2);
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
        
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
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.DOMINION;
    }
}
