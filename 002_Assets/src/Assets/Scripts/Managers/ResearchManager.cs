/*
 * Lists the deck's not-yet-upgraded cards as clickable preview cards in a scroll view and routes a
 * click into a confirmation panel. populateResearchCardsScrollview runs from Start, tags each
 * preview card with the save ID paired with its card, and subscribes the hover and click handlers.
 * A click hides the card list and hands the card name and save ID to the UpgradeConfirm component
 * on the confirm panel. cancelConfirmPanel reverses that panel swap, and both leave methods send
 * the player to the wormhole choice scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using UnityEngine;
using Object = UnityEngine.Object;

public class ResearchManager : MonoBehaviour
{
    [Header("Managers")]
    public ShipManager shipManager;
    public CardManager cardManager;
    public PlayerManager playerManager;
    private CLogger logger;

    private Card cardToUpgrade;
    public GameObject upgradeCardTransComplete;
    public ScrollViewShowCards researchCardsScrollView;
    public GameObject researchCardsPanel;
    public GameObject confirmPanel;
    public bool upgradeComplete;
    public EventHandler OnCardUpgraded;

    public DataPersistenceManager dataPersistenceManager;
    public NavigationManager navigationManager;
    public bool panelUpAfterUpgrade;
    public PanelDrop panelDrop;

	private void Start()
    {
        logger = CLogManager.Instance.GetLogger(this);
        logger.Info("Card Store open for business");
        populateResearchCardsScrollview();

        navigationManager = NavigationManager.instance;
        dataPersistenceManager = DataPersistenceManager.instance;
    }

    public void populateResearchCardsScrollview()
    {
        // Each tuple pairs a card with its save ID. Only the cards go to the scroll view, and the
        // IDs are matched back to the previews by position below.
        List<Tuple<Card, int>> allCardNameSaveTupleList = cardManager.getUnupgradedCardNamesFromDeck();
        List<Card> allCardNameList = allCardNameSaveTupleList.Select(x => x.Item1).ToList();
        researchCardsScrollView.addCardsList(allCardNameList);
        int i = 0;
        // Relies on cardsInView holding one preview per card, in the order of the list passed to
        // addCardsList, because the tuple is picked by index i. More previews than tuples would
        // throw on the list index.
        foreach (PreviewCard card in researchCardsScrollView.cardsInView)
        {
            card.clickMode = true;
            card.enableUpgradePreview();
            card.cardMouseEnter += cardHover;
            card.cardClicked += cardSelectedForResearch;
            card.saveID = allCardNameSaveTupleList[i].Item2;
            i += 1;
        }
    }

    public void cardHover(object sender, EventArgs e)
    {
        SoundEffectManager.instance.uiButtonHover();
    }

    public void cardSelectedForResearch(object sender, EventArgs e)
    {
        SoundEffectManager.instance.uiButtonLightClicked();
        var previewCard = ((PreviewCard)sender);
        confirmPanel.SetActive(true);
        researchCardsPanel.SetActive(false);
        confirmPanel.GetComponent<UpgradeConfirm>().addCardToUpgrade(previewCard.cardName, previewCard.saveID);
    }


    public void cardUpgraded()
    {
        if (panelUpAfterUpgrade)
        {
            panelDrop.hidePanel();
        }
    }

    public void invokeCardUpgraded()
    {
        OnCardUpgraded?.Invoke(this, EventArgs.Empty);
    }

    public void cancelConfirmPanel()
    {
        confirmPanel.SetActive(false);
        researchCardsPanel.SetActive(true);
        // Clears the clicked flag on every active PreviewCard in the scene, not only those in this
        // scroll view, so the cards can be selected again.
        PreviewCard[] previewCards = Object.FindObjectsOfType<PreviewCard>();
        foreach (PreviewCard card in previewCards)
        {
            card.clicked = false;
        }
    }

    public void leaveSystem()
    {
        navigationManager.loadEncounter(NavigationManager.SceneEnums.WormholeChoices);
    }

    public void loadEncounter()
    {
        navigationManager.loadEncounter(NavigationManager.SceneEnums.WormholeChoices);
    }


    void Update()
    {
        
    }
}
