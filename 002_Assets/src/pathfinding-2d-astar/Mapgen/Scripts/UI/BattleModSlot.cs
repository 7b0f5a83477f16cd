/*
 * Displays an active battle modifier in a slot with a details panel shown on hover. Start
 * subscribes to the modifier's UpdateDetails event and the collider's mouse events. It picks which
 * counter texts are visible from the modifier's type, then fills the localized name, description
 * and keywords. UpdateDetails writes the remaining count into the uses text. While the modifier
 * tracks turns, Update overwrites the turns text every frame.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BattleModSlot : MonoBehaviour
{

    public BattleModifierBase battleModBase;

    public SpriteRenderer spriteRend;

    public ColliderMouseEvents mEvents;

    public System.EventHandler OnMouseEnterEvent;
    public System.EventHandler OnMouseExitEvent;

    public GameObject detailsPanel;
    public TextMeshPro nameText;
    public TextMeshPro descriptionText;
    public TextMeshPro numOfUsesText;
    public TextMeshPro permenantText;
    public TextMeshPro strategyText;
    public TextMeshPro numOfturnsText;
    public TextMeshPro extraInfoText;
    public TextMeshPro counterText;

    public KeywordsUIManager keywordsUIManager;
    public TextMeshPro nameFlash;

    // Start is called before the first frame update
    void Start()
    {
        // The panel starts hidden and is shown only while the pointer is over the collider.
        detailsPanel.SetActive(false);
        battleModBase.UpdateDetails += OnUpdateDetails;

        if (battleModBase.details != null)
        {
            spriteRend.sprite = battleModBase.details.sprite;
        }
        else {
            // Without details, the icon object is hidden.
            spriteRend.gameObject.SetActive(false);        
        }

        mEvents.OnMouseEnterEvent += onMouseEnter;
        mEvents.OnMouseExitEvent += onMouseExit;

        // A permanent modifier with no custom value shows only the permanent label.
        if (battleModBase.details != null && battleModBase.details.permenant == true && battleModBase.details.customValue == -1) {

            counterText.gameObject.SetActive(false);
            numOfUsesText.gameObject.SetActive(false);
            numOfturnsText.gameObject.SetActive(false);
            permenantText.gameObject.SetActive(true);
            strategyText.gameObject.SetActive(false);
        }
        // These checks run in order, and each later match overrides the visibility set before it.
        // A Strategy modifier shows only the strategy label, a Ritual one hides the counters and
        // the permanent label, and Info only hides the turns text.
        if (battleModBase.getModType().Contains(BattleModifierBase.ModType.Strategy))
        {
            counterText.gameObject.SetActive(false);
            numOfUsesText.gameObject.SetActive(false);
            numOfturnsText.gameObject.SetActive(false);
            permenantText.gameObject.SetActive(false);
            strategyText.gameObject.SetActive(true);
        }
        if (battleModBase.getModType().Contains(BattleModifierBase.ModType.Ritual))
        {
            counterText.gameObject.SetActive(false);
            numOfUsesText.gameObject.SetActive(false);
            numOfturnsText.gameObject.SetActive(false);
            permenantText.gameObject.SetActive(false);
        }
        if (battleModBase.getModType().Contains(BattleModifierBase.ModType.Info))
        {
            numOfturnsText.gameObject.SetActive(false);
        }

        UpdateDetails();

        keywordsUIManager = GetComponent<KeywordsUIManager>();
        keywordsUIManager.keywordsPanel.SetActive(false);

        string descr = LocalHelper.GetLocalizedTextInTable(battleModBase.getInternalID(), "battlemod_local");
        // Keywords come from the registered prefab for this internal ID rather than from the live
        // instance.
        List<Keyword> keywords = ReferenceManager.instance.battleModManager.getModPrefab(battleModBase.getInternalID()).FixedKeywords;
        keywordsUIManager.FixedKeywords.Clear();
        keywordsUIManager.FixedKeywords.AddRange(keywords);

        keywordsUIManager.addKeywords(descr);
        descriptionText.text = ReferenceManager.instance.keywordManager.underlineKeywordsInString(descr);
        nameText.text = LocalHelper.GetLocalizedTextInTable(battleModBase.getInternalID(), "battlemod_name_local");
        // nameFlash mirrors the name; the first hover hides it and nothing here shows it again.
        nameFlash.text = this.nameText.text;

        string extraInfo = battleModBase.GetExtraInfo();
        // Only a non-empty extra-info string shows the text; an empty one leaves its active state
        // unchanged.
        if (extraInfo != "")
        {
            extraInfoText.gameObject.SetActive(true);
            this.extraInfoText.SetText(extraInfo, true);
        }
    }

    /// <summary>
    /// Each count field uses -1 to mean not tracked. The checks run in a fixed order and each match
    /// overwrites the text, so the last tracked field wins: customValue 3 with numberOfUsages 1
    /// shows 1. If no field is tracked, the text keeps its previous value.
    /// </summary>
    public void UpdateDetails()
    {

        if (battleModBase.details.customValue != -1)
        {
            numOfUsesText.enabled = true;
            numOfUsesText.text = battleModBase.details.customValue.ToString();
        }
        if (battleModBase.details.numberOfBattles != -1)
        {
            numOfUsesText.enabled = true;
            numOfUsesText.text = battleModBase.details.numberOfBattles.ToString();
        }
        if (battleModBase.details.numberOfRandomEncounters != -1)
        {
            numOfUsesText.enabled = true;
            numOfUsesText.text = battleModBase.details.numberOfRandomEncounters.ToString();
        }
        if (battleModBase.details.numberOfStores != -1)
        {
            numOfUsesText.enabled = true;
            numOfUsesText.text = battleModBase.details.numberOfStores.ToString();
        }
        if (battleModBase.details.numberOfCardStores != -1)
        {
            numOfUsesText.enabled = true;
            numOfUsesText.text = battleModBase.details.numberOfCardStores.ToString();
        }
        if (battleModBase.details.numberOfShipStores != -1)
        {
            numOfUsesText.enabled = true;
            numOfUsesText.text = battleModBase.details.numberOfShipStores.ToString();
        }
        if (battleModBase.details.numberOfWarpChoices != -1)
        {
            numOfUsesText.enabled = true;
            numOfUsesText.text = battleModBase.details.numberOfWarpChoices.ToString();
        }
        if (battleModBase.details.numberOfUsages != -1)
        {
            numOfUsesText.enabled = true;
            numOfUsesText.text = battleModBase.details.numberOfUsages.ToString();
        }

        // The turns text copies the uses count, and Update may replace it each frame with
        // numOfturns.
        this.numOfturnsText.text = this.numOfUsesText.text;
        this.numOfturnsText.enabled = this.numOfturnsText.enabled;

        string extraInfo = battleModBase.GetExtraInfo();
        if (extraInfo != "")
        {
            extraInfoText.gameObject.SetActive(true);
            this.extraInfoText.SetText(extraInfo, true);
        }

    }

    public void OnUpdateDetails(object sender, System.EventArgs e)
    {
        UpdateDetails();
    }


    public void onMouseEnter(object sender, System.EventArgs e) {
        SoundEffectManager.instance.battleModHover();
        OnMouseEnterEvent?.Invoke(this, System.EventArgs.Empty);
        detailsPanel.SetActive(true);
        nameFlash.gameObject.SetActive(false);
        keywordsUIManager.keywordsPanel.SetActive(true);
    }

    public void onMouseExit(object sender, System.EventArgs e)
    {
        OnMouseExitEvent?.Invoke(this, System.EventArgs.Empty);
        detailsPanel.SetActive(false);
        keywordsUIManager.keywordsPanel.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // A value of -1 means the modifier does not count turns, so the copied count stays.
        if (battleModBase.numOfturns != -1)
        {
            this.numOfturnsText.text = battleModBase.numOfturns.ToString();
        }
    }
}
