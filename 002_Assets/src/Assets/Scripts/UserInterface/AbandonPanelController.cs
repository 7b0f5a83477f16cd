/*
 * Confirms or cancels abandoning a game: both buttons hide the panel and show the menu buttons
 * again, and confirming also asks MenuManager to abandon the game.
 */
using TbsFramework.Grid;
using TMPro;
using UnityEngine;

public class AbandonPanelController : MonoBehaviour
{
    public GameObject menuButtons;
    public GameObject panelUI;
    public MenuManager MenuManager;

    private void Start()
    {

    }

    public void confirmAbandon()
    {
        menuButtons.SetActive(true);
        panelUI.SetActive(false);
        MenuManager.AbandonGame();
    }


    public void cancelAbandon()
    {
        panelUI.SetActive(false);
        menuButtons.SetActive(true);
    }

    private void Update()
    {

    }
}
