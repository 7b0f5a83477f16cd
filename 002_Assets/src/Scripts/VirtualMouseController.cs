using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;
using Mouse = UnityEngine.InputSystem.Mouse;

/// <summary>
/// On-screen cursor driven by VirtualMouseInput. It is shown only while the gamepad is the active
/// device and stays inside the screen.
/// </summary>
public class VirtualMouseController : MonoBehaviour
{
    public RectTransform canvasRectTransform;
    private VirtualMouseInput virtualMouseInput;

    void Start()
    {
        GameInputManager.Instance.OnGameDeviceChanged += OnGameDeviceChanged;
        // It starts hidden unless a gamepad is already the active device.
        if (GameInputManager.Instance.getActiveGameDevice() != GameInputManager.GameDevice.Gamepad)
        {
            hide();
        }
    }

    void OnGameDeviceChanged(object sender, EventArgs e)
    {
        updateVisbility();
    }

    private void updateVisbility()
    {
        if (GameInputManager.Instance.getActiveGameDevice() == GameInputManager.GameDevice.Gamepad)
        {
            // The cursor is recentred before it is shown, so it appears mid-screen rather than
            // where it was last left.
            resetToCenter();
            show();
        }
        else
        {
            hide();
        }
    }

    public void resetToCenter()
    {
        // For example, on a 1920x1080 screen this gives (960, 540).
        canvasRectTransform.anchoredPosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
    }

    public void show()
    {
        if (gameObject == null)
            return;
        
        gameObject.SetActive(true);

    }

    public void hide()
    {
        if (gameObject == null)
            return;
        gameObject.SetActive(false);
    }

    void Awake()
    {
        // The input is cached in Awake so it is set before the first LateUpdate reads it.
        virtualMouseInput = GetComponent<VirtualMouseInput>();
    }

    private void Update()
    {
        //make the virtual mouse always top most in the canvas
        transform.SetAsLastSibling();
    }

    private void LateUpdate()
    {
        //Get the cusrrent virtual mouse position on the screen.
        //The virtual mouse position will be locked to the game view (so that you cannot mouse out of the screen)
        Vector2 position = virtualMouseInput.virtualMouse.position.value;
        // For example, x = -15 becomes 0 and x = 2000 on a 1920-wide screen becomes 1920.
        position.x = Mathf.Clamp(position.x, 0, Screen.width);
        position.y = Mathf.Clamp(position.y, 0, Screen.height);
        
        //Set the virtual mouse new locked position
        InputState.Change(virtualMouseInput.virtualMouse.position, position);
    }
}
