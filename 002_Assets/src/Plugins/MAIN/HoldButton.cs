/*
 * Hold-to-confirm button: while the pointer is held, Update grows currentValue toward 100 and the
 * image fill follows it; on release it drains back toward 0. Reaching 100 sets clicked, which
 * stops all further Update work until OnEnable resets the state, and fire plays a short blink and
 * invokes buttonClickedEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Used for holding a button for a time to confirm an action
/// </summary>
public class HoldButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Image image;
    public float speed;
    public UnityEvent buttonHeldEvent;
    public UnityEvent buttonClickedEvent;
    public UnityEvent buttonCancelledEvent;

    private bool clicked = false;
    private bool buttonHeld = false;
    private float currentValue = 0;
    // Start is called before the first frame update
    void Start()
    {

    }

    public void OnEnable()
    {
        clicked = false;
        currentValue = 0;
        image.fillAmount = 0;
        buttonHeld = false;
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
        yield return new WaitForSeconds(0.15f);
        image.fillAmount = 100;
    }

    public void fire()
    {
        StartCoroutine(fireAnimation());
        buttonClickedEvent?.Invoke();
    }

    // Update is called once per frame
    void Update()
    {
        if (!clicked)
        {
            if (currentValue < 100 && currentValue >= 0)
            {
                if (buttonHeld)
                {
                    // A fresh press jumps straight to 20 for immediate feedback; e.g. with speed
                    // 40 the remaining 80 take two seconds of holding.
                    if (currentValue == 0)
                    {
                        currentValue = 20;
                    }
                    else
                    {
                        currentValue += speed * Time.deltaTime;
                    }
                }
                else
                {
                    currentValue -= speed * Time.deltaTime;
                }
                currentValue = Mathf.Clamp(currentValue, 0, 100);
            }
            // fillAmount uses the range 0 to 1, hence the division by 100.
            image.fillAmount = Mathf.Clamp(currentValue / 100, 0, 100);
            if (currentValue >= 100)
            {
                clicked = true;
                fire();
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The sound is given the current progress as a whole number, e.g. 0 for a fresh press.
        SoundEffectManager.instance.buttonHold((int)currentValue);
        buttonHeldEvent?.Invoke();
        buttonHeld = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // The cancel sound and event run only for a release that follows a press on this button.
        if (buttonHeld)
        {
            buttonHeld = false;
            SoundEffectManager.instance.buttonHoldStop();

            buttonCancelledEvent?.Invoke();
        }
    }
}
