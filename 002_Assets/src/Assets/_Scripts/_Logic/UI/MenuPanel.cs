/*
 * Gates the main menu behind an analytics consent prompt whose answer is stored in PlayerPrefs
 * "analytics_optin". A value of -1 (key absent) means unanswered, 1 means accepted and 0 means
 * rejected. While the answer is unanswered, the prompt shows and the buttons hide. Once answered,
 * the buttons show and either continue or new game is preselected a frame later, based on
 * menuManager.gameInProgress. The accept and reject handlers store the choice, pass it to
 * AnalyticsManager and call selectMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuPanel : MonoBehaviour
{
    public GameObject analyticsOptIn;

    public GameObject menuButtons;

    public MenuManager menuManager;
    public Button newGameButton;
    public Button contineGameButton;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void enableOptInState()
    {
        // If the prompt is unanswered but already visible, this takes the else branch and shows
        // the buttons alongside it.
        if (PlayerPrefs.GetInt("analytics_optin", -1) == -1 && analyticsOptIn.activeSelf == false)
        {
            analyticsOptIn.SetActive(true);
            menuButtons.SetActive(false);
        }
        else
        {
            menuButtons.SetActive(true);
        }
    }

    public void OnEnable()
    {
        // The -1 default stands for a missing key, so a first launch always shows the prompt.
        if (PlayerPrefs.GetInt("analytics_optin", -1) == -1)
        {
            analyticsOptIn.SetActive(true);
            menuButtons.SetActive(false);
        }
        else
        {
            menuButtons.SetActive(true);
            StartCoroutine(highlightButton());
        }
    }

    IEnumerator highlightButton()
    {
        yield return null;
        if (menuManager.gameInProgress)
        {
            contineGameButton.Select();
            contineGameButton.OnSelect(null);
        }
        else
        {
            newGameButton.Select();
            newGameButton.OnSelect(null);
        }
    }

    public void acceptedAnalytics()
    {
        analyticsOptIn.SetActive(false);
        menuButtons.SetActive(true);
        StartCoroutine(highlightButton());
        PlayerPrefs.SetInt("analytics_optin", 1);
        AnalyticsManager.instance.setCollectDataOptIn(true);
        menuManager.selectMenu();
    }

    public void rejectedAnalytics()
    {
        analyticsOptIn.SetActive(false);
        menuButtons.SetActive(true);
        // Unlike the accept path, this path does not start highlightButton.
        PlayerPrefs.SetInt("analytics_optin", 0);
        AnalyticsManager.instance.setCollectDataOptIn(false);
        menuManager.selectMenu();

    }


    // Update is called once per frame
    void Update()
    {
        
    }
}
