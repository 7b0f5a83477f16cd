/*
 * Copies the first card the owning unit plays after initialization into the deck, once. Initialize
 * sets the counter to 1 as a ready flag. The handler then unsubscribes itself, builds a fresh card
 * from the played card's internal ID, carries over its upgraded state and adds it to the deck. It
 * finally sets the counter to 0, which also makes CanTrigger return false from then on.
 */
using System.Collections.Generic;
using UnityEngine;

public class Replicator : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        gameManager.OnCardPlayed += GameManagerOnOnCardPlayed;
        counter = 1;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.OnCardPlayed -= GameManagerOnOnCardPlayed;
        }
    }

    public override bool CanTrigger(Targeting targeting)
    {
        if (isActive() == false)
        {
            return false;
        }

        if (targeting.actorUnit != unit)
        {
            return false;
        }

        if (counter == 0)
        {
            return false;
        }

        return true;
    }

    private void GameManagerOnOnCardPlayed(object sender, System.EventArgs e)
    {
        if (isActive() == false)
        {
            return;
        }

        if (((CardPlayedArgs)e).actorUnit == unit)
        {
            gameManager.OnCardPlayed -= GameManagerOnOnCardPlayed;

            // The event's sender is the played card itself.
            var card = (Card)sender;
            GameObject copiedCard = gameManager.cardManager.createCardFromName(card.getInternalID());
            if (card.upgraded)
            {
                copiedCard.GetComponent<Card>().upgraded = true;
            }

            gameManager.addCardsToDeck(new List<Card>() { copiedCard.GetComponent<Card>() }, true);
            popupName();
            counter = 0;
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
