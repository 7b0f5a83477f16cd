/*
 * Shows a unit's keyword panel and enemy description in battle scenes. They appear after the
 * pointer rests on the unit for more than one second, or at once on a non-right click. They hide
 * on pointer exit, on a right click, or when a card starts targeting. Awake resolves the localized
 * name and description once and writes them into the unit's KeywordUI. Update runs the hover timer
 * from the mouseOverUnit flag that the pointer handlers set. The showing flag keeps Update from
 * switching the panels on or off every frame.
 */
using GalvoLia.Common.InspectorDataTable;
using DefaultNamespace;
using TbsFramework.Cells.Interfaces;
using TbsFramework.Units;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.SmartFormat.Extensions;
using Rnd = UnityEngine.Random;

public class ShowStatusBigPanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public GameManager gm;
    public BaseUnit baseUnit;
    
    public TbsFramework.Grid.CellGrid cellGrid;
    /// <summary>
    /// Seconds the pointer has rested on the unit; Update compares it against a one-second
    /// threshold.
    /// </summary>
    private float timeHovering = 0;
    private bool mouseOverUnit = false;
    private bool showing = false;
    public GameObject keywordPanel;
    public GameObject enemyDescription;
    public TextMeshPro enemyDescriptionText;

    private void Awake()
    {
        // Outside battle scenes the component disables itself before any lookups or subscriptions,
        // and OnDestroy checks the same condition before unsubscribing.
        if (!NavigationManager.instance.IsBattleScene())
        {
            this.enabled = false;
            return;
        }

        gm = ReferenceManager.instance.gameManager;
        cellGrid = gm.cellGridManager;

        if (baseUnit == null)
        {
            baseUnit = GetComponent<BaseUnit>();
        }

        gm.cardIsTargeting += GmOncardIsTargeting;
        baseUnit.UnitNameLocalizedKey = baseUnit.UnitName;

        string nameInTable;
        // The name table depends on nameEntryKey: when it is empty, UnitName is looked up in
        // enemy_name_local, otherwise nameEntryKey is looked up in Keywords_name_local.
        if (string.IsNullOrEmpty(baseUnit.nameEntryKey))
        {
            nameInTable = LocalHelper.GetLocalizedTextInTable(baseUnit.UnitNameLocalizedKey, "enemy_name_local");
        }
        else
        {
            nameInTable = LocalHelper.GetLocalizedTextInTable(baseUnit.nameEntryKey, "Keywords_name_local");
        }

        // An empty lookup leaves the existing name text untouched, and units of player number 0
        // never have their name replaced here.
        if (nameInTable != "" && baseUnit.PlayerNumber != 0)
        {
            baseUnit.unitDescription.GetComponent<KeywordUI>().nameText.text = nameInTable;
        }

        // The description is looked up with the same key, first in enemy_local and then in
        // keywords_local; if both are empty, localizedDescription and the description text keep
        // their previous values.
        var value = new UnityEngine.Localization.LocalizedString("enemy_local", baseUnit.UnitNameLocalizedKey);
        if (value.GetLocalizedString() == "")
            value = new UnityEngine.Localization.LocalizedString("keywords_local", baseUnit.UnitNameLocalizedKey);

        if (value.GetLocalizedString() != "")
        {
            string description = value.GetLocalizedString();
            baseUnit.localizedDescription = description;

            baseUnit.unitDescription.GetComponent<KeywordUI>().descriptionText.text =
                ReferenceManager.instance.keywordManager.underlineKeywordsInString(description);
        }
    }

    /// <summary>
    /// Rebuilds the description from the cached localizedDescription, so Awake must have filled it
    /// first; with numberOfTurns 3, "[times]" becomes "&lt;style=times&gt;3&lt;/style&gt;" before
    /// keywords are underlined.
    /// </summary>
    public void forceUpdateUnitText()
    {
        string description = baseUnit.localizedDescription;
        //replace special tags
        description = description.Replace("[times]",
            "<style=times>" + baseUnit.numberOfTurns.ToString() + "</style>");

        baseUnit.unitDescription.GetComponent<KeywordUI>().descriptionText.text =
            ReferenceManager.instance.keywordManager.underlineKeywordsInString(description);
    }

    public void OnDestroy()
    {
        if (!NavigationManager.instance.IsBattleScene())
        {
            return;
        }

        if (gm != null)
        {
            gm.cardIsTargeting -= GmOncardIsTargeting;
        }
    }

    /// <summary>
    /// Targeting with a card hides both panels and zeroes the timer, so the pointer must rest for
    /// another full second before they show again.
    /// </summary>
    private void GmOncardIsTargeting(object sender, System.EventArgs e)
    {
        timeHovering = 0;
        keywordPanel.SetActive(false);
        if (enemyDescription != null)
        {
            enemyDescription.SetActive(false);
        }

        showing = false;
    }

    // Update is called once per frame
    void Update()
    {
        //if we are not hovering or the player is targetting a card, disable keywords
        if (cellGrid.isTargeting || !mouseOverUnit)
        {
            timeHovering = 0;
            if (showing)
            {
                //hide the keyword panel
                keywordPanel.SetActive(false);
                if (enemyDescription != null)
                {
                    enemyDescription.SetActive(false);
                }

                showing = false;
                return;
            }
        } //count timer started if hovering over a unit
        else if (mouseOverUnit)
        {
            // At a steady 60 frames per second, about 61 frames of hovering pass before the
            // one-second threshold is exceeded.
            timeHovering += Time.deltaTime;
            //if we are not showing and the timer is greater than X, show the keyword panel
            if (timeHovering > 1.0f && !showing)
            {
                showing = true;

                if (keywordPanel != null)
                {
                    keywordPanel.gameObject.SetActive(true);
                }

                if (enemyDescription != null)
                {
                    enemyDescription.SetActive(true);
                }
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Entering while a card is targeting is ignored, so the timer only starts after the
        // pointer leaves and enters again.
        if (cellGrid == null || cellGrid.isTargeting)
        {
            return;
        }

        mouseOverUnit = true;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (cellGrid == null || cellGrid.isTargeting || !mouseOverUnit)
        {
            return;
        }

        // A right click hides the panels and clears mouseOverUnit, so they stay hidden until the
        // pointer re-enters the unit.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            hideKeywords();
            return;
        }
        
        
        
        keywordPanel.SetActive(true);
        if (enemyDescription != null)
        {
            enemyDescription.SetActive(true);
        }

        showing = true;
        mouseOverUnit = true;
        // Setting the timer to 3 puts it past the one-second threshold, and showing being true
        // stops Update from activating the panels a second time.
        timeHovering = 3;
    }

    public void hideKeywords()
    {
        keywordPanel.SetActive(false);
        if (enemyDescription != null)
        {
            enemyDescription.SetActive(false);
        }

        showing = false;
        mouseOverUnit = false;
    }
    
    /// <summary>
    /// Exit hides the panels at once whatever the timer holds; the timer itself is zeroed on the
    /// next Update.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        keywordPanel.SetActive(false);
        if (enemyDescription != null)
        {
            enemyDescription.SetActive(false);
        }

        showing = false;
        mouseOverUnit = false;
    }
}
