/*
 * Drives one character slot on the selection screen. Each time it is enabled, it picks the locked
 * or unlocked art from its unlock flag and enables or disables its Selectable to match. It also
 * fills the run counts and a psyche label from Dialogue System variables. Hovering raises the
 * sprite's alpha from 0.27 to 1. A click or a select event marks the slot selected, reports it to
 * the selection manager and shows its panel and outline, and resetSelection undoes all of that.
 */
using PixelCrushers.DialogueSystem;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Scripting;

public class CharacterSelectButton : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerExitHandler, ISelectHandler
{
    public CharacterSelectManager cs;
    public Outline outline;
    public SpriteRenderer sprite;
    public GameObject panel;
    public GameObject statsValues;
    /// <summary>
    /// While this is true, hover and exit leave the alpha alone, so the selected slot stays fully
    /// opaque.
    /// </summary>
    public bool selected;
    public bool populateRunStats = true;

    public BoolUnlock boolUnlock;
    public PlayerManager.CharacterType characterType;
    public Sprite unlockedSprite;
    public Sprite lockedSprite;
    public GameObject hintBox;
    public TextMeshProUGUI runsText;
    public TextMeshProUGUI winsText;
    public TextMeshProUGUI echoesText;
    public TextMeshProUGUI psycheText;
    /// <summary>
    /// OnEnable sets this from the unlock flag. Hover and click do nothing while it is true.
    /// </summary>
    public bool isLocked;
    // Start is called before the first frame update
    void Start()
    {
        
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnEnable()
    {
        //check player bool and set pixel art accordingly
        if( boolUnlock.IsUnlocked())
        {
            sprite.sprite = unlockedSprite;
            isLocked = false;
            if(hintBox != null)
            hintBox.SetActive(false);
            if (gameObject.GetComponent<Selectable>() != null)
                gameObject.GetComponent<Selectable>().enabled = true;
        }
        else
        {
            sprite.sprite = lockedSprite;
            isLocked = true;
            if (gameObject.GetComponent<Selectable>() != null)
                gameObject.GetComponent<Selectable>().enabled = false;
        }
        //populate run stats


        int runs = DialogueLua.GetVariable(characterType.ToString().ToLower() + "_runs_total", 0);
        // The variable names come from the lower-cased character type. For example, Lucid reads
        // lucid_runs_total, lucid_runs_won and lucid_dialogue_unlock, and each falls back to 0.
        int wins = DialogueLua.GetVariable(characterType.ToString().ToLower() + "_runs_won", 0);
        int echoes = DialogueLua.GetVariable(characterType.ToString().ToLower() + "_dialogue_unlock", 0);
        string psyche = "";
        // Each character gets a localized label from the character_selection_local table, wrapped
        // in colour or shake tags. A type with no case leaves the label empty.
        switch (characterType)
        {
            case PlayerManager.CharacterType.Lucid:
                psyche = "<pulseyellow>" + LocalHelper.GetLocalizedTextInTable("psyche_stable", "character_selection_local") + "</pulseyellow>";
                break;
            case PlayerManager.CharacterType.Silo:
                psyche = "<pulsered>" + LocalHelper.GetLocalizedTextInTable("psyche_unknown", "character_selection_local") + "</pulsered>";
                break;
            case PlayerManager.CharacterType.Bound:
                psyche = "<pulsered>" + LocalHelper.GetLocalizedTextInTable("psyche_cursed", "character_selection_local") + "</pulsered>";
                break;
            case PlayerManager.CharacterType.Severed:
                psyche = "<pulsered>" + LocalHelper.GetLocalizedTextInTable("psyche_danger", "character_selection_local") + "</pulsered>";
                break;
            case PlayerManager.CharacterType.Echo:
                psyche = "<pulsepurple><shake>" + LocalHelper.GetLocalizedTextInTable("psyche_eldritch", "character_selection_local") + "<shake></pulsepurple>";
                break;

        }

        // The counts and label are read either way, but the text fields are written only when this
        // is set.
        if (populateRunStats)
        {
            runsText.text = runs.ToString();
            winsText.text = wins.ToString();
            echoesText.text = echoes.ToString();
            psycheText.text = psyche;
        }
       
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (selected || isLocked) return;
        Color c = sprite.color;
        c.a = 1.0f;
        sprite.color = c;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (selected || isLocked) return;
        Color c = sprite.color;
        c.a = 1.0f;
        sprite.color = c;
        selected = true;
        cs.onButtonClicked(this);
        panel.gameObject.SetActive(true);
        outline.enabled = true;
        // Selecting through the Selectable raises OnSelect on this component, which returns early
        // because selected is already true.
        gameObject.GetComponent<Selectable>().Select();

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (selected || isLocked) return;
        Color c = sprite.color;
        c.a = 0.27f;
        sprite.color = c;
    }

    public void resetSelection()
    {
        selected = false;
        Color c = sprite.color;
        c.a = 0.27f;
        sprite.color = c;
        panel.gameObject.SetActive(false);
        outline.enabled = false;
    }

    /// <summary>
    /// Mirrors OnPointerDown for selection made through the event system, such as keyboard or
    /// controller navigation. It returns early when the slot is already selected.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        if (selected) return;
        Color c = sprite.color;
        c.a = 1.0f;
        sprite.color = c;
        selected = true;
        cs.onButtonClicked(this);
        panel.gameObject.SetActive(true);
        outline.enabled = true;
        gameObject.GetComponent<Selectable>().Select();
    }
}
