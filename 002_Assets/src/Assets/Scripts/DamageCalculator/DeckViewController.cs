/*
 * Binds two input actions to opening the deck and discard panels. A press opens its panel unless
 * the in-game menu is showing or that panel is already active. Handlers are attached in Start and
 * detached in OnDestroy.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class DeckViewController : MonoBehaviour
{
    public DeckView deckView;
    public DiscardView discardView;
    
    [SerializeField] 
    private InputActionReference deckViewAction;
    [SerializeField] 
    private InputActionReference discardViewAction;

    private void Start()
    {
        deckViewAction.action.Enable();
        discardViewAction.action.Enable();
        deckViewAction.action.performed += deckViewActionOnperformed;
        discardViewAction.action.performed += discardViewActionOnperformed;
    }
    
    /// <summary>
    /// The same handler delegates must be removed here, or the actions would keep calling into a
    /// destroyed component.
    /// </summary>
    public void OnDestroy()
    {
        deckViewAction.action.performed -= deckViewActionOnperformed;
        discardViewAction.action.performed -= discardViewActionOnperformed;
    }

    void deckViewActionOnperformed(InputAction.CallbackContext obj)
    {
        if (ReferenceManager.instance.menuIngameManager.isShowing == true)
        {
            return;
        }
        // A panel that is already open is not shown again, so a second press does nothing.
        if (deckView.gameObject.activeSelf)
        {
            return;
        }
        deckView.showPanel();
    }
    
    void discardViewActionOnperformed(InputAction.CallbackContext obj)
    {
        if (ReferenceManager.instance.menuIngameManager.isShowing == true)
        {
            return;
        }
        if (discardView.gameObject.activeSelf)
        {
            return;
        }
        discardView.showPanel();
    }
    
    private void Update()
    {

    }
}
