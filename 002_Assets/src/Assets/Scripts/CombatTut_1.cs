/*
 * First step of the combat tutorial chain. Three seconds after being enabled, it checks for
 * tutorial mode without a finished combat tutorial and switches itself off if that is not the
 * case. In tutorial mode it locks every cell except the destination, starts the Combat_1
 * conversation and listens for a cell becoming occupied. When the conversation ends, it deals a
 * boosted attack card and opens the tutorial panels. When the panels finish, it marks the
 * destination with an arrow and gives active player ships 3 movement points. The first occupied
 * cell closes the step, locks the end button and cards, and enables combatTut_2.
 */
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using Unity.VisualScripting;
using UnityEngine;

public class CombatTut_1 : MonoBehaviour
{
    public TutorialPanels tutorialPanels;
    public PixelCrushers.DialogueSystem.DialogueSystemTrigger factionsConv;
    public GameManager gm;
    public PlayerManager playerManager;
    public GameObject combatTut_2;
    public Cell destinationCell;
    public GameObject arrowAnim;
    private GameObject arrowInst;
    public GameObject disableOnEnable;
    public Unit ship;
    public GameObject movePromptParent;
    // Start is called before the first frame update
    void Start()
    {
        gm = ReferenceManager.instance.gameManager;
        playerManager = ReferenceManager.instance.playerManager;
    }
    private void OnEnable()
    {
        // The delay also lets Start fill gm and playerManager before activate uses them.
        Invoke("activate", 3f);
        if(disableOnEnable != null)
        {
            disableOnEnable.SetActive(false);
        }
        
    }
    IEnumerator seq()
    {
        Card temp = gm.DrawCard(Card.CardType.ATTACK);

        // IsUnityNull also treats a destroyed card as missing. The drawn card gets 1 extra heat
        // cost and a 3 energy bonus for one turn, and it is taken out of the deck before
        // onCardDrawn receives it.
        if (!temp.IsUnityNull())
        {
            temp.addHeatCostTemp(1);
            temp.addEnergyBonusForATurn(3, gameObject);
            temp.gameObject.SetActive(true);
            temp.hasBeenPlayed = false;
            gm.cardManager.deck.Remove(temp);
            gm.onCardDrawn(temp);
        }

        yield return new WaitForSeconds(0.15f);
    }
    public void activate()
    {

        if (gm.tutorialMode && !playerManager.tutorialData.hadCombatTutorial)
        {
            foreach (var cell in gm.cellGridManager.Cells)
            {

                cell.cellClickDisabled = true;
            }

            
            destinationCell.cellClickDisabled = false;
            PixelCrushers.DialogueSystem.DialogueManager.StartConversation("Tutorial/Combat_1", gameObject.transform);
            // Any CellOccupied event runs onShipMove, but only the destination cell is still
            // clickable at this point.
            gm.cellGridManager.CellOccupied += onShipMove;
            
        }
        else
        {
            gameObject.SetActive(false);
        }

    }

    public void tutPanelsFinished(object sender, System.EventArgs e)
    {
        arrowInst = Instantiate(arrowAnim, destinationCell.transform.position, Quaternion.identity);
        tutorialPanels.OnTutorialFinished -= tutPanelsFinished;
        foreach (var unit in gm.cellGridManager.GetPlayerShipUnits())
        {
            if(unit.gameObject.activeSelf)
            {
                // With several active ships, ship ends up holding the last one in the loop.
                ship = unit;
                unit.addMovementPoints(3);
                unit.UnitClicked += SOnUnitClicked; 
            }
        }
    }

    private void SOnUnitClicked(object sender, System.EventArgs e)
    {
        ((Unit)sender).UnitClicked -= SOnUnitClicked;
        movePromptParent.SetActive(false);
    }

    public void onShipMove(object sender,System.EventArgs e)
    {
        tutorialPanels.stepsPanel.SetActive(false);
        gm.cellGridManager.CellOccupied -= onShipMove;
        foreach (var cell in gm.cellGridManager.Cells)
        {

            cell.cellClickDisabled = false;
        }
        Destroy(arrowInst);
        gm.endButton.disableButton(true);
        gm.holdCardHostage = true;
        gm.disableCardInteractability();
        combatTut_2.SetActive(true);
    }

    public void OnConversationEnd()
    {
        // Because the coroutine is started by name, renaming seq would stop it from running.
        StartCoroutine("seq");
        tutorialPanels.startTutorial();
        tutorialPanels.OnTutorialFinished += tutPanelsFinished;

    }

}
