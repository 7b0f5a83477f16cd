/*
 * Fills and animates one sector choice panel. A caller passes SectorData to addSectorParam, which
 * starts a coroutine that waits for localization, then sets the title, description, icon, type
 * label and decoration by map point type and adds one modifier entry per reward flag. OnEnable
 * plays a sound and hides the details and icon, and the animate coroutine reveals them over the
 * next second. Start subscribes to the ContainerSelect hover and click events and shows the line
 * and controller hint for left or right mode. A click fires the icon's close trigger, raises
 * onSectorClicked and plays the panel's Clicked animation, unless the overview panel is on.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using static BossSelectionManager;
using static Card;
using static WarmholeManager;

public class SectorParametersView : MonoBehaviour
{

    public Animator animator;

    public GameObject sectorModifierContainer;
    public GameObject container;
    public ContainerSelect containerSelect;
    /// <summary>
    /// Set by initLocal from the id given to addSectorParam, so it stays at its Inspector value
    /// until localization has finished.
    /// </summary>
    public int id;
    public SectorData sectorData;
    /// <summary>
    /// Raised with this view as sender, only after a click gets past the overview-panel check.
    /// </summary>
    public System.EventHandler onSectorClicked;

    public FactionManager factionManager;

    //Panel elements
    public TextMeshPro titleText;
    public TextMeshPro descriptionText;
    public TextMeshPro factionNameText;
    public SpriteRenderer factionIcon;
    /// <summary>
    /// When true, the faction loop shows the unknown sprite and the localized unknown title and
    /// description instead of the faction's own data.
    /// </summary>
    public bool factionHidden = false;
    public SpriteRenderer panelBackground;

    public Sprite shopBackground;
    public Sprite BossBackground;
    public Sprite RiftBackground;

    //Panel Modifiers
    public Sprite shipStoreSprite;
    public Sprite cardStoreSprite;
    public Sprite researchStoreSprite;

    public Sprite diceSprite;
    public Sprite creditSprite;
    public Sprite repairSprite;
    public Sprite artifactSprite;
    public Sprite corruptionSprite;
    public Sprite ritualSprite;
    public Sprite rareSprite;
    public Sprite shipSprite;
    public Sprite cardRemovalSprite;
    public Sprite cardUpgradeSprite;
    public Sprite factionUnknownSprite;


    public GameObject sectorDetailsPanel;
    public TextMeshPro typeText;
    public SpriteRenderer panelDecoration;
    /// <summary>
    /// Decoration sprites that initLocal picks by map point type: combat for Normal, store for the
    /// three store types, rift for Rift and boss for Boss.
    /// </summary>
    public Sprite combatDec, storeDec,riftDec,bossDec;

    public GameObject leftLine, rightLine;

    /// <summary>
    /// Both flags can be true: the right-mode block runs second, so both lines show and only
    /// controllerRight stays active.
    /// </summary>
    public bool leftMode, rightMode;

    public Selectable selectable;
    public GameObject controllerLeft, controllerRight;
    /// <summary>
    /// Shown, with localized danger text, only for Rift and Boss sectors.
    /// </summary>
    public GameObject dangerTag;

    // Start is called before the first frame update
    void Start()
    {           
        // Subscribed once in Start, so these handlers stay attached across later disable and
        // enable cycles.
        containerSelect.containerMouseEnter += new System.EventHandler(containerHover);
        containerSelect.containerClicked += new System.EventHandler(containerClicked);

        if (leftMode)
        {
            leftLine.SetActive(true);
            controllerLeft.SetActive(true);
            controllerRight.SetActive(false);
        }

        if (rightMode)
        {
            rightLine.SetActive(true);
            controllerRight.SetActive(true);
            controllerLeft.SetActive(false);
        }
    }

    private void OnEnable()
    {

        // Runs on every enable, so the open sound and the delayed reveal replay each time the
        // panel is shown.
        SoundEffectManager.instance.wormholeUiPanelOpen();
        this.factionManager = ReferenceManager.instance.factionManager;
        sectorDetailsPanel.SetActive(false);
        factionIcon.gameObject.SetActive(false);

        // Started by its name string, so it can also be stopped by that name.
        StartCoroutine("animate");



    }


    /// <summary>
    /// Shows the details panel and faction icon 0.5 s after enable, then turns off the icon's
    /// flicker 0.5 s later. A left-mode panel then takes the event system's selection, so
    /// controller navigation starts on the left sector.
    /// </summary>
    IEnumerator animate()
    {
        yield return new WaitForSeconds(0.5f);
        sectorDetailsPanel.SetActive(true);

        factionIcon.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        factionIcon.material.DisableKeyword("FLICKER_ON");
        if (leftMode)
        {
          ReferenceManager.instance.eventSystem.SetSelectedGameObject(containerSelect.gameObject);
        }
    }

    /// <summary>
    /// Waits for LocalizationSettings to be ready, so every text lookup below returns localized
    /// text rather than a fallback.
    /// </summary>
    private IEnumerator initLocal(SectorData param,int id)
    {
        yield return LocalizationSettings.InitializationOperation;

        

        this.factionManager = ReferenceManager.instance.factionManager; 
      

        // Only the first faction is used, because each path breaks after one pass. An empty list
        // leaves the icon and texts unchanged, and later blocks may still overwrite them.
        foreach (Card.CardFaction faction in param.factions)
        {
            if(factionHidden)
            {
                  factionIcon.sprite = factionUnknownSprite;
                  descriptionText.text = LocalHelper.GetLocalizedTextInTable("unknowndesc", "sector_local");
                  titleText.text = LocalHelper.GetLocalizedTextInTable("unknown", "sector_local");
                  break;
            }

            factionIcon.sprite = factionManager.getFactionIcon(faction);
            factionIcon.gameObject.GetComponent<Animator>().runtimeAnimatorController = factionManager.getFactionIconAnimation(faction);
            descriptionText.text = factionManager.getFactionDescr(faction);
            factionNameText.text = factionManager.getFactionName(faction);
            titleText.text = factionManager.getFactionName(faction);
            break;
        }

        this.id = id;

        // The three store types share the store label and decoration. Each store block below then
        // replaces the icon and texts set by the faction loop, so the map point type wins over the
        // faction.
        if(param.mapPointType == WarmholeManager.MapPointType.CardStore ||  param.mapPointType == WarmholeManager.MapPointType.ShipStore || param.mapPointType == WarmholeManager.MapPointType.ResearchCenter)
        {
            typeText.text = LocalHelper.GetLocalizedTextInTable("store", "sector_local");
            panelDecoration.sprite = storeDec;
        }

        if (param.mapPointType == WarmholeManager.MapPointType.ShipStore)
        {
            //Change sprite
            factionIcon.sprite = shipStoreSprite;

            //Change structure to reveal rewards
            string shipStoreText = "shipstoredesc";
            string shiptext = "buy";
            // The Silo character uses separate text keys for the ship entry and the store
            // description.
            if (ReferenceManager.instance.playerManager.characterType ==
            PlayerManager.CharacterType.Silo)
            {
                shipStoreText = "shipstoredesc_silo";
                shiptext = "ship_silo";
            }

            this.addSectorContainer(LocalHelper.GetLocalizedTextInTable(shiptext, "sector_local"), shipSprite);
            this.addSectorContainer(LocalHelper.GetLocalizedTextInTable("repair", "sector_local"), repairSprite);

            descriptionText.text = LocalHelper.GetLocalizedTextInTable(shipStoreText, "sector_local");
            titleText.text = LocalHelper.GetLocalizedTextInTable("shipstore", "sector_local");

        }

        if (param.mapPointType == WarmholeManager.MapPointType.CardStore)
        {
            //Change sprite
            factionIcon.sprite = cardStoreSprite;

            //Change structure to reveal rewards
            this.addSectorContainer(LocalHelper.GetLocalizedTextInTable("removal", "sector_local"), cardRemovalSprite);
            this.addSectorContainer(LocalHelper.GetLocalizedTextInTable("buy", "sector_local"), rareSprite);
            this.addSectorContainer(LocalHelper.GetLocalizedTextInTable("upgrade", "sector_local"), rareSprite);

            //change description
            descriptionText.text = LocalHelper.GetLocalizedTextInTable("cardstoredesc", "sector_local");
            //change name
            titleText.text = LocalHelper.GetLocalizedTextInTable("cardstore", "sector_local");
        }

       
        // The research center changes only the icon and adds one entry whose label is a fixed
        // English string, so its title and description stay as the faction loop set them.
        if (param.mapPointType == WarmholeManager.MapPointType.ResearchCenter)
        {
            //Change sprite
            factionIcon.sprite = researchStoreSprite;

            //Change structure to reveal rewards
                        this.addSectorContainer("Card Upgrade", cardUpgradeSprite);

        }

      

        // The title comes from factions[0], so a rift's SectorData needs at least one faction.
        if (param.mapPointType == WarmholeManager.MapPointType.Rift)
        {
            typeText.text = LocalHelper.GetLocalizedTextInTable("rift", "sector_local");
            panelDecoration.sprite = riftDec;
            dangerTag.SetActive(true);
            dangerTag.GetComponent<TextMeshPro>().text = LocalHelper.GetLocalizedTextInTable("danger", "sector_local");
            titleText.text = factionManager.getFactionName(param.factions[0]);
           
        }


        if (param.mapPointType == WarmholeManager.MapPointType.Boss)
        {
            typeText.text = LocalHelper.GetLocalizedTextInTable("boss", "sector_local");
            panelDecoration.sprite = bossDec;


          

            // The boss replaces the icon, its animation, the description and the title with the
            // current boss from the boss selection manager, overriding the faction loop.
            BossInfo bi = ReferenceManager.instance.bossSelectionManager.getBossInfo();

            factionIcon.sprite = bi.icon16;
            factionIcon.gameObject.GetComponent<Animator>().runtimeAnimatorController = bi.iconAnimated;
            descriptionText.text = bi.description;
            titleText.text = bi.name;

            dangerTag.SetActive(true);
            dangerTag.GetComponent<TextMeshPro>().text = LocalHelper.GetLocalizedTextInTable("danger", "sector_local");

            addSectorContainer(LocalHelper.GetLocalizedTextInTable("epic", "sector_local"), rareSprite);
            addSectorContainer(LocalHelper.GetLocalizedTextInTable("chaosrelic", "battle_local"), artifactSprite);


        }

        // A Normal sector keeps the faction title and description and only sets its type label and
        // decoration.
        if(param.mapPointType == WarmholeManager.MapPointType.Normal)
        {
            typeText.text = LocalHelper.GetLocalizedTextInTable("combat", "sector_local");
            panelDecoration.sprite = combatDec;
        }

        // Each reward flag is independent and appends one entry in the order below, after any
        // entries the store or boss blocks added. For example, a boss with artifactGuaranteed
        // lists epic, chaos relic, then artifact.
        if(param.reducedCorruption)
        {
            // The label "shard" is passed as it stands, not looked up in a table.
            this.addSectorContainer("shard",corruptionSprite);
        }

        if (param.increasedCredit)
        {
            // The credit label comes from the keyword helper rather than the sector_local table
            // used by the other entries.
            this.addSectorContainer(LocalHelper.GetValueForKeyInKeyword("Credits"), creditSprite);
        }

        if (param.shipReward)
        {
            string shiptext = "ship";
            if (ReferenceManager.instance.playerManager.characterType ==
            PlayerManager.CharacterType.Silo)
            {
                shiptext = "ship_silo";
            }

            this.addSectorContainer(LocalHelper.GetLocalizedTextInTable(shiptext, "sector_local"), shipSprite);
        }

        if (param.artifactGuaranteed)
        {
            this.addSectorContainer(LocalHelper.GetLocalizedTextInTable("artifact", "sector_local"), artifactSprite);
        }

        if (param.ritualCardReward)
        {
            this.addSectorContainer(LocalHelper.GetLocalizedTextInTable("ritual", "sector_local"), ritualSprite);
        }


        if (param.rareCardReward)
        {
            this.addSectorContainer(LocalHelper.GetLocalizedTextInTable("rare", "sector_local"), rareSprite);
        }

        if (param.diceReward)
        {
            this.addSectorContainer(LocalHelper.GetLocalizedTextInTable("dice", "sector_local"), diceSprite);
        }

        if (param.repairShips)
        {
            this.addSectorContainer(LocalHelper.GetLocalizedTextInTable("repair", "sector_local"), repairSprite);
        }



    }

    /// <summary>
    /// Returns at once, and the panel fills only after localization is ready. The coroutine needs
    /// this GameObject to be active when it is called.
    /// </summary>
    public void addSectorParam(SectorData param,int id)
    {
       
        StartCoroutine(initLocal(param,id));
    }

    public void containerHover(System.Object sender, System.EventArgs e)
    {
        SoundEffectManager.instance.uiButtonHover();
    }

    /// <summary>
    /// While the overview panel is on, the ContainerSelect clicked flag is reset so the click does
    /// not stick, and nothing else happens.
    /// </summary>
    public void containerClicked(System.Object sender, System.EventArgs e)
    {
        if(ReferenceManager.instance.overviewPanelIsOn)
        {
          this.containerSelect.clicked = false;
          return;
        }

        SoundEffectManager.instance.uiButtonLightClicked();
        Animator faction = factionIcon.gameObject.GetComponent<Animator>();
        if (faction != null)
        {
            // Any pending close trigger is cleared first, so the trigger is set fresh for this
            // click.
            faction.ResetTrigger("close");
            faction.SetTrigger("close");
        }  

        this.onSectorClicked?.Invoke(this, System.EventArgs.Empty);
        animator.SetTrigger("Clicked");
        
    }

    /// <summary>
    /// Instantiates the modifier prefab, fills its "title" text and "Image" sprite (the prefab must
    /// have children with those names), and parents it under container. SetParent keeps world
    /// scale, so local scale is then reset to 1 to match the container.
    /// </summary>
    public void addSectorContainer(string name, Sprite img)
    {
        GameObject newObj = Instantiate(this.sectorModifierContainer, new Vector3(0, 0, 0), Quaternion.identity);
        newObj.transform.Find("title").GetComponent<TextMeshPro>().text = name;
        newObj.transform.Find("Image").GetComponent<Image>().sprite = img;
        newObj.transform.SetParent(this.container.transform);
        newObj.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
