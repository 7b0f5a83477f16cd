/*
 * Holds one card's costs, damage, shield, range and keyword flags, draws them onto child
 * TextMeshPro labels, and handles hover, click and play. Its virtual methods return defaults
 * (ATTACK type, COMMON rarity, empty dry runs) that derived cards can override. Each stat combines
 * a base field, CardModifier lists and contributions summed from modifier interfaces registered
 * with ReferenceManager. The combat-long lists persist, while the this-turn lists are cleared by
 * resetVars on the grid's TurnEnded event. Start must run first: it caches named children, loads
 * localized text keyed by getInternalID, applies a pending upgrade and calls initCardStats. Play
 * runs from OnPointerDown through gm.onCardClicked and Targeting to cardAction, and projectiles
 * from the fire methods call applyDamage on hit.
 */
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using DG.Tweening;
using MoreMountains.Feedbacks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Grid.GridStates;
using TbsFramework.Units;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// With ExecuteInEditMode, Start and the other messages also run in the editor. The child lookups
/// in Start therefore need the named children to exist in edit mode too.
/// </summary>
[ExecuteInEditMode]
public class Card : MonoBehaviour, InternalName, IProbabilityInfluenceProvider, IPointerEnterHandler, IPointerDownHandler, IPointerExitHandler, DamageInterface
{
    /// <summary>
    /// Cleared and rebuilt when initCardStats runs with addToKeywords true. The formatted
    /// description becomes the last entry, and the whole list is joined with spaces and sent to
    /// keywordsUIManager.
    /// </summary>
    public List<string> keywordsStrings = new List<string>();
    /// <summary>
    /// Base energy cost before modifiers. A value of 100 makes initCardStats show "-" instead of a
    /// number, and getEnergyCost clamps its total to 0..100.
    /// </summary>
    public int energyCost = 0;
    /// <summary>
    /// When set, the energy label shows X, every energy modifier setter returns early, and
    /// canAffordEnergy refuses play while the player's energy is zero.
    /// </summary>
    public bool xEnergy = false;
    public bool noEnergy = false;
    /// <summary>
    /// Base heat cost. getHeatCost adds heatCost_turnAdd and both heat bonus lists on top of it.
    /// </summary>
    public int heatCost = 0;
    /// <summary>
    /// Last total written by getHeatCost before its 0..100 clamp, so it can hold a negative number.
    /// The [heat] placeholder prints this value.
    /// </summary>
    public int heatCostModified = 0;
    /// <summary>
    /// Either xHeat or noHeat makes the heat label show X or "-". Either one also makes every heat
    /// modifier setter return without adding a modifier.
    /// </summary>
    public bool xHeat = false;
    public bool noHeat = false;
    public int attackDamage = 0;
    public int shieldValue = 0;
    /// <summary>
    /// Feeds the [times] placeholder and, negated, the [cooling] placeholder: an effectTimes of 3
    /// renders [cooling] as -3.
    /// </summary>
    public int effectTimes = 0;
    public int statusStacks = 0;
    public int energyAdd = 0;
    public bool hasBeenPlayed = false;
    public int handIndex;
    public bool meleeRangeOnly = false;
    public int range = 0;
    public GameManager gm;
    public TickManager tickManager;
    /// <summary>
    /// Z coordinate restored by OnPointerExit when the hover ends.
    /// </summary>
    public float zPos;
    /// <summary>
    /// Restored on pointer exit. OnPointerEnter raises the order to 30 so the hovered card draws
    /// above the rest of the hand.
    /// </summary>
    public int handSortingOrder = 2;
    public Vector3 handPos;
    /// <summary>
    /// Written by setIsPlayable and setIsPlayableHeat together with the highlight and dim overlays.
    /// </summary>
    protected bool isPlayable = true;
    /// <summary>
    /// When false, OnPointerDown returns before any other check.
    /// </summary>
    public bool canBePlayed = true;
    /// <summary>
    /// Start calls upgradeCard only when upgraded is set and upgradedApplied is not. Because
    /// upgradeCard sets both, the upgrade is applied once.
    /// </summary>
    public bool upgraded = false;
    public bool upgradedApplied = false;
    public int customValue = 0;
    public SpriteRenderer cardSprite;
    public GameObject malfunctionSprite;
    public Transform cardTopAnchor;
    private TextMeshPro cardTypeText;
    public TextMeshPro energyText;
    public TextMeshPro heatText;
    private TextMeshPro attackText;
    public TextMeshPro rangeText;
    public TextMeshPro cardText;
    public TextMeshPro cardName;
    public GameObject highlightCard;
    public GameObject dimCard;
    public GameObject dimRedCard;
    public GameObject metConditionCardAnim;
    public GameObject buffUpAnimPrefab;
    /// <summary>
    /// Adds the Reserve keyword and description suffix, except on status, curse, ritual or
    /// malfunction cards.
    /// </summary>
    public bool cardRemainsInHand = false;
    public bool notRewardable = false;
    public bool animating = false;
    /// <summary>
    /// Raised by onCardDrawn, OnPointerEnter, OnPointerExit, OnPointerDown and cardStoppedTargeting
    /// respectively.
    /// </summary>
    public event EventHandler OnCardDrawn;
    public event EventHandler OnCardHighlighted;
    public event EventHandler OnCardDeHighlighted;
    public event EventHandler OnCardStartedTargeting;
    public event EventHandler OnCardStoppedTargeting;
    /// <summary>
    /// Plain delegate fields, not events, invoked by setMalfunction when the malfunction state
    /// turns on and off.
    /// </summary>
    public EventHandler OnCardMalfunctioned;
    public EventHandler OnCardMalfunctionFixed;

    public enum CardAttackType
    {
        NONE,
        LASER,
        CANNON,
        MISSILE,
        PLASMA,
        OTHER
    }

    public enum CardRarity
    {
        COMMON,
        RARE,
        EPIC
    }

    public enum CardFaction
    {
        COUNTER_HORROR,
        STELLARIUM_UNION,
        ASTRO_MEGACORP,
        CANNON_WARRIORS,
        DOMINION,
        INDUSTRIALS,
        JINXED,
        VANGUARD,
        RITUAL,
        EXPEDITIONARIES,
        NONE,
        STARTER
    }

    /// <summary>
    /// Skill and Weapon share ATTACK's value, so a card returning either one compares equal to
    /// CardType.ATTACK in every type check below.
    /// </summary>
    public enum CardType
    {
        ATTACK,
        DEFENSE,
        MAGIC,
        TECH,
        STRATEGY,
        STATUS,
        CURSE,
        MALFUNCTION,
        MOVEMENT,
        Skill = ATTACK,
        Weapon = ATTACK
    }

    /// <summary>
    /// Constant aliases from colour names to card types. The pairs match the typesColors
    /// dictionary.
    /// </summary>
    public static class CardTypesBasedOnColours
    {
        public const CardType RED = CardType.ATTACK;
        public const CardType BLUE = CardType.DEFENSE;
        public const CardType MAGENTA = CardType.MAGIC;
        public const CardType YELLOW = CardType.TECH;
    }

    public Targeting targeting;
    public GameObject cardExhaustAnim;
    protected Animator cardUnlockedAnim;
    protected Animator cardGleamAnim;

    protected CardDepleteAnim cardDepleteAnim;

    /// <summary>
    /// Values shown on the card face. initCardStats resets them to the base fields, and
    /// setModifiedStats replaces them with values adjusted for the current actor.
    /// </summary>
    protected int damageModified;
    protected int shieldModifed;
    protected int rangeModified;
    public int effectTimesModified;
    /// <summary>
    /// Used by getBaseAttackDamage as attackDamage * damageMultiplier + damageAddition.
    /// resetCardMultiplier returns them to 1 and 0 before setCardMultiplier recomputes the
    /// multiplier.
    /// </summary>
    public int damageMultiplier = 1;
    public int damageAddition;
    /// <summary>
    /// Each flag adds its keyword tag in addKeywords and a localized keyword suffix in both
    /// description formatters. rapidCard also stops handleMovementPoints from ending the actor's
    /// movement.
    /// </summary>
    public bool depleteCard;
    public bool rapidCard;
    public bool initiativeCard;
    public bool transientCard;
    public bool rewindCard;

    public bool upgradeable = true;

    /// <summary>
    /// Re-shows the range label after setCardTypeText has hidden it because of the card's type.
    /// </summary>
    public bool forceShowRange;
    /// <summary>
    /// Each modifier is tagged with its source GameObject so it can be removed by source. The
    /// ThisTurn lists are cleared by resetVars at turn end, and the others stay until removed. A
    /// non-empty zero list forces the cost to 0, while bonus lists are summed into the cost or
    /// range.
    /// </summary>
    [Header("Modifiers")]
    public List<CardModifier> zeroEnergyMod = new List<CardModifier>();
    public List<CardModifier> zeroEnergyThisTurnMod = new List<CardModifier>();
    public List<CardModifier> energyModThisTurn = new List<CardModifier>();
    public List<CardModifier> bonusEnergyMod = new List<CardModifier>();
    public List<CardModifier> zeroHeatMod = new List<CardModifier>();
    public List<CardModifier> zeroHeatThisTurnMod = new List<CardModifier>();
    public List<CardModifier> bonusHeatMod = new List<CardModifier>();
    public List<CardModifier> bonusHeatModThisTurn = new List<CardModifier>();
    public List<CardModifier> rangeModThisTurn = new List<CardModifier>();
    public List<CardModifier> bonusRangeMod = new List<CardModifier>();
    /// <summary>
    /// True while the pointer hovers the card. It is cleared on exit and on click.
    /// </summary>
    [HideInInspector]
    public bool mouseOverCard;
    public CardShelved cardShelved;

    /// <summary>
    /// Localized description containing placeholders such as [dmg] and [range]. initCardStats
    /// replaces it with its keyword-underlined version, and formatDescription renders the card text
    /// from it.
    /// </summary>
    public string descriptionTemplate = "";

    /// <summary>
    /// The running move tween. It is killed before a new one starts so that two moves never run at
    /// once.
    /// </summary>
    protected Sequence moveSequence;

    public KeywordsUIManager keywordsUIManager;

    /// <summary>
    /// Raised by addHeatCostTemp and read by getHeatCost. resetVars zeroes both turn counters at
    /// turn end.
    /// </summary>
    protected int heatCost_turnAdd = 0;
    protected int range_turnAdd = 0;

    GameObject revealCardAnim;
    public bool textChanged = false;
    /// <summary>
    /// Set true at the end of Start, after the keyword list is first built.
    /// </summary>
    public bool keywordsChanged = false;

