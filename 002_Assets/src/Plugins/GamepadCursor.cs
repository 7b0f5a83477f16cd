using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Users;
using UnityEngine.UI;

/// <summary>
/// Sets a virtual gamepad mouse cursor on top of the play's native cursor.
/// </summary>
public class GamepadCursor : MonoBehaviour
{
    /// <summary>
    /// The user of this PlayerInput is paired with the virtual mouse, and its control scheme
    /// changes switch between the native and the virtual cursor.
    /// </summary>
    [SerializeField, Tooltip("")]
    public PlayerInput playerInput = default;
    
    [SerializeField, Tooltip("Reference to the cursor transform, used to move it.")]
    public RectTransform cursorTransform = default;

    [SerializeField, Tooltip("Multiplier for the speed of the cursor.")]
    private float cursorSpeed = 1000;

    /// <summary>
    /// Kept clear of every screen edge in pixels: on a 1920-wide screen with padding 50, the
    /// cursor's x stays between 50 and 1870.
    /// </summary>
    [SerializeField, Tooltip("Padding to add to the edges of the screen, used to avoid having the cursor image cut off.")]
    private float padding = 50;

    [SerializeField, Tooltip("Reference to the canvas to get it's render mode.")]
    private new Canvas canvas = default;

    [SerializeField, Tooltip("Reference to the canvas transform to convert screen space coordinates to rect transform coordinates.")]
    private RectTransform canvasRectTransform = default;

    /// <summary>
    /// Starts empty so that the first scheme reported, mouse or gamepad, always counts as a change.
    /// </summary>
    private string previousControlScheme = "";
    /// <summary>
    /// Last A button state written to the virtual mouse. The left button is only rewritten when the
    /// A button changes.
    /// </summary>
    private bool previousMouseState;

    public Mouse virtualMouse;
    private Mouse currentMouse = default;
    private Camera mainCamera = default;

    private const string gamepadScheme = "Gamepad";
    private const string mouseScheme = "Keyboard&Mouse";

    /// <summary>
    /// While true, UpdateMotion leaves the virtual mouse alone. Set by hideCursor and cleared by
    /// showCursor or by switching to the mouse scheme.
    /// </summary>
    public bool hiddenCursor = false;
    private Vector2 lastCursorLocation;

    public bool disableVirtualCursor = false;

    private void OnEnable()
    {
        // get a reference to the main camera
        mainCamera = Camera.main;

        // set the current mouse
        currentMouse = Mouse.current;

        // check if is a virtual mouse assign
        if (virtualMouse == null)
        {
            // add a reference to the device, if not already created
            virtualMouse = (Mouse)InputSystem.AddDevice("VirtualMouse");
        }
        else if (!virtualMouse.added)
        {
            // add the virtual mouse device to the inputSystem, if it is not yet added
            InputSystem.AddDevice(virtualMouse);
        }

        // pair the device to the user, so bindings will trigger on mouse actions
        InputUser.PerformPairingWithDevice(virtualMouse, playerInput.user);

        // The virtual mouse starts where the cursor image was left, not at the device's default
        // position.
        if (cursorTransform != null)
        {
            // get the position of the cursor image within the canvas,
            // before the image of the mouse is assigned to be controlled by the virtual mouse
            Vector2 position = cursorTransform.anchoredPosition;

            // set the position of the mouse to be that of the image,
            // so the position of the mouse is set to the previous cursor position
            InputState.Change(virtualMouse.position, position);
        }

        // assign the UpdateMotion method to be called after the input system has updated
        InputSystem.onAfterUpdate += UpdateMotion;

        // method to listen to changes in control schemes
        playerInput.onControlsChanged += OnControlsChanged;

        // Link the virtual mouse on the main scene
        ReferenceManager.instance.gamepadCursor = this;
        // Publishes this cursor and its PlayerInput so other components can reach them through
        // ReferenceManager.
        ReferenceManager.instance.playerInput = playerInput;
    }

