/*
 * Runs the sanity tutorial. When the conversation ends, the tutorial panels start; when they
 * finish, tutorial mode is switched off and "finished_tut" is set in Lua. Once activate has been
 * called, any wormhole choice sets hadWormholeTutorial to 2.
 */
using System;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class SanityTutorial : MonoBehaviour
{

    public TutorialPanels tutorialPanels;
    public WarmholeManager wormholeManager;

    public PlayerManager pm;

    // Start is called before the first frame update
    void Start()
    {
        pm = ReferenceManager.instance.playerManager;
    }

    private void OnEnable()
    {
    }

    public void activate()
    {
        wormholeManager.WormholeChoiceSelected += choiceSelected;
    }

    public void choiceSelected(object sender, WormholeChoicesEventArgs e)
    {
        pm.tutorialData.hadWormholeTutorial = 2;
    }

    public void OnConversationEnd(Transform actor)
    {
        tutorialPanels.startTutorial();
        // The handler is added on every conversation end, so repeated conversations stack extra
        // subscriptions on the same panels.
        tutorialPanels.OnTutorialFinished += tutFinished;
    }

    public void tutFinished(object sender, EventArgs e)
    {
        DialogueLua.SetVariable("finished_tut", true);
        pm.tutorialData.tutorialModeEnabled = false;
        pm.tutorialMode = false;
    }
}
