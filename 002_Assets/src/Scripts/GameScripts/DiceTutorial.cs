/*
 * Two seconds after each enable, starts the dice tutorial conversation if tutorial mode is on and
 * it hasn't been shown, records it as seen and turns tutorial mode off. The panel tutorial starts
 * when the conversation ends.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class DiceTutorial : MonoBehaviour
{

    public TutorialPanels tutorialPanels;

    public bool tutorial;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnEnable()
    {
        // Invoke finds the method by its name string, so activate must keep that name.
        Invoke("activate", 2f);
    }

    public void activate()
    {

        PlayerManager playerManager = ReferenceManager.instance.playerManager;
        if (playerManager.tutorialMode && !playerManager.tutorialData.hadDiceTutorial)
        {
            DialogueManager.StartConversation("Tutorial/Dice", this.gameObject.transform);
            playerManager.tutorialData.hadDiceTutorial = true;
            DialogueLua.SetVariable("finished_tut", true);

            playerManager.tutorialData.tutorialModeEnabled = false;
            playerManager.tutorialMode = false;
            playerManager.tutorialData.hadWormholeTutorial = 2;
        }

    }


    public void OnConversationEnd()
    {
        tutorialPanels.startTutorial();       
    }
}
