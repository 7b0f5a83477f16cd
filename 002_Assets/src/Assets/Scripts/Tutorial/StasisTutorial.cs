/*
 * Shows the stasis tutorial the first time a ship enters stasis. After the game starts, it listens
 * for stasis events only while the stasis_tut Lua flag is unset. It then waits a second and plays
 * the Stasis conversation; when that ends with this object as actor, the tutorial panels open.
 */
using System;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class StasisTutorial : MonoBehaviour
{
    public TutorialPanels tutorialPanels;
    public DialogueSystemTrigger factionsConv;
    public GameManager gm;
    public GameObject nextTut;

    void Start()
    {
        gm = ReferenceManager.instance.gameManager;
        gm.cellGridManager.GameStarted += onGameStarted;
    }

    public void onGameStarted(object sender, EventArgs e)
    {
        if (!DialogueLua.GetVariable("stasis_tut").asBool)
        {
            gm.OnShipEnteredStasis += ShipEnteredStasis;
        }
    }

    private void ShipEnteredStasis(object sender, EventArgs e)
    {
        Invoke(nameof(WaitBeforeShowing), 1f);
    }

    public void WaitBeforeShowing()
    {
        //This will not show if we are loading a save or restarting a mission
        if (!gm.gameInprogress)
        {
            // Returning here keeps the stasis subscription, so a later stasis event during play
            // can still show the tutorial.
            return;
        }
        
        gm.OnShipEnteredStasis -= ShipEnteredStasis;
        DialogueLua.SetVariable("stasis_tut", true);
        activate();
    }

    public void activate()
    {
        DialogueManager.StartConversation("Tutorial/Stasis", gameObject.transform);
        tutorialPanels.OnTutorialFinished += tutFinished;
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
    }
}