    /// <summary>
    /// While true, getCardType in this class reports MALFUNCTION and IsStatusOrCurseOrRitual
    /// returns true. setMalfunction toggles it.
    /// </summary>
    public bool isMalfunction = false;
    public int cardID = -1;

    public bool CustomProjectionEnabled = false;

    public CardAttackType cardAttackType = CardAttackType.NONE;

    /// <summary>
    /// Holds a colour only for the four coloured types. Indexing it with STATUS, CURSE or another
    /// type without an entry throws KeyNotFoundException.
    /// </summary>
    public Dictionary<CardType, Color> typesColors = new Dictionary<CardType, Color>()
    {
        {CardType.ATTACK, Color.red},
        {CardType.DEFENSE, Color.blue},
        {CardType.MAGIC, Color.magenta},
        {CardType.TECH, Color.yellow}
    };

    /// <summary>
    /// Found by the object name CellGrid in Start and left null if no such object exists.
    /// canAnyShipAffordHeat, both hover handlers and OnPointerDown read it without a null check.
    /// </summary>
    protected CellGrid cellGrid;

    protected CLogger logger;

    /// <summary>
    /// Passed to every defense modifier interface in getDefenseModifier.
    /// </summary>
    public AttackType attackType;

    /// <summary>
    /// Trail on the card sprite. It is switched off while moving to a pile and switched back on
    /// when a move tween completes.
    /// </summary>
    SpriteTrail.SpriteTrail spriteTrail;

    /// <summary>
    /// Resolves managers, caches child objects by exact name, loads the localized name and
    /// description, then builds stats. Each listed child must exist, because a null result from
    /// transform.Find makes the following .gameObject access throw.
    /// </summary>
    public virtual void Start()
    {
        logger = CLogManager.Instance.GetLogger(this);
        try
        {
            // If ReferenceManager or its instance is unavailable, the exception is swallowed and
            // tickManager keeps its current value. The same pattern guards gm below.
            tickManager = ReferenceManager.instance.tickManager;
        } catch (Exception err)
        {

        }
        keywordsUIManager = GetComponent<KeywordsUIManager>();
        targeting = gameObject.GetComponent<Targeting>();
        // Targeting is required: its card back-reference is set without a null check, and many
        // methods read targeting.actorUnit and targetedUnit.
        targeting.card = this;
        GameObject cellGridObject = GameObject.Find("CellGrid");
        if (cellGridObject != null)
        {
            cellGrid = cellGridObject.GetComponent<CellGrid>();
        }
        try
        {
            gm = ReferenceManager.instance.gameManager;
        } catch (Exception err)
        {

        }
        // The key is the lowercased class name, so a class named LaserBurst looks up "laserburst"
        // in both localization tables.
        descriptionTemplate = LocalHelper.GetLocalizedTextInTable(getInternalID(), "Cards_local");
        cardSprite = transform.Find("CardSprite").gameObject.GetComponent<SpriteRenderer>();
        cardTopAnchor = transform.Find("TopOfTheCard").gameObject.transform;
        cardTypeText = transform.Find("CardType").gameObject.GetComponent<TextMeshPro>();
        energyText = transform.Find("Energy").gameObject.GetComponent<TextMeshPro>();
        heatText = transform.Find("Heat").gameObject.GetComponent<TextMeshPro>();
        rangeText = transform.Find("Range").gameObject.GetComponent<TextMeshPro>();
        cardText = transform.Find("CardDescription").gameObject.GetComponent<TextMeshPro>();
        cardName = transform.Find("CardName").gameObject.GetComponent<TextMeshPro>();
        revealCardAnim = transform.Find("CardReveal").gameObject;
        malfunctionSprite = transform.Find("MalfunctionSprite").gameObject;
        spriteTrail = cardSprite.gameObject.GetComponent<SpriteTrail.SpriteTrail>();

        cardName.text = LocalHelper.GetLocalizedTextInTable(getInternalID(), "Card_name_local");
        cardExhaustAnim = transform.Find("CardExhaust").gameObject;
        cardUnlockedAnim = transform.Find("CardUnlockedAnim").gameObject.GetComponent<Animator>();
        cardGleamAnim = transform.Find("CardGleamAnim").gameObject.GetComponent<Animator>();
        highlightCard = transform.Find("CardHighlight").gameObject;
        dimCard = transform.Find("CantAffordEnergy").gameObject;
        dimRedCard = transform.Find("CantAffordFromSelected").gameObject;
        metConditionCardAnim = transform.Find("CardConditionMetAnim").gameObject;
        cardDepleteAnim = transform.gameObject.GetComponent<CardDepleteAnim>();
        cardShelved = gameObject.GetComponent<CardShelved>();
        // The upgrade runs before initCardStats so the upgraded name markup is already in place
        // when the labels are drawn.
        if (upgraded && !upgradedApplied)
        {
            upgradeCard();
        }
        // Passing true clears keywordsStrings, rebuilds it and pushes it to keywordsUIManager.
        initCardStats(true);
        keywordsChanged = true;


        if (cellGrid != null)
        {
            // From here on, resetVars runs on every grid TurnEnded and clears the per-turn
            // modifiers.
            cellGrid.TurnEnded += turnEnded;
        }
    }
    /// <summary>
    /// Registers the object with ReferenceManager while active and unregisters it in OnDisable, so
    /// the registration follows the object's active state. Failures in either call are swallowed.
    /// </summary>
    public void OnEnable()
    {
        try
        {
            ReferenceManager.instance.subscribeInterface(gameObject);

        } catch (Exception err)
        {

        }
    }

    public void OnDisable()
    {
        try
        {
            ReferenceManager.instance.unSubscribeInterface(gameObject);
        } catch (Exception err)
        {

        }
    }
    public virtual bool ShouldSaveCustomValue()
    {
        return false;
    }
    /// <summary>
    /// Redraws every label from the base fields and modifier lists. With addToKeywords true it also
    /// clears and rebuilds keywordsStrings. It resets damageModified, shieldModifed, rangeModified
    /// and effectTimesModified to the unmodified base values, so setModifiedStats must run
    /// afterwards to show actor-specific numbers.
    /// </summary>
    public virtual void initCardStats(bool addToKeywords = false)
    {
        if (addToKeywords)
        {
            keywordsStrings = new List<string>();
        }
        if (xEnergy)
        {
            energyText.text = "X";
            if (addToKeywords)
            {
                keywordsStrings.Add("xEnergy");
            }
        }
        else
        {
            if (energyCost == 100)
            {
                energyText.text = "-";
            }
            else
            {
                energyText.text = energyText.text = getEnergyCost().ToString();
            }
        }
        // Any earlier upgrade markup is stripped before it is re-added, so repeated calls never
        // stack markers. "<upgraded>Blast+</upgraded>" reduces to "Blast" and, when upgraded, is
        // wrapped again.
        cardName.text = cardName.text.Replace("<upgraded>", "");
        cardName.text = cardName.text.Replace("+</upgraded>", "");
        cardName.text = cardName.text.Replace("+", "");
        if (upgraded)
        {
            cardName.text = "<upgraded>" + cardName.text + "+</upgraded>";
        }

        // Computed once and reused for the heat label and for the [heat] placeholder in
        // formatDescription.
        heatCostModified = getHeatCost();
        if (xHeat)
        {
            heatText.text = "X";
        }
        else if (noHeat)
        {
            heatText.text = "-";
        }
        else
        {
            heatText.text = heatCostModified.ToString();
        }
        // With bool operands, & evaluates both sides and gives the same result as &&.
        if (heatCost != 0 & addToKeywords)
        {
            keywordsStrings.Add("Heat");
        }

        rangeText.text = range.ToString();
        damageModified = attackDamage;
        shieldModifed = shieldValue;
        rangeModified = range;
        effectTimesModified = effectTimes;
        rangeText.text = rangeModified.ToString();
       
        addKeywords(addToKeywords);
        // The underlined text is written back into descriptionTemplate, so later formatDescription
        // calls render from the underlined version.
        cardText.text = ReferenceManager.instance.keywordManager.underlineKeywordsInString(descriptionTemplate);
        descriptionTemplate = cardText.text;
        cardText.text = formatDescription();
        setCardTypeText();
        // The label is white when no energy modifier sums are active and the highlight colour
        // otherwise. The heat label below follows the same rule with the heat sums.
        if (GetBonusEnergyMod() == 0 && GetEnergyThisTurnMod() == 0 && energyText != null)
        {
            energyText.color = new Color(1f, 1f, 1f);
        }
        else if(energyText != null)
        {
            setTextColorHighlighted(energyText);
        }
        if (GetBonusHeatMod() == 0 && GetBonusHeatModThisTurn() == 0 && heatText != null)
        {
            heatText.color = new Color(1f, 1f, 1f);
        }
        else if(heatText != null)
        {
            setTextColorHighlighted(heatText);
        }


        if (cellGrid != null)
        {
            cellGrid.TurnEnded += turnEnded;
        }
    }
    /// <summary>
    /// Appends keyword tags for the card's flags, then re-renders the description. When
    /// addToKeywords is set, that text becomes the last entry and the space-joined list goes to
    /// keywordsUIManager. The Curse and Status tags come from getCardType, so a type override
    /// changes them.
    /// </summary>
    public void addKeywords(bool addToKeywords)
    {
        if (shieldValue != 0 & addToKeywords)
        {
            keywordsStrings.Add("Shield");
        }
        if (range != 0 & addToKeywords)
        {
            keywordsStrings.Add("Range");
        }
        if (getCardType() == CardType.CURSE)
        {
            if (addToKeywords)
            {
                keywordsStrings.Add("<style=k>Curse</style>");
            }
        }
        if (getCardType() == CardType.STATUS)
        {
            if (addToKeywords)
            {
                keywordsStrings.Add("<style=k>Status</style>");
            }
        }
        // Reserve is skipped for status, curse, ritual and malfunction cards, matching the
        // description suffix in formatDescription.
        if (cardRemainsInHand && !IsStatusOrCurseOrRitual())
        {
            keywordsStrings.Add("<style=k>Reserve</style>");
        }
        if (rapidCard)
        {
            keywordsStrings.Add("<style=k>Rapid</style>");
        }
        if (depleteCard)
        {
            keywordsStrings.Add("<style=k>Deplete</style>");
        }
        if (rewindCard)
        {
            keywordsStrings.Add("<style=k>Rewind</style>");
        }
        if (initiativeCard)
        {
            keywordsStrings.Add("<style=k>Initiative</style>");
        }
        if (transientCard)
        {
            keywordsStrings.Add("<style=k>Transient</style>");
        }
        cardText.text = formatDescription();
        if (addToKeywords)
        {
            keywordsStrings.Add(cardText.text);
        }
        if (addToKeywords)
        {
            keywordsUIManager.addKeywords(string.Join(" ", keywordsStrings.ToArray()));
        }
    }
    /// <summary>
    /// Picks the localized type label and hides labels that do not apply: range for TECH, STRATEGY,
    /// CURSE and STATUS, heat for CURSE and STATUS, and energy for STATUS. The only label it
    /// switches back on is range, when forceShowRange is set. Types without a branch, such as MAGIC
    /// or MOVEMENT, get an empty label.
    /// </summary>
    public void setCardTypeText()
    {
        string text = "";
        if (getCardType() == CardType.ATTACK)
        {
            text = LocalHelper.GetLocalizedTextInTable("type_attack", "Card_name_local");
        }
        if (getCardType() == CardType.DEFENSE)
        {
            text = LocalHelper.GetLocalizedTextInTable("type_defense", "Card_name_local");
        }
        if (getCardType() == CardType.TECH)
        {
            text = LocalHelper.GetLocalizedTextInTable("type_tech", "Card_name_local");
            rangeText.gameObject.SetActive(false);
        }
        if (getCardType() == CardType.STRATEGY)
        {
            text = LocalHelper.GetLocalizedTextInTable("type_strategy", "Card_name_local");
            rangeText.gameObject.SetActive(false);
        }

        if (getCardType() == CardType.CURSE)
        {
            text = LocalHelper.GetLocalizedTextInTable("type_curse", "Card_name_local");
            rangeText.gameObject.SetActive(false);
            heatText.gameObject.SetActive(false);
        }
        if (getCardType() == CardType.STATUS)
        {
            text = LocalHelper.GetLocalizedTextInTable("type_status", "Card_name_local");
            rangeText.gameObject.SetActive(false);
            energyText.gameObject.SetActive(false);
            heatText.gameObject.SetActive(false);
        }

        if (getCardType() == CardType.MALFUNCTION)
        {
            text = LocalHelper.GetLocalizedTextInTable("type_malfunction", "Card_name_local");
        }
        if (forceShowRange)
        {
            rangeText.gameObject.SetActive(true);
        }
        cardTypeText.text = text;
    }
    /// <summary>
    /// Both branches return early when the state already matches, so repeat calls fire no animation
    /// or events. Turning it on asks gm to refresh card playable states, then raises
    /// OnCardMalfunctioned and notifies gm. Turning it off raises OnCardMalfunctionFixed, triggers
    /// an achievement and notifies gm.
    /// </summary>
    public void setMalfunction(bool val)
    {
        if (val)
        {
            if (isMalfunction)
            {
                return;
            }
            isMalfunction = true;
            cardPulseAnimation();
            malfunctionSprite.SetActive(true);
            setCardTypeText();
            gm.setCardsPlayableState();
            OnCardMalfunctioned?.Invoke(this, EventArgs.Empty);
            gm.MalfucntionAdded(this, EventArgs.Empty);
        }
        else
        {
            if (!isMalfunction)
            {
                return;
            }
            isMalfunction = false;
            cardPulseAnimation();
            malfunctionSprite.SetActive(false);
            setCardTypeText();
            OnCardMalfunctionFixed?.Invoke(this, EventArgs.Empty);
            ReferenceManager.instance.achievementManager.TriggerFixerUpperAchievement();
            gm.MalfucntionFixed(this, EventArgs.Empty);
        }
    }
    public void turnEnded(object sender, EventArgs e)
    {
        resetVars();
    }

