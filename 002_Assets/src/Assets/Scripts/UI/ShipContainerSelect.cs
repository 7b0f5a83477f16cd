/*
 * Handles pointer input on one ship entry. Hover raises shipMouseEnter and sets the glow to 23.
 * Leaving raises shipMouseExit and, unless the entry is clicked, drops the glow to 1 and resets
 * the progress fill. In clickMode, a non-right press raises the fill to 0.66, and a non-right
 * release still inside the entry raises shipClicked, resets the fill and flashes the glow. With
 * selectOnce the first such click sets clicked, after which presses and releases no longer act.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShipContainerSelect : MonoBehaviour,
                            IPointerEnterHandler,
                            IPointerExitHandler,
                            IPointerDownHandler,
                            IPointerUpHandler
{

    public event System.EventHandler shipClicked;
    public event System.EventHandler shipMouseEnter;
    public event System.EventHandler shipMouseExit;
    public Renderer cardProgressRend;
    public bool clicked;
    public bool mouseInside;
    public ShipDetails shipDetails;
    public bool selectOnce;



    float selectProgress = -0.51f;
    public float selectProgressFillSpeed = 0.1f;
    bool mouseIsDown = false;
    public bool clickMode = false;

    public Image glowSprite;

    public GameObject parent;

    public int shipSaveID;

    // Start is called before the first frame update
    void Start()
    {

        if (glowSprite == null)
        {
            return;
        }

        
        // Gives this entry its own copy of the material, so glow changes do not affect other
        // objects sharing the original.
        glowSprite.material = new Material(glowSprite.material);

    }

    // Update is called once per frame
    void Update()
    {


    }

    //mouse hover
    public void OnPointerEnter(PointerEventData eventData)
    {

        // Hover is ignored while the component is disabled.
        if (!this.enabled)
        {
            return;
        }

        shipMouseEnter?.Invoke(this, System.EventArgs.Empty);
        mouseInside = true;
        if (glowSprite != null)
            glowSprite.materialForRendering.SetFloat("_GlowGlobal", 23f);

    }

    //mouse off
    public void OnPointerExit(PointerEventData eventData)
    {
        if (!this.enabled)
        {
            return;
        }

        this.shipMouseExit?.Invoke(this, System.EventArgs.Empty);
        mouseInside = false;
        if (glowSprite != null && !clicked)
            glowSprite.materialForRendering.SetFloat("_GlowGlobal",1f);

        // A clicked entry keeps its fill state after the pointer leaves.
        if (!clicked)
            cardProgressRend.material.SetFloat("_FillRate", -0.66f);
    }


    //mouse pressed
    public void OnPointerDown(PointerEventData eventData)
    {
        // A right-button press is ignored entirely and does not even set mouseIsDown.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            return;
        }
        mouseIsDown = true;
        if (clickMode && !clicked)
        {
            cardProgressRend.material.SetFloat("_FillRate", 0.66f);
        }

    }

    //mouse released
    public void OnPointerUp(PointerEventData eventData)
    {
        mouseIsDown = false;
        // mouseIsDown is cleared for any button, but a right-button release, or a release after
        // the pointer has left, raises nothing, so dragging off the entry cancels the click.
        if (eventData.button == PointerEventData.InputButton.Right || mouseInside == false)
        {
            return;
        }

        if (clickMode && !clicked)
        {
            // clicked is set before the event is raised, so handlers already see it as true.
            if (this.selectOnce)
            {
                this.clicked = true;
            }
            this.shipClicked?.Invoke(this, System.EventArgs.Empty);
            cardProgressRend.material.SetFloat("_FillRate", -0.66f);

            if (glowSprite != null)
                StartCoroutine(animateGlow());
        }

    }

    /// <summary>
    /// Flashes the glow dim and bright twice in 0.1 s steps, 0.4 s in all, and always ends dim even
    /// if the pointer is still over the entry.
    /// </summary>
    IEnumerator animateGlow()
    {
        glowSprite.materialForRendering.SetFloat("_GlowGlobal", 1f);
        yield return new WaitForSeconds(0.1f);
        glowSprite.materialForRendering.SetFloat("_GlowGlobal", 23f);
        yield return new WaitForSeconds(0.1f);
        glowSprite.materialForRendering.SetFloat("_GlowGlobal", 1f);
        yield return new WaitForSeconds(0.1f);
        glowSprite.materialForRendering.SetFloat("_GlowGlobal", 23f);
        yield return new WaitForSeconds(0.1f);
        glowSprite.materialForRendering.SetFloat("_GlowGlobal", 1f);
    }

}
