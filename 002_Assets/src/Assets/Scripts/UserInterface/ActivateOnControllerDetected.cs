/*
 * Swaps between two UI objects depending on the input device: target is shown while a gamepad is
 * the active device, and mkTarget is shown otherwise. Start subscribes to the input manager's
 * device-change event and also applies visibility once, so the right object shows before any
 * change.
 */
using UnityEngine;

/*
    Class that activates target on gamepad detection
*/
public class ActivateOnControllerDetected : MonoBehaviour
{
    public GameObject target;
    public GameObject mkTarget;

    void Start() 
    {
        GameInputManager.Instance.OnGameDeviceChanged += OnGameDeviceChanged;
        updateVisibility();
    }

    private void OnGameDeviceChanged(object sender, System.EventArgs e)
    {
        updateVisibility();
    }

    //update visibility based on the currently active game device
    public void updateVisibility()
    {
        // Either field may be unassigned, and a null object is simply skipped.
        if(GameInputManager.Instance.getActiveGameDevice() == GameInputManager.GameDevice.Gamepad)
        {
            if(target != null)
            {
                target.SetActive(true);
            }
            if(mkTarget != null)
            {
                mkTarget.SetActive(false);
            }
        }
        else
        {
            if(target != null)
            {
                target.SetActive(false);
            }
            if(mkTarget != null)
            {
                mkTarget.SetActive(true);
            }
        }
    }
}
