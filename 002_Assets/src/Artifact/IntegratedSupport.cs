/// <summary>
/// Adds 2 stacks of a shield-drone status to the artifact's unit whenever that unit plays a DEFENSE
/// card, creating the status first if it is absent. CanTrigger reports the same condition for the
/// targeted card. Stacks accumulate, so two defense cards give 4.
/// </summary>
public class IntegratedSupport : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();

        gameManager.OnCardPlayed += onCardPlayed;
    }

    void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.OnCardPlayed -= onCardPlayed;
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

        if (targeting.card != null && Card.CardType.DEFENSE == targeting.card.getCardType())
        {
            return true;
        }

        return false;
    }

    public void onCardPlayed(object sender, System.EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        var arg = (CardPlayedArgs) e;

        if (Card.CardType.DEFENSE != arg.card.getCardType())
        {
            return;
        }

        if (arg.actorUnit == null)
        {
            return;
        }

        if (arg.actorUnit != unit)
        {
            return;
        }

        // Reuses an existing tick on the unit or any child, so repeated plays grow one status
        // instead of adding new ones.
        var tick = unit.gameObject.GetComponentInChildren<ShieldDroneTick>();

        if (tick == null)
        {
            tick = (ShieldDroneTick) tickManager.addStatus(unit, "shielddronetick");
        }

        tick.addStack(2);
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.EXPEDITIONARIES;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
