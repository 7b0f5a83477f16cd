/*
 * Shows the reality-anchor tutorial once, guarded by the reality_tut Dialogue System Lua variable.
 * A second after start it checks that flag, that a game is in progress and that the player holds
 * shards, then plays the RealityAnchor conversation. When that conversation ends with this object
 * as actor, the tutorial panels open.
 */
using System;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class RealityAnchorTutorial : MonoBehaviour
{
    public TutorialPanels tutorialPanels;
    public DialogueSystemTrigger factionsConv;
    public GameManager gm;
    public GameObject nextTut;

    void Start()
    {
        gm = ReferenceManager.instance.gameManager;
        Invoke(nameof(WaitBeforeShowing), 1f);
    }

    public void WaitBeforeShowing()
    {
        if (DialogueLua.GetVariable("reality_tut").asBool)
        {
            return;
        }
        
        //This will not show if we are loading a save or restarting a mission
        if (!gm.gameInprogress)
        {
            return;
        }

        if (gm.playerManager.getShardsNum() == 0)
        {
            return;
        }
        
        // The flag is set before anything is shown, so the tutorial counts as seen even if its
        // panels are never finished.
        DialogueLua.SetVariable("reality_tut", true);
        activate();
    }

    public void activate()
    {
        DialogueManager.StartConversation("Tutorial/RealityAnchor", gameObject.transform);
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
