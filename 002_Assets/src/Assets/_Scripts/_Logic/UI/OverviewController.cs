/*
 * Runs the overview panel that lists the deck, ritual cards, ships and dice. While enabled, it
 * blocks card and combat-map input through the game manager, sets overviewPanelIsOn and listens
 * for the cancel action. Disabling it restores all of these. init fills the views and clear
 * empties them. Closing takes two steps: exitButton fires the animator's "close" trigger, and
 * closePanel clears the views and deactivates the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;

public class OverviewController : MonoBehaviour
{
    public CardManager cardManager;
    public ScrollViewShowCards scrollViewCards;
    public ScrollViewShowShips shipsView;
    public GameObject dicePanel;
    public DiceManager diceManager;
    public Animator terminalPanelAnim;
    public GameManager gm;
    [SerializeField]
    InputActionReference cancelAction;
    // Start is called before the first frame update
    void Start()
    {
        // Start runs after the first OnEnable, so unless gm was set in the inspector, the first
        // enable skips input blocking through the null check.
        diceManager = ReferenceManager.instance.diceManager;
        cardManager = ReferenceManager.instance.cardManager;
        gm = ReferenceManager.instance.gameManager;
        shipsView.showPayload = true;
    }
    public void OnDestroy()
    {
        ReferenceManager.instance.overviewPanelIsOn = false;
        cancelAction.action.performed -= cancelActionOnperformed;
    }

    public void OnEnable()
    {
        if (gm != null) {
            gm.disableCardInteractability();
            gm.combatMap.Disable();
        }
        cancelAction.action.Enable();
        cancelAction.action.performed += cancelActionOnperformed;
        ReferenceManager.instance.overviewPanelIsOn = true;
    }

    /// <summary>
    /// Unsubscribing after the first cancel stops repeated presses from retriggering the close; the
    /// next OnEnable subscribes again.
    /// </summary>
    private void cancelActionOnperformed(InputAction.CallbackContext obj)
    {
        exitButton();
        cancelAction.action.performed -= cancelActionOnperformed;
    }

    public void OnDisable()
    {
        if (gm != null) {
            gm.enableCombatControls();
            gm.enableCardInteractability();
        }
        // Removing a handler that is no longer attached does nothing, so this is harmless after a
        // cancel has already removed it.
        cancelAction.action.performed -= cancelActionOnperformed;
        ReferenceManager.instance.overviewPanelIsOn = false;
    }

    public void init()
    {

        scrollViewCards.addCardsListOverview(cardManager.initialDeck);
        scrollViewCards.addCardsList(cardManager.getRitualCardNamesFromInitialDeck());
        shipsView.addMyShips(true, false, true, "Above Above UI" );
        diceManager.addDiceToPanel(dicePanel);

    }

    public void clear()
    {
        scrollViewCards.clearView();
        shipsView.clearView();

        // Destroy is deferred to the end of the frame, so destroying children while iterating the
        // transform does not disturb the loop.
        foreach (Transform child in dicePanel.transform)
        {
            Destroy(child.gameObject);
        }


    }

    public void exitButton()
    {
        // Resetting the trigger first keeps a stale "close" from firing a second time later.
        terminalPanelAnim.ResetTrigger("close");
        terminalPanelAnim.SetTrigger("close");
    }

    public void closePanel()
    {
        clear();
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
