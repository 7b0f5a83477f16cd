using System.Collections.Generic;
using UnityEngine;

// The panel that shows the cards of the discard pile; DeckViewController opens it.
public class DiscardView : MonoBehaviour
{
    public List<Card> shownCards = new List<Card>();

    public void showPanel()
    {
        shownCards = new List<Card>(ReferenceManager.instance.cardManager.discardPile);
        gameObject.SetActive(true);
    }
}
