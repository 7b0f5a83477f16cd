/*
 * Controls an echo panel that registers itself with ReferenceManager when enabled, hides the menu
 * buttons while open and restores them on exit. While a conversation runs, the controller button
 * is hidden and exit is refused.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EchoManager : MonoBehaviour
{
    public GameObject menuButtons;
    public GameObject selectedButton;
    public GameObject controllerButton;
    public bool convPlaying;
    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnEnable()
    {
        ReferenceManager.instance.echoManager = this;
        if (menuButtons != null)
        {
            menuButtons.SetActive(false);
        }

    }

    public void convStarted()
    {
        convPlaying = true;
        controllerButton.SetActive(false);
    }

    public void convEnded()
    {
        convPlaying = false;
        controllerButton.SetActive(true);
    }

    public void exit()
    {
        // if a conversation is playing do not allow exit
        if (convPlaying)
        {
            return;
        }

        // Disabling the panel and then showing the menu buttons again undoes what OnEnable did.
        this.gameObject.SetActive(false);
        if (menuButtons != null)
        {
            menuButtons.SetActive(true);
        }
    }

}
