/*
 * Shows a card's keyword panel and faction name once the pointer has rested on the card for more
 * than a second, and places the panel on the side of the card with room. The pointer handlers only
 * set mouseOverCard. Update turns that flag into a hover timer and does all showing and hiding.
 * Targeting in progress on the card blocks new hovers and hides an open panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class KeywordCardUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public GameObject keywordPanel;
    
    Card card;
    float timeHovering = 0;
    bool mouseOverCard = false;
    int originalSortingOrder = 2;
    bool showing;
    public GameObject factionName;

    void Start()
    {
        card = this.gameObject.GetComponent<Card>();
        keywordPanel.SetActive(false);
    }
    
    /// <summary>
    /// Places the panel at a negative x offset and fills it from the upper right.
    /// </summary>
    public void setLayoutLeft()
    {
        var rect = keywordPanel.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2( -155.4f, -18);
        
        var layout = keywordPanel.GetComponent<GridLayoutGroup>();
        layout.startCorner = GridLayoutGroup.Corner.UpperRight;
        layout.childAlignment = TextAnchor.UpperRight;
        layout.spacing = new Vector2(2, layout.spacing.y);
    }
    public void setLayoutRight()
    {
        var rect = keywordPanel.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2( 151, -18);

        var layout = keywordPanel.GetComponent<GridLayoutGroup>();
        layout.startCorner = GridLayoutGroup.Corner.UpperLeft;
        layout.childAlignment = TextAnchor.UpperLeft;
        layout.spacing = new Vector2(2, layout.spacing.y);
        
    }
    public void setLayoutCenter()
    {
        var rect = keywordPanel.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(-49.2f, -18);
        
        var layout = keywordPanel.GetComponent<GridLayoutGroup>();
        layout.startCorner = GridLayoutGroup.Corner.UpperLeft;
        layout.childAlignment = TextAnchor.UpperLeft;
        // The centre layout uses a wide column gap, unlike the two side layouts.
        layout.spacing = new Vector2(95.9f, layout.spacing.y);
    }
    // Update is called once per frame
    void Update()
    {
        if (card == null || keywordPanel == null || factionName == null)
        {
            return;
        }

        if (card.targeting == null)
        {
            return;
        }
        
        // Leaving the card or starting to target resets the timer, so the one-second delay starts
        // over on the next hover.
        if (card.targeting.isTargeting || !mouseOverCard)
        {
            timeHovering = 0;
            if (showing)
            {
                keywordPanel.SetActive(false);
                factionName.SetActive(false);
                showing = false;
            }
        }
        else if (mouseOverCard)
        {
            timeHovering += Time.deltaTime;
            if (timeHovering > 1.0f && !showing)
            {
                showing = true;
                var pos = transform.position;
                // Picks the side by world x: a card at x 2.0 gets the panel on its right, one at x
                // 6.0 on its left, and anything from 2.6 to 5.4 uses the centre layout.
                if (pos.x < 2.6f)
                {
                    setLayoutRight();
                }
                else if (pos.x > 5.4f)
                {
                    setLayoutLeft();
                }
                else
                {
                    setLayoutCenter();
                }
                keywordPanel.SetActive(true);
                factionName.SetActive(true);
                // Records the card's sorting order at the moment the panel opens.
                originalSortingOrder = gameObject.GetComponent<SortingGroup>().sortingOrder;
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }

        // A pointer entering while the card is targeting does not count as hovering.
        if (card.targeting.isTargeting)
        {
            return;
        }
        mouseOverCard = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }
        mouseOverCard = false;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }
        // Pressing the card counts as leaving it, so the next Update hides any open panel.
        mouseOverCard = false;
    }
}
