/*
 * Introduces ritual cards. A second after the grid's game starts, it plays the Ritual conversation
 * if the ritual_tut Lua flag is unset and the ritual deck has cards; otherwise the object
 * deactivates itself. When the conversation ends with this object as actor, the tutorial panels
 * open, and finishing them sets the flag.
 */
using System;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class RitualTutorial : MonoBehaviour
{
    public TutorialPanels tutorialPanels;
    public DialogueSystemTrigger factionsConv;
    public GameManager gm;
    public GameObject nextTut;
    // Start is called before the first frame update
    void Start()
    {
        gm = ReferenceManager.instance.gameManager;
        gm.cellGridManager.GameStarted += onGameStarted;
    }

    public void onGameStarted(object sender, EventArgs e)
    {
        Invoke(nameof(activate), 1f);
    }

    public void activate()
    {
        if (!DialogueLua.GetVariable("ritual_tut").asBool && gm.cardManager.ritualDeck.Count > 0)
        {
            DialogueManager.StartConversation("Tutorial/Ritual", gameObject.transform);
            tutorialPanels.OnTutorialFinished += tutFinished;
        }
        else
        {
            // An empty deck leaves the flag unset, so a later game that has ritual cards still
            // shows the tutorial.
            gameObject.SetActive(false);
        }
    }

    public void OnConversationEnd(Transform actor)
    {
        if (actor.transform != gameObject.transform)
        {
            return;
        }
        tutorialPanels.startTutorial();
    }

    public void tutFinished(object sender, EventArgs e)
    {
        tutorialPanels.OnTutorialFinished -= tutFinished;

        //Set it to true after we are done with the tutorial
        DialogueLua.SetVariable("ritual_tut", true);
    }
}
