/*
 * Third combat tutorial step. A second after being enabled, it starts the Combat_3 conversation
 * and then opens the tutorial panels. Either of two things advances it: targetHovering with a unit
 * whose PlayerNumber is 0, or a call to end. Both hide the steps panel and enable nextTut.
 */
using UnityEngine;

public class CombatTut_3 : MonoBehaviour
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
        PixelCrushers.DialogueSystem.DialogueManager.StartConversation("Tutorial/Combat_3", gameObject.transform);

    }

    public void OnConversationEnd()
    {
        tutorialPanels.startTutorial();
    }

    public void targetHovering(object sender, System.EventArgs e)
    {
        // This is a direct cast, so a sender that is not a BaseUnit throws. The null check only
        // covers a null sender.
        BaseUnit unit = (BaseUnit)sender;
        if (unit != null)
        {
            if (unit.PlayerNumber == 0)
            {
                gm.UnitSelected -= targetHovering;
                tutorialPanels.stepsPanel.SetActive(false);
                nextTut.SetActive(true);
            }
        }

    }

    public void end()
    {
        tutorialPanels.stepsPanel.SetActive(false);
        nextTut.SetActive(true);
    }
}