    /// <summary>
    /// Attack cards check the unit's cantAttack flag. Every other type checks cantAct.
    /// </summary>
    public virtual bool unitCanAct(Unit unit)
    {
        if (getCardType() == CardType.ATTACK)
        {
            return !unit.cantAttack;
        } else
        {
            return !unit.cantAct;
        }
    }
    /// <summary>
    /// Board, hex and self targeting accept any unit. Other targeting types, or a null targeting,
    /// fall through to the same flag checks as unitCanAct.
    /// </summary>
    public virtual bool unitCanTarget(Unit unit)
    {
        if (targeting != null && targeting.getTargetingType() == Targeting.TargetingType.board)
        {
            return true;
        }
        if (targeting != null && targeting.getTargetingType() == Targeting.TargetingType.hex)
        {
            return true;
        }
        if (targeting != null && targeting.getTargetingType() == Targeting.TargetingType.self)
        {
            return true;
        }
        if (getCardType() == CardType.ATTACK)
        {
            return !unit.cantAttack;
        }
        else
        {
            return !unit.cantAct;
        }
    }

    public virtual bool isCardConditionSatisfied(BaseUnit unit)
    {
        return true;    
    }

    /// <summary>
    /// A null unit or an active statisFieldEnabled flag means the card cannot be paid for.
    /// Otherwise the unit decides against the current getHeatCost total.
    /// </summary>
    public virtual bool canAffordHeat(BaseUnit unit)
    {
        if (unit == null)
        {
            return false;
        }

        if (unit.statisFieldEnabled)
        {
            return false;
        }
        return unit.canAffordHeat(getHeatCost());
    }

    /// <summary>
    /// Returns true as soon as one player ship can afford the heat, and false for an empty ship
    /// list. Each unit is cast to BaseUnit, so an entry of another type throws
    /// InvalidCastException.
    /// </summary>
    public bool canAnyShipAffordHeat()
    {
        List<Unit> shipUnits = cellGrid.GetPlayerShipUnits();
        foreach (var unit in shipUnits)
        {
            if (((BaseUnit)unit).canAffordHeat(getHeatCost()))
            {
                return true;
            }
        }
        return false;
    }

    public virtual bool IsMalfunctionState()
    {
        return isMalfunction;
    }

    /// <summary>
    /// The argument is compared with the modified cost: a cost of 2 against 3 gives true, and 4
    /// against 3 gives false. X-cost cards also need the player's current energy to be above zero.
    /// </summary>
    public virtual bool canAffordEnergy(int cost)
    {
        if (xEnergy)
        {
            if (gm.playerCurrentEnergy == 0)
            {
                return false;
            }
        }
        if (getEnergyCost() <= cost)
        {
           return true;
        } else
        {
            return false;
        }
    }

    /// <summary>
    /// Takes the lowest heat cost offered by any registered override interface, starting from 5, so
    /// offers of 5 or more never win. Offers of 4 and 2 give 2. No interfaces, or only offers of 5
    /// or more, give 5, which getHeatCost treats as no override.
    /// </summary>
    public int getHeatModifierOverride()
    {
        CardHeatModifierOverrideInterface[] modifiers = ReferenceManager.instance.CardHeatModifierOverrideInterfaces.ToArray();
        int minHeatCost = 5;
        for (int i = 0; i < modifiers.Length; i++)
        {
            int heatCost = modifiers[i].heatCost(this);
            if (heatCost < minHeatCost)
            {
                minHeatCost = heatCost;
            }
        }
        return minHeatCost;
    }
    /// <summary>
    /// Re-enables the collider only when gm allows card interactions. disableInteractability below
    /// always disables it.
    /// </summary>
    public void enableInteractability()
    {
        if (gm.cardInteractionsDisabled)
        {
            return;
        }
        gameObject.GetComponent<BoxCollider2D>().enabled = true;
    }
    public void disableInteractability()
    {
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
    }
    public void initializeVariables()
    {

    }

    /// <summary>
    /// Sets both upgrade flags and rewraps the name using the same strip-then-wrap steps as
    /// initCardStats, so Start will not apply the upgrade again.
    /// </summary>
    public virtual void upgradeCard()
    {
        upgradedApplied = true;
        upgraded = true;
        cardName.text = cardName.text.Replace("<upgraded>", "");
        cardName.text = cardName.text.Replace("+</upgraded>", "");
        cardName.text = cardName.text.Replace("+", "");
        cardName.text = "<upgraded>" + cardName.text + "+</upgraded>";
    }

    public string GetCardTitle()
    {
        return cardName.text;
    }

