/*
 * While enabled, this component scrolls a scroll view with the gamepad right stick after every
 * input system update. Each frame it also makes itself the event system's first and current
 * selection. Enabling resets the view to the top.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class ForceNavigationSelected : MonoBehaviour
{
    public ScrollRect scrollview;
    public float cursorSpeed = 0.1f;
    void Start()
    {
        
    }
    public void OnEnable()
    {
        scrollview.verticalNormalizedPosition = 1;

        // The handler is added here and removed in OnDisable, so scrolling only runs while the
        // object is enabled.
        InputSystem.onAfterUpdate += UpdateMotion;
    }
    public void OnDisable()
    {
        InputSystem.onAfterUpdate -= UpdateMotion;
    }
    private void UpdateMotion()
    {
        if (Gamepad.current == null)
            return;

        // Read the value of the right stick.
        var stickValue = Gamepad.current.rightStick.ReadValue();
        // Stick values below 0.02 are treated as a dead zone and ignored.
        if (Mathf.Abs(stickValue.y) < 0.02)
            return;

        // Example: with the stick fully up (y = 1), speed 0.1 and a 0.016 s frame, the step is
        // 0.0016. Pushing up moves toward the top at 1, and the result is clamped to 0..1.
        stickValue *= cursorSpeed * Time.deltaTime;
        Debug.Log(stickValue.y);
        scrollview.verticalNormalizedPosition = Mathf.Clamp(stickValue.y +scrollview.verticalNormalizedPosition,0,1);
    }
    void Update()
    {
        // This is to make the event system select itself
        if (EventSystem.current.firstSelectedGameObject != gameObject)
        {
            EventSystem.current.firstSelectedGameObject = gameObject;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}