    void OnDestroy()
    {
        ReferenceManager.instance.gamepadCursor = null;
    }

    /// <summary>
    /// Only the device is removed; the Mouse object stays in virtualMouse, so the next OnEnable
    /// re-adds the same device instead of creating another.
    /// </summary>
    private void OnDisable()
    {
        // determine if the input device has been added
        if (virtualMouse != null && virtualMouse.added)
        {
            // remove the device from the input system
            InputSystem.RemoveDevice(virtualMouse);
        }

        // unregister the UpdateMotion method 
        InputSystem.onAfterUpdate -= UpdateMotion;
        // Unsubscribed here so a disabled component is not driven by input updates or scheme
        // changes.
        playerInput.onControlsChanged -= OnControlsChanged;
    }

    /// <summary>
    /// Handles the movement of the cursor device to be synchronized with the game pad.
    /// </summary>
    private void UpdateMotion()
    {
        // do nothing if the mouse or gamepad is missing
        if (virtualMouse == null || Gamepad.current == null || hiddenCursor || disableVirtualCursor)

            return;

        // retrieve the value of the left stick
        Vector2 stickValue = Gamepad.current.leftStick.ReadValue();

        // adjust value relative to time and speed
        stickValue *= cursorSpeed * Time.unscaledDeltaTime;

        // get current location of the mouse, using the new input system functionality
        Vector2 currentPosition = virtualMouse.position.ReadValue();

        // adjust mouse location by adding and restricting to the screen
        Vector2 newPosition = currentPosition + stickValue;
        // Movement per frame is stick times speed times unscaled delta: a full right stick at
        // speed 1000 and 0.016 s moves 16 pixels, even while time is paused.
        newPosition.x = Mathf.Clamp(newPosition.x, padding, Screen.width - padding);
        newPosition.y = Mathf.Clamp(newPosition.y, padding, Screen.height - padding);

        // apply position to the virtual mouse
        InputState.Change(virtualMouse.position, newPosition);
        // Delta is the stick movement before clamping, so consumers of pointer delta see motion
        // even when the position is held at an edge.
        InputState.Change(virtualMouse.delta, stickValue);

        // check if the a button on the gamepad is pressed, it acts as the left mouse button
        bool aButtonIsPressed = Gamepad.current.aButton.IsPressed();
        // check if the button state has changed
        if (previousMouseState != aButtonIsPressed)
        {
            // get the new copy of the state
            MouseState mouseState;
            // The full state is copied so only the left button changes and the position written
            // above is kept.
            virtualMouse.CopyState(out mouseState);

            // update the mouse state
            mouseState.WithButton(MouseButton.Left, aButtonIsPressed);
            InputState.Change(virtualMouse, mouseState);

            // update the previous mouse button to the new state of the mouse button
            previousMouseState = aButtonIsPressed;
        }

        // use the new position to move the cursor on the canvas
        AnchorCursor(newPosition);
    }

    /// <summary>
    /// Converts a screen point into the canvas's local space. Overlay canvases take a null camera;
    /// other render modes use the camera captured in OnEnable.
    /// </summary>
    private void AnchorCursor(Vector2 position)
    {
        Vector2 anchoredPosition;

        // convert the screen space coordinates to local canvas position
        // depending on the render type of the canvas, the camera should either be assigned or null
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, position, (canvas.renderMode == RenderMode.ScreenSpaceOverlay) ? null : mainCamera, out anchoredPosition);

