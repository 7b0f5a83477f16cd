/*
 * Sixth combat tutorial step. Right after being enabled, it starts the Combat_5 conversation. Only
 * the end of a conversation whose actor is this transform opens the tutorial panels. Once the
 * panels finish, seq deals one attack card and three defense cards 0.15 seconds apart, listens for
 * played cards, reopens the panels and keeps the end button disabled. The third card played ends
 * the step, enables nextTut when it is set and deactivates this object.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;

public class CombatTut_6 : MonoBehaviour
{
    public TutorialPanels tutorialPanels;
    public PixelCrushers.DialogueSystem.DialogueSystemTrigger factionsConv;
    public GameManager gm;
    public GameObject nextTut;
    /// <summary>
    /// Counts every OnCardPlayed event after subscription, whatever the card type.
    /// </summary>
    private int defCount;
    // Start is called before the first frame update
    void Start()
    {
        gm = ReferenceManager.instance.gameManager;
    }
    private void OnEnable()
    {

        Invoke("activate", 0f);
    }
    public void activate()
    {
        PixelCrushers.DialogueSystem.DialogueManager.StartConversation("Tutorial/Combat_5", gameObject.transform);

    }

    IEnumerator seq()
    {
        // Each draw repeats the same steps: show the card, clear hasBeenPlayed, remove it from the
        // deck, then pass it to onCardDrawn. A draw that returns null is skipped.
        Card temp = gm.DrawCard(Card.CardType.ATTACK);

        if (!temp.IsUnityNull())
        {
            temp.gameObject.SetActive(true);
            temp.hasBeenPlayed = false;
            gm.cardManager.deck.Remove(temp);
            gm.onCardDrawn(temp);
        }

        yield return new WaitForSeconds(0.15f);

        temp = gm.DrawCard(Card.CardType.DEFENSE);

        if (!temp.IsUnityNull())
        {
            temp.gameObject.SetActive(true);
            temp.hasBeenPlayed = false;
            gm.cardManager.deck.Remove(temp);
            gm.onCardDrawn(temp);
        }

        yield return new WaitForSeconds(0.15f);

        temp = gm.DrawCard(Card.CardType.DEFENSE);

        if (!temp.IsUnityNull())
        {
            temp.gameObject.SetActive(true);
            temp.hasBeenPlayed = false;
            gm.cardManager.deck.Remove(temp);
            gm.onCardDrawn(temp);
        }

        yield return new WaitForSeconds(0.15f);

        temp = gm.DrawCard(Card.CardType.DEFENSE);

        if (!temp.IsUnityNull())
        {
            temp.gameObject.SetActive(true);
            temp.hasBeenPlayed = false;
            gm.cardManager.deck.Remove(temp);
            gm.onCardDrawn(temp);
        }

        gm.OnCardPlayed += tut_playedCard;
        yield return new WaitForSeconds(0.5f);
        tutorialPanels.startTutorial();

        gm.setCardsPlayableState();
        yield return new WaitForSeconds(0.25f);
        gm.endButton.disableButton(true);

    }

    public void OnConversationEnd(Transform actor)
    {
        if (actor != gameObject.transform) return;

        tutorialPanels.startTutorial();
        tutorialPanels.OnTutorialFinished += tutFinished; ;
    }

    public void tutFinished(object sender, System.EventArgs e)
    {
        
        tutorialPanels.OnTutorialFinished -= tutFinished;
        StartCoroutine("seq");
    }

    public void tut_playedCard(object sender , System.EventArgs e)
    {
        defCount++;
        // For example, the first and second plays return here, and the third unsubscribes and
        // advances.
        if (defCount < 3)
            return;
        gm.OnCardPlayed -= tut_playedCard;
        tutorialPanels.stepsPanel.SetActive(false);
        if(nextTut != null)
        nextTut.SetActive(true);

        gameObject.SetActive(false);
    }

    
}
