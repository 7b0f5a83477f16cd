/*
 * Each time this object is enabled, it waits one frame and then selects the new game button if
 * that button component is enabled, otherwise the continue button. Calling OnSelect(null) applies
 * the selected visual state directly alongside the EventSystem selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonsController : MonoBehaviour
{
    public MenuManager menuManager;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnEnable()
    {
        StartCoroutine(highlightButton());
    }

    IEnumerator highlightButton()
    {
        // Selection is deferred to the next frame instead of happening inside OnEnable.
        yield return null;
        if (menuManager.newGameButton.enabled)
        {
            menuManager.newGameButton.Select();
            menuManager.newGameButton.OnSelect(null);
        }
        else
        {
            menuManager.continueButton.Select();
            menuManager.continueButton.OnSelect(null);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
