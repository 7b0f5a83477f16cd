/*
 * Fifth combat tutorial step, driven by turns. From Start it waits for a player turn with
 * turnCounter equal to 1. It then sets the found ship's movement to 0 and, a second later, opens
 * the tutorial panels. When the panels finish, it enables nextTut and deactivates itself.
 */
using UnityEngine;

public class CombatTut_5 : MonoBehaviour
{
    public TutorialPanels tutorialPanels;
    public PixelCrushers.DialogueSystem.DialogueSystemTrigger factionsConv;
    public GameManager gm;
    public GameObject nextTut;
    // Start is called before the first frame update
    void Start()
    {
        gm = ReferenceManager.instance.gameManager;
        gm.cellGridManager.PlayerTurnStarted += PlayerTurnStarted;
    }

    private void PlayerTurnStarted(object sender, System.EventArgs e)
    {

        if (gm.turnCounter != 1) return;
        else
        {
            gm.cellGridManager.PlayerTurnStarted -= PlayerTurnStarted;
            Invoke("activate", 1f);

            // FindObjectOfType returns a single BaseShip, so only that ship loses its movement.
            GameObject.FindObjectOfType<BaseShip>().MovementPoints = 0;
        }
    }

    public void activate()
    {
        tutorialPanels.startTutorial();
        tutorialPanels.OnTutorialFinished += tutFinished;
    }

    public void OnConversationEnd(Transform actor)
    {
    }

    public void tutFinished(object sender, System.EventArgs e)
    {
        tutorialPanels.OnTutorialFinished -= tutFinished;
        nextTut.SetActive(true);
        gameObject.SetActive(false);
    }
}
