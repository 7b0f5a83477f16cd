/*
 * Implements a hold-to-confirm button driven by one input action. Performing the action marks the
 * button held and raises buttonHeldEvent; cancelling it raises buttonCancelledEvent. Update fills
 * the image toward 100 while the button is held and drains it otherwise. Reaching 100 calls fire,
 * which blinks the image and raises buttonClickedEvent. OnEnable and OnDisable subscribe,
 * unsubscribe and reset all state, so each activation starts empty.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Events;
using UnityEngine.UI;

public class ControllerButton : MonoBehaviour
{
    public float speed;
    public Image image;
    public bool clickMode;

    public bool multiClick;

    [SerializeField]
    private InputActionReference inputAction;

    public UnityEvent buttonHeldEvent;
    public UnityEvent buttonClickedEvent;
    public UnityEvent buttonCancelledEvent;

    private bool clicked;
    private bool buttonHeld;

    public bool workInIngameMenu;
    // Start is called before the first frame update
    void Start()
    {


    }

    public void OnEnable()
    {
        inputAction.action.Enable();
        inputAction.action.performed += ActionOnperformed;;
        inputAction.action.canceled += ActionOncanceled;
        clicked = false;
        currentValue = 0f;
        image.fillAmount = 0;
        buttonHeld = false;
    }

    public void OnDisable()
    {
        inputAction.action.performed -= ActionOnperformed;
        inputAction.action.canceled -= ActionOncanceled;
        clicked = false;
        currentValue = 0f;
        image.fillAmount = 0;
        buttonHeld = false;
    }

    private void ActionOncanceled(InputAction.CallbackContext obj)
    {
        if (buttonHeld)
        {
            buttonHeld = false;
            buttonCancelledEvent?.Invoke();
        }
    }

    private void ActionOnperformed(InputAction.CallbackContext obj)
    {
        MenuIngameManager menuIngameManager = ReferenceManager.instance.menuIngameManager;
        // While the in-game menu is open, presses are ignored unless workInIngameMenu is set.
        if (menuIngameManager == null || !menuIngameManager.isShowing || workInIngameMenu)
        {
            buttonHeldEvent?.Invoke();
             buttonHeld = true;
        }
    }

    public void fire()
    {
        StartCoroutine(fireAnimation());
        buttonClickedEvent?.Invoke();
    }

    IEnumerator fireAnimation()
    {
        yield return new WaitForSeconds(0.05f);
        image.fillAmount = 0;
        yield return new WaitForSeconds(0.05f);
        image.fillAmount = 100;
        yield return new WaitForSeconds(0.05f);
        image.fillAmount = 0;
        yield return new WaitForSeconds(0.05f);
        image.fillAmount = 100;
        yield return new WaitForSeconds(0.05f);
        image.fillAmount = 0;
        if (!multiClick)
        {
            yield return new WaitForSeconds(0.15f);
            image.fillAmount = 100;
        }
    }

    private float currentValue;

    // Update is called once per frame
    void Update()
    {
        if (!clicked )
        {
            if (currentValue < 100f && currentValue >= 0f)
            {
                if (buttonHeld)
                {
                    if (currentValue == 0)
                    {
                        // The first held frame jumps to 20 so the bar shows at once; e.g. with
                        // speed 80 the rest of the bar takes (100 - 20) / 80 = 1 second.
                        currentValue = 20;
                    }
                    else
                    {
                        // Unscaled time keeps the fill moving even when the game's time scale is
                        // zero.
                        currentValue += speed * Time.unscaledDeltaTime;
                    }

                    if (clickMode)
                    {
                        // Click mode confirms on the first held frame instead of waiting for the
                        // fill.
                        currentValue = 100f;
                        buttonHeld = false;
                    }
                }
                else
                {
                    currentValue -= speed * Time.unscaledDeltaTime;
                }

                currentValue = Mathf.Clamp(currentValue, 0, 100f);
            }

            image.fillAmount = Mathf.Clamp(currentValue / 100f, 0f, 100f);
            // Without multiClick the button latches clicked and fires once until it is re-enabled.
            // With multiClick it resets to 0 and, if still held, refills from 20 and fires again.
            if (currentValue >= 100)
            {
                if (!multiClick)
                {
                    clicked = true;
                }
                else
                {
                    currentValue = 0;
                }

                fire();
            }
        }
    }
}