    /// <summary>
    /// Renders the template like formatDescription but from the unmodified attackDamage and
    /// shieldValue, so the text does not depend on a selected unit. With attackDamage 6 and a
    /// multiplier of 2 active, [dmg] still shows 6.
    /// </summary>
    public string formatDescriptionInfoView()
    {
        string templateText = descriptionTemplate;
        templateText = templateText.Replace("[dmg]", "<style=damage>" + attackDamage.ToString() + "</style>");
        templateText = templateText.Replace("[shield]", "<b><color=#76C1D6>" + shieldValue.ToString() + "</color></b>");
        templateText = templateText.Replace("[times]", "<style=times>" + effectTimes.ToString() + "</style>");
        templateText = templateText.Replace("[heat]", heatCostModified.ToString());
        templateText = templateText.Replace("[cooling]", (-1 * effectTimes).ToString());
        templateText = templateText.Replace("[stacks]", "<style=times>" + statusStacks.ToString() + "</style>");
        templateText = templateText.Replace("[energy]", energyAdd.ToString());
        templateText = templateText.Replace("[range]", rangeModified.ToString());

        if (cardRemainsInHand && !IsStatusOrCurseOrRitual())
        {
            templateText = templateText + " <style=k>" + LocalHelper.GetLocalizedTextInTable("Reserve", "Keywords_name_local") + "</style>";
        }
        if (rapidCard)
        {
            templateText = templateText + " <style=k>" + LocalHelper.GetLocalizedTextInTable("Rapid", "Keywords_name_local") + "</style>";
        }
        if (depleteCard)
        {
            templateText = templateText + " <style=k>" + LocalHelper.GetLocalizedTextInTable("Deplete", "Keywords_name_local") + "</style>";
        }
        if (rewindCard)
        {
            templateText = templateText + " <style=k>" + LocalHelper.GetLocalizedTextInTable("Rewind", "Keywords_name_local") + "</style>";
        }
        if (initiativeCard)
        {
            templateText = templateText + " <style=k>" + LocalHelper.GetLocalizedTextInTable("Initiative", "Keywords_name_local") + "</style>";
        }
        if (transientCard)
        {
            templateText = templateText + " <style=k>" + LocalHelper.GetLocalizedTextInTable("Transient", "Keywords_name_local") + "</style>";
        }
        return templateText;
    }
    /// <summary>
    /// Replaces each placeholder with current values, then appends a localized, styled keyword for
    /// each active flag. With damageModified 8 and effectTimes 2, "[dmg] x[times]" becomes
    /// "&lt;style=damage&gt;8&lt;/style&gt; x&lt;style=times&gt;2&lt;/style&gt;". [range] uses
    /// rangeModified, [heat] the last heatCostModified, and [energy] energyAdd.
    /// </summary>
    public string formatDescription()
    {
        string templateText = descriptionTemplate;
        templateText = templateText.Replace("[dmg]", "<style=damage>" + damageModified.ToString() + "</style>");
        templateText = templateText.Replace("[shield]", "<b><color=#76C1D6>" + shieldModifed.ToString() + "</color></b>");
        templateText = templateText.Replace("[times]", "<style=times>" + effectTimes.ToString() + "</style>");
        templateText = templateText.Replace("[heat]", heatCostModified.ToString());
        templateText = templateText.Replace("[cooling]", (-1 * effectTimes).ToString());
        templateText = templateText.Replace("[stacks]", "<style=times>" + statusStacks.ToString() + "</style>");
        templateText = templateText.Replace("[energy]", energyAdd.ToString());
        templateText = templateText.Replace("[range]", rangeModified.ToString());

        if (cardRemainsInHand && !IsStatusOrCurseOrRitual())
        {
            templateText = templateText + " <style=k>" + LocalHelper.GetLocalizedTextInTable("Reserve", "Keywords_name_local") + "</style>";
        }
        if (rapidCard)
        {
            templateText = templateText + " <style=k>" + LocalHelper.GetLocalizedTextInTable("Rapid", "Keywords_name_local") + "</style>";
        }
        if (depleteCard)
        {
            templateText = templateText + " <style=k>" + LocalHelper.GetLocalizedTextInTable("Deplete", "Keywords_name_local") + "</style>";
        }
        if (rewindCard)
        {
            templateText = templateText + " <style=k>" + LocalHelper.GetLocalizedTextInTable("Rewind", "Keywords_name_local") + "</style>";
        }
        if (initiativeCard)
        {
            templateText = templateText + " <style=k>" + LocalHelper.GetLocalizedTextInTable("Initiative", "Keywords_name_local") + "</style>";
        }
        if (transientCard)
        {
            templateText = templateText + " <style=k>" + LocalHelper.GetLocalizedTextInTable("Transient", "Keywords_name_local") + "</style>";
        }
        return templateText;
    }

    /// <summary>
    /// Binds the actor to targeting, then recomputes the displayed stats for that actor. The
    /// multiplier is reset first so a previous actor's multiplier or addition cannot carry over,
    /// and it is set before getAttackDamage reads it. A null actor leaves every value unchanged.
    /// </summary>
    public void setModifiedStats(BaseUnit actorUnit)
    {
        if (actorUnit == null) {
            return;
        }
        targeting.actorUnit = actorUnit;
        resetCardMultiplier();
        setCardMultiplier();
        int dmg = getAttackDamage();
        damageModified = dmg;
        shieldModifed = getShieldGain();
        rangeModified = getRange();
        effectTimesModified = getEffectTimes();
        if (rangeText != null) {
            rangeText.text = rangeModified.ToString();
        }
        if (cardText != null)
        {
            cardText.text = formatDescription();
        }
    }

    /// <summary>
    /// Sums the armor interfaces' damageModifier for the current actor and target. If targeting,
    /// its target or its actor is missing, the result is 0.
    /// </summary>
    private int getArmorDefenseModifier(int damage)
    {
        if (targeting == null)
        {
            return 0;
        }
        if (targeting.targetedUnit == null)
        {
            return 0;
        }
        if (targeting.actorUnit == null)
        {
            return 0;
        }
        int totalDefense = 0;
        ArmorDamageModifierInterface[] ArmorDamageModifierInterfaces = ReferenceManager.instance.ArmorDamageModifierInterfaces.ToArray();
        for (int i = 0; i < ArmorDamageModifierInterfaces.Length; i++)
        {
            var defenseModifier = ArmorDamageModifierInterfaces[i].damageModifier(damage, targeting.actorUnit, targeting.targetedUnit);
            totalDefense = totalDefense + defenseModifier;
        }
        return totalDefense;
    }

    /// <summary>
    /// Same summation over the defense interfaces, which also receive attackType. If any part of
    /// targeting is missing, the result is 0.
    /// </summary>
    private int getDefenseModifier(int damage)
    {
        if (targeting == null)
        {
            return 0;
        }
        if (targeting.targetedUnit == null)
        {
            return 0;
        }
        if (targeting.actorUnit == null)
        {
            return 0;
        }
        int totalDefense = 0;
        DefenseModifierInterface[] DefenseModifierInterfaces = ReferenceManager.instance.DefenseModifierInterfaces.ToArray();
        for (int i = 0; i < DefenseModifierInterfaces.Length; i++)
        {
            var defenseModifier = DefenseModifierInterfaces[i].defenseModifier(damage, targeting.actorUnit, targeting.targetedUnit, attackType);
            totalDefense = totalDefense + defenseModifier;
        }
        return totalDefense;
    }

    /// <summary>
    /// Plays the draw sound and raises OnCardDrawn. It then redraws stats without rebuilding the
    /// keyword list and clears the selected highlight.
    /// </summary>
    public virtual void onCardDrawn()
    {
        SoundEffectManager.instance.cardDrawn();
        OnCardDrawn?.Invoke(this, EventArgs.Empty);
        initCardStats();
        setHighlightCard(false);
    }
    /// <summary>
    /// Sets the base cost, never below 0, and blinks the energy label. The label shows
    /// getEnergyCost, so active modifiers still apply: a new base of 3 with a -1 bonus shows 2.
    /// </summary>
    public void changeEnergyCost(int newCost)
    {
        energyCost = Mathf.Max(newCost, 0);
        energyText.text = getEnergyCost().ToString();
        StartCoroutine(BlinkEnergy());
    }
    /// <summary>
    /// Ignored for X-cost cards. The modifier lasts until removed, because resetVars does not clear
    /// bonusEnergyMod.
    /// </summary>
    public void addEnergyCostBonus(int val, GameObject gameObject)
    {
        if (xEnergy)
        {
            return;
        }
        bonusEnergyMod.Add(new CardModifier(val, gameObject));
        energyText.text = getEnergyCost().ToString(); 
        // This holds only when all bonus modifiers sum to zero, for example +1 and -1. In that
        // case the label gets the plain colour instead of the highlight.
        if (energyCost + GetBonusEnergyMod() == energyCost)
        {
            setTextColorBlink(energyText);
        }
        else
        {
            setTextColorHighlighted(energyText);
        }
    }
    /// <summary>
    /// Applies the highlight colour used across this class for any modified stat.
    /// </summary>
    public void setTextColorHighlighted(TextMeshPro txt)
    {
        Color color;
        ColorUtility.TryParseHtmlString("#EA9751", out color);
        txt.color = color;
    }
    /// <summary>
    /// Sets a single fixed colour. The blink effect comes from alternating it with
    /// setTextColorHighlighted in the Blink coroutines.
    /// </summary>
    public void setTextColorBlink(TextMeshPro txt)
    {
        Color color;
        ColorUtility.TryParseHtmlString("#FFFFFF", out color);
        txt.color = color;
    }

    /// <summary>
    /// Alternates the two colours every 0.2 seconds for about 1.2 seconds and ends on the highlight
    /// colour. BlinkHeat below does the same, and BlinkEnergy runs one step shorter.
    /// </summary>
    IEnumerator BlinkRange()
    {
        setTextColorBlink(rangeText);
        yield return new WaitForSeconds(.2f);
        setTextColorHighlighted(rangeText);
        yield return new WaitForSeconds(.2f);
        setTextColorBlink(rangeText);
        yield return new WaitForSeconds(.2f);
        setTextColorHighlighted(rangeText);
        yield return new WaitForSeconds(.2f);
        setTextColorBlink(rangeText);
        yield return new WaitForSeconds(.2f);
        setTextColorHighlighted(rangeText);
        yield return new WaitForSeconds(.2f);
        setTextColorHighlighted(rangeText);
    }

    IEnumerator BlinkHeat()
    {
        setTextColorBlink(heatText);
        yield return new WaitForSeconds(.2f);
        setTextColorHighlighted(heatText);
        yield return new WaitForSeconds(.2f);
        setTextColorBlink(heatText);
        yield return new WaitForSeconds(.2f);
        setTextColorHighlighted(heatText);
        yield return new WaitForSeconds(.2f);
        setTextColorBlink(heatText);
        yield return new WaitForSeconds(.2f);
        setTextColorHighlighted(heatText);
        yield return new WaitForSeconds(.2f);
        setTextColorHighlighted(heatText);
    }
    IEnumerator BlinkEnergy()
    {
        setTextColorBlink(energyText);
        yield return new WaitForSeconds(.2f);
        setTextColorHighlighted(energyText);
        yield return new WaitForSeconds(.2f);
        setTextColorBlink(energyText);
        yield return new WaitForSeconds(.2f);
        setTextColorHighlighted(energyText);
        yield return new WaitForSeconds(.2f);
        setTextColorBlink(energyText);
        yield return new WaitForSeconds(.2f);
        setTextColorHighlighted(energyText);
    }

    /// <summary>
    /// Each of these sums its list's values, and an empty list sums to 0. bonusRangeMod holding +2
    /// and -1 gives 1.
    /// </summary>
    public int GetBonusRangeMod() => bonusRangeMod.Sum(x => x.Value);
    public int GetRangeThisTurnMod() => rangeModThisTurn.Sum(x => x.Value);
    public int GetBonusEnergyMod() => bonusEnergyMod.Sum(x => x.Value);
    public int GetEnergyThisTurnMod() => energyModThisTurn.Sum(x => x.Value);
    /// <summary>
    /// Counts non-null entries without changing the list. The three zero checks below also drop
    /// null entries from their lists while checking.
    /// </summary>
    public bool GetZeroEnergyMod() => zeroEnergyMod.FindAll(go => go != null).Count > 0;
    public bool GetZeroEnergyThisTurnMod()
    {
        zeroEnergyThisTurnMod = zeroEnergyThisTurnMod.FindAll(go => go != null);
        return zeroEnergyThisTurnMod.Count > 0;
    }
    public bool GetZeroHeatMod()
    {
        zeroHeatMod = zeroHeatMod.FindAll(go => go != null);
        return zeroHeatMod.Count > 0;
    } 
    public bool GetZeroHeatThisTurnMod()
    {
        zeroHeatThisTurnMod = zeroHeatThisTurnMod.FindAll(go => go != null);
        return zeroHeatThisTurnMod.Count > 0;
    }
    public int GetBonusHeatModThisTurn() => bonusHeatModThisTurn.Sum(x => x.Value);
    public int GetBonusHeatMod() => bonusHeatMod.Sum(x => x.Value);

