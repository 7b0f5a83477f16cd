/*
 * Runs the end-turn button. It follows the game manager's card-interaction events to switch the
 * button, its text styling, the controller icon and the end-turn input action on and off, and it
 * ends the player's turn when pressed. forcedDisable and tutForceDisable stop those events from
 * turning it back on; enableButton clears only forcedDisable. Hover shows enemy target lines, and
 * the press, hover and disabled states each set their own text colour and offset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.InputSystem;


public class EndButtonAnimations : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public Image buttonPanel;

    public TextMeshProUGUI buttonText;

    /// <summary>
    /// Infinite glow loop from animateThrob, kept so it can be killed before a new one starts or
    /// when the button is re-enabled.
    /// </summary>
    Sequence throbSequence;

    GameManager gm;

    public RitualSeal ritualSeal;

    public Button button;
    public bool forcedDisable;
    public bool tutForceDisable;

    [SerializeField]
    InputActionReference endTurnAction;

    public GameObject controllerButtonIcon;

    public RectTransform buttonTextPos;

    void Start()
    {
        gm = ReferenceManager.instance.gameManager;
        gm.OnEnableCardInteract += onEnableCardInteract;
        gm.OnDisableCardInteract += onDisableCardInteract;
        button = this.gameObject.GetComponent<Button>();
    }

    public void OnDestroy()
    {
        endTurnAction.action.performed -= endTurnActionOnperformed;
    }

    public void endTurnActionOnperformed(InputAction.CallbackContext obj)
    {
        // Ignores the input while the in-game menu is open or card interactions are off;
        // endTurnButtonPressed repeats this check for clicks.
        if (ReferenceManager.instance.menuIngameManager.isShowing || gm.cardInteractionsDisabled)
        {
            return;
        }
        endTurnButtonPressed();    
    }


    public void onEnableCardInteract(object sender, System.EventArgs e)
    {

        if (forcedDisable || tutForceDisable)
        {
            return;
        }

        if (gm != null)
        {
            // When the current player's number is 1 the event is ignored and the button stays as
            // it was.
            if (gm.cellGridManager.CurrentPlayer.PlayerNumber == 1)
            {
                return;
            }
        }

        string message = LocalHelper.GetLocalizedTextInTable("end_turn", "battle_local");

        stopAnimationThrob();
        // Unlike showPanel, this also re-enables the end-turn input action so the controller
        // binding works again.
        endTurnAction.action.Enable();
        button.interactable = true;

        setButtonTextDefault();

        controllerButtonIcon.SetActive(true);

    }

    public void onDisableCardInteract(object sender, System.EventArgs e)
    {

        button.interactable = false;

        setButtonTextDisabled();

        endTurnAction.action.Disable();

        controllerButtonIcon.SetActive(false);
    }

    public void enableButton()
    {

        string message = LocalHelper.GetLocalizedTextInTable("end_turn", "battle_local");

        stopAnimationThrob();
        button.interactable = true;
        endTurnAction.action.Enable();
        // Clears a forced disable so later card-interaction events can enable the button again;
        // tutForceDisable is left as it is.
        forcedDisable = false;
        controllerButtonIcon.SetActive(true);

        setButtonTextDefault();
    }

    public void disableButton(bool forced = false)
    {
        // A call with the default argument also resets forcedDisable to false, releasing an
        // earlier forced hold.
        forcedDisable = forced;
        button.interactable = false;

        setButtonTextDisabled();

        endTurnAction.action.Disable();
        controllerButtonIcon.SetActive(false);
    }

    /// <summary>
    /// Restores only the visuals and interactability; the input action and forcedDisable stay
    /// unchanged.
    /// </summary>
    public void showPanel()
    {
        string message = LocalHelper.GetLocalizedTextInTable("end_turn", "battle_local");

        stopAnimationThrob();
        button.interactable = true;

        controllerButtonIcon.SetActive(true);

        setButtonTextDefault();
    }

    public void hidePanel()
    {
        button.interactable = false;

        controllerButtonIcon.SetActive(false);

        setButtonTextDisabled();

    }

    public void endTurnButtonPressed()
    {
        // The input action stays enabled after hidePanel, so this check is what stops a second
        // press from ending the turn twice.
        if (!button.interactable)
        {
            return;
        }

        if (ReferenceManager.instance.menuIngameManager.isShowing || gm.cardInteractionsDisabled)
        {
            return;
        }

        // The undo button is hidden and any selected action cancelled before the turn ends. A
        // default CallbackContext is passed because no input event exists here.
        gm.hideUndoButton();
        gm.cancelActionOnperformed(new InputAction.CallbackContext());
        gm.endTurnManager.playerEndTurn();
        hidePanel();
        ritualSeal.sealDown();
        SoundEffectManager.instance.endTurnButton();

        controllerButtonIcon.SetActive(false);

    }


    public void animateThrob()
    {
        throbSequence?.Kill();
        throbSequence = DOTween.Sequence();
        // Glow goes from 1 to 2.2 over 0.5 s and back, looping forever (Yoyo, -1 loops), after a
        // 0.25 s delay.
        throbSequence.Append(DOTween.To(x => GetComponent<Image>().material.SetFloat("_GlowGlobal", x), 1f, 2.2f, .5f)).SetDelay(.25f).SetLoops(-1, LoopType.Yoyo);
    }

    public void stopAnimationThrob()
    {
        throbSequence.Kill();
        // Resets the glow to its resting value of 1 so a stopped pulse doesn't freeze midway.
        GetComponent<Image>().material.SetFloat("_GlowGlobal", 1f);
    }

    void Update()
    {
        
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hovering a disabled button shows no target lines and keeps the disabled text.
        if (!button.interactable)
        {
            return;
        }
        
        
        List<TbsFramework.Units.Unit> enemies = ReferenceManager.instance.cellGrid.GetPlayerEnemyUnits();
        foreach (TbsFramework.Units.Unit enemy in enemies)
        {
            enemy.gameObject.GetComponent<DeclareTargetIntent>().showLine(true);
        }

        setButtonTextHover();
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        // Lines are hidden even when the button is disabled, so lines shown before a disable still
        // get cleared; text is reset only if the button is still interactable.
        List<TbsFramework.Units.Unit> enemies = ReferenceManager.instance.cellGrid.GetPlayerEnemyUnits();
        foreach (TbsFramework.Units.Unit enemy in enemies)
        {
            enemy.gameObject.GetComponent<DeclareTargetIntent>().hideLine();
        }

        if (button.interactable)
        {
            setButtonTextDefault();
        }

    }

    public void setButtonTextDefault()
    {
        Color outColor;
        ColorUtility.TryParseHtmlString("#160D18", out outColor);
        buttonText.color = outColor;
        // Default and hover share one offset. Pressed and disabled use (12.2, -3.4), which sits
        // 1.5 units lower and 0.3 further left to look pushed in.
        buttonTextPos.anchoredPosition =new Vector2(12.5f, -1.9f); 
    }

    public void setButtonTextHover()
    {
        Color outColor;
        ColorUtility.TryParseHtmlString("#988D78", out outColor);
        buttonText.color = outColor;
        buttonTextPos.anchoredPosition = new Vector2(12.5f, -1.9f);
    }

    public void setButtonTextPressed()
    {
        Color outColor;
        ColorUtility.TryParseHtmlString("#965C2A", out outColor);
        buttonText.color = outColor;
        buttonTextPos.anchoredPosition = new Vector2(12.2f, -3.4f);
    }

    public void setButtonTextDisabled()
    {
        Color outColor;
        ColorUtility.TryParseHtmlString("#2C1421", out outColor);
        buttonText.color = outColor;
        buttonTextPos.anchoredPosition = new Vector2(12.2f, -3.4f);
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        if (!button.interactable)
        {
            return;
        }
        // Pressed styling lasts only while the pointer is held; OnPointerUp puts back the default
        // look.
        setButtonTextPressed();
        
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (!button.interactable)
        {
            return;
        }
        setButtonTextDefault();
    }

}
