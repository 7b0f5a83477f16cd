using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//used when a person abandons the game
public class AbandonPanel : MonoBehaviour
{
    public GameObject menuButtons;
    public EventSystem eventSystem;
    public Button firstSelection;

    private void Start()
    {
    }

    //Turn off menu buttons if this UI enables
    private void OnEnable()
    {
        // Showing this panel hides the menu buttons. AbandonPanelController turns them back on
        // when the panel closes.
        menuButtons.SetActive(false);
    }

    private void Update()
    {

    }
}