    /// <summary>
    /// Adds a zero-cost marker tagged with its source. getEnergyCost returns 0 while any marker
    /// remains, until resetVars clears the list or removeEnergyCostZeroForATurn drops this source.
    /// The dim overlay is cleared at once.
    /// </summary>
    public virtual void setEnergyCostZeroForATurn(GameObject mod)
    {
        if (xEnergy)
        {
            return;
        }
        dimCard.SetActive(false);
        zeroEnergyThisTurnMod.Add(new CardModifier(0, mod));
        if (energyText == null)
        {
            return;
        }
        energyText.text = getEnergyCost().ToString();
        setTextColorHighlighted(energyText);
    }
    /// <summary>
    /// Keeps only entries not owned by mod, so every entry from that source is removed at once,
    /// along with any null entries.
    /// </summary>
    public void removeEnergyCostZeroForATurn(GameObject mod)
    {
        zeroEnergyThisTurnMod = zeroEnergyThisTurnMod.FindAll(go => go != null && go.GameObject != mod);
    }
    public void removeHeatCostZeroForATurn(GameObject mod)
    {
        zeroHeatThisTurnMod = zeroHeatThisTurnMod.FindAll(go => go != null && go.GameObject != mod);
    }
    /// <summary>
    /// Removes the source's entries from bonusHeatMod, the list that addHeatCostBonus fills, not
    /// from the per-turn heat list.
    /// </summary>
    public void removeReducedHeatCostForATurn(GameObject mod)
    {
        bonusHeatMod = bonusHeatMod.FindAll(go => go != null && go.GameObject != mod);
    }

    /// <summary>
    /// The per-turn energy change is summed into getEnergyCost until resetVars. When energyText is
    /// null, only the label update is skipped and the modifier still counts.
    /// </summary>
    public virtual void addEnergyBonusForATurn(int val, GameObject mod)
    {
        if (xEnergy)
        {
            return;
        }
        dimCard.SetActive(false);
        energyModThisTurn.Add(new CardModifier(val, mod));
        if (energyText == null)
        {
            return;
        }
        energyText.text = getEnergyCost().ToString(); 
        setTextColorHighlighted(energyText);
    }
    
    /// <summary>
    /// Same as setEnergyCostZeroForATurn, but the marker goes into zeroEnergyMod, which resetVars
    /// does not clear.
    /// </summary>
    public virtual void setEnergyCostZeroForCombat(GameObject mod)
    {
        if (xEnergy)
        {
            return;
        }
        dimCard.SetActive(false);
        zeroEnergyMod.Add(new CardModifier(0, mod));
        if (energyText == null)
        {
            return;
        }
        energyText.text = getEnergyCost().ToString();
        setTextColorHighlighted(energyText);
    }
    /// <summary>
    /// X and no-heat cards keep their label symbol and get no marker. Otherwise getHeatCost returns
    /// 0 until the turn ends or removeHeatCostZeroForATurn drops this source.
    /// </summary>
    public void setHeatCostZeroForATurn(GameObject mod)
    {
        if(xHeat || noHeat)
        {
            return;
        }
        zeroHeatThisTurnMod.Add(new CardModifier(0, mod));
        if (heatText == null)
        {
            return;
        }
        heatText.text = getHeatCost().ToString();
        setTextColorHighlighted(heatText);
    }
    public void setHeatCostZeroForCombat(GameObject mod)
    {
        if (xHeat || noHeat)
        {
            return;
        }
        zeroHeatMod.Add(new CardModifier(0, mod));
        if (heatText == null)
        {

            return;
        }
        heatText.text = getHeatCost().ToString();
        setTextColorHighlighted(heatText);
    }
    /// <summary>
    /// Adds to heatCost_turnAdd, which resetVars zeroes at turn end. Two calls of +1 add 2 heat for
    /// the rest of the turn.
    /// </summary>
    public void addHeatCostTemp(int val)
    {
        heatCost_turnAdd = heatCost_turnAdd + val;
        heatText.text = getHeatCost().ToString();
        setTextColorHighlighted(heatText);
    }
    /// <summary>
    /// Replaces the base heatCost, floored at 0. resetVars does not touch heatCost. The label is
    /// set to the highlight colour at once while BlinkHeat runs, and BlinkHeat ends on the
    /// highlight colour too.
    /// </summary>
    public void changeHeatCostTemp(int newCost)
    {
        heatCost = Mathf.Max(newCost, 0);
        heatText.text = getHeatCost().ToString();
        StartCoroutine(BlinkHeat());
        setTextColorHighlighted(heatText);
    }
    /// <summary>
    /// Adds a lasting heat modifier. A negative val lowers the cost, and getHeatCost clamps the
    /// total at 0.
    /// </summary>
    public void addHeatCostBonus(int val, GameObject mod)
    {
        if (xHeat || noHeat)
        {
            return;
        }
        bonusHeatMod.Add(new CardModifier(val, mod));
        heatText.text = getHeatCost().ToString();
        setTextColorHighlighted(heatText);
    }
    /// <summary>
    /// Per-turn heat modifier, cleared by resetVars, with a blink on the label.
    /// </summary>
    public void addHeatCostBonusThisTurn(int val, GameObject mod)
    {
        if (xHeat || noHeat)
        {
            return;
        }
        bonusHeatModThisTurn.Add(new CardModifier(val, mod));
        heatText.text = getHeatCost().ToString();
        StartCoroutine(BlinkHeat());
        setTextColorHighlighted(heatText);
    }
    
    /// <summary>
    /// Adds a lasting range modifier. getRange ignores it when the base range is 0 or
    /// meleeRangeOnly is set.
    /// </summary>
    public void addRangeBonus(int val, GameObject gameObject)
    {
        bonusRangeMod.Add(new CardModifier(val, gameObject));
        rangeText.text = getRange().ToString();
        StartCoroutine(BlinkRange());
        setTextColorHighlighted(rangeText);
    }
    /// <summary>
    /// Per-turn range modifier, cleared by resetVars. When rangeText is null, only the label update
    /// is skipped.
    /// </summary>
    public virtual void addRangeModForATurn(int val, GameObject mod)
    {
        rangeModThisTurn.Add(new CardModifier(val, mod));
        if (rangeText == null)
        {
            return;
        }
        rangeText.text = getRange().ToString();
        setTextColorHighlighted(rangeText);
    }

    /// <summary>
    /// Any zero marker returns 0 outright. Otherwise the base plus both energy sums is clamped to
    /// 0..100: base 3 with -1 and -3 gives -1, returned as 0, and base 2 with +1 gives 3.
    /// </summary>
    public int getEnergyCost()
    {
        if (GetZeroEnergyMod() || GetZeroEnergyThisTurnMod())
        {
            return 0;
        }
        return Mathf.Clamp(energyCost + GetBonusEnergyMod() + GetEnergyThisTurnMod(), 0, 100);
    }

    /// <summary>
    /// Spawns the effect at the targeted unit's position, so targeting.targetedUnit must be set.
    /// </summary>
    public void buffUpAnimation()
    {
        Instantiate(buffUpAnimPrefab, targeting.targetedUnit.transform.position, Quaternion.identity);
    }
    /// <summary>
    /// Tweens the local position to pos over 0.15 s with an overshoot ease. With disableInter, the
    /// collider and this component stay off until the tween completes. A running move is killed
    /// without completing, so its callback never runs and the newest move sets the final state.
    /// </summary>
    public void animateCardMove(Vector3 pos, bool disableInter = true, bool disableTrail = false)
    {
        if (disableInter)
        {
            disableInteractability();
            enabled = false;
        }
        if (disableTrail && spriteTrail != null)
        {
            spriteTrail.enabled = false;
        }
        if (moveSequence != null)
        {
            moveSequence.Kill(false);
        }
        moveSequence = DOTween.Sequence();
        moveSequence.Append(transform.DOLocalMove(pos, 0.15f).SetEase(Ease.OutBack))
        .OnComplete(() =>
        {
            if (disableInter)
            {
                enabled = true;
                enableInteractability();
            }
            // The trail is switched back on at completion whatever disableTrail was.
            if (spriteTrail != null)
            {
                spriteTrail.enabled = true;
            }
        });
    }
    /// <summary>
    /// A playable card shows the highlight and hides both dim overlays. An unplayable card hides
    /// the highlight and shows the plain dim overlay.
    /// </summary>
    public virtual void setIsPlayable(bool val)
    {
   
        isPlayable = val;
        if (val)
        {
            highlightCard.SetActive(true);
            dimCard.SetActive(false);
            if (true && dimRedCard)
            {
                dimRedCard.SetActive(false);
            }
        }
        else
        {
            highlightCard.SetActive(false);
            if (true && dimRedCard)
            {
                dimRedCard.SetActive(false);
            }
            dimCard.SetActive(true); 
        }
    }   

    /// <summary>
    /// Heat variant: an unplayable card shows the red dim overlay instead of the plain one.
    /// </summary>
    public virtual void setIsPlayableHeat(bool val)
    {

        isPlayable = val;
        if (val)
        {
            highlightCard.SetActive(true);
            dimCard.SetActive(false);
            dimRedCard.SetActive(false);
        }
        else
        {
            highlightCard.SetActive(false);
            dimCard.SetActive(false);
            dimRedCard.SetActive(true);
        }
    }

    /// <summary>
    /// Sums the additive contributions of every registered card damage interface. Each one receives
    /// the pre-modifier damage, the actor, the target and this card.
    /// </summary>
    public virtual int getDamageModifiers(int damage, BaseUnit actorUnit, BaseUnit targetUnit)
    {
        CardDamageModifierInterface[] CardDamageModifierInterfaces = ReferenceManager.instance.CardDamageModifierInterfaces.ToArray();
        int totalAdd = 0;
        for (int i = 0; i < CardDamageModifierInterfaces.Length; i++)
        {
            var modifier = CardDamageModifierInterfaces[i].damageModifier(damage, actorUnit, targetUnit, this);
            totalAdd = totalAdd + modifier;
        }
        return totalAdd;
    }

