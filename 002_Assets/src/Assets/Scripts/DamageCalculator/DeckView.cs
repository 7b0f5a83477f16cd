using System.Collections.Generic;
using UnityEngine;

// The panel that shows the cards of the draw pile; DeckViewController opens it.
public class DeckView : MonoBehaviour
{
    public List<Card> shownCards = new List<Card>();

    public void showPanel()
    {
        shownCards = new List<Card>(ReferenceManager.instance.cardManager.deck);
        gameObject.SetActive(true);
    }
}
