/*
 * Shows an upgraded copy of a card while the pointer hovers over this element. On enter it swaps
 * in the hover sprite and builds a fresh card from the original's internal ID through the card
 * manager. The copy is marked upgraded, put in preview mode on a high sorting layer and placed at
 * the original's position. A frame later every stat that changed is tagged in yellow. Pointer exit
 * or disabling the component restores the default sprite and destroys the copy, which is kept in
 * projectedCard between those calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class CardUpgradePreview : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject cardObj;
    public GameObject projectedCard;
    public SpriteRenderer sprite;
    public Sprite defaultSprite;
    public Sprite hoverSprite;
    public bool displayOn;
    void Start()
    {
        
    }

    void Update()
    {
        
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        sprite.sprite = hoverSprite;
        Card card = cardObj.GetComponent<Card>();
        string cardName = card.getInternalID();

        // This local hides the projectedCard field. It is copied into the field below so that exit
        // and disable can destroy it.
        GameObject projectedCard = ReferenceManager.instance.cardManager.createCardFromName(cardName);
        projectedCard.GetComponent<Card>().upgraded = true;
        projectedCard.GetComponent<PreviewCard>().enablePreviewMode();
        projectedCard.GetComponent<PreviewCard>().clicked = true;
        projectedCard.GetComponent<PreviewCard>().playCardUnlockedAnimation = false;
        projectedCard.GetComponent<SortingGroup>().sortingLayerName = "Above Above UI";
        projectedCard.GetComponent<SortingGroup>().sortingOrder = 433;

        projectedCard.transform.position = card.transform.position;
        this.projectedCard = projectedCard;

        StartCoroutine(waitFewFrames(card, projectedCard.GetComponent<Card>()));
        displayOn = true;
        
    }

    IEnumerator waitFewFrames(Card originalC, Card newC)
    {
        // Yielding a plain value suspends the coroutine until the next frame. The null check then
        // skips the highlight if pointer exit destroyed the copy in the meantime, since a
        // destroyed Unity object compares equal to null.
        yield return 2;
        if (newC != null)
        {
            highlightUpgradedVals(originalC, newC);
        }
    }

    public void highlightUpgradedVals(Card originalC, Card newC)
    {
        newC.cardSprite.gameObject.SetActive(false);
        newC.gameObject.GetComponent<PreviewCard>().upgradePreviewSprite.SetActive(true);

        string highlightStart = "<pulseyellow>";
        string highlightEnd = "</pulseyellow>";

        // Each changed value wraps its placeholder in pulse tags. For example, a damage change
        // turns [dmg] into <pulseyellow>[dmg]</pulseyellow>. A changed effectTimes tags both
        // [times] and [cooling].
        if(originalC.attackDamage != newC.attackDamage)
        {
            newC.descriptionTemplate = newC.descriptionTemplate.Replace("[dmg]", highlightStart + "[dmg]" + highlightEnd);
        }
        if (originalC.shieldValue != newC.shieldValue)
        {
            newC.descriptionTemplate = newC.descriptionTemplate.Replace("[shield]", highlightStart + "[shield]" + highlightEnd);
        }
        if (originalC.effectTimes != newC.effectTimes)
        {
            newC.descriptionTemplate = newC.descriptionTemplate.Replace("[times]", highlightStart + "[times]" + highlightEnd);
            newC.descriptionTemplate = newC.descriptionTemplate.Replace("[cooling]", highlightStart + "[cooling]" + highlightEnd);

        }
        if (originalC.statusStacks != newC.statusStacks)
        {
            newC.descriptionTemplate = newC.descriptionTemplate.Replace("[stacks]", highlightStart + "[stacks]" + highlightEnd);
        }

        // The template edits come before this call and the cost and range wraps come after it. So
        // the wraps act on the text fields as they stand once initCardStats(false) has run.
        newC.initCardStats(false);

        if (originalC.energyCost != newC.energyCost)
        {
            newC.energyText.text = highlightStart + newC.energyText.text + highlightEnd;
        }
        
        if (originalC.heatCost != newC.heatCost)
        {
            newC.heatText.text = highlightStart + newC.heatText.text + highlightEnd;
        }
        if (originalC.range != newC.range)
        {
            newC.rangeText.text = highlightStart + newC.rangeText.text + highlightEnd;
        }


    }

    public void OnPointerExit(PointerEventData eventData)
    {
        sprite.sprite = defaultSprite;
        Destroy(projectedCard);
        displayOn = false;
    }

    public void OnDisable()
    {
        sprite.sprite = defaultSprite;
        if(projectedCard != null)
        {
            Destroy(projectedCard);
        }
        displayOn = false;
    }

}
