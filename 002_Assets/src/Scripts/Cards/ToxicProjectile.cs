/*
 * A missile card that draws effectTimes cards, fires at the target and adds heat. On impact it
 * deals no direct damage. Instead it puts radioactive stacks on the targeted unit.
 */
using TbsFramework.Cells;
using UnityEngine;

public class ToxicProjectile : Card
{
    public GameObject missilePrefab;
    public override void Start()
    {
        base.Start();
    }
    public void fireAction()
    {
        fireMissile(targeting.actorUnit, missilePrefab);

    }
    public override void cardAction()
    {

        base.cardAction();
        // Cards are drawn before the missile is launched, in the same play.
        gm.drawFromDeckToHand(effectTimes);
        fireAction();

        addHeatCost();

    }
    public override void applyDamage(object sender, System.EventArgs e)
    {
        // An existing RadioactiveTick child is reused, so repeated hits add stacks to one status
        // rather than creating a second.
        RadioactiveTick tick = targeting.targetedUnit.gameObject.GetComponentInChildren<RadioactiveTick>();
        if (tick == null)
        {
            // The status is only created when the unit has none yet. The returned component is
            // cast to RadioactiveTick so stacks can be added.
            tick = (RadioactiveTick)tickManager.addStatus(targeting.targetedUnit.gameObject.GetComponent<TbsFramework.Units.Unit>(), "radioactivetick");
        }

        tick.addStack(statusStacks);
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade adds 2 to the stacks applied per hit.
        statusStacks = statusStacks + 2;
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
        return CardFaction.COUNTER_HORROR;
    }
}