    /// <summary>
    /// Starts at 1 and adds each interface's contribution, so contributions stack additively. Two
    /// interfaces returning 1 give a multiplier of 3, and no interfaces give 1.
    /// </summary>
    public virtual int getDamageMultiplierModifiers(int damage, BaseUnit actorUnit, BaseUnit targetUnit)
    {
        CardMultiplierInterface[] CardDamageMultiplierInterfaces = ReferenceManager.instance.CardMultiplierModifierInterfaces.ToArray();
        int totalAdd = 1;
        for (int i = 0; i < CardDamageMultiplierInterfaces.Length; i++)
        {
            var modifier = CardDamageMultiplierInterfaces[i].damageModifier(damage, actorUnit, targetUnit, this);
            totalAdd = totalAdd + modifier;
        }
        return totalAdd;
    }

    public virtual void setCardMultiplier()
    {
        damageMultiplier = getDamageMultiplierModifiers(attackDamage, targeting.actorUnit, targeting.targetedUnit);
    }
    public virtual void resetCardMultiplier()
    {
        damageMultiplier = 1;
        damageAddition = 0;
    }
    /// <summary>
    /// attackDamage 4 with multiplier 2 and addition 1 gives 9.
    /// </summary>
    public virtual int getBaseAttackDamage()
    {
        return attackDamage * damageMultiplier + damageAddition;
    }
    /// <summary>
    /// Adds the additive modifiers to the base and floors the result at 0: a base of 9 with
    /// modifiers totalling -12 gives 0. Without targeting, it returns the base with no floor.
    /// </summary>
    public virtual int getAttackDamage()
    {
        if (targeting == null)
        {
            return getBaseAttackDamage();
        }
        return Mathf.Max(getBaseAttackDamage() + getDamageModifiers(getBaseAttackDamage(), targeting.actorUnit, targeting.targetedUnit), 0);
    }
    /// <summary>
    /// Same formula as above, applied to an arbitrary damage value instead of attackDamage.
    /// </summary>
    public virtual int getAttackDamage(int damage)
    {
        int newDamage = damage * damageMultiplier + damageAddition;
        if (targeting == null)
        {
            return newDamage;
        }
        return Mathf.Max(newDamage + getDamageModifiers(newDamage, targeting.actorUnit, targeting.targetedUnit), 0);
    }

    /// <summary>
    /// Uses explicit units instead of targeting's, so dry runs can price a hit on a unit that is
    /// not the current target.
    /// </summary>
    public virtual int getAttackDamage(BaseUnit actorUnit, BaseUnit targetUnit)
    {
        return Mathf.Max(getBaseAttackDamage() + getDamageModifiers(getBaseAttackDamage(), actorUnit, targetUnit), 0);
    }

    public virtual int getEffectTimes()
    {
        return effectTimes;
    }

    /// <summary>
    /// Each interface gets the base range, targeting's actor, the optional target and this card.
    /// targeting must be non-null here.
    /// </summary>
    public virtual int getRangeModifiers(BaseUnit target)
    {
        CardRangeModifierInterface[] CardRangeModifierInterfaces = ReferenceManager.instance.CardRangeModifierInterfaces.ToArray();
        int totalAdd = 0;
        for (int i = 0; i < CardRangeModifierInterfaces.Length; i++)
        {
            var modifier = CardRangeModifierInterfaces[i].rangeModifierInterface(range, targeting.actorUnit, target, this);
            totalAdd = totalAdd + modifier;
        }
        return totalAdd;
    }
    /// <summary>
    /// A base range of 0 always yields 0, and meleeRangeOnly always yields 1, ignoring every
    /// modifier. Otherwise the total is floored at 1: range 3 with a +1 bonus and -5 this turn
    /// gives max(-1, 1) = 1.
    /// </summary>
    public virtual int getRange(BaseUnit target = null)
    {
        if (range == 0)
        {
            return 0;
        }
        if (meleeRangeOnly)
        {
            return 1;
        }
        return Mathf.Max(range + GetBonusRangeMod() + GetRangeThisTurnMod() + getRangeModifiers(target), 1);
    }

    /// <summary>
    /// Dry-run overload: it passes null as the actor together with an explicit target. The overload
    /// below uses targeting's actor and target instead.
    /// </summary>
    public virtual int getShieldModifiers(int gain, Unit targetUnit)
    {
        CardShieldModifierInterface[] CardShieldModifierInterfaces = ReferenceManager.instance.CardShieldModifierInterfaces.ToArray();
        int totalAdd = 0;
        for (int i = 0; i < CardShieldModifierInterfaces.Length; i++)
        {
            var modifier = CardShieldModifierInterfaces[i].shieldGainModifier(gain, null, targetUnit, this);
            totalAdd = totalAdd + modifier;
        }
        return totalAdd;
    }
    public virtual int getShieldModifiers(int gain)
    {
        CardShieldModifierInterface[] CardShieldModifierInterfaces = ReferenceManager.instance.CardShieldModifierInterfaces.ToArray();
        int totalAdd = 0;
        for (int i = 0; i < CardShieldModifierInterfaces.Length; i++)
        {
            var modifier = CardShieldModifierInterfaces[i].shieldGainModifier(gain, targeting.actorUnit, targeting.targetedUnit, this);
            totalAdd = totalAdd + modifier;
        }
        return totalAdd;
    }

    /// <summary>
    /// Base shield plus the summed modifiers. No floor is applied here.
    /// </summary>
    public virtual int getShieldGain()
    {
        return shieldValue + getShieldModifiers(shieldValue);
    }

    public virtual int getShieldGainDryRun(Unit targetUnit)
    {
        return shieldValue + getShieldModifiers(shieldValue, targetUnit);
    }

    /// <summary>
    /// True if any registered interface lets this actor move after attacking. With no interfaces,
    /// or none that allow it, the result is false.
    /// </summary>
    private bool getCanMoveAfterAttackModifier(Unit actor)
    {
        UnitCanMoveAfterAttackInterface[] UnitCanMoveAfterAttackInterfaces = ReferenceManager.instance.UnitCanMoveAfterAttackInterfaces.ToArray();
        for (int i = 0; i < UnitCanMoveAfterAttackInterfaces.Length; i++)
        {
            if (UnitCanMoveAfterAttackInterfaces[i].unitCanMove(actor))
            {
                return true;
            }
        }
        return false;
    } 

    /// <summary>
    /// After a play, ends the actor's movement unless an exception applies. The exceptions are
    /// rapid cards, board or hex targeting, TECH or DEFENSE cards, and an interface that allows
    /// moving after attacking. The movement_depleted popup appears only when the unit still had
    /// points, but MarkAsFinished runs either way.
    /// </summary>
    protected void handleMovementPoints()
    {
        if (rapidCard)
        {
            return;
        }
        if (targeting is TargetingBoard)
        {
            return;
        }
        if (targeting is TargetingHex)
        {
            return;
        }
        if (getCardType() == CardType.TECH || getCardType() == CardType.DEFENSE)
        {
            return;
        }
        if (targeting.actorUnit != null && !getCanMoveAfterAttackModifier(targeting.actorUnit))
        {
            if (targeting.actorUnit.MovementPoints != 0)
            {
                string text = LocalHelper.GetLocalizedTextInTable("movement_depleted", "battle_local");
                ReferenceManager.instance.popupTextManager.spawnText(text, targeting.actorUnit.transform);
            }
            targeting.actorUnit.MovementPoints = 0;
            targeting.actorUnit.MarkAsFinished();
        }
    }

    /// <summary>
    /// Charges the modified energy cost, handles movement and then notifies gm, in that order.
    /// </summary>
    public virtual void cardAction()
    {
        gm.deductEnergy(getEnergyCost());
        handleMovementPoints();
        gm.onCardPlayed(this);
    }

    /// <summary>
    /// Runs at turn end. Status, curse, ritual and malfunction cards are skipped entirely.
    /// Otherwise per-turn counters and lists are cleared, and label colours go back to plain or
    /// highlight depending on the remaining lasting modifiers. The cost labels are then redrawn
    /// unless the card shows an X or "-" symbol.
    /// </summary>
    public void resetVars()
    {
        if (IsStatusOrCurseOrRitual())
        {
            return;
        }
        heatCost_turnAdd = 0;
        range_turnAdd = 0;
        zeroEnergyThisTurnMod.Clear();
        zeroHeatThisTurnMod.Clear();
        energyModThisTurn.Clear();
        bonusHeatModThisTurn.Clear();
        rangeModThisTurn.Clear();
        if (GetBonusRangeMod() == 0 && GetRangeThisTurnMod() == 0 && rangeText != null)
        {
            rangeText.color = new Color(1f, 1f, 1f);
        }
        else if(rangeText != null)
        {
            setTextColorHighlighted(rangeText);
        }

        if (GetBonusEnergyMod() == 0 && GetEnergyThisTurnMod() == 0 && energyText != null)
        {
            energyText.color = new Color(1f, 1f, 1f);
        }
        else if(energyText != null)
        {
            setTextColorHighlighted(energyText);
        }
        if (GetBonusHeatMod() == 0 && GetBonusHeatModThisTurn() == 0 && heatText != null)
        {
            heatText.color = new Color(1f, 1f, 1f);
        }
        else if(heatText != null)
        {
            setTextColorHighlighted(heatText);
        }
        if (!xEnergy)
        {
            energyText.text = getEnergyCost().ToString();
        }
        if (!xHeat && !noHeat)
        {
            heatText.text = getHeatCost().ToString();
        }
    }

    /// <summary>
    /// Charges the current heat total to the actor. Zero cost or no actor does nothing.
    /// </summary>
    public virtual void addHeatCost()
    {
        heatCostModified = getHeatCost();
        if (heatCostModified != 0 && targeting.actorUnit != null)
        {
            targeting.actorUnit.addHeat(heatCostModified);

        }
    }

    /// <summary>
    /// Zero markers win first; next, any override below 5 is returned unclamped. Otherwise base,
    /// per-turn addition and both bonus sums are stored in heatCostModified and clamped to 0..100:
    /// base 2, turn add 1 and bonus -4 store -1 and return 0.
    /// </summary>
    public virtual int getHeatCost()
    {
        if (GetZeroHeatMod() || GetZeroHeatThisTurnMod())
        {
            return 0;
        }

        int heatModOverride = getHeatModifierOverride();
        if (heatModOverride != 5)
        {
            heatCostModified = heatModOverride;
            return heatModOverride;
        }

        int heatCostTotal = heatCost_turnAdd + heatCost + GetBonusHeatMod() + GetBonusHeatModThisTurn();
        this.heatCostModified = heatCostTotal;
        return Mathf.Clamp(heatCostTotal, 0, 100);
    }
    // the heat the card would cost its actor unit (board and hex targeting)
    public void setHetCostProjected()
    {
        // Uses targeting's actor unit, and does nothing when targeting is null.
        setHetCostProjected(targeting != null ? targeting.actorUnit : null);
    }

