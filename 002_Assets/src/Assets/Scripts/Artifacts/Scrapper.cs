/// <summary>
/// Each shot the owning unit fires advances the counter, and every third shot restores one armor
/// and resets the count. CanTrigger returns true when the counter is at 2 and an ATTACK card is
/// targeted, the point at which the next shot reaches the threshold.
/// </summary>
public class Scrapper : ArtifactBase
{
    private static int ATTACK_THRESHOLD = 3;

    public override void Initialize()
    {
        base.Initialize();
        unit.UnitFired += UnitFired;
    }

    private void OnDestroy()
    {
        if (unit != null)
        {
            unit.UnitFired -= UnitFired;
        }
    }

    public override bool CanTrigger(Targeting targeting)
    {
        if (targeting.actorUnit != unit)
        {
            return false;
        }

        if (!isActive())
        {
            return false;
        }

        if (counter != 2)
        {
            return false;
        }

        if (targeting.card != null && targeting.card.getCardType() == Card.CardType.ATTACK)
        {
            return true;
        }

        return false;
    }

    public void UnitFired(object sender, System.EventArgs e)
    {
        if (isActive() == false)
        {
            return;
        }

        incrementCounter();
        // The counter is reset on each hit, so starting from 0 this fires when the count reaches
        // 3.
        if (counter % ATTACK_THRESHOLD == 0)
        {
            logger.Info("Three attacks played, replenish one armor");
            resetCounter();
            unit.replenishArmor(1);
            popupName();
        }
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.COMMON;
    }
}
