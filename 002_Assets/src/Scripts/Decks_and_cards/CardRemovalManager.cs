/*
 * Lets the player remove one card from the starting deck. Start fills a scroll view with previews
 * of cardManager.initialDeck and wires each preview's click to cardSelectedForRemoval. A click
 * animates the card, calls playerManager.getCredit and removes the underlying Card from the deck.
 * It marks the store service as used when a store manager is registered, then runs a timed
 * transition that ends by hiding the panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;



public class CardRemovalManager : MonoBehaviour
{
    [Header("Managers")]
    public ShipManager shipManager;
    public CardManager cardManager;

    public PlayerManager playerManager;

    public DataPersistenceManager dataPersistenceManager;

    public PanelDrop removeCardsPanel;

    public ScrollViewShowCards removeCardsScrollView;


    public GameObject removeCardTransComplete;

    
    void Start()
    {
        populateRemoveCardsScrollview();
    }

    public void populateRemoveCardsScrollview()
    {

        // The loop below subscribes to cardsInView, so it relies on this call having filled that
        // list first.
        removeCardsScrollView.addCardsList(cardManager.initialDeck, false);
        //assign card remove function to everything in the scrollview
        foreach (PreviewCard card in removeCardsScrollView.cardsInView)
        {

            card.cardClicked += cardSelectedForRemoval;

          
        }
    }

    public void cardSelectedForRemoval(object sender, System.EventArgs e)
    {
        PreviewCard card = (PreviewCard)sender;
        card.cardExhaustedAnimation();
        foreach (PreviewCard cardView in removeCardsScrollView.cardsInView)
        {
            // Clears the clicked flag on every preview, not only the chosen one.
            cardView.clicked = false;
        }
        playerManager.getCredit();
        cardManager.removeCardFromInitialDeck(card.gameObject.GetComponent<Card>());
        StoreManager storeManager = ReferenceManager.instance.storeManager;
        if (storeManager != null)
        {
            storeManager.serviceUsed();
        }
        StartCoroutine(cardRemovedTransition());
        
    }


    private IEnumerator cardRemovedTransition()
    {

        // Half a second passes before the completion object appears, then one more second before
        // the panel hides: 1.5 seconds in all.
        yield return new WaitForSeconds(0.5f);

        removeCardTransComplete.SetActive(true);

        yield return new WaitForSeconds(1f);

        removeCardsPanel.hidePanel();


    }

    void Update()
    {
        
    }
}
