/*
 * Makes a selectable container respond to mouse and gamepad, raising containerClicked when it is
 * chosen. Pointer enter and exit raise their own events and toggle the background outline keyword
 * and the animator's Open flag. In click mode a press shows the fill and a release inside
 * confirms; in hold mode Update fills the _FillRate shader value while the left button is held.
 * The clicked flag latches after a choice and blocks further hover and confirmation until
 * resetState or OnDisable clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class ContainerSelect : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
    IPointerUpHandler, ISelectHandler, IDeselectHandler
{
    public Renderer cardProgressRend;


    public event EventHandler containerClicked;
    public event EventHandler containerMouseEnter;
    public event EventHandler containerMouseExit;
    public bool clicked;
    public bool mouseInside;
    /// <summary>
    /// -0.51 is the empty end of the hold-fill range and 0.51 the full end; resetState and the
    /// drain in Update use the same lower bound.
    /// </summary>
    private float selectProgress = -0.51f;
    public float selectProgressFillSpeed = 0.2f;
    public float matFillMax = 0.66f;

    public Animator animator;
    public GameObject highlight;
    public int id;
    public SpriteRenderer background;
    private bool mouseIsDown;
    public bool clickMode;

    [SerializeField] private InputActionReference selectNext;

    // Start is called before the first frame update
    void Start()
    {
        // Start forces click mode, so the hold-to-fill path in Update runs only if other code
        // later clears clickMode.
        clickMode = true;
        if (selectNext != null)
        {
            selectNext.action.Enable();
            // Every container subscribes to the same action, and ActionOnperformed lets only the
            // EventSystem's current selection react.
            selectNext.action.performed += ActionOnperformed;
        }
    }

    public void OnDestroy()
    {
        if (selectNext != null)
        {
            selectNext.action.performed -= ActionOnperformed;
        }
    }

    private void ActionOnperformed(InputAction.CallbackContext obj)
    {
        if (EventSystem.current.currentSelectedGameObject == gameObject)
        {
            action();
        }
    }

    public void resetState()
    {
        clicked = false;
        mouseInside = false;
        gameObject.SetActive(true);
        this.selectProgress = -0.51f;
        this.cardProgressRend.material.SetFloat("_FillRate", selectProgress);
    }

    public void disableInteraction()
    {
        clicked = true;
    }
    // Update is called once per frame
    void Update()
    {
        if (!clicked && !clickMode)
        {
            if (mouseInside && Input.GetMouseButton(0))
            {
                // In hold mode, filling the whole range at a fill speed of 0.2 per second takes
                // (0.51 - -0.51) / 0.2 = 5.1 seconds of holding. Releasing or leaving drains the
                // fill at the same rate.
                if (selectProgress >= 0.51f)
                {
                    action();
                }
                else
                {
                    selectProgress += Time.deltaTime * selectProgressFillSpeed;
                    this.cardProgressRend.material.SetFloat("_FillRate", selectProgress);
                }
            }
            else
            {
                if (selectProgress > -0.51f)
                {
                    selectProgress -= Time.deltaTime * selectProgressFillSpeed;
                    this.cardProgressRend.material.SetFloat("_FillRate", selectProgress);
                }
            }
        }
    }

    public void action()
    {
        // action confirms for the gamepad and hold mode. It flickers the background and plays the
        // fill animation before raising containerClicked; the click-mode release in OnPointerUp
        // raises the event without these.
        background.GetComponent<FlickerHighlightOnSelection>().flicker();
        StartCoroutine(selectedAnimation());
        clicked = true;
        containerClicked?.Invoke(this, EventArgs.Empty);
    }

    IEnumerator selectedAnimation()
    {
        this.cardProgressRend.material.SetFloat("_FillRate", matFillMax);
        yield return 0.2f;
        this.cardProgressRend.material.SetFloat("_FillRate", -0.66f);
        cardProgressRend.gameObject.SetActive(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!enabled || clicked)
        {
            return;
        }
        containerMouseEnter?.Invoke(this, EventArgs.Empty);
        background.material.EnableKeyword("OUTBASE_ON");
        mouseInside = true;
        animator.SetBool("Open", true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!enabled || clicked)
        {
            return;
        }
        containerMouseExit?.Invoke(this, EventArgs.Empty);
        background.material.DisableKeyword("OUTBASE_ON");
        mouseInside = false;
        animator.SetBool("Open", false);
        if (!clicked)
        {
            this.cardProgressRend.material.SetFloat("_FillRate", -0.66f);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            return;
        }
        mouseIsDown = true;
        if (clickMode && !clicked)
        {
            this.cardProgressRend.material.SetFloat("_FillRate", matFillMax);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        mouseIsDown = false;
        // A release outside the container, or with the right button, cancels the click instead of
        // confirming it.
        if (eventData.button == PointerEventData.InputButton.Right || !mouseInside)
        {
            return;
        }
        if (clickMode && !clicked)
        {
            clicked = true;
            containerClicked?.Invoke(this, EventArgs.Empty);
            this.cardProgressRend.material.SetFloat("_FillRate", -0.66f);
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        // Selection outlines show only for gamepad users; with the mouse, hovering drives the
        // outline.
        if (ReferenceManager.instance.playerInput.currentControlScheme != "Gamepad")
        {
            return;
        }
        background.material.EnableKeyword("OUTBASE_ON");
    }

    public void OnDeselect(BaseEventData eventData)
    {
        background.material.DisableKeyword("OUTBASE_ON");
    }

    public void OnDisable()
    {
        // Disabling resets the latch and the visuals, so the container can be clicked again when
        // re-enabled.
        clicked = false;
        background.material.DisableKeyword("OUTBASE_ON");
        this.cardProgressRend.material.SetFloat("_FillRate", -0.66f);
        mouseInside = false;
        mouseIsDown = false;
    }
}
