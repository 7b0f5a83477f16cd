/*
 * Keeps one persistent record of whether the player is using keyboard and mouse or a gamepad, and
 * switches it when a performed input action comes from the other kind of device. Each switch sets
 * cursor visibility and raises OnGameDeviceChanged for listeners. It also subscribes to
 * NavigationManager's scene-transition event.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using LoadSceneMode = UnityEngine.SceneManagement.LoadSceneMode;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

public class GameInputManager : MonoBehaviour
{
    public enum GameDevice
    {
        KeyboardMouse,
        Gamepad,
    }

    public GameDevice activeGameDevice;

    public static GameInputManager Instance { get; private set; }
    public EventHandler OnGameDeviceChanged;
    bool skipTrans = false;
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        // Unparenting is needed because DontDestroyOnLoad only applies to root GameObjects.
        transform.parent = null;
        DontDestroyOnLoad(gameObject);

        InputSystem.onActionChange += InputSystemOnonActionChange;

        // Starts in Gamepad mode if any gamepad is connected at startup; otherwise the field keeps
        // its serialized value.
        if (Gamepad.all.Count > 0 )
        {
            ChangeActiveGameDevice(GameDevice.Gamepad);
        }

    }

    public GameDevice getActiveGameDevice()
    {
        return activeGameDevice;
    }

    private void InputSystemOnonActionChange(object obj, InputActionChange change)
    {
        if (change == InputActionChange.ActionPerformed && obj is InputAction action)
        {
            var deviceName = action.activeControl.device.displayName;
            if (deviceName == "VirtualMouse")
            {
                // ignore virtual mouse events
                return;
            }

            if (action.activeControl.device is Gamepad)
            {

                if (activeGameDevice != GameDevice.Gamepad)
                {
                    ChangeActiveGameDevice(GameDevice.Gamepad);
                }
            }
            else if (activeGameDevice != GameDevice.KeyboardMouse && action.name != "Point")
            {
                ChangeActiveGameDevice(GameDevice.KeyboardMouse);
            }

        }
    }

    void ChangeActiveGameDevice(GameDevice activeGameDevice)
    {
        this.activeGameDevice = activeGameDevice;
        // The cursor is shown only in keyboard-and-mouse mode. The event fires on every call
        // without any comparison to the previous device.
        Cursor.visible = (activeGameDevice == GameDevice.KeyboardMouse);
        OnGameDeviceChanged?.Invoke(this, EventArgs.Empty);
    }



    void Start()
    {
        NavigationManager.instance.OnSceneTransition += OnSceneTransition;
    }

    private void OnSceneTransition(object sender, SceneLoadedEventArgs e)
    {
        skipTrans = true;
    }

    // Update is called once per frame
    void Update()
    {
    }

}
