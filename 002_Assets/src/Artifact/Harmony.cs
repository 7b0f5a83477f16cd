/*
 * Makes cards with internal ID "laserfire" that are not status, curse or ritual cards cost zero
 * energy while the artifact's unit is the current ship. CardsWithEffectApplied records which cards
 * have been changed. Cards join it when the effect is applied to the hand or to a newly drawn
 * card. The list is reverted and cleared when the unit is deselected, and cleared without
 * reverting at turn end. That list is what keeps a card from being processed twice, so any path
 * that changes a card must also add it.
 */
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Cells;

public class Harmony : ArtifactBase
{
    public List<Card> CardsWithEffectApplied = new();

    public override void Initialize()
    {
        base.Initialize();

        unit.UnitSelected += UnitOnUnitSelected;
        unit.UnitDeselected += UnitOnUnitDeselected;
        gameManager.OnCardPlayed += GameManagerOnOnCardPlayed;
        gameManager.OnCardDrawn += GameManagerOnOnCardDrawn;
        gameManager.cellGridManager.PlayerTurnEnded += CellGridManagerOnPlayerTurnEnded;
        gameManager.cellGridManager.PlayerTurnStarted += CellGridManagerOnPlayerTurnStarted;

        // The effect is applied immediately on initialization too, so a hand already held gets the
        // discount.
        counter = 1;
        
        DoEffect();
        popupName();
    }

    void OnDestroy()
    {
        if (unit != null)
        {
            unit.UnitSelected -= UnitOnUnitSelected;
            unit.UnitDeselected -= UnitOnUnitDeselected;
        }

        if (gameManager != null)
        {
            gameManager.OnCardPlayed -= GameManagerOnOnCardPlayed;
            gameManager.OnCardDrawn -= GameManagerOnOnCardDrawn;

            if (gameManager.cellGridManager != null)
            {
                gameManager.cellGridManager.PlayerTurnEnded -= CellGridManagerOnPlayerTurnEnded;
                gameManager.cellGridManager.PlayerTurnStarted -= CellGridManagerOnPlayerTurnStarted;
            }
        }
    }

    void CellGridManagerOnPlayerTurnStarted(object sender, System.EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        StartCoroutine(TriggerCheck());
    }

    /// <summary>
    /// Runs one frame later so the selection manager has set the current ship before the check.
    /// </summary>
    IEnumerator TriggerCheck()
    {
        // wait for gameManager to set ship
        yield return null;

        if (gameManager.shipSelectionManager.currentShip == unit)
        {
            DoEffect();
        }
    }

    void CellGridManagerOnPlayerTurnEnded(object sender, System.EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        // Only forgets the cards, so the next DoEffect or draw can treat them afresh.
        CardsWithEffectApplied.Clear();
    }

    void GameManagerOnOnCardDrawn(object sender, System.EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        var card = (Card) sender;

        // Drawn cards are discounted only while this unit is the current ship and the card is not
        // already tracked.
        if (ReferenceManager.instance.shipSelectionManager.currentShip == unit && !CardsWithEffectApplied.Contains(card))
        {
            if (card.IsStatusOrCurseOrRitual())
            {
                return;
            }

            if (card.getInternalID() != "laserfire")
            {
                return;
            }

            card.setEnergyCostZeroForATurn(gameObject);
            CardsWithEffectApplied.Add(card);
        }
    }

    void UnitOnUnitDeselected(object sender, System.EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        // Reverts each tracked card and recomputes its stats before forgetting it, so the discount
        // does not carry over to another ship.
        foreach (var card in CardsWithEffectApplied)
        {
            card.removeEnergyCostZeroForATurn(gameObject);
            card.initCardStats(false);
        }

        CardsWithEffectApplied.Clear();
    }

    void GameManagerOnOnCardPlayed(object sender, System.EventArgs e)
    {
        if (!isActive())
        {
            return;
        }
    }

    void UnitOnUnitSelected(object sender, System.EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        DoEffect();
    }

    /// <summary>
    /// Walks the whole hand and skips tracked cards, so repeated selection does not apply the
    /// discount twice. With two laserfire cards in hand, both become free and the list holds two
    /// entries.
    /// </summary>
    public void DoEffect()
    {
        if (!isActive())
        {
            return;
        }

        foreach (var card in gameManager.cardManager.cardsInHand)
        {
            if (card.IsStatusOrCurseOrRitual())
            {
                continue;
            }

            if (CardsWithEffectApplied.Contains(card))
            {
                continue;
            }

            if (card.getInternalID() != "laserfire")
            {
                continue;
            }

            card.setEnergyCostZeroForATurn(gameObject);
            CardsWithEffectApplied.Add(card);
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
