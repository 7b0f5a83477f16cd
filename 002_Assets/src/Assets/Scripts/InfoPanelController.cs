/*
 * Opens the info panel when the bound input action fires, but ignores the press while the in-game
 * menu is showing, when no panel is assigned, or when the panel is already open; this script never
 * closes it.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InfoPanelController : MonoBehaviour
{
    [SerializeField] private InputActionReference infoPanelAction;
    public GameObject infoPanel;

    void Start()
    {
        infoPanelAction.action.Enable();
        infoPanelAction.action.performed += ActionOnperformed;
        
    }

    public void OnDestroy()
    {
        infoPanelAction.action.performed -= ActionOnperformed;
    }

    private void ActionOnperformed(InputAction.CallbackContext obj)
    {
        if (ReferenceManager.instance.menuIngameManager.isShowing)
        {
            return;
        }

        if (infoPanel == null)
        {
            return;
        }
        if (infoPanel.activeSelf)
        {
            return;
        }
        
        infoPanel.SetActive(true);
    }




    void Update()
    {

    }
}
