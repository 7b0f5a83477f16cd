/*
 * Draws one attack card from the deck into hand, plays a buff sound and adds statusStacks stacks
 * of the null-field status to the targeted unit, reusing any existing status component under it.
 * Only after that does it run the base play and spend heat. Upgrading clears depleteCard.
 */
using TbsFramework.Cells;
using UnityEngine;

public class NullEnergy : Card
{
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        gm.drawFromDeckToHand(CardType.ATTACK, 1);

        SoundEffectManager.instance.genericBuff();

        var tickEffect = targeting.targetedUnit.gameObject.GetComponentInChildren<NullFieldTick>();

        if (tickEffect == null)
        {
            tickEffect = (NullFieldTick) tickManager.addStatus(targeting.targetedUnit, "nullfieldtick");
        }

        tickEffect.addStack(statusStacks);

        base.cardAction();

        addHeatCost();
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        depleteCard = false;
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
        return CardFaction.DOMINION;
    }
}
