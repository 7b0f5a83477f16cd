/*
 * Shows the starting deck as clickable previews so the player can pick one card, then reports the
 * pick to listeners. Start gets a logger and fills the scroll view, and each preview's hover and
 * click events are routed to onCardHover and onCardSelected. A click stores the preview's
 * parentInstance in cardSelected, shows a completion object and starts delayedHidePanel. That
 * coroutine hides the panel, raises OnCardSelected and finally deactivates this object.
 */
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using Pathfinding.RVO;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardSelectionManager : MonoBehaviour
{
    #region Managers & ReferenceManagers

    public CardManager cardManager;

    public PlayerManager playerManager;

    public DataPersistenceManager dataPersistenceManager;

    public NavigationManager navigationManager;


    #endregion

    public GameObject cardsPanel;

    public ScrollViewShowCards cardsScrollView;

    public GameObject confirmPanel;

    private CLogger logger = null;

    public Card cardSelected;

    public GameObject cardTransComplete;

    public EventHandler OnCardSelected;
    
    public EventHandler OnCardHover;

    public PanelDrop panelDrop;


    void Start()
    {
        logger = CLogManager.Instance.GetLogger(this);
        logger.Info("Card Selection Panel dropped");

        populateCardsScrollview();
        navigationManager = NavigationManager.instance;
        dataPersistenceManager = DataPersistenceManager.instance;

    }





    public void populateCardsScrollview()
    {
        cardsScrollView.addCardsList(cardManager.initialDeck, false);

        foreach (PreviewCard card in cardsScrollView.cardsInView)
        {

            // clickMode is set on every preview before its click handler is attached.
            card.clickMode = true;
            card.cardMouseEnter += onCardHover;
            card.cardClicked += onCardSelected;


        }

    }


    public void onCardHover(object sender, System.EventArgs e)
    {
        // The sender is not passed on: listeners receive this manager and empty args, so they
        // cannot tell which card was hovered.
        OnCardHover?.Invoke(this, EventArgs.Empty);
    }

    public void onCardSelected(object sender, System.EventArgs e)
    {
        PreviewCard card = (PreviewCard)sender;
        // cardSelected is set before the coroutine starts, so it already holds the pick when
        // OnCardSelected fires a second later.
        cardSelected = card.parentInstance;
        cardTransComplete.SetActive(true);
        StartCoroutine(delayedHidePanel());
    }

    private IEnumerator delayedHidePanel()
    {
        yield return new WaitForSeconds(1f);

        panelDrop.hidePanel();

        OnCardSelected?.Invoke(this, EventArgs.Empty);
        yield return new WaitForSeconds(1f);

        // The second wait lets the panel hide before this object is turned off; deactivating it
        // also stops this coroutine.
        this.gameObject.SetActive(false);
    }



    void Update()
    {
        
    }
}
