/*
 * Shows the combat tutorial once per player. Two seconds after start, it opens the tutorial object
 * if the player's tutorial data says it has not been seen yet, and sets that flag. The topic
 * methods swap the visible screen by hiding currentScreen, showing the chosen one and storing it
 * as current; finish hides the current screen and this whole object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialScreens : MonoBehaviour
{
    
    public GameObject tut;


    public PlayerManager playerManager;


    /// <summary>
    /// Must reference a screen before any topic method or finish is called, since each of them
    /// begins by hiding it.
    /// </summary>
    public GameObject currentScreen;

    public GameObject heatScreen;
    public GameObject energyScreen;
    public GameObject targetingScreen;
    public GameObject ritualScreen;
    public GameObject diceScreen;
    
    // Start is called before the first frame update
    void Start()
    {
        playerManager = ReferenceManager.instance.playerManager;
       
        StartCoroutine(action());
    }

    IEnumerator action()
    {
        yield return new WaitForSeconds(2f);
        if (!playerManager.tutorialData.hadCombatTutorial)
        {
            tut.SetActive(true);
            // The flag is set as soon as the tutorial opens, not when it is finished.
            playerManager.tutorialData.hadCombatTutorial = true;
        }
          
    }

    public void heatTut()
    {
        currentScreen.SetActive(false);
        heatScreen.SetActive(true);
        currentScreen = heatScreen;

    }

    public void energyTut()
    {
        currentScreen.SetActive(false);
        energyScreen.SetActive(true);
        currentScreen = energyScreen;
    }

    public void targetingTut()
    {
        currentScreen.SetActive(false);
        targetingScreen.SetActive(true);
        currentScreen = targetingScreen;
    }

    public void ritualTut()
    {
        currentScreen.SetActive(false);
        ritualScreen.SetActive(true);
        currentScreen = ritualScreen;
    }

    public void diceTut()
    {
        currentScreen.SetActive(false);
        diceScreen.SetActive(true);
        currentScreen = diceScreen;
    }

    public void finish()
    {
        currentScreen.SetActive(false);
        gameObject.SetActive(false);
    }

    void Update()
    {
        
    }
}
