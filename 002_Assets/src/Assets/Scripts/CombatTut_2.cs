/*
 * Second combat tutorial step. On enable it locks card interaction, and a second later it starts
 * the Combat_2 conversation. When that ends, seq deals a boosted attack card, listens for a card
 * being played and opens the tutorial panels. It then releases the held cards, makes them playable
 * and keeps the end button disabled. The first card played hides the steps panel and enables
 * nextTut.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;

public class CombatTut_2 : MonoBehaviour
{
    public TutorialPanels tutorialPanels;
    public PixelCrushers.DialogueSystem.DialogueSystemTrigger factionsConv;
    public GameManager gm;
    public GameObject nextTut;
    // Start is called before the first frame update
    void Start()
    {
        gm = ReferenceManager.instance.gameManager;
    }
    private void OnEnable()
    {
        // The game manager is read through ReferenceManager because on the first enable OnEnable
        // runs before Start has set gm.
        ReferenceManager.instance.gameManager.disableCardInteractability();
        Invoke("activate", 1f);
    }
    public void activate()
    {
        
        PixelCrushers.DialogueSystem.DialogueManager.StartConversation("Tutorial/Combat_2", gameObject.transform);
        
    }

    public void onShipMove(object sender, System.EventArgs e)
    {
        tutorialPanels.stepsPanel.SetActive(false);
        gm.cellGridManager.CellOccupied -= onShipMove;
    }

    public void OnConversationEnd()
    {
        StartCoroutine("seq");
    }

    IEnumerator seq()
    {
        yield return new WaitForSeconds(0.15f);
        Card temp = gm.DrawCard(Card.CardType.ATTACK);

        if (!temp.IsUnityNull())
        {
            temp.addHeatCostTemp(1);
            temp.addEnergyBonusForATurn(3, gameObject);
            temp.gameObject.SetActive(true);
            temp.hasBeenPlayed = false;
            gm.cardManager.deck.Remove(temp);
            gm.onCardDrawn(temp);
        }

        // The handler is subscribed before the cards become interactable, so no play is missed.
        gm.OnCardPlayed += tut_playedLaser;
        yield return new WaitForSeconds(0.5f);
        tutorialPanels.startTutorial();
        gm.holdCardHostage = false;
        gm.enableCardInteractability();
        gm.setCardsPlayableState();
        yield return new WaitForSeconds(0.25f);
        gm.endButton.disableButton(true);


    }


    public void tut_playedLaser(object sender, System.EventArgs e)
    {
        gm.OnCardPlayed -= tut_playedLaser;
        tutorialPanels.stepsPanel.SetActive(false);
        nextTut.SetActive(true);
    }
}
