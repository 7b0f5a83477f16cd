/*
 * Controls the look of one slot in the act timeline: a background image, an optional icon, two
 * tooltips and a highlight object. The timeline controller instantiates the slot and immediately
 * calls one setter to make it a boss, toll, pre-boss shop or visited slot, and may call
 * setCurrentSLot to highlight it. The setters only enable or change parts, so later calls add to
 * what earlier ones set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TimelineSlotController : MonoBehaviour
{
    public Image renderer;
    public Sprite green;
    public Sprite yellow;
    public Sprite highlight;
    public Sprite bossIcon;
    public Image icon;
    public Image tollIcon;
    public GameObject highlightGameObject;
    public Sprite combatIcon;
    public Sprite riftIcon;
    public Sprite shopIcon;
    public Sprite shopIconPreBoss;
    public GameObject tooltip;
    public TextMeshPro tooltipText;
    public BossSelectionManager bm;
    public GameObject realityAnchorIcon;

    public GameObject visitedTooltip;
    public TextMeshPro visitedTooltipText;

    // Start is called before the first frame update
    void Start()
    {
        bm = ReferenceManager.instance.bossSelectionManager;
    }

    public void setBoss()
    {
        // Fetched here as well as in Start, because the timeline controller calls setBoss right
        // after Instantiate, before this component's Start has run.
        if (bm == null)
        {
            bm = ReferenceManager.instance.bossSelectionManager;
        }
        // A boss slot hides the plain background and shows the boss's small icon and name, both
        // read from the boss selection manager.
        renderer.enabled = false;
        icon.gameObject.SetActive(true);
        icon.sprite = bm.getBossInfo().icon16;
        tooltip.SetActive(true);
        tooltipText.text = bm.getBossInfo().name;

        realityAnchorIcon.SetActive(false);
    }

    public void setToll()
    {
        renderer.color = Color.magenta;
        tollIcon.gameObject.SetActive(true);
        tooltip.SetActive(true);
        int bondVal = ReferenceManager.instance.playerManager.GetBoundTributeForAct();

        // The tooltip is the localized tribute note, then the tribute amount for this act, then a
        // TextMeshPro inline credit sprite. For example, an amount of 40 gives the note followed
        // by " 40 " and the credit icon.
        tooltipText.text = LocalHelper.GetLocalizedTextInTable("tribute_note", "UILocal") + " " + bondVal.ToString() + " <sprite name=creditIcon>";

        realityAnchorIcon.SetActive(false);
    }

    public void setShopPreBoss()
    {
        // A pre-boss shop slot uses the visited tooltip for the localized store label, and its
        // background keeps the default sprite.
        icon.gameObject.SetActive(true);
        icon.sprite = shopIconPreBoss;
        realityAnchorIcon.SetActive(false);

        visitedTooltip.SetActive(true);
        visitedTooltipText.text = LocalHelper.GetLocalizedTextInTable("store", "sector_local");
    }

    public void setCurrentSLot()
    {
        // Only turns the highlight on; nothing in this class turns it off.
        highlightGameObject.SetActive(true);
    }

    public void setVisited(WarmholeManager.MapPointType mType)
    {
        // Every visited slot gets the yellow background and the visited tooltip, whatever its
        // type.
        renderer.sprite = yellow;
        realityAnchorIcon.SetActive(false);

        visitedTooltip.SetActive(true);

        switch (mType)
        {
            case WarmholeManager.MapPointType.Normal:
                icon.gameObject.SetActive(true);
                icon.sprite = combatIcon;
                visitedTooltipText.text = LocalHelper.GetLocalizedTextInTable("combat", "sector_local");
                visitedTooltip.SetActive(true);
                break;
            case WarmholeManager.MapPointType.Rift:
                icon.gameObject.SetActive(true);
                icon.sprite = riftIcon;
                visitedTooltipText.text = LocalHelper.GetLocalizedTextInTable("rift", "sector_local");
                visitedTooltip.SetActive(true);
                break;
            // Both store types share the shop icon and the store label.
            case WarmholeManager.MapPointType.ShipStore:
                icon.gameObject.SetActive(true);
                icon.sprite = shopIcon;
                visitedTooltipText.text = LocalHelper.GetLocalizedTextInTable("store", "sector_local");
                visitedTooltip.SetActive(true);
                break;
            case WarmholeManager.MapPointType.CardStore:
                icon.gameObject.SetActive(true);
                icon.sprite = shopIcon;
                visitedTooltipText.text = LocalHelper.GetLocalizedTextInTable("store", "sector_local");
                visitedTooltip.SetActive(true);
                break;

            case WarmholeManager.MapPointType.Toll:
                // A visited toll is drawn as a toll slot. The plain icon is also enabled, without
                // being given a new sprite.
                setToll();
                icon.gameObject.SetActive(true);
                break;
            // A random encounter keeps only the yellow background and whatever tooltip text was
            // already set. Types not listed in the switch stop at the same point.
            case WarmholeManager.MapPointType.RandomEncounter:
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