    /// <summary>
    /// Hands the ship's current heat, its heat capacity and this card's heat cost to the ship's
    /// heat bar.
    /// </summary>
    public virtual void setHetCostProjected(BaseUnit selectedShip)
    {
        if (selectedShip == null)
        {
            return;
        }
        selectedShip.heatProgressBar.updateBar(selectedShip.currentHeat, selectedShip.getHeatCapacity(), getHeatCost());
    }

    /// <summary>
    /// Returns ATTACK by default, and MALFUNCTION while isMalfunction is set.
    /// </summary>
    public virtual CardType getCardType()
    {
        if (isMalfunction)
        {
            return CardType.MALFUNCTION;
        }
        return CardType.ATTACK;
    }

    public virtual CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public virtual CardFaction GetCardFaction()
    {
        return CardFaction.COUNTER_HORROR;
    }
    
    /// <summary>
    /// Ritual faction, curse type, status type or malfunction state all count. resetVars and the
    /// Reserve keyword use this check.
    /// </summary>
    public virtual bool IsStatusOrCurseOrRitual()
    {
        return GetCardFaction() == CardFaction.RITUAL || getCardType() == CardType.CURSE || getCardType() == CardType.STATUS || isMalfunction;
    }

    /// <summary>
    /// Disabling the component makes both hover handlers and OnPointerDown, which check enabled,
    /// ignore the card afterwards. The log reports the base energyCost, not the modified cost.
    /// </summary>
    public virtual void cardPlayedAnimation()
    {
        enabled = false;
        logger.Info("Played Card: " + getInternalID() + " for energy " + energyCost);
        SoundEffectManager.instance.cardPlayed();
    }

    /// <summary>
    /// Ritual cards use a different reveal sound. The reveal animator is switched on each time.
    /// </summary>
    public virtual void cardPulseAnimation()
    {
        if (GetCardFaction() == CardFaction.RITUAL)
        {
            SoundEffectManager.instance.ritualCardReveal();
        }
        else
        {
            SoundEffectManager.instance.сardReveal();
        }
        revealCardAnim.SetActive(true);
        revealCardAnim.GetComponent<Animator>().enabled = true;
    }

    /// <summary>
    /// Spawns the discard effect at the current spot, snaps the card to the hidden location and
    /// starts a move tween there. The component is switched off right away, and the tween's
    /// completion turns the collider and component back on.
    /// </summary>
    public void MoveToDiscardPile()
    {
        disableInteractability();
        if (spriteTrail != null)
        {
            spriteTrail.enabled = false;
        }
        Instantiate(GetComponent<CardDiscardedAnimation>().cardDiscardedPrefab, transform.position, Quaternion.Euler(0f, 0f, 90f));
        var pos = gm.cardsParent.transform.InverseTransformPoint(gm.CardsHiddenLocation.position);
        transform.position = gm.CardsHiddenLocation.position;
        animateCardMove(gameObject.transform.position, true, false);
        enabled = false;
    }

    /// <summary>
    /// Enables the component just long enough to start the travel animation, then hides the card
    /// the same way as the discard move.
    /// </summary>
    public void MoveToDeckPile()
    {
        disableInteractability();
        if (spriteTrail != null)
        {
            spriteTrail.enabled = false;
        }
        enabled = true;
        GetComponent<CardTravelToDeckAnimation>().play();
        var pos = gm.cardsParent.transform.InverseTransformPoint(gm.CardsHiddenLocation.position);
        transform.position = gm.CardsHiddenLocation.position;
        animateCardMove(gameObject.transform.position, true, false);
        enabled = false;
    }
    /// <summary>
    /// Ritual cards use a separate exhaust sound before the deplete animation plays.
    /// </summary>
    public void MoveToExhaustPile()
    {
        if (GetCardFaction() == CardFaction.RITUAL)
        {
            SoundEffectManager.instance.ritualCardExhaust();
        }
        else
        {
            SoundEffectManager.instance.exhaustCard();
        }

        cardDepleteAnim.deplete();
    }

    public void setHighlightCard(bool val)
    {
        highlightCard.GetComponent<Animator>().SetBool("Selected", val);
    }

