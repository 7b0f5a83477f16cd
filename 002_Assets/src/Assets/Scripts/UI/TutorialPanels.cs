/*
 * Steps through a queue of tutorial panels, showing one at a time and removing each from the list
 * as it is shown. When the queue runs out, the finished event is raised and the steps panel is
 * shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialPanels : MonoBehaviour
{
    public GameObject currentPanel;
    public List<GameObject> panels;
    public GameObject stepsPanel;

    public event System.EventHandler OnTutorialFinished;
    //on tutorial end action

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void startTutorial()
    {
        // With no panels left, the steps panel is shown directly and OnTutorialFinished is not
        // raised.
        if (panels.Count == 0)
        {
            stepsPanel.SetActive(true);
        }
        else
        {
            currentPanel = panels[0];
            panels.RemoveAt(0);
            currentPanel.SetActive(true);
        }
    }

    public void next()
    {
        // currentPanel must already be set by startTutorial before this runs.
        currentPanel.SetActive(false);
        if (panels.Count == 0)
        {
            finish();
            return;
        }
        currentPanel = panels[0];
        panels.RemoveAt(0);
        currentPanel.SetActive(true);
    }

    public void finish()
    {
        if(OnTutorialFinished != null)
        {
            OnTutorialFinished(this, System.EventArgs.Empty);
        }
        if(stepsPanel != null)
        {
            stepsPanel.gameObject.SetActive(true);
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
