/*
 * Shows one difficulty modifier as a sprite with a hover details panel. Start fills the sprite,
 * plus the localized name and description keyed by the modifier's internal ID, and collider mouse
 * events toggle the details and keyword panels. Hover events are re-raised with this slot as
 * sender for other listeners.
 */
using System;
using TMPro;
using UnityEngine;

public class DifficultyModSlot : MonoBehaviour
{
    public DifficultyModifierBase difficultyModifierBase;
    public SpriteRenderer spriteRend;
    public ColliderMouseEvents mEvents;

    public EventHandler OnMouseEnterEvent;
    public EventHandler OnMouseExitEvent;

    public GameObject detailsPanel;
    public TextMeshPro nameText;
    public TextMeshPro descriptionText;
    public KeywordsUIManager keywordsUIManager;

    void Start()
    {

        detailsPanel.SetActive(false);
        if (difficultyModifierBase.details != null)
        {
            spriteRend.sprite = difficultyModifierBase.details.sprite;
        }
        else
        {
            // Without details there is no sprite to show, so the renderer object is hidden.
            spriteRend.gameObject.SetActive(false);
        }
        mEvents.OnMouseEnterEvent += onMouseEnter;
        mEvents.OnMouseExitEvent += onMouseExit;

        keywordsUIManager = GetComponent<KeywordsUIManager>();

        keywordsUIManager.keywordsPanel.SetActive(false);
        // The same localized text feeds the keyword panel and, with keywords underlined, the
        // description.
        string cardTextRaw = LocalHelper.GetLocalizedTextInTable(difficultyModifierBase.getInternalID(), "difficultymod_local");
        keywordsUIManager.addKeywords(cardTextRaw);
        descriptionText.text = ReferenceManager.instance.keywordManager.underlineKeywordsInString(cardTextRaw);


        nameText.text = LocalHelper.GetLocalizedTextInTable(difficultyModifierBase.getInternalID(), "difficultymod_name_local");
    }

    public void onMouseEnter(object sender, EventArgs e)
    {
        // Sound plays only on enter; exit is silent.
        SoundEffectManager.instance.battleModHover();
        OnMouseEnterEvent?.Invoke(this, EventArgs.Empty);
        detailsPanel.SetActive(true);
        keywordsUIManager.keywordsPanel.SetActive(true);
    }

    public void onMouseExit(object sender, EventArgs e)
    {

        OnMouseExitEvent?.Invoke(this, EventArgs.Empty);
        detailsPanel.SetActive(false);
        keywordsUIManager.keywordsPanel.SetActive(false);
    }

    void Update()
    {
        
    }
}
