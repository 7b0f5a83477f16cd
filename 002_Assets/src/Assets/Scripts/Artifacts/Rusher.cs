/// <summary>
/// Every third ATTACK card the owning unit plays makes each turret on the grid act with a value of
/// 2. onCardPlayed counts those cards and resets after the burst. CanTrigger returns true while the
/// counter is at 2 and the targeted card is an ATTACK, the point at which playing that card
/// completes the third.
/// </summary>
public class Rusher : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        gameManager.OnCardPlayed += onCardPlayed;
    }

    private void OnDestroy()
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

    public void onCardPlayed(object sender, System.EventArgs e)
    {
        if (isActive() == false)
        {
            return;
        }

        var r = (CardPlayedArgs)e;
        if (r.card.getCardType() == Card.CardType.ATTACK && r.actorUnit != null && r.actorUnit == unit)
        {
            incrementCounter();
            // Counters of 1 and 2 return early; the third counted attack reaches 3 and fires.
            if (counter < 3)
            {
                return;
            }
            
            logger.Info("Three attacks attacks played, triggering all turrets");
            // ToArray copies the turret list before any act call.
            foreach (var turret in gameManager.cellGridManager.GetTurrets().ToArray())
            {
                turret.act(2);
            }

            resetCounter();
            popupName();
        }
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.CANNON_WARRIORS;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.EPIC;
    }
}