    /// <summary>
    /// Compares the grid distance from the actor's cell with getRange(): at range 3, a cell 3 away
    /// is in range and one 4 away is not. A base range of 0 leaves only the actor's own cell.
    /// </summary>
    public bool isInRangeCell(Cell centerCell)
    {
        if (targeting.actorUnit == null)
        {
            return false;
        }
        if (targeting.actorUnit.Cell.GetDistance(centerCell) > getRange())
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns null, leaving any earlier projection in place, when the center cell is out of range
    /// or an obstacle. Otherwise it stops the previous projection and projects the center plus its
    /// non-obstacle neighbours.
    /// </summary>
    public virtual List<Cell> getHighlightArea(Cell centerCell)
    {
        if (!isInRangeCell(centerCell) || centerCell.IsObsticle)
        {
            return null;
        }
        targeting.StopProjection();
        List<Cell> area = new List<Cell> { centerCell };
        var neighbourCells = centerCell.GetNeighbours(area).Where(c => !c.IsObsticle);

        area.AddRange(neighbourCells);
        targeting.StartProjection(area);
        return area;
    }

    /// <summary>
    /// The coroutine is started by its name string, so the name must match curseCardAnim exactly.
    /// </summary>
    public void curseTheCard()
    {
        StartCoroutine("curseCardAnim");
    }

    /// <summary>
    /// Removes the card from hand and deck, then waits 1.5 to 1.7 s and plays the sacrifice effect.
    /// Half a second later it creates a malfunction card at this position and unshelves and parks
    /// this card at the hidden location. The new card is then delivered to gm as a draw.
    /// </summary>
    public IEnumerator curseCardAnim()
    {
        gm.OnCardRemovedFromHand(this);
        gm.OnCardRemovedFromDeck(this);
        disableInteractability();
        yield return new WaitForSeconds(1.5f + UnityEngine.Random.Range(0.0f, 0.2f));
        Instantiate(cardShelved.sacrificeAnimPrefab, transform.position, Quaternion.identity);
        yield return new WaitForSeconds(0.5f);
        var malfunction = gm.cardManager.createCardFromName("malfunction").GetComponent<Card>();
        malfunction.disableInteractability();
        malfunction.transform.position = transform.position;
        malfunction.transform.SetParent(gm.cardsParent.transform);
        cardShelved.unShelfIt();
        transform.position = gm.CardsHiddenLocation.transform.position;
        malfunction.transform.parent = gm.cardsParent.transform;
        malfunction.gameObject.SetActive(true);
        malfunction.hasBeenPlayed = false;
        gm.onCardDrawn(malfunction);
    }

    /// <summary>
    /// Takes the target from targeting when none is given, and returns if there is still none. It
    /// fires one beam per muzzle of targeting's actor unit, records the attack as OTHER and
    /// re-enables cards.
    /// </summary>
    public void fireCredits(BaseUnit actor, GameObject creditsrPrefab, BaseUnit target = null, bool doNotExitStealth = false)
    {
        if (target == null)
        {
            target = targeting.targetedUnit;
        }
        if (target == null)
        {
            return;
        }
        for (int i = 0; i < targeting.actorUnit.muzzles.Count; i++)
        {
            var laser = Instantiate(creditsrPrefab, targeting.actorUnit.muzzles[i].transform.position, targeting.actorUnit.muzzles[i].transform.rotation);
            var laserScript = laser.GetComponent<LaserAnimation>();
            laserScript.startObject = targeting.actorUnit.muzzles[i];
            laserScript.endObject = target.gameObject;
            laserScript.Fire(0.5f);
        }
        SoundEffectManager.instance.laserSound();
        actor.unitFiredThisTurn(target, AttackType.OTHER, doNotExitStealth, this);
        gm.enableCardInteractability();
    }
    /// <summary>
    /// Same flow as fireCredits, but the attack is recorded as LASER.
    /// </summary>
    public void fireLaser(BaseUnit actor, GameObject laserPrefab, BaseUnit target = null, bool doNotExitStealth = false)
    {
        if (target == null)
        {
            target = targeting.targetedUnit;
        }
        if (target == null)
        {
            return;
        }
        for (int i = 0; i < targeting.actorUnit.muzzles.Count; i++)
        {
            var laser = Instantiate(laserPrefab, targeting.actorUnit.muzzles[i].transform.position, targeting.actorUnit.muzzles[i].transform.rotation);
            var laserScript = laser.GetComponent<LaserAnimation>();
            laserScript.startObject = targeting.actorUnit.muzzles[i];
            laserScript.endObject = target.gameObject;
            laserScript.Fire(0.5f);
        }
        SoundEffectManager.instance.laserSound();
        actor.unitFiredThisTurn(target, AttackType.LASER, doNotExitStealth, this);
        gm.enableCardInteractability();
    }
    /// <summary>
    /// Returns null when no target resolves. With useApplyDamageFunc, the hit calls applyDamage,
    /// ricochet is allowed, the attack is recorded and cards are re-enabled unless doNotEnableCards
    /// is set. Without it, no hit handler is attached and ricochet is off.
    /// </summary>
    public Canon fireCanon(BaseUnit actor, GameObject canonPrefab, bool useApplyDamageFunc, BaseUnit target = null, bool doNotExitStealth = false, bool doNotEnableCards = false)
    {
        if (target == null)
        {
            target = targeting.targetedUnit;
        }
        if (target == null)
        {
            return null;
        }
        GameObject muzzle = actor.getMuzzle();

        SoundEffectManager.instance.cannonSound();
        var canon = Instantiate(canonPrefab, muzzle.transform.position, muzzle.transform.rotation);
        var canonScript = canon.GetComponent<Canon>();
        Vector3 targetPos = canonScript.transform.position - target.unitSprite.transform.position;
        targetPos.Normalize();
        // The direction points from the target to the projectile, so 180 is added. With the
        // projectile at (0,0) and the target at (1,0), Atan2 gives 180 and adding 180 gives 360,
        // which faces +x toward the target.
        float angle = Mathf.Atan2(targetPos.y, targetPos.x) * Mathf.Rad2Deg;
        canonScript.transform.rotation = Quaternion.Euler(canonScript.transform.rotation.x, canonScript.transform.rotation.y, 180 + angle);
        canonScript.target = target.transform.position;
        canonScript.targetUnit = target;
        canonScript.targetCell = target.Cell;
        canonScript.unit = actor;
        if (useApplyDamageFunc)
        {
            canonScript.ProjectileHitTarget = (EventHandler)Delegate.Combine(canonScript.ProjectileHitTarget, new EventHandler(applyDamage));
            canonScript.canRicochet = true;
            actor.unitFiredThisTurn(target, AttackType.CANON, doNotExitStealth, this);
            if (!doNotEnableCards)
            {
                gm.enableCardInteractability();
            }
        } else
        {
            canonScript.canRicochet = false;
        }
        return canonScript;

    }

    /// <summary>
    /// Aims the same way as fireCanon but records PLASMA, and never sets ricochet or the target
    /// cell.
    /// </summary>
    public void firePlasma(BaseUnit actor, GameObject plasmaPrefab, bool useApplyDamageFunc, BaseUnit target = null, bool doNotExitStealth = false)
    {
        if (target == null)
        {
            target = targeting.targetedUnit;
        }
        if (target == null)
        {
            return;
        }
        GameObject muzzle = actor.getMuzzle();

        SoundEffectManager.instance.plasmaSound();
        var canon = Instantiate(plasmaPrefab, muzzle.transform.position, muzzle.transform.rotation);
        var canonScript = canon.GetComponent<Canon>();
        Vector3 targetPos = canonScript.transform.position - target.unitSprite.transform.position;
        targetPos.Normalize();
        float angle = Mathf.Atan2(targetPos.y, targetPos.x) * Mathf.Rad2Deg;
        canonScript.transform.rotation = Quaternion.Euler(canonScript.transform.rotation.x, canonScript.transform.rotation.y, 180 + angle);
        canonScript.target = target.transform.position;
        canonScript.targetUnit = target;
        canonScript.unit = actor;
        if (useApplyDamageFunc)
        {
            canonScript.ProjectileHitTarget = (EventHandler)Delegate.Combine(canonScript.ProjectileHitTarget, new EventHandler(applyDamage));
            actor.unitFiredThisTurn(target, AttackType.PLASMA, doNotExitStealth, this);
            gm.enableCardInteractability();
        }
    }

    /// <summary>
    /// Missile hits always call applyDamage. The attack is recorded at launch, not on impact.
    /// </summary>
    public void fireMissile(BaseUnit actor, GameObject missilePrefab, BaseUnit target = null, bool doNotExitStealth = false)
    {
        if (target == null)
        {
            target = targeting.targetedUnit;
        }
        if (target == null)
        {
            return;
        }
        GameObject muzzle = actor.getMuzzle();
        var missile = Instantiate(missilePrefab, muzzle.transform.position, muzzle.transform.rotation);
        var missileScript = missile.GetComponent<Missile>();

        SoundEffectManager.instance.missileSound();
        missileScript.target = target.transform;
        missileScript.targetUnit = target;
        missileScript.actorUnit = actor;
        missileScript.ProjectileHitTarget = (EventHandler)Delegate.Combine(missileScript.ProjectileHitTarget, new EventHandler(applyDamage));
        ReferenceManager.instance.achievementManager.TriggerFireworkAchievement();
        actor.unitFiredThisTurn(target, AttackType.MISSILE, doNotExitStealth, this);
    }

    /// <summary>
    /// Sends a Nuke to the target cell along with the affected cells, and records the attack
    /// through the overload that takes no target unit.
    /// </summary>
    public void fireMissileAOE(BaseUnit actor, GameObject missilePrefab, Transform targetCell, List<Cell> AOECells, bool showSecondaryExplosions = true)
    {
        GameObject muzzle = actor.getMuzzle();
        var missile = Instantiate(missilePrefab, muzzle.transform.position, muzzle.transform.rotation);
        var missileScript = missile.GetComponent<Nuke>();
        SoundEffectManager.instance.missileSound();
        missileScript.target = targetCell;
        missileScript.targetedCells = AOECells;
        missileScript.showSecondaryExplosion = showSecondaryExplosions;
        missileScript.ProjectileHitTarget = (EventHandler)Delegate.Combine(missileScript.ProjectileHitTarget, new EventHandler(applyDamage));
        actor.unitFiredThisTurn(AttackType.MISSILE, this, false);
    }
    /// <summary>
    /// Applies the damage to targeted unit. Doesn't apply any effects to the actorUnit.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public virtual void applyDamage(object sender, EventArgs e)
    {
        // Damage is recomputed at hit time from targeting's current actor and target, not from the
        // projectile's own target fields. targeting must still point at them when the projectile
        // lands.
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.OTHER, false);
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// A class named LaserBurst yields "laserburst", the key Start uses for both localization
    /// lookups.
    /// </summary>
    public string getInternalID()
    {
        return GetType().Name.ToLower();
    }

    public string InfluenceInfo { get; }
    /// <summary>
    /// Always 0 in this class.
    /// </summary>
    public float ProbabilityInfluence
    {
        get { return 0; }
    }

    /// <summary>
    /// Ignored while disabled, while this card is targeting, or while any card is targeting.
    /// Otherwise it raises the card to sorting order 30, plays the gleam and hover sound, and
    /// raises OnCardHighlighted.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }
        if (targeting.isTargeting)
        {
            return;
        }
        if (gm != null && gm.IsCardCurrentlyTargeting())
        {
            return;
        }
        gm.setHighlightCard(this);
        mouseOverCard = true;
        gameObject.GetComponent<SortingGroup>().sortingOrder = 30;
        cardGleamAnim.SetTrigger("Play");
        SoundEffectManager.instance.cardHover();
        OnCardHighlighted?.Invoke(this, EventArgs.Empty);
        // Marks each player ship by whether it can pay this card's heat. Ships that cannot act
        // only lose the overheated mark.
        List<Unit> shipUnits = cellGrid.GetPlayerShipUnits();

        foreach (var unit in shipUnits)
        {
            BaseShip ship = (BaseShip)unit;
            if (ship.cantAct)
            {
                ship.MarkAsNotOverheated();
                continue;
            }
            if (ship.canAffordHeat(getHeatCost())){
                ship.MarkAsNotOverheated();
                ship.MarkAsActionPossible();
                ship.MarkAsFriendly();
            } else
            {
                ship.MarkAsOverheated();
            }
            
        }
    }

    /// <summary>
    /// The event is raised before gm is told, so listeners run first.
    /// </summary>
    public void cardStoppedTargeting()
    {
        OnCardStoppedTargeting?.Invoke(this, EventArgs.Empty);
        gm.setCardStoppedTargeting(this);
    }
    /// <summary>
    /// Rejects the click when play is blocked, for curse and status cards, when the selected ship
    /// cannot use this card, or when the component is disabled.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!canBePlayed)
        {
            return;
        }

        if (getCardType() == CardType.CURSE || getCardType() == CardType.STATUS)
        {
            return;
        }
        if (gm.shipSelectionManager.currentShip != null)
        {
            if (!unitCanTarget(gm.shipSelectionManager.currentShip))
            {
                return;
            }
        }
        if (!enabled)
        {
            return;
        }
        mouseOverCard = false;
        // Only when gm accepts the click does the grid go back to waiting for input. Unit and cell
        // selection are cleared and targeting starts.
        if (gm.onCardClicked(this))
        {
            cellGrid.CellGridState = new CellGridStateWaitingForInput(cellGrid);
            gm.setSelectedUnit(null);
            gm.cellSelected = null;
            SoundEffectManager.instance.cardPrepare();
            highlightCard.GetComponent<Animator>().SetBool("Selected", true);
            targeting.cardIsTargeting();
            OnCardStartedTargeting?.Invoke(this, EventArgs.Empty);
            gm.setCardIsTargeting(this);
        }
    }
    /// <summary>
    /// Uses the same guards as OnPointerEnter, then undoes the hover by restoring sorting order, z
    /// position, highlight and ship marks.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }
        if (targeting.isTargeting)
        {
            return;
        }
        if (gm != null && gm.IsCardCurrentlyTargeting())
        {
            return;
        }
        mouseOverCard = false;
        gameObject.GetComponent<SortingGroup>().sortingOrder = handSortingOrder;
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, zPos);
        highlightCard.GetComponent<Animator>().SetBool("Selected", false);
        List<Unit> shipUnits = cellGrid.GetPlayerShipUnits();
        foreach (var unit in shipUnits)
        {
            BaseShip ship = (BaseShip)unit;
            ship.UnMark();
            ship.MarkAsNotOverheated();
            ship.MarkAsFriendly();
        }
        gm.setHighlightCard(null);
        OnCardDeHighlighted?.Invoke(this, EventArgs.Empty);
        
    }

    /// <summary>
    /// Casts both units to BaseUnit, so callers must pass BaseUnit instances.
    /// </summary>
    public virtual int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit)
    {
        return getAttackDamage((BaseUnit)actorUnit, (BaseUnit)targetUnit);

    }

    public virtual List<ProjectionStats> GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit, List<Cell> highlightCells)
    {
        return new List<ProjectionStats>();
    }

    public virtual List<ProjectionStats> GetCustomDryRun(Unit actorUnit, Unit targetUnit)
    {
        return new List<ProjectionStats>();
    }

    public virtual List<ProjectionStats> GetBoardDryRun()
    {
        return new List<ProjectionStats>();
    }

    /// <summary>
    /// Ignores actorUnit and goes through getShieldGain, which uses targeting's actor and target.
    /// </summary>
    public virtual int GetShieldDryRun(Unit actorUnit)
    {
        return getShieldGain();
    }

    public virtual bool ConditionMet()
    {
        return false;
    }

    public bool IsInHand()
    {
        return gm.cardManager.cardsInHand.Contains(this);
    }

    public virtual void Glow()
    {
        metConditionCardAnim.SetActive(true);
    }

    public virtual void DeGlow()
    {
        metConditionCardAnim.SetActive(false);
    }

    /// <summary>
    /// Hooks called after shield and armor absorb damage. Returning remainingDamage unchanged
    /// leaves the remaining damage as it is.
    /// </summary>
    public virtual int postShieldDamage(Unit unit, int shieldDamage, int originalDamage, int remainingDamage)
    {
        return remainingDamage;
    }

    public virtual int postArmorDamage(Unit unit, int armorDamage, int originalDamage, int remainingDamage)
    {
        return remainingDamage;
    }
}
