/*
 * Restores 2 armor when the owning unit's shield is refilled to full from below full, up to
 * MAX_ALLOWED times per game. When the count reaches the limit, the artifact is marked consumed.
 * GameEnded resets both the counter and the consumed flag for the next game.
 */
using TbsFramework.Units;

public class RewiredDefense : ArtifactBase
{
    private int MAX_ALLOWED = 3;

    public override void Initialize()
    {
        base.Initialize();
        unit.ShieldReplinished += UnitOnShieldReplinished;
        gameManager.cellGridManager.GameEnded += GameEnded;
    }

    private void OnDestroy()
    {
        if (unit != null)
        {
            unit.ShieldReplinished -= UnitOnShieldReplinished;
        }

        if (gameManager != null && gameManager.cellGridManager != null)
        {
            gameManager.cellGridManager.GameEnded -= GameEnded;
        }
    }

    public void GameEnded(object sender, System.EventArgs e)
    {
        logger.Info("Resetting consumed");
        resetCounter();
        setConsumed(false);
    }


    private void UnitOnShieldReplinished(object sender, ShieldReplenishedArgs e)
    {
        if (isActive() == false)
        {
            return;
        }

        // Skips refills that started from an already full shield, so only a move to full counts:
        // with max 4, a previous value of 2 and a current value of 4, armor is restored.
        if (e.PreviousShieldVal >= unit.maxShield)
        {
            return;
        }

        if (unit.currentShield >= unit.maxShield && counter <= MAX_ALLOWED)
        {
            unit.replenishArmor(2);
            popupName();
            incrementCounter();

            if (counter == MAX_ALLOWED)
            {
                setConsumed(true);
            }
        }
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.COUNTER_HORROR;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.COMMON;
    }
}
