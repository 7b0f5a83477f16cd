/*
 * Drives the in-game pause menu. The bound escape action toggles the menu, or backs out of
 * settings to the menu if settings are open. Showing the menu sets the shared pause flag and
 * hiding it clears it, so leaving the menu has to go through deactivate. The instance registers
 * itself with ReferenceManager while alive.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;

public class MenuIngameManager : MonoBehaviour
{
    public GameObject menuPanel;
    public GameObject wishListButton;
    public GameObject settingsObject;
    [SerializeField] private InputActionReference escMenuAction;
    public Button continueBtn;
    public GameObject firstSelect;
    private GameObject prevFirstSelect;
    public bool isShowing;

    void Start()
    {
        // Subscribed here and removed in OnDestroy, so the handler lives exactly as long as this
        // object.
        escMenuAction.action.Enable();
        escMenuAction.action.performed += ActionOnperformed;
    }

    public void OnEnable()
    {
        ReferenceManager.instance.menuIngameManager = this;
    }
    
    public void OnDestroy()
    {
        escMenuAction.action.performed -= ActionOnperformed;
        ReferenceManager.instance.menuIngameManager = null;
    }


    void ActionOnperformed(InputAction.CallbackContext obj)
    {

        // Escape closes settings first; only a second press closes the menu itself.
        if (settingsObject.activeSelf)
        {
            hideSettings();
            return;
        }

        flipFlop();
    }

    public void activate()
    {
        ReferenceManager.instance.pauseManager.paused = true;
        isShowing = true;
        menuPanel.SetActive(true);
        wishListButton.SetActive(false);
    }

    public void deactivate()
    {
        ReferenceManager.instance.pauseManager.paused = false;
        isShowing = false;
        
        EventSystem.current.firstSelectedGameObject = prevFirstSelect;
        
        menuPanel.SetActive(false);
    }

    public void flipFlop()
    {
        if (menuPanel.activeSelf)
        {
            deactivate();
        } else {
            // The menu will not open while the overview panel is up, but closing is always
            // allowed.
            if (ReferenceManager.instance.overviewPanelIsOn == false)
            {
                activate();
            }
        }
    }

    public void settings()
    {
        menuPanel.SetActive(false);
        settingsObject.SetActive(true);
    }

    public void hideSettings()
    {
        menuPanel.SetActive(true);
        settingsObject.SetActive(false);
    }

    public void WishList()
    {
        Application.OpenURL(DemoManager.STEAM_PAGE);
    }

    public void GiveFeedback()
    {
        Application.OpenURL(DemoManager.FEEDBACK_FORM);
    }
        

    public void quit()
    {
        // deactivate runs first so the pause flag is cleared before slot 1 is saved and the menu
        // scene is loaded.
        deactivate();
        // tell save manager to save
        PixelCrushers.SaveSystem.SaveToSlot(1);
        // come back to menu screen
        NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.MenuScreen, false);
    }

    void Update()
    {

    }
}
