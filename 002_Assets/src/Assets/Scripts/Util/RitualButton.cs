/*
 * Handles the on-screen ritual button. Hovering lifts the seal's chosen ritual card onto
 * cardFloatAnchor and shelves it as a preview. Leaving puts the card back at the game manager's
 * hidden location. Clicking summons the ritual card through GameManager, breaks the button's
 * animation and tells the RitualSeal that the ritual is used. Every action is guarded by
 * buttonActive.
 */
using TbsFramework.Grid;
using UnityEngine;
using UnityEngine.EventSystems;

public class RitualButton : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Animator animator;
    public bool buttonActive = true;
    public GameManager gameManager;
    public RitualSeal ritualSeal;
    public CardDisplayController cardDisplayController;
    public GameObject cardFloatAnchor;
    public GameObject description;
    // Start is called before the first frame update
    void Start()
    {
        // The animator is enabled only when buttonActive is true after this check;
        // cardDisplayController is then taken from ReferenceManager, replacing any value set in
        // the Inspector.
        if (gameManager.cardManager.ritualDeck.Count > 0) buttonActive = true; 
        if (buttonActive) animator.enabled = true;
        cardDisplayController = ReferenceManager.instance.cardDisplayController;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        highlightButton();
    }

    public void highlightButton()
    {
        if (!buttonActive) return;
        animator.SetBool("Hovering",true);
        SoundEffectManager.instance.ritualCardButtonHover();
        // The card is moved to the anchor before it is shelved there, and interactions are
        // disabled so the preview cannot be played as a normal card.
        ritualSeal.rituaCard.transform.position = cardFloatAnchor.transform.position;
        ritualSeal.rituaCard.disableInteractability();
        ritualSeal.rituaCard.GetComponent<CardShelved>().shelveIt(cardFloatAnchor, 4);
    }

    
    
    public void OnPointerDown(PointerEventData eventData)
    {
        buttonClicked();
    }

    public void buttonClicked()
    {
        if (ReferenceManager.instance.menuIngameManager.isShowing ||
            ReferenceManager.instance.gameManager.cardInteractionsDisabled) return;
        if (!buttonActive) return;
        // Clearing the flag first makes later hover and exit events return early. That is why the
        // hover cleanup is repeated here instead of being left to buttonStopHighlight.
        buttonActive = false;
        SoundEffectManager.instance.ritualCardButtonHoverStop();
        SoundEffectManager.instance.ritualCardButtonClick();
        gameManager.summonRitualCard();
        animator.SetTrigger("Broken");
        // ritualIsUsed closes and seals the RitualSeal two seconds later and stops it from drawing
        // a new ritual card each turn.
        ritualSeal.ritualIsUsed();
        ritualSeal.rituaCard.GetComponent<CardShelved>().unShelfIt();
        ritualSeal.rituaCard.transform.position = ReferenceManager.instance.gameManager.CardsHiddenLocation.transform.position;
        description.SetActive(false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        buttonStopHighlight();
    }

    public void buttonStopHighlight()
    {
        if (!buttonActive) return;
        animator.SetBool("Hovering",false);
        SoundEffectManager.instance.ritualCardButtonHoverStop();
        ritualSeal.rituaCard.GetComponent<CardShelved>().unShelfIt();
        ritualSeal.rituaCard.transform.position = ReferenceManager.instance.gameManager.CardsHiddenLocation.transform.position;
        description.SetActive(false);
    }
}
