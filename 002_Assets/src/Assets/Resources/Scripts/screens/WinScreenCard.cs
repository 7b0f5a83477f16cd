/*
 * A reward card reacts to the pointer. Entering plays the hover sound and shows the highlight,
 * leaving hides it, and releasing any button but the right one takes the card. Taking it sets
 * selected, adds the card to the ritual deck or the initial deck according to the screen's
 * ritualCardMode, and raises OnCardSelected. Entering and releasing do nothing while the component
 * is disabled, the card is already selected, or cardScreen is unset.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

// A card offered on a reward screen (CardScreen) or shown on the unlocks screen. Enabled by the screen;
// a click while enabled takes the card: it joins the player's deck and the screen hears OnCardSelected.
public class WinScreenCard : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
    public CardDepleteAnim cardDepleteAnim;
    public PreviewCard previewCard;
    public GameManager gm;
    public CardScreen cardScreen;
    public int id;
    public bool selected;

    public event EventHandler OnCardSelected;

    void Awake()
    {
        if (cardDepleteAnim == null)
        {
            cardDepleteAnim = GetComponent<CardDepleteAnim>();
        }
        if (previewCard == null)
        {
            previewCard = GetComponent<PreviewCard>();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!enabled || selected || cardScreen == null)
        {
            return;
        }
        SoundEffectManager.instance.uiButtonHover();
        if (previewCard != null && previewCard.cardHighlight != null)
        {
            previewCard.cardHighlight.SetActive(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Hides the highlight with no checks, so it cannot stay on when the card is selected or
        // disabled while hovered.
        if (previewCard != null && previewCard.cardHighlight != null)
        {
            previewCard.cardHighlight.SetActive(false);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Besides this card's own state, the screen's cardSelectedAlready flag also blocks taking
        // it.
        if (!enabled || selected || cardScreen == null || cardScreen.cardSelectedAlready)
        {
            return;
        }
        // A null eventData is not a right-click, so it still takes the card.
        if (eventData != null && eventData.button == PointerEventData.InputButton.Right)
        {
            return;
        }
        // Set before the deck change, so a second release cannot add the card again, even when no
        // Card or CardManager is found and nothing is added.
        selected = true;
        Card card = GetComponent<Card>();
        CardManager cardManager = ReferenceManager.instance.cardManager;
        if (cardManager != null && card != null)
        {
            if (cardScreen.ritualCardMode)
            {
                cardManager.ritualDeck.Add(card);
            }
            else
            {
                cardManager.addCardToInitalDeck(card);
            }
        }
        OnCardSelected?.Invoke(this, EventArgs.Empty);
    }
}
