/*
 * Fourth combat tutorial step. It keeps the end button disabled and starts the Combat_4
 * conversation a second later, then the tutorial panels. When the player ends the turn, it closes
 * the current and steps panels, unsubscribes and disables the TutorialPanels component.
 */
using UnityEngine;

public class CombatTut_4 : MonoBehaviour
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
        // gm is assigned here too because OnEnable runs before Start on the first enable.
        gm = ReferenceManager.instance.gameManager;
        gm.endButton.disableButton(true);
        Invoke("activate", 1f);
    }
    public void activate()
    {
        PixelCrushers.DialogueSystem.DialogueManager.StartConversation("Tutorial/Combat_4", gameObject.transform);

    }

    public void OnConversationEnd()
    {
        tutorialPanels.startTutorial();
        gm.endTurnManager.OnPlayerEndedTurn += turnEnded;
    }

    public void turnEnded(object sender , System.EventArgs e)
    {
        tutorialPanels.stepsPanel.SetActive(false);
        gm.endTurnManager.OnPlayerEndedTurn -= turnEnded;
        tutorialPanels.currentPanel.SetActive(false);
        tutorialPanels.stepsPanel.SetActive(false);
        
        tutorialPanels.enabled = false;
    }
}
