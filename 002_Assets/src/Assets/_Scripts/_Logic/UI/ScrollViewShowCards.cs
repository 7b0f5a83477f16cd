using System.Collections.Generic;
using UnityEngine;

// A scroll view of preview cards (deck overview, card removal / selection / research panels, codex pages).
// Each entry is a preview copy made by the CardManager; parentInstance points back at the deck's card.
public class ScrollViewShowCards : MonoBehaviour
{
    public GameObject contentContainer;
    public List<PreviewCard> cardsInView = new List<PreviewCard>();

    private CardManager cardManager
    {
        get { return ReferenceManager.instance.cardManager; }
    }

    // cards the player can pick from; revealAnimation plays the card's reveal as it appears
    public void addCardsList(List<Card> cards, bool revealAnimation = true)
    {
        foreach (Card card in new List<Card>(cards))
        {
            PreviewCard previewCard = addCard(card.getInternalID(), card.upgraded, card);
            if (revealAnimation)
            {
                previewCard.setRevealCard();
            }
        }
    }

    public void addCardsList(List<string> cardNames)
    {
        foreach (string cardName in cardNames)
        {
            addCard(cardName, false, null);
        }
    }

    // cards to look at only; with showLocked the cards not unlocked yet are covered
    public void addCardsListOverview(List<Card> cards, bool showLocked = false)
    {
        foreach (Card card in new List<Card>(cards))
        {
            PreviewCard previewCard = addCard(card.getInternalID(), card.upgraded, card);
            previewCard.disableClick();
            if (showLocked && !cardManager.availableCardPrefabs.Exists(p => p.GetComponent<Card>().getInternalID() == card.getInternalID()))
            {
                previewCard.cardNotUnlocked.SetActive(true);
            }
        }
    }

    public void addRitualCardsListOverview(List<GameObject> ritualCardPrefabs, bool showLocked = false)
    {
        foreach (GameObject prefab in ritualCardPrefabs)
        {
            PreviewCard previewCard = addCard(prefab.GetComponent<Card>().getInternalID(), false, null);
            previewCard.disableClick();
            if (showLocked && !cardManager.availableRitualCardPrefabs.Contains(prefab))
            {
                previewCard.cardNotUnlocked.SetActive(true);
            }
        }
    }

    private PreviewCard addCard(string cardName, bool upgraded, Card parent)
    {
        GameObject cardObject = cardManager.createCardFromName(cardName);
        Card card = cardObject.GetComponent<Card>();
        card.upgraded = upgraded;
        PreviewCard previewCard = cardObject.GetComponent<PreviewCard>();
        if (cardManager.battleMode)
        {
            previewCard.enabled = true;
            previewCard.enablePreviewMode();
        }
        previewCard.parentInstance = parent != null ? parent : card;
        cardObject.transform.SetParent(contentContainer.transform, false);
        cardObject.transform.localScale = new Vector3(1, 1, 1);
        cardsInView.Add(previewCard);
        return previewCard;
    }

    public void clearView()
    {
        foreach (PreviewCard previewCard in cardsInView)
        {
            if (previewCard != null)
            {
                Destroy(previewCard.gameObject);
            }
        }
        cardsInView.Clear();
    }
}
