/*
 * Scripts the turn-three combat tutorial step. On the third player turn in tutorial mode it
 * freezes a ship, locks the end-turn button and shows tutorial panels. Once the panels are
 * finished, selecting a player-0 unit plays the Combat_6 conversation. When that conversation ends
 * with this object as actor, inactive ships are teleported onto shipTeleportCells, units with no
 * movement get it back, and Combat_7 plays. The disableTheButton flag, polled in Update, keeps the
 * end-turn button disabled until the reinforcements arrive.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using PixelCrushers.DialogueSystem;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class CombatTut_8 : MonoBehaviour
{
    public TutorialPanels tutorialPanels;
    public DialogueSystemTrigger factionsConv;
    public GameManager gm;
    public GameObject nextTut;
    public List<Cell> shipTeleportCells;
    public GameObject portalPrefab;
    public bool disableTheButton;
    private bool spawnShips = true;

    void Start()
    {
        gm = ReferenceManager.instance.gameManager;
        if (gm.tutorialMode)
        {
            // Outside tutorial mode nothing is subscribed, so the whole sequence never starts.
            gm.cellGridManager.PlayerTurnStarted += PlayerTurnStarted;
        }
    }

    private void PlayerTurnStarted(object sender, EventArgs e)
    {
        if (gm.turnCounter == 3)
        {
            // Unsubscribing first makes this branch run once; later turns no longer reach it.
            gm.cellGridManager.PlayerTurnStarted -= PlayerTurnStarted;
            Invoke(nameof(activate), 1f);
            //Make the ship unable to move
            FindObjectOfType<BaseShip>().MovementPoints = 0;
			// The card hold is released only in tutFinished, after the panels close.
			gm.holdCardHostage = true;
			gm.endButton.disableButton(true);
			disableTheButton = true;
        }
    }

    public void activate()
    {
        tutorialPanels.startTutorial();
        tutorialPanels.OnTutorialFinished += tutFinished;
        disableTheButton = true;
        gm.endButton.disableButton(true);
    }

    public void OnConversationEnd(Transform actor)
    {
        if (spawnShips)
        {
            // Only conversations started with this transform as actor count. Combat_7 also uses
            // it, but it ends after spawnShips is cleared, so it does nothing here.
            if (actor.transform != gameObject.transform)
            {
                return;
            }
            spawnShips = false;
            disableTheButton = false;
            gm.endButton.enableButton();
            // i indexes shipTeleportCells and advances only for inactive ships, so the list needs
            // one cell per inactive ship; e.g. ships [active, inactive, inactive] use cells 0 and
            // 1.
            int i = 0;
            foreach (var ship in gm.shipManager.ships)
            {
                if(!ship.gameObject.activeSelf)
                {
                    ship.gameObject.SetActive(true);
                    Cell cell = shipTeleportCells[i];
                    Unit unit = ship.GetComponent<Unit>();
                    unit.Cell = cell;
                    Vector3 pos = cell.transform.position;
                    Instantiate(portalPrefab, pos, Quaternion.identity);
                    Sequence s = DOTween.Sequence();

                    // The zero-duration fade and move hide the sprite and place it on the cell at
                    // once; the 0.5-second fade-in then makes it appear at the portal.
                    s.Append(ship.unitSprite.GetComponent<SpriteRenderer>().DOFade(0f, 0f));
                    s.Append(ship.gameObject.transform.DOMove(pos, 0f));
                    s.Append(ship.unitSprite.GetComponent<SpriteRenderer>().DOFade(1f, 0.5f));
                    i += 1;
                }

            }

            foreach (var u in gm.cellGridManager.GetPlayerShipUnits())
            {
                // Units left with no movement, such as the ship frozen on turn three, get 3 points
                // and a total of 3.
                if (u.MovementPoints == 0)
                {
                    u.addMovementPoints(3);
                    u.TotalMovementPoints = 3;
                }
            }


            Invoke(nameof(conv), 1f);
        }
    }

    public void conv()
    {
        gm.endButton.enableButton();
        DialogueManager.StartConversation("Tutorial/Combat_7", gameObject.transform);
    }



    public void tutFinished(object sender, EventArgs e)
    {
        tutorialPanels.OnTutorialFinished -= tutFinished;

        gm.UnitSelected += targetHovering;
        gm.holdCardHostage = false;
    }

    public void targetHovering(object sender, EventArgs e)
    {
        BaseUnit unit = (BaseUnit)sender;
        if (unit != null)
        {
            if (unit.PlayerNumber == 0)
            {
                gm.UnitSelected -= targetHovering;
                tutorialPanels.stepsPanel.SetActive(false);
                Invoke(nameof(startConvAfterDelay), 2f);
            }
        }
    }

    public void startConvAfterDelay()
    {
        DialogueManager.StartConversation("Tutorial/Combat_6", gameObject.transform);
    }




    // Update is called once per frame
    public void Update()
    {
        // This runs every frame, so any other code that enables the end-turn button is overridden
        // until OnConversationEnd clears the flag.
        if (disableTheButton)
        {
            gm.endButton.disableButton(true);
        }
    }
}
