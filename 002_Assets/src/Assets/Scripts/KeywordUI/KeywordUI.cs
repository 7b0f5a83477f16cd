/*
 * Fills one keyword entry of a tooltip panel. SetUI shows a keyword's localized name, its
 * description with keywords underlined, its icon, stack count and special text. SetCardUI shows a
 * card reference with its costs and description. Both swap in a centre-pivot copy of the keyword's
 * sprite and can make the background opaque.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Serialization;

public class KeywordUI : MonoBehaviour
{
    public SpriteRenderer icon;
    public TextMeshPro nameText;
    public TextMeshPro descriptionText;
    public TextMeshPro stacksText;
    public Keyword keyword;
    public TextMeshPro energyText;
    public TextMeshPro rangeText;
    public TextMeshPro heatText;
    public TextMeshPro specialText;
    public SpriteRenderer background;

    void Start()
    {
        
    }

    public void SetUI(Keyword newKeyword, bool ghostMode = true)
    {
        keyword = newKeyword;
        // With ghostMode off, the background shader is set fully opaque and unblended;
        // Renderer.material gives this renderer its own material copy, so other entries keep their
        // look.
        if (!ghostMode && background != null)
        {
            background.material.SetFloat("_Alpha", 1);
            background.material.SetFloat("_GhostBlend", 0);
        }
        nameText.text = LocalHelper.GetLocalizedTextInTable(keyword.keyword, "Keywords_name_local");
        
        string keywordDes = LocalHelper.GetLocalizedTextInTable(keyword.keyword, "keywords_local");
        descriptionText.text = ReferenceManager.instance.keywordManager.underlineKeywordsInString(keywordDes);
        if (keyword.sprite == null)
        {
            // With no sprite the icon is hidden instead of showing a stale image.
            icon.gameObject.SetActive(false);
        }
        else
        {
            icon.sprite = CreateSpriteWithPivot(keyword.sprite, new Vector2(.5f, .5f));
        }
        // Stacks of zero or more show the stack label; a negative value leaves the label as it
        // was.
        if (newKeyword.stacks >= 0 && stacksText != null)
        {
            stacksText.gameObject.SetActive(true);
            stacksText.text = newKeyword.stacks.ToString();
        }

        if (specialText != null)
        {
            specialText.text = newKeyword.specialText;
        }
    }

    public Sprite CreateSpriteWithPivot(Sprite existingSprite,Vector2 pivot){
        // Builds a new Sprite over the same texture area with the given pivot, so every call
        // allocates a fresh sprite.
        return Sprite.Create(existingSprite.texture,existingSprite.rect,pivot);
    }

    public void SetCardUI(Keyword newKeyword, bool ghostMode = true)
    {
        keyword = newKeyword;
        if (!ghostMode && background != null)
        {
            background.material.SetFloat("_Alpha", 1);
            background.material.SetFloat("_GhostBlend", 0);
        }
        nameText.text = LocalHelper.GetLocalizedTextInTable(keyword.keyword, "Card_name_local");
        // The keyword name doubles as the card name for the prefab lookup.
        var card = ReferenceManager.instance.cardManager.GetCardPrefabFromName(keyword.keyword).GetComponent<Card>();

        // Appends a TextMeshPro inline sprite tag so each number is followed by its icon.
        energyText.text = card.energyCost.ToString() + "<sprite name=\"energyIcon\">";
        rangeText.text = card.range.ToString() + "<sprite name=\"rangeIcon\">";
        heatText.text = card.heatCost.ToString() + "<sprite name=\"heatIcon\">";
        
        // When overrideDescription is set, the keyword table's text replaces the card's formatted
        // description.
        if (keyword.overrideDescription)
        {
            descriptionText.text = LocalHelper.GetLocalizedTextInTable(keyword.keyword, "keywords_local");
        }
        else
        {
            var CardLocalText = LocalHelper.GetLocalizedTextInTable(keyword.keyword, "Cards_local");
            // Stores the localized template on the looked-up card so it is in place when
            // formatDescriptionInfoView runs.
            card.descriptionTemplate = CardLocalText;
            var newDescription = card.formatDescriptionInfoView();
            newDescription = ReferenceManager.instance.keywordManager.underlineKeywordsInString(newDescription);
            descriptionText.text = newDescription;
        }

        if (keyword.sprite == null)
        {
            icon.gameObject.SetActive(false);
        }
        else
        {
            icon.sprite = CreateSpriteWithPivot(keyword.sprite, new Vector2(.5f, .5f));
        }

        if (specialText != null)
        {
            specialText.text = newKeyword.specialText;
        }
    }
}
