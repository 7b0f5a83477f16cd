/*
 * Keeps a UI element selected. Each frame it remembers the last non-null selection. When the event
 * system's selection becomes null, it reselects that element, or falls back to the event system's
 * first selected object.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ForceUIElementToBeSelectedComponent : MonoBehaviour
{
    private EventSystem currentEventSystem;
    GameObject currentlySelected = null;
    public bool gamepadActive = false;
    void Awake()
    {
    }
    void Start()
    {
        // The event system is cached once at Start, so one created later is not followed.
        currentEventSystem = EventSystem.current;
        currentlySelected = currentEventSystem.currentSelectedGameObject;
    }

    void Update()
    {
            if (currentEventSystem.currentSelectedGameObject != null &&
                (currentlySelected != currentEventSystem.currentSelectedGameObject))
            {
                // keep track of currently selected
                currentlySelected = currentEventSystem.currentSelectedGameObject;
            }

            if (currentEventSystem.currentSelectedGameObject == null) // when mouse clicks away
            {
                if (currentlySelected != null) // because ui might be disabled when scene is unloaded
                {
                    // Select is called on the remembered object's Selectable component to restore
                    // the selection.
                    currentlySelected.GetComponent<Selectable>().Select();
                }
                else if (currentEventSystem.firstSelectedGameObject != null)
                {
                    currentlySelected = currentEventSystem.firstSelectedGameObject;
                    currentlySelected.GetComponent<Selectable>().Select();
                }
            }
        }

}
