/*
 * Curse card that hooks the end-of-turn hand discard. If this card is among the discarded cards
 * and a random ship is available, it adds one lock-on stack to that ship. Playing the card only
 * adds heat.
 */
using System;
using System.Linq;
using TbsFramework.Grid;
using TbsFramework.Units;

public class Seen : Card
{
    public override void Start()
    {
        base.Start();

        // The handler is subscribed only when gm is already set at Start.
        if (gm != null)
        {
            gm.BeforePlayerEndTurnHandDiscard += GmOnBeforePlayerEndTurnHandDiscard;
        }
    }

    private void GmOnBeforePlayerEndTurnHandDiscard(object sender, PlayTurnDiscardEvents e)
    {
        // The random ship is picked before the membership test, so SelectRandomShip runs on every
        // discard event, including ones that do not contain this card.
        Unit shipToTarget = gm.SelectRandomShip();
        if (e.cards.Contains(this) && shipToTarget != null)
        {
            SoundEffectManager.instance.curseCardTrigger();
            LockOnTick tick = shipToTarget.gameObject.GetComponentInChildren<LockOnTick>();
            // An existing LockOnTick is reused, so repeated triggers stack on one status instead
            // of adding another.
            if(tick == null)
            {
                tick = (LockOnTick)tickManager.addStatus(shipToTarget, "lockontick");
            }
            tick.addStack(1);
        }
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
    }

    public override CardType getCardType()
    {
        return CardType.CURSE;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.JINXED;
    }
}
