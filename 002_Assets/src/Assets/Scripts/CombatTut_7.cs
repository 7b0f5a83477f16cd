/*
 * Seventh combat tutorial step. A second after being enabled, it opens the tutorial panels and
 * re-enables the end button once they finish. When the player ends the turn, it hides the steps
 * panel and stops listening.
 */
using UnityEngine;

public class CombatTut_7 : MonoBehaviour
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

        Invoke("activate", 1f);
    }

    

    public void activate()
    {
        tutorialPanels.startTutorial();
        tutorialPanels.OnTutorialFinished += tutFinished;
        gm.endTurnManager.OnPlayerEndedTurn += turnEnded;

    }

    public void tutFinished(object sender, System.EventArgs e)
    {
        gm.endButton.enableButton();
    }

    public void OnConversationEnd()
    {
        
    }

    public void turnEnded(object sender, System.EventArgs e)
    {
        tutorialPanels.stepsPanel.SetActive(false);
        gm.endTurnManager.OnPlayerEndedTurn -= turnEnded;
    }

}