        // Update the cursor position
        cursorTransform.anchoredPosition = anchoredPosition;
    }

    // Hiding the cursor

    /// <summary>
    /// Listens for control schemes changes and handles the switching between mouse and cursor.
    /// </summary>
    /// <param name="input">The new control scheme.</param>
    private void OnControlsChanged(PlayerInput input)
    {
        // check if the new scheme is a mouse and is not equal to the previous scheme
        if (playerInput.currentControlScheme == mouseScheme && previousControlScheme != mouseScheme)
        {
            // disable the cursor image box
            cursorTransform.gameObject.SetActive(false);

            // Enable the native cursor image from displaying in the screen of the game
            Cursor.visible = true;

            // retrieve the position of the virtual cursor box.  put that location into the native mouses location
            if (currentMouse != null)
            {
                // A hidden virtual mouse sits at (0,0), so the native pointer goes to the location
                // saved by hideCursor instead.
                if (hiddenCursor)
                {
                    hiddenCursor = false;
                    currentMouse.WarpCursorPosition(lastCursorLocation);
                }
                else
                {
                    // The native pointer takes over where the virtual cursor was, so switching
                    // does not make the pointer jump.
                    currentMouse.WarpCursorPosition(virtualMouse.position.ReadValue());
                }
            }

            // Recorded so repeated notifications for the same scheme do not warp the pointer
            // again.
            previousControlScheme = mouseScheme;
        }
        else if (playerInput.currentControlScheme == gamepadScheme && previousControlScheme != gamepadScheme)
        {
            // enable the virtual mouse box
            cursorTransform.gameObject.SetActive(true);

            // disable the system cursor
            Cursor.visible = false;

            // With the virtual cursor disabled, the virtual mouse and its image are parked at
            // (0,0) instead of following the native pointer.
            if (!disableVirtualCursor)
            {
                // retrieve the position of the native mouse.
                if (currentMouse != null)
                {
                    // The virtual cursor continues from the native pointer's current screen
                    // position.
                    InputState.Change(virtualMouse.position, currentMouse.position.ReadValue());
                    AnchorCursor(currentMouse.position.ReadValue());
                }
            }
            else
            {
                InputState.Change(virtualMouse.position, new Vector2(0, 0));
                AnchorCursor(new Vector2(0, 0));
            }

            previousControlScheme = gamepadScheme;
        }
    }

    /// <summary>
    /// Moves the virtual cursor onto the object's screen position when the gamepad scheme is
    /// active. Returns false only when the cursor is already exactly there; returns true otherwise,
    /// including under the mouse scheme, where nothing moves.
    /// </summary>
    public bool warpMouseToObject(GameObject go)
    {
        // Only add position if using gamepad.  otherwise, the mouse should set the cursor
        if (playerInput.currentControlScheme == gamepadScheme)
        {
            Vector2 targetPos = mainCamera.WorldToScreenPoint(go.transform.position);
            
            // The stick value is always zero here, so the warp is written with a zero delta.
            Vector2 stickValue = new Vector2(0,0);

            // adjust value relative to time and speed
            stickValue *= cursorSpeed * Time.deltaTime;

            if (virtualMouse.position.ReadValue() == targetPos)
            {
                return false;
            }

            InputState.Change(virtualMouse.position, targetPos);
            InputState.Change(virtualMouse.delta, stickValue);
            AnchorCursor(targetPos);
        }
        return true;
    }

    /// <summary>
    /// Saves the virtual mouse position and parks it at (0,0). UpdateMotion skips while hidden, so
    /// it stays there. Calling it again while hidden keeps the first saved location. The cursor
    /// image is not moved here.
    /// </summary>
    public void hideCursor()
    {
        if (hiddenCursor)
        {
            return;
        }
        hiddenCursor = true;
        lastCursorLocation = virtualMouse.position.ReadValue();
        InputState.Change(virtualMouse.position, new Vector2(0, 0));
    }

    /// <summary>
    /// Restores the position saved by hideCursor. The image follows on the next UpdateMotion,
    /// through AnchorCursor.
    /// </summary>
    public void showCursor()
    {
        if (!hiddenCursor)
        {
            return;
        }
        hiddenCursor = false;
        InputState.Change(virtualMouse.position, lastCursorLocation);
    }
}
