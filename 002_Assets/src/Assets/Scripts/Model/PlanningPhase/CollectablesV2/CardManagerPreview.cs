/*
 * Drives a card shown as a collectable or shop preview rather than as a playable card.
 * enablePreviewMode disables the Card and Targeting components and moves the sorting group to the
 * UI layer. It must run first, because the enter, exit and down handlers return while
 * previewEnabled is false. In click mode, a press followed by a release inside the card raises
 * cardClicked once. Otherwise, holding the left button inside fills a progress shader until it
 * reaches 0.66, then raises cardClicked and plays the unlock animations. The clicked flag is the
 * lock that the sold-out, cannot-afford, cannot-select and disabled states set to stop further
 * selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalvoLia.CLog.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using DG.Tweening;


public class PreviewCard : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{

    public Transform cardPos;
    private GalvoLia.CLog.Core.CLogger logger;
    /// <summary>
    /// price is the base price and priceModded an adjustment; setPrice stores their sum, clamped at
    /// zero, in finalPrice.
    /// </summary>
    public int price = 5;
    public int finalPrice;
    public int priceModded = 0;
    public bool discounted = false;
    public int unDiscountedPrice = 5;

    private bool previewEnabled;
    private bool mouseInside;
    /// <summary>
    /// Fill value for the progress shader: -0.66 is empty, and Update treats 0.66 as complete.
    /// </summary>
    private float cardProgress = -0.66f;

    public Renderer cardProgressRend;
    public float cardProgressFillSpeed = 0.1f;
    /// <summary>
    /// Once true, the card ignores further selection. Selection itself sets it, as do the sold-out,
    /// cannot-afford, cannot-select and disableClick states.
    /// </summary>
    public bool clicked = false;
    public Animator cardUnlockedAnim;
    public Animator cardGleamAnim;
    public GameObject cardExhaustAnim;



    public GameObject cantAffordCard;
    public GameObject cardDisabledCard;
    public GameObject soldOutCard;
    public GameObject discountCard;
    public GameObject cardNotUnlocked;
    public GameObject cardHighlight;

    public string cardName;
    public GameObject revealCard;

    public bool playCardUnlockedAnimation = true;
    private bool mouseIsDown;

    /// <summary>
    /// Start forces this to true, so the hold-to-fill path in Update runs only if something sets it
    /// back to false after Start.
    /// </summary>
    public bool clickMode = false;
    public Card parentInstance;

    public Card card;
    public SpriteRenderer raritySprite;
    public GameObject epicParticleEffect;


    public SpriteTrail.SpriteTrail spriteTrail;

    public GameObject upgradePreviewButton;
    public GameObject upgradePreviewSprite;

    public CardUpgradePreview cardUpgradePreview;

    public int saveID = 0;

    public event EventHandler cardClicked;
    public event EventHandler cardMouseEnter;
    public event EventHandler cardMouseExit;

    // Start is called before the first frame update
    void Start()
    {
        logger = GalvoLia.Common.Patterns.Singleton<CLogManager>.Instance.GetLogger(this);
        clickMode = true;

    }

    public void enablePreviewMode()
    {

        previewEnabled = true;
        cardName = gameObject.GetComponent<Card>().getInternalID();
        card = gameObject.GetComponent<Card>();
        // Card.Start is called directly so the card's setup runs before the component is disabled
        // two lines below.
        card.Start();

        card.enabled = false;
        gameObject.GetComponent<Targeting>().enabled = false;

        GetComponent<SortingGroup>().sortingLayerName = "UI";
        GetComponent<SortingGroup>().sortingOrder = 2;

        cardExhaustAnim = transform.Find("CardExhaust").gameObject;

        cardHighlight.SetActive(false);

        if (spriteTrail != null)
        {
            spriteTrail.enabled = false;
        }
        
    }

    public void enableUpgradePreview()
    {
        // The upgrade preview button appears only for a card that is not yet upgraded, has a
        // button assigned and is not covered by the not-unlocked overlay.
        if (card.upgraded)
        {
            return;

        }

        if (upgradePreviewButton == null)
        {
            return;
        }

        if (cardNotUnlocked.activeSelf)
        {
            return;

        }


        upgradePreviewButton.SetActive(true);

    }

    public void OnDisable()
    {
        cardHighlight.SetActive(false);
    }

    public void setRevealCard()
    {
        gameObject.transform.Find("HideCard").gameObject.SetActive(true);

        // The coroutine is started by its name as a string, so the method must keep the name
        // startRevalAnimation.
        StartCoroutine("startRevalAnimation");
    }

    IEnumerator startRevalAnimation()
    {
        // The random 0.1 to 0.5 second wait staggers reveals when several cards reveal together.
        // The hide cover stays up until 0.25 seconds after the reveal animator starts.
        float delay = UnityEngine.Random.Range(0.1f, 0.5f);
        yield return new WaitForSeconds(delay);

        revealCard.SetActive(true);
        revealCard.GetComponent<Animator>().enabled = true;

        yield return new WaitForSeconds(0.25f);

        gameObject.transform.Find("HideCard").gameObject.SetActive(false);
    }

    public void setRevealCardNoDelay()
    {
        gameObject.transform.Find("HideCard").gameObject.SetActive(true);

        StartCoroutine("startRevalAnimationNoDelay");
    }

    IEnumerator startRevalAnimationNoDelay()
    {
      

        revealCard.SetActive(true);
        revealCard.GetComponent<Animator>().enabled = true;

        yield return new WaitForSeconds(0.25f);

        gameObject.transform.Find("HideCard").gameObject.SetActive(false);
    }

    public void cardExhaustedAnimation()
    {
        cardExhaustAnim.SetActive(true);
    }

    public void setCannotAfford()
    {
        // Unity's overloaded equality makes this true for a destroyed component, so a call after
        // destruction returns quietly.
        if(this == null)
        {
            return;

        }

        // A sold-out card keeps its sold-out look and lock instead of getting the affordability
        // overlay.
        if (soldOutCard.activeSelf)
        {
            return;
        }

        cantAffordCard.SetActive(true);
        cardHighlight.SetActive(false);
        clicked = true;
    }

    public void removeCannotAfford()
    {
        if (this == null)
        {
            return;

        }

        if (soldOutCard.activeSelf)
        {
            return;
        }

        cantAffordCard.SetActive(false);
        cardHighlight.SetActive(true);
        // Clearing clicked makes the card selectable again once it becomes affordable.
        clicked = false;
    }

    public void setPrice(int priceVal, int priceModdedVal, int priceNoDiscount)
    {
        price = priceVal;
        priceModded = priceModdedVal;

        // Example: price 5 with priceModded -7 gives finalPrice 0, not -2. priceNoDiscount is kept
        // apart as unDiscountedPrice.
        finalPrice = Math.Max(price + priceModded, 0);
        unDiscountedPrice = priceNoDiscount;
      
    }

    public void setCannotSelect()
    {
        cardDisabledCard.SetActive(true);
        cardHighlight.SetActive(false);
        clicked = true;
    }

    public void setSoldout()
    {
        soldOutCard.SetActive(true);
        cardHighlight.SetActive(false);
        clicked = true;
    }

    public void disableClick()
    {
        cardHighlight.SetActive(false);
        clicked = true;
    }

    public void setDiscount()
    {
        // Unlike the other state setters, this leaves clicked alone, so a discounted card can
        // still be selected.
        discountCard.SetActive(true);
        cardHighlight.SetActive(false);
    }
       // Update is called once per frame
    void Update()
    {


        if(clicked == false)
        {
            if (clickMode == false)
            {
                // In hold mode, progress rises only while the pointer is inside, the left button
                // is held and the press began on this card.
                if (mouseInside == true && Input.GetMouseButton(0) && mouseIsDown == true)
                {

                    if (cardProgress >= 0.66f)
                    {
                        clicked = true;

                        cardProgressRend.gameObject.SetActive(false);
                        if(cardClicked != null)
                        {
                            cardClicked(this, EventArgs.Empty);

                        }
                 

                        if (playCardUnlockedAnimation == true)
                        {
                            cardGleamAnim.SetTrigger("Play");
                            cardUnlockedAnim.SetTrigger("Play");
                        }

                    }
                    else
                    {
                        // Example: at the default fill speed of 0.1, going from -0.66 to 0.66
                        // takes 1.32 / 0.1 = 13.2 seconds of holding.
                        cardProgress += Time.deltaTime * cardProgressFillSpeed;
                        cardProgressRend.material.SetFloat("_FillRate", cardProgress);
                    }
                }


                else
                {
                    // Releasing the button or leaving the card drains progress at the same rate
                    // until it is no longer above -0.66.
                    if (cardProgress > -0.66f)
                    {
                        cardProgress -= Time.deltaTime * cardProgressFillSpeed;
                        cardProgressRend.material.SetFloat("_FillRate", cardProgress);

                    }

                }


            }


        }
        
    }

    public void OnPointerEnter(PointerEventData eventData) { 
        if (previewEnabled == false) {
            return;

        }

        // While the upgrade preview display is on, hovering is ignored and the card raises no
        // enter event.
        if (cardUpgradePreview != null)
        {
            if (cardUpgradePreview.displayOn == true)
            {
                return;

            }

        }

        if (cardMouseEnter != null)
        {
            cardMouseEnter(this, EventArgs.Empty);

        }

        mouseInside = true;
        
        cardHighlight.SetActive(true);

        // Each time the pointer enters, the rarity sprite's shine location is tweened from 0 to 1
        // over 1.25 seconds with an out-cubic ease.
        DOTween.To(x => raritySprite.material.SetFloat("_ShineLocation", x), 0f, 1f, 1.25f).SetEase(Ease.OutCubic);

    }

    public void OnPointerExit(PointerEventData eventData) { 

        if(previewEnabled == false)
        {
            return;

        }


        if (cardMouseExit != null)
        {
            cardMouseExit(this, EventArgs.Empty);

        }

        mouseInside = false;
  
        cardHighlight.SetActive(false);

        // On exit the shader bar is reset to empty unless selection is done, but cardProgress
        // itself is left unchanged here.
        if (clicked == false)
        {
            cardProgressRend.material.SetFloat("_FillRate", -0.66f);
        }

    }

    public void OnPointerDown(PointerEventData eventData) {

        if (previewEnabled == false)
        {
            return;

        }

        if (cardUpgradePreview != null)
        {
            if (cardUpgradePreview.displayOn == true)
            {
                return;

            }

        }

        // Presses are ignored while the overview panel is on.
        if (ReferenceManager.instance.overviewPanelIsOn == true)
        {
            return;

        }

        // Right-button presses are ignored, so only the left button can start a selection.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            //is right
            return;
        }

        mouseIsDown = true;

        if (clickMode == true)
        {
            if(clicked == false)
            {
                // In click mode the bar jumps straight to full on press as feedback; the selection
                // itself waits for the release in OnPointerUp.
                cardProgressRend.material.SetFloat("_FillRate", 0.66f);

            }
        
        }

    }

    public void OnPointerUp(PointerEventData eventData) {
        // This is cleared before any early return, so any release ends a hold, even when preview
        // is off or the pointer has left.
        mouseIsDown = false;

        if (eventData.button == PointerEventData.InputButton.Right)
        {
            //is right
            return;
        }

        if (previewEnabled == false)
        {
            return;

        }


        if (cardUpgradePreview != null)
        {
            if (cardUpgradePreview.displayOn== true)
            {
                return;

            }

        }

        // A release outside the card cancels the selection, even if the press started on it.
        if (mouseInside == false)
        {
            return;

        }

        if (ReferenceManager.instance.overviewPanelIsOn == true)
        {
            return;

        }


        if (clickMode == true)
        {
           
            if (clicked == false && mouseInside == true)
            {
                // clicked is set before cardClicked is raised, so a handler already sees the card
                // as taken and a second release cannot select it again.
                clicked = true;

                if (cardClicked != null)
                {
                    cardClicked(this, EventArgs.Empty);

                }

                cardProgressRend.material.SetFloat("_FillRate", -0.66f);
            }

        }

    }
}
