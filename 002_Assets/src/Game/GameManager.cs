/*
 * Runs one card battle for the player and what follows it. Cards move between deck, hand and
 * discard through the card manager, energy and the turn count are tracked here, and happenings
 * reported by units and the grid are relayed as C# events. When the grid reports the game ended,
 * the win or defeat flow starts, then a queue of rewards, then the next scene. Input actions
 * enabled in Start drive keyboard and gamepad card browsing through highlightedCard and
 * cardCurrentlyTargeting, state shared with the Card objects that call back into
 * setCardIsTargeting, onCardPlayed and the highlight handlers. Every card that enters the hand
 * passes through onCardDrawn, which lays out the fan through SetCardPositions. LoadData sets the
 * reward flags and credit modifier that activateRewards and creditReward read later, and SaveData
 * writes progress back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using DG.Tweening;
using MoreMountains.Feedbacks;
using PixelCrushers.DialogueSystem;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Grid.GridStates;
using TbsFramework.Players;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Unity.Mathematics;
using Object = UnityEngine.Object;

using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using static WarmholeManager;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// Registers itself in ReferenceManager while enabled, which is how cards, units and other managers
/// reach it to raise events and request draws.
/// </summary>
public class GameManager : MonoBehaviour, IDataPersistence
{
    public Camera mycamera;
    /// <summary>
    /// Current act, taken from save data and incremented when a boss sector is cleared. DidRunEnd,
    /// loadEncounter and the reward odds in selectNewCard compare it against 2, 3 and 4.
    /// </summary>
    public int actNum;
    
    [Header("Battle Parameters")]
    public float creditRewardModifier = 1.0f;
    
    
 

    [Header("Deck Variables")]
    public Transform[] cardSlots;
    /// <summary>
    /// SetCardPositions reads only indices 0, 1 and 3, as the start, control and end points of the
    /// quadratic curve the hand is fanned along.
    /// </summary>
    public Transform[] DeckPointPositions;
    /// <summary>
    /// Off-screen parking spot. Deck cards wait here, and drawn or created cards start from here
    /// before they are shelved or laid out.
    /// </summary>
    public Transform CardsHiddenLocation;
    public GameObject deckSprite;
    public GameObject discardSprite;
    public Text deckSizeText;
    public Text discardPileSizeText;

    [Header("Energy Variables")]
    public int playerMaxEnergy = 6;
    public int playerCurrentEnergy = 6;

    public TextMeshPro energyText;

    // Card interaction
    [Header("Targeting Variables")]
    public GameObject targetLine2d;
    /// <summary>
    /// Parent of the hand. enableCardInteractability and disableCardInteractability slide it
    /// between two local Y positions, and hand positions are stored in its local space.
    /// </summary>
    public GameObject cardsParent;
    public LayerMask unitHitLayer;
    public LayerMask hexHitLayer;
    /// <summary>
    /// onCardClicked assigns this before it checks anything, so it holds the last clicked card even
    /// when that card was refused.
    /// </summary>
    public Card selectedCard;
    public BaseUnit unitSelected;
    /// <summary>
    /// setSelectedUnit copies the outgoing unit here before replacing unitSelected.
    /// </summary>
    public BaseUnit unitPreviouslySelected;
    public EventHandler<ShipUpgradedEventArgs> ShipUpgraded;
    public Cell cellSelected;
    public Cell cellHighlighted;
    
    [Header("Win Screen")]
    public GameObject winUI;
    public GameObject rewardsUI;
    public GameObject cardSelectUI;
    public GameObject artifactWinUI;
    public GameObject extraArtifactWinUI;
    public GameObject ritualWinUI;
    public GameObject shipWinUI;
    public GameObject bossWinUI;
    public GameObject siloWinUI;
    /// <summary>
    /// Set by activateRewards so that the reward setup runs only once. While it is set,
    /// enableCombatControls refuses to turn the combat input map back on.
    /// </summary>
    public bool winScreenOn = false;
    public GameObject winAnimation;
    public GameObject defeatAnimation;
    private List<GameObject> presentedCards = new List<GameObject>();
    public GameObject defeateScreen;
    /// <summary>
    /// Written to save data by SaveData. It is cleared by defeat and by every branch of DidRunEnd
    /// that ends the run.
    /// </summary>
    public bool gameInprogress = true;
    public GameObject sacrificeShardButton;
    public TextMeshProUGUI handSize;
    public Transform[] selectNewCardPos;
    public Animator loadingTransition;
    
    [Header("Managers")]
    public CellGrid cellGridManager;
    public AnimateParkingShips animateParkingShips;
    public DataPersistenceManager dataPersistenceManager;
    public ShipManager shipManager;
    public CardManager cardManager;
    public PlayerManager playerManager;
    public NavigationManager navigationManager;
    public BattleModManager battleModManager;
    public TickManager tickManager;
    public EndTurnManager endTurnManager;
    public CardDisplayController cardDisplayController;
    public ShipSelectionManager shipSelectionManager;
    public BossSelectionManager bossSelectionManager;
    public PlayerInput playerInput;
    public AnnouncementManager announcementManager;
    public DiceManager diceManager;

    
    private string playerName;
    private CLogger logger;
    
    /// <summary>
    /// Set on a win that does not end the run, then saved. If it is loaded back as true, Start
    /// skips combat and goes straight to the reward screens. proceedToNextEncounters and the
    /// empty-rewards path clear it.
    /// </summary>
    public bool goToRewards = false;
    private bool preBossShop = false;
    public List<Card.CardFaction> factions = new List<Card.CardFaction>();
    /// <summary>
    /// Number of non-malfunctioning hand cards that summonRitualCard marks as malfunctioning and
    /// that dealHand requires before raising the ritual seal. The LowerRitualCardCost battle mod
    /// drops the requirement to 1.
    /// </summary>
    public static int numberOfCardsToSacrifice = 2;
    
    public bool battleEnded = false;

    /// <summary>
    /// Every draw path compares the hand count, plus the cards already queued in the same call,
    /// against this cap.
    /// </summary>
    public static int MAX_HAND_SIZE = 10;
    public bool battleStarted = false;
    /// <summary>
    /// Holds the GameObjects last offered by selectNewCard, selectNewBossCard or
    /// selectNewRitualCard.
    /// </summary>
    public List<GameObject> cardsInWinScreen;
    /// <summary>
    /// These reward flags are copied from the sector data in LoadData. activateRewards and
    /// creditReward decide which reward entries to build from them.
    /// </summary>
    private bool artifactReward;
    private bool diceReward;
    private bool rareCardReward;
    private bool ritualCardReward;
    private bool shipReward;
    private bool repairReward;
    private bool extraCreditReward = false;
    public bool sanityShardReward = false;
    /// <summary>
    /// Read by the gamepad handlers to tell browsing apart from target picking.
    /// setCardStoppedTargeting clears it together with cardCurrentlyTargetingObj.
    /// </summary>
    public bool cardCurrentlyTargeting = false;
    public Card cardCurrentlyTargetingObj;
    public SectorData sectorData;
    public EndButtonAnimations endButton;
    public RitualSeal ritualSealButton;
    /// <summary>
    /// The card that keyboard or gamepad navigation is on. It is set through setHighlightCard and
    /// cleared by cancel and by onCardPlayed.
    /// </summary>
    private Card highlightedCard = null;

    #region Rewards

    /// <summary>
    /// Queue of reward types. activateRewards appends to it and displayReward walks it in insertion
    /// order.
    /// </summary>
    private List<RewardTypes> rewards = new List<RewardTypes>();

    /// <summary>
    /// Each value maps to one branch of the switch in displayReward. GENERAL expands into credits,
    /// dice and repair inside creditReward.
    /// </summary>
    public enum RewardTypes
    {
        GENERAL,
        CARD,
        ARTIFACT,
        RITUAL_CARD,
        SHIP,
        BOSS,
        EXTRA_ARTIFACT
    }

    public enum TargetType
    {
        Friendly,
        Friendly_No_Self,
        Enemy,
        self,
        All_No_Self,
        All,
        Environment
    }

    #endregion

    #region Delegates

    /// <summary>
    /// Where an acting unit, mine or card exists, it is passed as the sender; otherwise the sender
    /// is this manager. Handlers must cast the sender to match the event.
    /// </summary>
    public event EventHandler LevelLoaded;
    public event EventHandler UnitSelected;
    public event EventHandler unitDeselected;
    public event EventHandler UnitClicked;
    public event EventHandler<FiredEventArgs> UnitFired;
    public event EventHandler<AttackEventArgs> UnitDefended;
    public event EventHandler<AttackEventArgs> ArmorAttacked;
    public event EventHandler<AttackEventArgs> ShieldAttacked;
    public event EventHandler<EventArgs> UnitEnteredStealth;
    public event EventHandler<EventArgs> UnitExitedStealth;
    public event EventHandler OnHandDealt;
    public event EventHandler cardIsTargeting;
    public event EventHandler cardStoppedTargeting;
    public event EventHandler OnEnergyAdded;
    public event EventHandler OnEnergyDeducted;
    public event EventHandler OnCardDrawn;
    public event EventHandler OnEnableCardInteract;
    public event EventHandler OnDisableCardInteract;
    public event EventHandler OnPortalSpawned;
    public event EventHandler OnShipEnteredStasis;
    public event EventHandler OnShipExitStasis;
    public event EventHandler OnShipEnteredAbyss;
    public event EventHandler OnShipExitAbyss;
    public event EventHandler OnBossSpawned;
    public event EventHandler MalfunctionGained;
    public event EventHandler MalfunctionFixed;
    public event EventHandler<AttackEventArgs> OnUnitDestroyed;
    public event EventHandler<AttackEventArgs> OnCorpseDestroyed;
    public event EventHandler OnSanityShardBearerSpawned;
    public event EventHandler OnCreditBearerSpawned;
    public event EventHandler OnDiceBearerBearerSpawned;
    public event EventHandler OnCardDevourerSpawned;
    public event EventHandler OnMineDestroyed;
    public event EventHandler<PlayTurnDiscardEvents> BeforePlayerEndTurnHandDiscard;
    public event EventHandler OnWin;
    public event EventHandler ActCleared;
    public event EventHandler OnDefeat;
    public event EventHandler RunEnded;
    public event EventHandler SacrificeButtonUsed;
    public event EventHandler HeatChanged;
    public event EventHandler OnBattleReady;
    public event EventHandler<OnTeleportEventArgs> OnTeleport;
    public event EventHandler OnCardPlayed;
    public event EventHandler RadioactiveMistAdded;
    #endregion
    
    #region Unity methods

    /// <summary>
    /// These lookups run before any Start method, so the grid reference exists when Start and
    /// gameStarted use it. The grid's GameStarted gets gameStarted here, and Start later adds
    /// onGameStarted to the same event, so both run on each start.
    /// </summary>
    private void Awake()
    {
        cellGridManager = ReferenceManager.instance.cellGrid;
        endTurnManager = ReferenceManager.instance.endturnManager;
        if (cellGridManager != null)
        {
            cellGridManager.GameStarted += gameStarted;
        }
    }

    private void Start()
    {
        // gameStarted fetches the logger as well, so logging there does not depend on Start having
        // run first.
        logger = Singleton<CLogManager>.Instance.GetLogger(this);
        // The five actions enabled and bound here are unbound in OnDestroy. Any action added here
        // needs a matching removal there.
        selectNextCardAction.action.Enable();
        selectPrevCardAction.action.Enable();
        targetCardAction.action.Enable();
        cancelSelectionAction.action.Enable();
        playCardAction.action.Enable();
        
        selectNextCardAction.action.performed += selectNextCardActionOnperformed; 
        selectPrevCardAction.action.performed += selectPrevCardActionOnperformed;
        cancelSelectionAction.action.performed += cancelActionOnperformed;
        targetCardAction.action.performed += targetCardActionOnperformed;
        playCardAction.action.performed += playCardActionOnperformed;
        
        pitchHandler = new RTPCPitchHandler(winUI, "DRAW_PITCH", 0, 10, 1);

        // Parks every deck card off-screen so that none is visible before the first deal.
        foreach (Card card in cardManager.deck)
        {
            card.transform.position = CardsHiddenLocation.position;
        }

        if (cellGridManager != null)
        {
            cellGridManager.GameEnded += onGameEnded;
            cellGridManager.GameStarted += onGameStarted;
            cellGridManager.UnitAdded += unitAdded;
            // Only ships that exist at Start are hooked here. Units added later get the same
            // UnitAttacked relay through unitAdded.
            foreach (var unit in cellGridManager.GetPlayerShipUnits())
            {
                unit.UnitAttacked += unitAttacked;
            }
        }

        dataPersistenceManager = DataPersistenceManager.instance;

        playerMaxEnergy = playerManager.getBaseEnergy();
        playerCurrentEnergy = playerManager.getEnergyLevel();
        // Raised after the energy values are loaded so that listeners show the starting energy.
        OnEnergyAdded?.Invoke(this, EventArgs.Empty);
        navigationManager = NavigationManager.instance;
        ReferenceManager.instance.undoManager.OnSaveUndoState += OnSaveUndoState;
        ReferenceManager.instance.undoManager.OnUndoNotPossibleState += OnUndoNotPossibleState;
        shipSelectionManager.OnShipSelection += onShipSelected;
        // Path for resuming into rewards. The battle is marked over, the ships park, the grid
        // hides and the reward queue is built without any combat happening.
        if (goToRewards)
        {
            battleIsOver = true;
            shipManager.battleMode = false;
            sacrificeShardButton.GetComponent<SacrificeShardButton>().disableButton(true);
            StartCoroutine(showWinScreenFromRewardContinue());
            animateParkingShips.ParkShips();
            cellGridManager.gameObject.GetComponent<AnimateHexController>().animateHide();
            activateRewards();
        }
    }

    public void showUndoButton()
    {
        // In tutorial mode the undo button never slides in. It moves between two anchored X
        // positions and is interactable only while shown.
        if (tutorialMode) return;
        undoButton.GetComponent<RectTransform>().DOAnchorPosX(3.055f, 0.5f).SetEase(Ease.OutBack);
        undoButton.interactable = true;
    }

    public void hideUndoButton()
    {
        undoButton.GetComponent<RectTransform>().DOAnchorPosX(3.473f, 0.5f).SetEase(Ease.OutBack);
        undoButton.interactable = false;
    }
    
    private void OnUndoNotPossibleState(object sender, EventArgs e)
    {
        hideUndoButton();
    }

    private void OnSaveUndoState(object sender, EventArgs e)
    {
        // The undo button appears only while cards can be used. enableCardInteractability shows it
        // again later if an undo is still possible.
        if (cardInteractionsDisabled) return;
        showUndoButton();
    }


    public void OnDestroy()
    {
        
        selectNextCardAction.action.performed -= selectNextCardActionOnperformed; 
        selectPrevCardAction.action.performed -= selectPrevCardActionOnperformed;
        cancelSelectionAction.action.performed -= cancelActionOnperformed;
        targetCardAction.action.performed -= targetCardActionOnperformed;
        playCardAction.action.performed -= playCardActionOnperformed;
        
        // The undo manager reference is null-checked before its handlers are removed. The input
        // actions above are unbound without such a check.
        if (ReferenceManager.instance.undoManager != null)
        {
            ReferenceManager.instance.undoManager.OnSaveUndoState -= OnSaveUndoState;
            
            ReferenceManager.instance.undoManager.OnUndoNotPossibleState -= OnUndoNotPossibleState;
        }
    }

    
    

    private void playCardActionOnperformed(InputAction.CallbackContext obj)
    {
        // Confirms the target only while a card is targeting, a card is highlighted and the
        // in-game menu is closed. The gamepad cursor is then shown again.
        if (!cardCurrentlyTargeting || highlightedCard == null || ReferenceManager.instance.menuIngameManager.isShowing) return;
        highlightedCard.targeting.targetSelected();
        ReferenceManager.instance.gamepadCursor.showCursor();
    }

    public bool IsCardCurrentlyTargeting()
    {
        return cardCurrentlyTargeting && cardCurrentlyTargetingObj != null;
    }

    public void OnEnable()
    {
        ReferenceManager.instance.gameManager = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.gameManager = null;
    }

    public void enableCombatControls()
    {
        if (winScreenOn) return;
        combatMap.Enable();
    }
    
    /// <summary>
    /// Starts targeting by feeding the highlighted card a pointer-down with a null event. This
    /// works only when not already targeting and card interaction is enabled.
    /// </summary>
    private void targetCardActionOnperformed(InputAction.CallbackContext obj)
    {
        if (cardInteractionsDisabled) return;
        if (cardCurrentlyTargeting || highlightedCard == null || ReferenceManager.instance.menuIngameManager.isShowing) return;
        ReferenceManager.instance.gamepadCursor.showCursor();
        highlightedCard.OnPointerDown(null);
    }

    /// <summary>
    /// Leaving targeting or browsing ends with one of three grid outcomes. If no unit is selected,
    /// or the selected unit is not on the highlighted cell, the grid returns to waiting for input.
    /// If a player-0 unit sits on the highlighted cell, its keyword panel hides and the grid
    /// resets. For any other unit on that cell, only its keyword panel hides.
    /// </summary>
    public void cancelActionOnperformed(InputAction.CallbackContext obj)
    {
        if (!cardCurrentlyTargeting && highlightedCard != null)
        {
            highlightedCard.OnPointerExit(null);
        }

        if (cardCurrentlyTargeting)
        {
            highlightedCard.targeting.endTargeting();
        }
        highlightedCard = null;
        ReferenceManager.instance.gamepadCursor.showCursor();
        if (unitSelected == null || unitSelected.Cell != cellHighlighted)
        {
            cellGridManager.CellGridState = new CellGridStateWaitingForInput(cellGridManager);
        }
        else if (unitSelected != null && unitSelected.PlayerNumber == 0 && unitSelected.Cell == cellHighlighted)
        {
            var showStatusBigPanel = unitSelected.gameObject.GetComponent<ShowStatusBigPanel>();
            if (showStatusBigPanel != null)
            {
                showStatusBigPanel.hideKeywords();
            }
            cellGridManager.CellGridState = new CellGridStateWaitingForInput(cellGridManager);
        }
        else
        {
            ShowStatusBigPanel showStatusBigPanel = unitSelected.gameObject.GetComponent<ShowStatusBigPanel>();
            if (showStatusBigPanel != null)
            {
                showStatusBigPanel.hideKeywords();
            }
        }
    }

    private void selectNextCardActionOnperformed(InputAction.CallbackContext obj)
    {
       
        if (cardInteractionsDisabled) return;
        if (cardCurrentlyTargeting || cardManager.cardsInHand.Count == 0 || ReferenceManager.instance.menuIngameManager.isShowing) return;
        ReferenceManager.instance.gamepadCursor.hideCursor();
        // With nothing highlighted, the first hand card is highlighted and the handler stops
        // there.
        if (highlightedCard == null)
        {
            cardManager.cardsInHand[0].OnPointerEnter(null);
            return;
        }
        
        // The modulo makes the selection wrap. With 4 cards, index 3 moves to (3+1)%4 = 0. If the
        // highlighted card is not in the hand, IndexOf gives -1 and the first card is chosen.
        int currentIndex = cardManager.cardsInHand.IndexOf(highlightedCard);
        highlightedCard.OnPointerExit(null);
        cardManager.cardsInHand[(currentIndex + 1) % cardManager.cardsInHand.Count].OnPointerEnter(null);
    }

    private void selectPrevCardActionOnperformed(InputAction.CallbackContext obj)
    {
        if (cardInteractionsDisabled) return;
        if (cardCurrentlyTargeting || cardManager.cardsInHand.Count == 0 || ReferenceManager.instance.menuIngameManager.isShowing) return;
        ReferenceManager.instance.gamepadCursor.hideCursor();
        
        // From the first card, or from no highlight, selection wraps to the last card.
        if (highlightedCard == null || cardManager.cardsInHand.IndexOf(highlightedCard) == 0)
        {
            if (highlightedCard != null)
            {
                highlightedCard.OnPointerExit(null);
            }
            
            cardManager.cardsInHand[cardManager.cardsInHand.Count - 1].OnPointerEnter(null);
            return;
        }

        int currentIndex = cardManager.cardsInHand.IndexOf(highlightedCard);
        highlightedCard.OnPointerExit(null);
        // For a card inside the hand this is just index - 1, so index 2 becomes 1. If the
        // highlighted card is not in the hand, IndexOf gives -1, C# % yields -2, and the clamp
        // turns that into 0.
        cardManager.cardsInHand[Mathf.Clamp((currentIndex - 1) % cardManager.cardsInHand.Count, 0, cardManager.cardsInHand.Count-1)].OnPointerEnter(null);
    }

    
    
    #endregion

    #region Loading and Parking Methods
    
    /// <summary>
    /// Picks the next scene once rewards are done or skipped. A finished run goes to the outro or
    /// run unlocks, an act change goes to the act screen, and otherwise the sector data chooses
    /// between a random encounter and wormhole choices.
    /// </summary>
    public void loadEncounter()
    {
        if (runEnded)
        {
            ActCleared?.Invoke(this, EventArgs.Empty);
            RunEnded?.Invoke(this, EventArgs.Empty);
            // In act 4 each depth in depthsCurrentlyOn is set true as a dialogue variable.
            // all_depth_beaten is set only when exactly 8 depths are active.
            if (playerManager.actNum == 4)
            {
                foreach (string vari in playerManager.depthsCurrentlyOn)
                {
                    DialogueLua.SetVariable(vari,true);
                }

                if (playerManager.depthsCurrentlyOn.Count == 8)
                {
                    DialogueLua.SetVariable("all_depth_beaten",true);
                }
            }
            
            // The outro plays only for the Severed character in act 4 when the dialogue variable
            // reads 1. Every other finished run goes to run unlocks.
            if ((DialogueLua.GetVariable("severed_act4_defeated").asInt == 1 ) && playerManager.characterType == PlayerManager.CharacterType.Severed && playerManager.actNum == 4)
            {
                navigationManager.loadEncounter(NavigationManager.SceneEnums.Outro, true);
            }
            else
            {
                navigationManager.loadEncounter(NavigationManager.SceneEnums.RunUnlocks, true);
            }
            
            
        }
        else
        {
            if (actChanged)
            {
                ActCleared?.Invoke(this, EventArgs.Empty);
                navigationManager.loadEncounter(NavigationManager.SceneEnums.ActScreen, true);
            }
            else
            {
                if (sectorData.postRandomEncounter)
                {
                    navigationManager.loadEncounter(NavigationManager.SceneEnums.RandomEncounter, true);
                }
                else
                {
                    navigationManager.loadEncounter(NavigationManager.SceneEnums.WormholeChoices, true);
                }
            }
        }
    }

    #endregion

    #region Ship Selection
    
    /// <summary>
    /// The local unitSelected here is the newly chosen ship, not the field. Playability is
    /// refreshed, each enemy whose aggro list holds that ship pulses its target intent, and then
    /// card stats are recomputed for the new actor.
    /// </summary>
    public void onShipSelected(object sender, EventArgs e)
    {
        SoundEffectManager.instance.shipSelected();
        setCardsPlayableState();
        var unitSelected = shipSelectionManager.currentShip;
        foreach (var enemyShip in cellGridManager.GetPlayerEnemyUnits())
        {
            if (enemyShip.gameObject.GetComponent<Aggro>().getAggroedUnit().Contains(unitSelected))
            {
                enemyShip.gameObject.GetComponent<DeclareTargetIntent>().pulseTarget(unitSelected);
            }
        }
        setModifiedStatsCardsInHand();
    }

    #endregion

    #region Events

    public void MineDestroyed(ProximityMineUnit mine)
    {
        // The event is raised before the grid check, so listeners hear about the mine even when no
        // grid is present.
        OnMineDestroyed?.Invoke(mine,EventArgs.Empty);
        if (cellGridManager == null) return;
        cellGridManager.RemoveMineUnit(mine);
    }
    
    public void OnLevelLoaded()
    {
        LevelLoaded?.Invoke(this, EventArgs.Empty);
    }

    public void unitAdded(object sender, UnitCreatedEventArgs e)
    {
        // Gives units created mid-battle the same UnitAttacked relay that Start attaches to the
        // initial ships.
        e.unit.gameObject.GetComponent<Unit>().UnitAttacked += unitAttacked;
    }

    public void unitAttacked(object sender, AttackEventArgs e)
    {
        // Re-raised as UnitDefended with the attacked unit's sender kept.
        UnitDefended?.Invoke(sender, e);
    }

    public void MalfucntionAdded(object sender, EventArgs e)
    {
        MalfunctionGained?.Invoke(sender, e);
    }

    public void MalfucntionFixed(object sender, EventArgs e)
    {
        MalfunctionFixed?.Invoke(sender, e);
    }

    public void OnShipUpgraded(ShipUpgradedEventArgs shipUpgradedEventArgs)
    {
        ShipUpgraded?.Invoke(this, shipUpgradedEventArgs);
    }

    public void sacrificButtonClicked()
    {
        SacrificeButtonUsed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The deselect event for the old unit fires, and its cell loses hover, before the new unit is
    /// stored. Passing null only deselects. A unit that is moving is stored but gets no select
    /// event and no cell highlight.
    /// </summary>
    public void setSelectedUnit(BaseUnit unit)
    {
        if (unitSelected != null)
        {
            unitPreviouslySelected = unitSelected;
            unitDeselected?.Invoke(unitPreviouslySelected, EventArgs.Empty);
            unitSelected.Cell.OnPointerExit(null);
        }

        unitSelected = unit;
        if (unitSelected != null && !unitSelected.IsMoving)
        {
            UnitSelected?.Invoke(unit, EventArgs.Empty);
            unitSelected.Cell.OnPointerEnter(null);
        }
    }

    public void OnUnitHeatChange(BaseUnit unit)
    {
        // Playability is recomputed before HeatChanged is raised, so heat listeners see the
        // updated card states.
        setCardsPlayableState();
        HeatChanged?.Invoke(unit, EventArgs.Empty);
    }

    public void setCardIsTargeting(Card card)
    {
        // Stores the card as highlighted, so the gamepad play and cancel handlers act on it.
        setHighlightCard(card);
        
        cardIsTargeting?.Invoke(card, EventArgs.Empty);
    }

    public void setCardStoppedTargeting(Card card)
    {
        cardCurrentlyTargeting = false;
        cardCurrentlyTargetingObj = null;
        cardStoppedTargeting?.Invoke(card, EventArgs.Empty);
    }

    public void unitClicked(Unit unit)
    {
        UnitClicked?.Invoke(unit, EventArgs.Empty);
    }

    public void unitFired(Unit unit, FiredEventArgs args)
    {
        UnitFired?.Invoke(unit, args);
    }

    public void onPortalsSpawned()
    {
        OnPortalSpawned?.Invoke(this,EventArgs.Empty);
    }

    public void OnArmorAttacked(Unit unit, AttackEventArgs args)
    {
        ArmorAttacked?.Invoke(unit, args);
    }

    public void OnShieldAttacked(Unit unit, AttackEventArgs args)
    {
        ShieldAttacked?.Invoke(unit, args);
    }


    /// <summary>
    /// The stasis, abyss and stealth hooks below each recompute hand playability after raising
    /// their event, so playable flags follow the changed unit.
    /// </summary>
    public void shipEnteredStasis(Unit u)
    {
        OnShipEnteredStasis?.Invoke(u,EventArgs.Empty);
        setCardsPlayableState();
    }

    public void shipExitedStasis(Unit u)
    {
        OnShipExitStasis?.Invoke(u,EventArgs.Empty);
        setCardsPlayableState();
    }

    public void shipEnteredAbyss(Unit u)
    {
        OnShipEnteredAbyss?.Invoke(u,EventArgs.Empty);
        setCardsPlayableState();
    }

    public void shipExitedAbyss(Unit u)
    {
        OnShipExitAbyss?.Invoke(u,EventArgs.Empty);
        setCardsPlayableState();
    }

    public void BossSpawned(Unit u)
    {
        OnBossSpawned?.Invoke(u,EventArgs.Empty);
    }

    public void unitEnteredStealth(Unit u)
    {
        // Adds the stealth visual effect and sound before listeners are told. unitExitedStealth
        // removes the same effect.
        ReferenceManager.instance.effectsManager.AddEffect(u, UnitEffectsManager.Stealth);
        SoundEffectManager.instance.stealth();
        UnitEnteredStealth?.Invoke(u, EventArgs.Empty);
        setCardsPlayableState();
    }

    public void teleported(Unit unit, Cell originCell, Cell destinationCell)
    {
        OnTeleport?.Invoke(unit, new OnTeleportEventArgs(unit, originCell, destinationCell));
    }

    public void unitDestroyed(Unit u, AttackEventArgs args)
    {
        OnUnitDestroyed?.Invoke(u,args);
    }

    public void corpseDestroyed(Unit u, AttackEventArgs args)
    {
        ReferenceManager.instance.achievementManager.TriggerBoundCorpse();
        OnCorpseDestroyed?.Invoke(u,args);
    }

    public void unitExitedStealth(Unit u)
    {
        ReferenceManager.instance.effectsManager.RemoveEffect(u, UnitEffectsManager.Stealth);
        UnitExitedStealth?.Invoke(u, EventArgs.Empty);
        setCardsPlayableState();
    }
    
    /// <summary>
    /// After a 0.3 second delay, each corpse is destroyed with one frame between them. ToArray
    /// takes a copy, so corpses leaving the grid's list during OnDestroyed do not disturb the loop.
    /// </summary>
    private IEnumerator DestroyCorpses()
    {
        yield return new WaitForSeconds(0.3f);
        foreach (var s in cellGridManager.Corpses.ToArray())
        {
            if (s != null)
            {
                s.GetComponent<Unit>().OnDestroyed(new AttackEventArgs(null, GetComponent<Unit>(), 1, AttackType.OTHER, null));
                s.GetComponent<Unit>().invokeUnitSelfDestroyed();
                yield return null;
            }

        }
    }
    
    
    #endregion

    #region Battle Events

    public void onGameEnded(object sender, EventArgs e)
    {
        logger.Info("Game Ended");
        // Unsubscribes immediately, so this subscription reacts to one game end only. A null
        // winner list, or one without player 0, counts as a defeat.
        cellGridManager.GameEnded -= onGameEnded;
        battleEnded = true;
        StartCoroutine(DestroyCorpses());
        if (((GameEndedArgs) e).gameResult.WinningPlayers != null && ((GameEndedArgs) e).gameResult.WinningPlayers.Contains(0)) win();
        else defeat();
    }

    public void win()
    {
        // battleIsOver makes any second win call a no-op. The hand is discarded and locked before
        // the flag is set.
        if (battleIsOver) return;
        DiscardHand();
        disableCardInteractability();
        endButton.disableButton(true);
        battleIsOver = true;
        cellGridManager.CellGridState = new CellGridStateWaitingForInput(cellGridManager);
        // goToRewards is set before SaveGame below, so a reload during the reward phase lands on
        // the resume path in Start.
        if (!DidRunEnd())
        {
            goToRewards = true;
            if (sectorData.mapPointType == MapPointType.Boss)
            {
                // After a boss, each ship repairs ceil(modifier × maxArmor), capped at maxArmor.
                // With modifier 0.25 and maxArmor 10 the repair is 3, and current armor 8 becomes
                // min(11, 10) = 10.
                float repairModifier = ReferenceManager.instance.difficultyModManager.GetMaxRepairPercentageAllowed();
                foreach (var ship in cellGridManager.GetPlayerShipUnits())
                {
                    int repairAmount = (int)Mathf.Ceil(repairModifier * ship.maxArmor); 
                    ship.currentArmor = System.Math.Min(repairAmount + ship.currentArmor, ship.maxArmor);
                    SoundEffectManager.instance.shipRepaired();
                }
            }

            // For the Lucid character, lucidRepair runs two seconds later through Invoke by method
            // name, so renaming that method silently stops the call.
            if (playerManager.characterType == PlayerManager.CharacterType.Lucid) Invoke("lucidRepair",2.0f);
        }
        // Incremented before saving, so the saved count includes this battle.
        numOfCombat++;
        dataPersistenceManager.SaveGame();
        shipManager.battleMode = false;
        OnWin?.Invoke(this,EventArgs.Empty);
        disableShipSelection();
        StartCoroutine(showWinScreen());
    }

    /// <summary>
    /// Applies the same repair amount twice: to each ship unit on the grid, and to the ship
    /// manager's ship records.
    /// </summary>
    private void lucidRepair()
    {
        
        int repairAmount = battleModManager.GetLucidRepair();
        foreach (var playerShipUnit in cellGridManager.GetPlayerShipUnits())
        {
            ((BaseShip)playerShipUnit).repairShip(repairAmount); 
        }
        ReferenceManager.instance.shipManager.repairAllShips(repairAmount);
        
    }
    /// <summary>
    /// Unlike win, there is no battleIsOver guard here. defeatedRun is set before SaveGame, so the
    /// save records the lost run.
    /// </summary>
    public void defeat()
    {
        combatDisabled = true;
        combatMap.Disable();
        DiscardHand();
        disableCardInteractability();
        endButton.disableButton(true);
        gameInprogress = false;
        defeatedRun = true;
        dataPersistenceManager.SaveGame();
        battleIsOver = true;
        OnDefeat?.Invoke(this,EventArgs.Empty);
        StartCoroutine(showDefeatScreen());
    }
   
    
    
    /// <summary>
    /// The defeat music starts after 1.5 seconds, the sound and animation after another 0.5, and
    /// the defeat panel after 2 more, about 4 seconds in all.
    /// </summary>
    private IEnumerator showDefeatScreen()
    {
        disableCardInteractability();
        yield return new WaitForSeconds(1.5f);
        MusicManager.instance.Play(MusicManager.Music.Combat_Loss);
        yield return new WaitForSeconds(0.5f);
        SoundEffectManager.instance.defeat();
        Instantiate(defeatAnimation,defeatAnimation.transform.position, Quaternion.identity);
        yield return new WaitForSeconds(2.0f);
        defeateScreen.SetActive(true);
    }

    public bool getIsRareCardReward()
    {
        return rareCardReward;
    }

    public void returnToMenu()
    {
        SoundEffectManager.instance.stopDefeatLoop();
        NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.RunUnlocks, true);
    }
    
    public void onGameStarted(object sender, EventArgs e)
    {
        logger.Info("Game Started");
        EnemiesSpawnedTracker.instance.NewEncounterStarted();

    }

    public void onSanityShardBearerSpawned()
    {
        OnSanityShardBearerSpawned?.Invoke(this,EventArgs.Empty);
    }

    public void onCreditBearerSpawned()
    {
        
        OnCreditBearerSpawned?.Invoke(this,EventArgs.Empty);
    }
    
    public void onDiceBearerSpawned()
    {
        
        OnDiceBearerBearerSpawned?.Invoke(this,EventArgs.Empty);
    }

    public void onCardDevourerSpawned()
    {
        OnCardDevourerSpawned?.Invoke(this, EventArgs.Empty);
    }

    public void OnRadioactiveMistAdded()
    {
        RadioactiveMistAdded?.Invoke(this, EventArgs.Empty);
    }
    
    /// <summary>
    /// Used only by the resume path in Start. It replays the victory music and animation, while
    /// Start builds the rewards directly through activateRewards.
    /// </summary>
    private IEnumerator showWinScreenFromRewardContinue()
    {
        combatDisabled = true;
        combatMap.Disable();
        yield return new WaitForSeconds(2.0f);
        SoundEffectManager.instance.victory();
        MusicManager.instance.Play(MusicManager.Music.Combat_Victory);
        Instantiate(winAnimation,winAnimation.transform.position, Quaternion.identity);
        yield return new WaitForSeconds(2.0f);
    }
    
    /// <summary>
    /// The victory sound and animation come after 1.5 seconds. HandleEndOfCombatFlow runs 0.5
    /// seconds later, or 1.0 seconds later when DidRunEnd is true.
    /// </summary>
    private IEnumerator showWinScreen()
    {
        disableCardInteractability();

        combatDisabled = true;
        combatMap.Disable();
        yield return new WaitForSeconds(1.5f);
        SoundEffectManager.instance.victory();
        MusicManager.instance.Play(MusicManager.Music.Combat_Victory);
        Instantiate(winAnimation,winAnimation.transform.position, Quaternion.identity);
        
        yield return new WaitForSeconds(0.5f);
        if (DidRunEnd())
        {
            yield return new WaitForSeconds(0.5f);
        }
        
        HandleEndOfCombatFlow();
    }

    /// <summary>
    /// Besides answering, this sets runEnded and clears gameInprogress when the run is over. win,
    /// showWinScreen and HandleEndOfCombatFlow each call it again. Three cases end a run: the act 2
    /// boss in demo mode, the act 3 boss outside demo mode when the player does not hold exactly 3
    /// keys, and the act 4 boss outside demo mode. An act 3 boss won with 3 keys returns false and
    /// the run continues.
    /// </summary>
    public bool DidRunEnd()
    {
        if (actNum == 2 && sectorData.mapPointType == MapPointType.Boss && demoMode)
        {
            runEnded = true;
            gameInprogress = false;
            return true;
        }

        if (actNum == 3 && sectorData.mapPointType == MapPointType.Boss && !demoMode && playerManager.getKeysHeld() != 3)
        {
            if (actNum == 3)
            {
                DialogueLua.SetVariable("act3_beaten",true);
            }

            gameInprogress = false;
            runEnded = true;
            return true;
        }
        
        if (actNum == 4 && sectorData.mapPointType == MapPointType.Boss && !demoMode)
        {
            gameInprogress = false;
            runEnded = true;
            return true;
        }

        return false;
    }

    /// <summary>
    /// If the run ended, a demo win bumps a dialogue counter, act 3 or act 4 win stats are
    /// recorded, the proceed button appears and no rewards are offered. An act 3 boss that does not
    /// end the run, with 3 keys held, still records act 3 stats before rewards.
    /// </summary>
    public void HandleEndOfCombatFlow()
    {
        if (DidRunEnd())
        {  
            if(demoMode) DialogueLua.SetVariable("demo_run_won_number",DialogueLua.GetVariable("demo_run_won_number").asInt + 1);          
            if (actNum == 3 && sectorData.mapPointType == MapPointType.Boss && !demoMode)
            {          
                playerManager.UpdateCharacterWinStatsAct3();
                
            }
            if (actNum == 4 && sectorData.mapPointType == MapPointType.Boss && !demoMode)
            {
                playerManager.UpdateCharacterWinStatsAct4();
            }
            proceedButton.SetActive(true);
            
            return;
        }
        
        if (actNum == 3 && sectorData.mapPointType == MapPointType.Boss && !demoMode)
        {          
            playerManager.UpdateCharacterWinStatsAct3();
            
        }
        activateRewards();
    }

    
    /// <summary>
    /// GENERAL and CARD are queued on every call that gets past the winScreenOn guard. BOSS,
    /// ritual, ship and artifact entries follow the sector data flags, and the extra artifact
    /// follows the battle mod manager.
    /// </summary>
    public void activateRewards()
    {
        if (winScreenOn) return;
        winScreenOn = true;
        winUI.SetActive(true);
        disableCardInteractability();
        rewards.Add(RewardTypes.GENERAL);
        rewards.Add(RewardTypes.CARD);
        
        if (sectorData.mapPointType == MapPointType.Boss)
        {
            rewards.Add(RewardTypes.BOSS);
        }

        if (ritualCardReward)
        {
            rewards.Add(RewardTypes.RITUAL_CARD);
        }
        
        if (shipReward)
        {
            rewards.Add(RewardTypes.SHIP);
        }

        if (artifactReward)
        {
            rewards.Add(RewardTypes.ARTIFACT);
        }

        if (battleModManager.ExtraArtifactReward())
        {
            rewards.Add(RewardTypes.EXTRA_ARTIFACT);
        }

        displayReward();

    }

    /// <summary>
    /// proceedClicked makes repeated clicks a no-op. After a boss, the act advances, a boss is
    /// picked for the new act, the shard and sector level reset and the timeline restarts.
    /// loadEncounter then runs 0.8 seconds later through Invoke by name, after the ships' leaving
    /// animation starts.
    /// </summary>
    public void proceedToNextEncounters()
    {
        if (proceedClicked) return;
        proceedClicked = true;
        
        if (sectorData.mapPointType == MapPointType.Boss)
        {
            actChanged = true;
            actNum++;
            if (actNum == 2)
            {
                bossSelectionManager.selectBossForAct2();
            }
            if (actNum == 3)
            {
               
                bossSelectionManager.selectBossForAct3();
            }
            if (actNum == 4)
            {
                bossSelectionManager.selectBossForAct4();
            } 
            playerManager.resetShard(actNum);
            playerManager.sectorLevel = 0;
            ReferenceManager.instance.timeLineController.resetTimeline();
        }

        goToRewards = false;
        animateParkingShips.animateAllShipsLeaving();
        Invoke("loadEncounter", 0.8f);
        
    }
    
    private void displayReward()
    {

        // With nothing queued, this does the same act advance as proceedToNextEncounters but loads
        // the next scene at once, without the leaving animation.
        if (rewards.Count == 0)
        {
            if (sectorData.mapPointType == MapPointType.Boss)
            {
                actChanged = true;
                actNum++;
                if (actNum == 2)
                {
                    bossSelectionManager.selectBossForAct2();
                }
                if (actNum == 3)
                {
                   
                    bossSelectionManager.selectBossForAct3();
                }
                if (actNum == 4)
                {
                    bossSelectionManager.selectBossForAct4();
                }
                playerManager.resetShard(actNum);
                playerManager.sectorLevel = 0;
                ReferenceManager.instance.timeLineController.resetTimeline();
            }
            goToRewards = false;
            loadEncounter();
            return;
        }
        
        
        // Each queued type builds its entry on the rewards screen. A value outside the enum
        // throws.
        RewardsScreen rewardsScreen = rewardsUI.GetComponent<RewardsScreen>();

        foreach (RewardTypes reward in rewards)
        {
            switch (reward)
            {
                case RewardTypes.GENERAL:
                   creditReward();
                   break;
                case RewardTypes.CARD:
                   rewardsScreen.createCardReward();
                   break;
                case RewardTypes.ARTIFACT:
                    rewardsScreen.createArtifactReward();
                    break;
                case RewardTypes.EXTRA_ARTIFACT:
                    rewardsScreen.createExtraArtifactReward();
                    break;
                case RewardTypes.RITUAL_CARD:
                   rewardsScreen.createRitualReward();
                   break;
                case RewardTypes.SHIP:
                    rewardsScreen.createShipReward();
                   break;
                case RewardTypes.BOSS:
                    rewardsScreen.createBossReward();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Reward panels call this through onPanelUp, which runs displayReward again over the queue.
    /// </summary>
    public void onBattleRewardsPanelUp(object sender, EventArgs e)
    {
        displayReward();
    }

    public void creditReward()
    {
        rewardsUI.SetActive(true);
        List<String> creditStmt = new List<String>();

        RewardsScreen rewardsScreen = rewardsUI.GetComponent<RewardsScreen>();
        // The roll is scaled by creditRewardModifier and truncated, and a result of 0 adds no
        // credit entry. extraCreditReward adds a separate flat 30.
        int creditReward = (int)(RandomManager.instance.creditsRandom.Next(35, 55) * creditRewardModifier);
        if (creditReward != 0)
        {
           
            String message =  LocalHelper.GetRewardLocalizedText(creditReward, "credit_reward");
            rewardsScreen.createCreditReward(creditReward);
        }

        if (extraCreditReward)
        {
            rewardsScreen.createCreditReward(30);

        }

        int dieVal = 0;
        if (diceReward)
        {
            dieVal = RandomManager.instance.diceRandom.Next(4, 7);
            Dice dice = diceManager.createDice(dieVal);
            // The sprite index is the die value minus one, so a die of 4 uses diceSprites[3].
            rewardsScreen.createDiceReward(dieVal, dice.diceSprites[dieVal -1]);
        }

        if (repairReward)
        {
            // Repair scales with the act: 2 + 2 × act, so act 3 gives 8.
            int repairAmount = 2 + (actNum * 2);
            rewardsScreen.createRepairReward(repairAmount);
        }

        rewardsUI.GetComponent<RewardsScreen>().setRewards(creditStmt);
        // Removing the handler before adding it keeps exactly one onBattleRewardsPanelUp on this
        // panel, however often creditReward runs.
        rewardsUI.GetComponent<RewardsScreen>().onPanelUp -= onBattleRewardsPanelUp;
        rewardsUI.GetComponent<RewardsScreen>().onPanelUp += onBattleRewardsPanelUp;

    }

    /// <summary>
    /// Does nothing when the ritual deck is empty. A new card is created from the seal button's
    /// ritual card ID, that entry is removed from the ritual deck, and the new card goes to the
    /// hand through the usual shelf animation.
    /// </summary>
    public void selectRitualCardFromDeck()
    {
        if (cardManager.ritualDeck.Count() == 0) return;
        SoundEffectManager.instance.ritualCardTransformation();
        var ritualCardToSummon = ritualSealButton.rituaCard;
        var summonedCard = cardManager.createRitualCardFromName(ritualCardToSummon.gameObject.GetComponent<RitualCard>().getInternalID());
        summonedCard.transform.position = CardsHiddenLocation.position;
        cardManager.ritualDeck.Remove(ritualCardToSummon);
        this.DrawCardsToHandDirectly(new List<Card>() {summonedCard.GetComponent<Card>()});
        
    }

    /// <summary>
    /// Picks from the COUNTER_HORROR pool when the roll on 0–100 is below 65 or the deck has no
    /// factions; otherwise it picks from a random deck faction. Non-epic results raise
    /// commonArtifactsRolled and an epic resets it. The handler is removed before it is re-added so
    /// the panel never holds it twice.
    /// </summary>
    public void selectExtraNewArtifact()
    {
        extraArtifactWinUI.GetComponent<ArtifactScreen>().onPanelUp -= onBattleRewardsPanelUp;
        GameObject artifact;
        List<Card.CardFaction> factions = new List<Card.CardFaction>(cardManager.deckFactions);

        if (RandomManager.instance.artifactsRandom.Next(0, 100) < 65 || factions.Count == 0)
        {
            artifact = shipManager.getRewardArtifact(Card.CardFaction.COUNTER_HORROR);
        }
        else
        {
            artifact = shipManager.getRewardArtifact(factions[RandomManager.instance.artifactsRandom.Next(factions.Count)]);
        }
        if (artifact.GetComponent<ArtifactBase>().getArtifactRarity() != Card.CardRarity.EPIC) shipManager.commonArtifactsRolled++;
        else shipManager.commonArtifactsRolled = 0;

        artifact.GetComponent<ArtifactBase>().artifactDetails.internalName = artifact.GetComponent<ArtifactBase>().getInternalID();

        ShipManager.ArtifactDetails artifactDetails = artifact.GetComponent<ArtifactBase>().artifactDetails;
        artifactDetails.internalName = artifact.GetComponent<ArtifactBase>().getInternalID();
        extraArtifactWinUI.GetComponent<ArtifactScreen>().artifactDetails = artifactDetails;
        extraArtifactWinUI.GetComponent<ArtifactScreen>().onPanelUp += onBattleRewardsPanelUp;
        extraArtifactWinUI.SetActive(true);
        extraArtifactWinUI.GetComponent<ArtifactScreen>().populateArtifact();
        extraArtifactWinUI.gameObject.SetActive(true);
    }

    /// <summary>
    /// Same selection and counter rules as selectExtraNewArtifact, applied to the regular artifact
    /// panel.
    /// </summary>
    public void selectNewArtifact()
    {
        artifactWinUI.GetComponent<ArtifactScreen>().onPanelUp -= onBattleRewardsPanelUp;
        GameObject artifact;
        
        List<Card.CardFaction> factions = new List<Card.CardFaction>(cardManager.deckFactions);

        if (RandomManager.instance.artifactsRandom.Next(0, 100) < 65 || factions.Count == 0)
        {
            artifact = shipManager.getRewardArtifact(Card.CardFaction.COUNTER_HORROR);
        }
        else
        {
            artifact = shipManager.getRewardArtifact(factions[RandomManager.instance.artifactsRandom.Next(factions.Count)]);
        }
        if (artifact.GetComponent<ArtifactBase>().getArtifactRarity() != Card.CardRarity.EPIC) shipManager.commonArtifactsRolled++;
        else shipManager.commonArtifactsRolled = 0;

        artifact.GetComponent<ArtifactBase>().artifactDetails.internalName = artifact.GetComponent<ArtifactBase>().getInternalID();

        ShipManager.ArtifactDetails artifactDetails = artifact.GetComponent<ArtifactBase>().artifactDetails;
        artifactDetails.internalName = artifact.GetComponent<ArtifactBase>().getInternalID();
        artifactWinUI.GetComponent<ArtifactScreen>().artifactDetails = artifactDetails;
        artifactWinUI.GetComponent<ArtifactScreen>().onPanelUp += onBattleRewardsPanelUp;
        artifactWinUI.SetActive(true);
        artifactWinUI.GetComponent<ArtifactScreen>().populateArtifact();
        artifactWinUI.gameObject.SetActive(true);
    }

    public void selectNewBossBattleMod()
    {
        
        List<GameObject> battlesMods = battleModManager.getBossBattleMods();
        
        bossWinUI.SetActive(true);
        bossWinUI.GetComponent<BossBattleModsScreen>().onPanelUp += onBattleRewardsPanelUp;
        bossWinUI.GetComponent<BossBattleModsScreen>().createOptions(battlesMods);
    }
    
    
    public void selectNewShip()
    {
        // The Silo character gets its upgrade panel in place of the ship reward panel.
        if (playerManager.characterType != PlayerManager.CharacterType.Silo)
        {
            shipWinUI.SetActive(true);
            shipWinUI.GetComponent<ShiprewardScreen>().onPanelUp += onBattleRewardsPanelUp;
        }
        else
        {
            siloWinUI.SetActive(true);
                
            siloWinUI.GetComponent<UpgradeSIloPanel>().onPanelUp += onBattleRewardsPanelUp;
            
        }
        
    }

    public void selectNewRitualCard(List<String> excludeCards = null)
    {
        List<GameObject> newCards = new List<GameObject>();
        if (excludeCards == null)
        {
            excludeCards = new List<String>();
        }
        // Runs once. The inner loop rerolls until the card is not already offered and its name is
        // not in excludeCards.
        for (int i = 0; i < 1; i++)
        {
            Card card;
            do
            {
                card = cardManager.getRandomRitualCard().GetComponent<Card>();
                
            } while (newCards.Contains(card.gameObject) || excludeCards.Contains(card.name));
            newCards.Add(card.gameObject);
        }
        
        cardsInWinScreen = newCards;
        ritualWinUI.SetActive(true);
        ritualWinUI.GetComponent<CardScreen>().onPanelUp += onBattleRewardsPanelUp;
        ritualWinUI.GetComponent<CardScreen>().createNewCards(newCards);

    }

    public void summonRitualCard()
    {
        cardDisplayController.resetShelf();

        var battleModManager = ReferenceManager.instance.battleModManager;
        
        int cardNum = numberOfCardsToSacrifice;
        
        
        if (battleModManager.LowerRitualCardCost()) cardNum = 1;
        
        foreach (var card in cardManager.getRandomCardsFromHandNonMalfunction(cardNum))
        {
            card.setMalfunction(true);
        }


        StartCoroutine(summonRitualSequence());
    }

    private IEnumerator summonRitualSequence()
    {
        yield return new WaitForSeconds(0.3f);
        selectRitualCardFromDeck();
    }

    public Card getHighlightedCard()
    {
        return highlightedCard;
    }

    public void setHighlightCard(Card card)
    {
        highlightedCard = card;
    }

    /// <summary>
    /// Offers three epic cards. The first comes from the rewardable faction list. Slot i then takes
    /// COUNTER_HORROR when the roll on 0–100 is at most 40 × i, that is at most 40 for the second
    /// slot and at most 80 for the third. Each chosen card's faction is removed from the list used
    /// by later picks.
    /// </summary>
    public void selectNewBossCard(bool subToEvent = true)
    {
        List<GameObject> newCards = new List<GameObject>();

        List<Card.CardFaction> excludeFactions = cardManager.getRewardableCardFactions();
        for (int i = 0; i < 3; i++)
        {
            Card card;

            if (i != 0)
            {
                if (RandomManager.instance.cardsRandom.Next(0, 100) <= 40 * i)
                {
                    card = cardManager.getRandomCard(
                        new List<Card.CardFaction>() { Card.CardFaction.COUNTER_HORROR }, Card.CardRarity.EPIC)
                        .GetComponent<Card>();
                }
                else
                {
                    card = cardManager.getRandomCard(excludeFactions, Card.CardRarity.EPIC).GetComponent<Card>();
                }
                
            }
            else
            {
                card = cardManager.getRandomCard(excludeFactions, Card.CardRarity.EPIC).GetComponent<Card>(); 
            }
            
            // A card that is not rewardable, or already offered, makes the slot repeat by stepping
            // i back.
            if (card.notRewardable || newCards.Contains(card.gameObject))
            {
                i--;
                continue;
            }
            excludeFactions.Remove(card.GetCardFaction());
            newCards.Add(card.gameObject);
        }

        cardsInWinScreen = newCards;
        cardSelectUI.SetActive(true);
        if(subToEvent)cardSelectUI.GetComponent<CardScreen>().onPanelUp += onBattleRewardsPanelUp;
        cardSelectUI.GetComponent<CardScreen>().createNewCards(newCards);

    }

    /// <summary>
    /// Returns without offering anything when the sector has no factions. Slot 0 draws with a list
    /// holding only the sector's first faction, slots 1 and 2 use the rewardable list derived from
    /// it, and slot 2 also adds COUNTER_HORROR to that list. If the first two picks share a
    /// faction, that faction is removed from the list before the third pick.
    /// </summary>
    public void selectNewCard(bool subToEvent = true, List<String> excludeCards = null,List<Card.CardRarity> rarityList  = null)
    {
        List<GameObject> newCards = new List<GameObject>();
        
        List<Card.CardFaction> excludeFactions = new List<Card.CardFaction>();

        if (!factions.Any()) return;
        excludeFactions.Add(factions[0]);
        List<Card.CardFaction> excludeFactions2 = cardManager.getRewardableCardFactions(excludeFactions);
        List<Card.CardFaction> previousFactions = new List<Card.CardFaction>();
        bool epicCardAddedToReward = false;
        bool hasForcedRarity = rarityList != null;
        for (int i = 0; i < 3; i++)
        {
            Card card;
            List<Card.CardFaction> excludedFactions = excludeFactions;
            if (i == 0) excludedFactions = excludeFactions;
            else if (i == 1) excludedFactions = excludeFactions2;
            else {
                excludedFactions = excludeFactions2;
                excludedFactions.Add(Card.CardFaction.COUNTER_HORROR);
            }

            if (previousFactions.Count > 1 && previousFactions[0] == previousFactions[1])
            {
                excludedFactions.Remove(previousFactions[0]);
            }

            if (hasForcedRarity)
            {
                // A forced rarity list is indexed by slot, so it must hold at least three entries.
                Card.CardRarity rarity = rarityList[i];
                card = cardManager.getRandomCard(excludedFactions, rarity, excludeCards).GetComponent<Card>();

            }
            else if (rareCardReward)
            {

                // In a rare reward from act 2 on, each slot may become epic until one epic
                // appears, at a threshold of 3, 6 or 12 on a 0–100 roll for acts 2, 3 and 4. For
                // example, in act 3 a roll of 4 gives an epic and the other slots then draw rares.
                if (!epicCardAddedToReward && actNum > 1)
                {
                    switch (actNum)
                    {
                        case 2:
                            if (RandomManager.instance.cardsRandom.Next(0, 100) <= 3)
                            {
                                card = cardManager.getRandomCard(excludedFactions, Card.CardRarity.EPIC, excludeCards).GetComponent<Card>();
                                epicCardAddedToReward = true;
                            }
                            else
                                card = cardManager.getRandomCard(excludedFactions, Card.CardRarity.RARE, excludeCards).GetComponent<Card>();
                            break;
                        case 3:
                            if (RandomManager.instance.cardsRandom.Next(0, 100) <= 6)
                            {
                                 card = cardManager.getRandomCard(excludedFactions, Card.CardRarity.EPIC, excludeCards).GetComponent<Card>();
                                epicCardAddedToReward = true;
                            }
                            else
                                card = cardManager.getRandomCard(excludedFactions, Card.CardRarity.RARE, excludeCards).GetComponent<Card>();

                            break;
                        case 4:
                            if (RandomManager.instance.cardsRandom.Next(0, 100) <= 12)
                            {
                                card = cardManager.getRandomCard(excludedFactions,Card.CardRarity.EPIC, excludeCards).GetComponent<Card>();
                                epicCardAddedToReward = true;
                            }
                            else
                                card = cardManager.getRandomCard(excludedFactions, Card.CardRarity.RARE, excludeCards).GetComponent<Card>();

                            break;
                        
                        default:
                            card = cardManager.getRandomCard(excludedFactions, Card.CardRarity.RARE, excludeCards).GetComponent<Card>();
                            break;
                    }
                } else {
                    card = cardManager.getRandomCard(excludedFactions, Card.CardRarity.RARE, excludeCards).GetComponent<Card>();
                }
            }
            else
            {
                card = cardManager.getRandomCard(excludedFactions, excludeCards).GetComponent<Card>();
            }
            
            if (card.notRewardable || newCards.Contains(card.gameObject))
            {
                i--;
                continue;
            }

            previousFactions.Add(card.GetCardFaction());

            // Only normal rewards move the rarity counters. An epic resets both, a rare resets the
            // common count and raises the rare count, and a common raises the common count.
            if (!rareCardReward)
            {
                if (card.getCardRarity() == Card.CardRarity.EPIC)
                {
                    cardManager.rareCardsRolled = 0;
                    cardManager.commonCardsRolled = 0;
                }else if (card.getCardRarity() == Card.CardRarity.RARE)
                {
                    cardManager.commonCardsRolled = 0;
                    cardManager.rareCardsRolled += 1;
                }
                else
                {
                    cardManager.commonCardsRolled += 1;
                }
            }

            // Upgrade chance per card by act, on a roll from Next(1, 100): at most 3 in act 2, 6
            // in act 3 and 15 in act 4. Act 1 never upgrades.
            switch (actNum)
            {
                case 2:
                 
                    if (RandomManager.instance.cardsRandom.Next(1, 100) <= 3)
                    {
                        card.upgraded = true;
                    }
                    break;
                case 3:

                    if (RandomManager.instance.cardsRandom.Next(1, 100) <= 6)
                    {
                        card.upgraded = true;
                    }
                    break;
                case 4:
                 
                    if (RandomManager.instance.cardsRandom.Next(1, 100) <= 15)
                    {
                        card.upgraded = true;
                    }
                    break;
                
            }
            
            newCards.Add(card.gameObject);
        }

        // The first card reward is replaced by the card manager's tutorial rewards, and the flag
        // is cleared so this happens once. The rarity counters above have already been updated by
        // then.
        if (PixelCrushers.DialogueSystem.DialogueLua.GetVariable("first_card_reward").asBool)
        {
            PixelCrushers.DialogueSystem.DialogueLua.SetVariable("first_card_reward", false);
            newCards = new();
            newCards.AddRange(cardManager.tutorialRewards);
        }
        cardsInWinScreen = newCards;
        cardSelectUI.SetActive(true);
        if(subToEvent)cardSelectUI.GetComponent<CardScreen>().onPanelUp += onBattleRewardsPanelUp;
        cardSelectUI.GetComponent<CardScreen>().createNewCards(newCards);

    }

    #endregion

    #region Deck methods

    /// <summary>
    /// Insert a Card into the deck
    /// </summary>
    /// <param name="card">Card to add</param>
    public void addNewCard(Card card)
    {
        // Ritual cards go to the ritual deck and every other card to initialDeck, not to the
        // battle deck that DrawCard pulls from.
        if (card.gameObject.GetComponent<RitualCard>() != null)
        {
            cardManager.ritualDeck.Add(card);
        }
        else
        {
            cardManager.initialDeck.Add(card);
        }
    }
    
   

    /// <summary>
    /// Takes the top card off the deck, shuffling first if the deck is empty.
    /// Returns null when the hand is full or no card is left.
    /// </summary>
    /// <returns></returns>
    public Card DrawCard()
    {
        // Reshuffles when the deck is empty and returns null if the shuffle left it empty. The
        // card is removed from the deck but not added to the hand; callers must pass it to
        // onCardDrawn or DrawCardsToHandDirectly.
        if (cardManager.cardsInHand.Count >= MAX_HAND_SIZE)
        {
            return null;
        }

        if (cardManager.deck.Count == 0)
        {
            cardManager.Shuffle();
        }

        if (cardManager.deck.Count >= 1)
        {
            deckSprite.GetComponent<MMF_Player>().PlayFeedbacks();
            Card card = cardManager.deck[0];
            card.enableInteractability();
            card.setIsPlayable(true);
            cardManager.removeCardFromDeck(card);
            return card;
        }

        return null;


    }
    public Card DrawCard(Card.CardType cardType)
    {
        if (cardManager.cardsInHand.Count >= MAX_HAND_SIZE)
        {
            return null;
        }

        // Takes a random card of the given type. A miss triggers one shuffle and one retry, so it
        // returns null only if the reshuffled deck still has none of that type.
        Card card =  cardManager.getRandomCardFromDeck(cardType);

        if (card == null)
        {
            cardManager.Shuffle(); 
            card = cardManager.getRandomCardFromDeck(cardType);
        }

        if (card != null)
        {
            deckSprite.GetComponent<MMF_Player>().PlayFeedbacks();
            card.setIsPlayable(true);
            card.enableInteractability();
            cardManager.removeCardFromDeck(card);
            return card;
        }

       
        
        return null;
    }
    
    
    public Card DrawCardByKeyword(string keyword)
    {
        if (cardManager.cardsInHand.Count >= MAX_HAND_SIZE)
        {
            return null;
        }

        // Unlike the type-based draw, a miss here does not reshuffle the discard pile; it simply
        // returns null. DrawCardByAttackType below follows the same rule.
        Card card = cardManager.getRandomCardFromDeck(keyword);
        
        if (card != null)
        {
            deckSprite.GetComponent<MMF_Player>().PlayFeedbacks();
            card.enableInteractability();
            card.setIsPlayable(true);
            cardManager.removeCardFromDeck(card);
            return card;
        }

        
        
        return null;
    }
    
    public Card DrawCardByAttackType(Card.CardAttackType attackType)
    {
        if (cardManager.cardsInHand.Count >= MAX_HAND_SIZE)
        {
            return null;
        }

        Card card = cardManager.getRandomCardFromDeck(attackType);
        
        if (card != null)
        {
            deckSprite.GetComponent<MMF_Player>().PlayFeedbacks();
            card.enableInteractability();
            card.setIsPlayable(true);
            cardManager.removeCardFromDeck(card);
            return card;
        }

        
        
        return null;
    }

    public List<Card> drawLastCardInDiscard()
    {
        List<Card> cardsToBeAdded = new List<Card>();
        // Takes the most recent discard, the last list entry, only if the hand has room. It is
        // removed from the discard pile only when DrawCardsToHandDirectly accepts it.
        if (cardManager.discardPile.Count != 0 && ((cardManager.cardsInHand.Count + cardsToBeAdded.Count) < MAX_HAND_SIZE))
        {
            var card = cardManager.discardPile[cardManager.discardPile.Count - 1];
            cardsToBeAdded.Add(card);
        }
        
        foreach (var added in this.DrawCardsToHandDirectly(cardsToBeAdded))
        {
            cardManager.discardPile.Remove(added);
        }
        return cardsToBeAdded;
        
    }

    public List<Card> drawFromDeckToHand(int num)
    {
        List<Card> cardsToBeAdded = new List<Card>();
        for (int i = 0; i < num; i++)
        {
            
            // Each loop stops at the hand cap, counting cards already pulled this call, or when
            // the draw returns null. The cards collected so far are then animated into the hand
            // together. The filtered variants below follow the same pattern.
            if (((cardManager.cardsInHand.Count + cardsToBeAdded.Count) >= MAX_HAND_SIZE))
            {
                break;
                
            }
            Card card = DrawCard();
            if (card == null) break;
            cardsToBeAdded.Add(card);
        }
        
        this.DrawCardsToHandDirectly(cardsToBeAdded);
        return cardsToBeAdded;
        
    }

    public List<Card> drawFromDeckToHand(Card.CardType cardType, int num)
    {
        List<Card> cardsToBeAdded = new List<Card>();
        for (int i = 0; i < num; i++)
        {
            if (((cardManager.cardsInHand.Count + cardsToBeAdded.Count) >= MAX_HAND_SIZE))
            {
                break;
            }
            Card card = DrawCard(cardType);
            if (card == null) break;
            cardsToBeAdded.Add(card);
        }
        
        this.DrawCardsToHandDirectly(cardsToBeAdded);
        return cardsToBeAdded;
    }

    public List<Card> drawFromDeckToHandByKeyword(string keyword, int num)
    {
        List<Card> cardsToBeAdded = new List<Card>();
        for (int i = 0; i < num; i++)
        {
            if (((cardManager.cardsInHand.Count + cardsToBeAdded.Count) >= MAX_HAND_SIZE))
            {
                break;
            }
            Card card = DrawCardByKeyword(keyword);
            if (card == null) break;
            cardsToBeAdded.Add(card);
        }
        
        this.DrawCardsToHandDirectly(cardsToBeAdded);
        return cardsToBeAdded;
    }

    public List<Card> drawFromDeckToHandByAttackType(Card.CardAttackType attackType, int num)
    {
        List<Card> cardsToBeAdded = new List<Card>();
        for (int i = 0; i < num; i++)
        {
            if (((cardManager.cardsInHand.Count + cardsToBeAdded.Count) >= MAX_HAND_SIZE))
            {
                break;
            }
            Card card = DrawCardByAttackType(attackType);
            if (card == null) break;
            cardsToBeAdded.Add(card);
        }
        
        this.DrawCardsToHandDirectly(cardsToBeAdded);
        return cardsToBeAdded;
    }
    #endregion

    #region Select Methods

     public Unit SelectRandomEnemy()
    {
        // Tail units are excluded, and the list is fetched again for the count and the pick.
        // Returns null when no enemies remain.
        if (cellGridManager.GetPlayerEnemyUnitsExcludeTails().Count == 0)
        {
            return null;
        }
        return cellGridManager.GetPlayerEnemyUnitsExcludeTails()[RandomManager.instance.gmRandom.Next(0,cellGridManager.GetPlayerEnemyUnitsExcludeTails().Count)];
    }
    
    public Unit SelectRandomShip()
    {
        if (cellGridManager.GetPlayerShipUnits().Count == 0)
        {
            return null;
        }
        return cellGridManager.GetPlayerShipUnits()[RandomManager.instance.gmRandom.Next(0,cellGridManager.GetPlayerShipUnits().Count)];
    }

    /// <summary>
    /// Compares currentArmor. On a tie the earlier unit in the list is kept, and an empty list
    /// gives null.
    /// </summary>
    public Unit SelectEnemyWithLowestHP()
    {
        var enemies = cellGridManager.GetPlayerEnemyUnits();
        if (enemies.Count == 0)
        {
            return null;
        }
        var selectedEnemy = enemies.First();

        foreach (var enemy in enemies)
        {
            if (enemy.currentArmor < selectedEnemy.currentArmor)
            {
                selectedEnemy = enemy;
            }
        }

        return selectedEnemy;
    }

    public List<Unit> SelectAllEnemiesInRange(Cell cell, int range)
    {
        // Keeps units within range of the cell by grid distance, but drops any unit standing on
        // that cell itself.
        return cellGridManager.GetPlayerEnemyUnits().Where(u => u.Cell.GetDistance(cell) <= range && u.Cell != cell).ToList();
    }
    
    public List<Unit> SelectAllFriendliesInRange(Cell cell, int range)
    {
        return cellGridManager.GetPlayerFriendlies().Where(u => u.Cell.GetDistance(cell) <= range && u.Cell != cell).ToList();
    }

    #endregion
    
    #region Cards Parking on Deck and Discard

    public void depleteCardsFromDeck(List<Card> cards)
    {
        StartCoroutine(depleteCardsFromDeckSequence(cards));
    }

    
    /// <summary>
    /// Sorting order 20 lifts the cards above the hand while they sit on the shelf for 1.5 seconds.
    /// Each card is then depleted and playability refreshed, and the hand size label is updated at
    /// the end.
    /// </summary>
    private IEnumerator depleteCardsFromDeckSequence(List<Card> cards)
    {
        
        foreach (Card card in cards)
        {
            card.GetComponent<SortingGroup>().sortingOrder = 20;
            
        }
        
        disableCardInteractability();
        cardDisplayController.resetShelf();
        cardDisplayController.shelveCards(cards);
        yield return new WaitForSeconds(1.5f);
        foreach (Card card in cards)
        {
            
            card.GetComponent<CardShelved>().unShelfIt();
            card.transform.SetParent(cardsParent.transform);
            card.gameObject.SetActive(true);
            cardManager.depleteCard(card);
            setCardsPlayableState();
        }
        enableCardInteractability();
        cardDisplayController.resetShelf();
        handSize.text =  LocalHelper.GetHandSize(cardManager.cardsInHand.Count, MAX_HAND_SIZE);

    }

    /// <summary>
    /// Shows the given cards on the shelf and then moves as many of them into the hand as fit under the hand size limit.
    /// Returns the cards that will be added.
    /// </summary>
    /// <param name="cards"></param>
    /// 
    /// 
    public List<Card> DrawCardsToHandDirectly(List<Card> cards, bool summonAnimation = false)
    {
        if (battleIsOver) return new List<Card>();
        if (cellGridManager.CurrentPlayerNumber != 0) return new List<Card>();
        List<Card> cardsToAdd = new List<Card>();
        List<Card>  cardsCantAdd = new List<Card>();

        foreach (var card in cards)
        {
            if ((cardManager.cardsInHand.Count + cardsToAdd.Count) < MAX_HAND_SIZE)
            {
                cardsToAdd.Add(card);
            }
            else
            {
                cardsCantAdd.Add(card);
            }
        }
        StartCoroutine(addCardsToHandSequence(cardsToAdd,cardsCantAdd, summonAnimation));
        return cardsToAdd;
   
    }

    /// <summary>
    /// With summon set, cards start at their shelf anchor with the reveal animation running. The
    /// HideCard overlay comes off after 0.25 seconds, and after 1 more second each card passes
    /// through onCardDrawn. Overflow cards are discarded only after that.
    /// </summary>
    private IEnumerator addCardsToHandSequence(List<Card> cards, List<Card> cardsThatCantBeAdded, bool summon = false)
        {
            foreach (Card card in cards)
            {
                card.GetComponent<SortingGroup>().sortingOrder = 20;
                card.transform.position = CardsHiddenLocation.position;
            }
            
            disableCardInteractability();
            cardDisplayController.resetShelf();
            cardDisplayController.shelveCards(cards);
            if (summon)
            {
                foreach (var card in cards)
                {
                    card.transform.position = card.GetComponent<CardShelved>().followObj.transform.position;
                    card.gameObject.transform.Find("HideCard").gameObject.SetActive(true);
                    card.GetComponent<PreviewCard>().revealCard.SetActive(true);
                    card.GetComponent<PreviewCard>().revealCard.GetComponent<Animator>().enabled = true;
                }
            }
            
            yield return new WaitForSeconds(0.25f);
            foreach (var card in cards)
                {
                    card.gameObject.transform.Find("HideCard").gameObject.SetActive(false);
                }

            yield return new WaitForSeconds(1f);
            for (int i = 0; i < cards.Count; i++)
            {
                var card = cards[i];
                card.GetComponent<CardShelved>().unShelfIt();
                card.transform.SetParent(cardsParent.transform);
                card.gameObject.SetActive(true);
                card.hasBeenPlayed = false;
                onCardDrawn(card);
                setCardsPlayableState();
            }
            foreach (var card in cardsThatCantBeAdded)
            {
                cardManager.discardCard(card);
            }
            // Re-enabling can be blocked by holdCardHostage or a finished game, and then the cards
            // stay locked.
            enableCardInteractability();
            cardDisplayController.resetShelf();
        }

    public void addCardsToDeck(List<Card> cards, bool summonAnimation = false)
    {
        StartCoroutine(addCardsToDeckSequence(cards,summonAnimation));
    }
    
    /// <summary>
    /// Same shelf and reveal sequence as the hand version, with a generate sound and a shorter
    /// second wait. Each card then animates to the deck pile and is added to the deck instead of
    /// the hand.
    /// </summary>
    private IEnumerator addCardsToDeckSequence(List<Card> cards, bool summon)
        {
            foreach (Card card in cards)
            {
                card.GetComponent<SortingGroup>().sortingOrder = 20;
                card.transform.position = CardsHiddenLocation.position;
            }
            
            disableCardInteractability();
            cardDisplayController.resetShelf();
            cardDisplayController.shelveCards(cards);
            if (summon)
            {
                foreach (var card in cards)
                {
                    card.transform.position = card.GetComponent<CardShelved>().followObj.transform.position;
                    card.gameObject.transform.Find("HideCard").gameObject.SetActive(true);
                    card.GetComponent<PreviewCard>().revealCard.SetActive(true);
                    card.GetComponent<PreviewCard>().revealCard.GetComponent<Animator>().enabled = true;
                }
            }
            SoundEffectManager.instance.generateCard();
            yield return new WaitForSeconds(0.25f);
            foreach (var card in cards)
            {
                card.gameObject.transform.Find("HideCard").gameObject.SetActive(false);
            }
            
            yield return new WaitForSeconds(0.75f);
            
            foreach (Card card in cards)
            {
                card.GetComponent<CardShelved>().unShelfIt();
                card.transform.SetParent(cardsParent.transform);
                card.MoveToDeckPile();
                cardManager.addCardToDeck(card);
            }
            
            enableCardInteractability();
            cardDisplayController.resetShelf();

        }

   
    
    #endregion

    #region Card Methods

    /// <summary>
    /// Every registered deplete modifier is asked, even after one has already returned true.
    /// </summary>
    private bool shouldDepleteModifier(CardPlayedArgs card)
    {
        var cardDepleteModifiers = ReferenceManager.instance.CardDepleteModifiers.ToArray();
        bool deplete = false;
        for (int i = 0; i < cardDepleteModifiers.Length; i++)
        {
            if (cardDepleteModifiers[i].ShouldDeplete(card)) deplete = true;
        }

        return deplete;
    }
    
    public void onCardPlayed(Card card)
    {
        highlightedCard = null;
        
        card.hasBeenPlayed = true;
        CardPlayedArgs cardPlayedArgs = new CardPlayedArgs(card, card.targeting.actorUnit, card.targeting.targetedUnit);
        
        bool willDepleteViaModifiers = shouldDepleteModifier(cardPlayedArgs);
        
        // Chooses where the card goes, in this order. Depletion wins if the card's own flag, any
        // modifier, the transient flag or the STRATEGY type calls for it; otherwise a rewind card
        // is rewound; otherwise the card is discarded. OnCardPlayed fires after the card has
        // moved.
        if (card.depleteCard || willDepleteViaModifiers || card.transientCard || card.getCardType() == Card.CardType.STRATEGY) cardManager.depleteCard(card);
        else if (card.rewindCard) cardManager.rewindCard(card);
        else cardManager.discardCard(card);

        OnCardPlayed?.Invoke(card, cardPlayedArgs);
        
        SetCardPositions();
        handSize.text = LocalHelper.GetHandSize(cardManager.cardsInHand.Count, MAX_HAND_SIZE);
        card.DeGlow();
        // Card stats are recomputed 0.5 seconds later through Invoke by method name, so the method
        // must keep that exact name.
        Invoke("setModifiedStatsCardsInHand", 0.5f);
    }
    
    public void UpdateHandSize()
    {
        handSize.text = LocalHelper.GetHandSize(cardManager.cardsInHand.Count, MAX_HAND_SIZE);
    }
    
    /// <summary>
    /// Each card's actor becomes the selected ship. ACTORUNIT and AOE cards compute their stats
    /// against that ship, and all other cards are reset with null.
    /// </summary>
    public void setModifiedStatsCardsInHand()
    {
        foreach (var card in cardManager.cardsInHand)
        {
            card.targeting.actorUnit = shipSelectionManager.currentShip;
            if (card.targeting.getTargetingType() == Targeting.TargetingType.ACTORUNIT || card.targeting.getTargetingType() == Targeting.TargetingType.AOE)
            {
                card.setModifiedStats(shipSelectionManager.currentShip);
            }
            else
            {
                card.setModifiedStats(null);
            }
        }
    }
    
    /// <summary>
    /// Removes the highlight handlers that onCardDrawn attached, keeping the pair balanced.
    /// </summary>
    public void OnCardRemovedFromHand(Card card)
    {
        cardManager.removeCardFromHand(card);
        card.OnCardHighlighted -= onCardHighlighted;
        card.OnCardDeHighlighted -= onCardDeHighlighted;
        SetCardPositions();
        handSize.text = LocalHelper.GetHandSize(cardManager.cardsInHand.Count, MAX_HAND_SIZE);
    }

    public void OnCardRemovedFromDeck(Card card)
    {
        card.OnCardHighlighted -= onCardHighlighted;
        card.OnCardDeHighlighted -= onCardDeHighlighted;
        cardManager.removeCardFromDeck(card);
        SetCardPositions();
    }
    
    /// <summary>
    /// The one place a card is added to the hand list. Every hand entry must pass through here so
    /// that its highlight handlers and layout are set up. The pitch handler steps up once per draw.
    /// </summary>
    public void onCardDrawn(Card card)
    {
        pitchHandler.Increment();
        cardManager.cardsInHand.Add(card);
        card.onCardDrawn();
        card.OnCardHighlighted += onCardHighlighted;
        card.OnCardDeHighlighted += onCardDeHighlighted;
        SetCardPositions();
        OnCardDrawn?.Invoke(card, EventArgs.Empty);
        if (card.targeting.getTargetingType() == Targeting.TargetingType.ACTORUNIT || card.targeting.getTargetingType() == Targeting.TargetingType.AOE)
        {
            card.setModifiedStats(shipSelectionManager.currentShip);
        }
        else
        {
            card.setModifiedStats(null);
        }
        
        handSize.text = LocalHelper.GetHandSize(cardManager.cardsInHand.Count,MAX_HAND_SIZE);
    }

    /// <summary>
    /// Checks run in this order: malfunction, energy, the card's condition for the selected ship,
    /// then heat. A failure returns false, with a bark over the selected ship if one exists.
    /// </summary>
    public bool onCardClicked(Card card)
    {
        selectedCard = card;
        if (card.IsMalfunctionState())
        {
            return false;
        }
        if (!card.canAffordEnergy(playerCurrentEnergy))
        {
            if (shipSelectionManager.currentShip != null)
            {
                PixelCrushers.DialogueSystem.DialogueManager.Bark("Barks/EnergyUnavailable", shipSelectionManager.currentShip.transform);
            }
            return false;
        }

        if (!card.isCardConditionSatisfied(shipSelectionManager.currentShip))
        {
            if (shipSelectionManager.currentShip != null)
            {
                PixelCrushers.DialogueSystem.DialogueManager.Bark("Barks/ConditionNotMet", shipSelectionManager.currentShip.transform);
            }
            return false;
        }

        if (!card.canAffordHeat(shipSelectionManager.currentShip))
        {
            if (shipSelectionManager.currentShip != null)
            {
                PixelCrushers.DialogueSystem.DialogueManager.Bark("Barks/HeatUnavailable", shipSelectionManager.currentShip.transform);
            }
            return false;
        }

        return true;
    }

    public void deductEnergy(int val)
    {
        // A negative value adds energy and raises OnEnergyAdded, and zero raises no event. When a
        // positive deduction leaves exactly 0, a random ship barks. Random.Range with ints
        // excludes the upper bound, so any ship index can be picked.
        playerCurrentEnergy = playerCurrentEnergy - val;
        if (val > 0)
        {
            OnEnergyDeducted?.Invoke(this, EventArgs.Empty);
            if (playerCurrentEnergy == 0)
            {
                //make a random ship say no energy
                var ships = cellGridManager.GetPlayerShipUnits();
                Unit ship = ships[Random.Range(0,ships.Count)];
                PixelCrushers.DialogueSystem.DialogueManager.Bark("Barks/EnergyUnavailable", ship.transform);
            }
        }

        if (val < 0)
        {
            OnEnergyAdded?.Invoke(this, EventArgs.Empty);
        }

        setCardsPlayableState();
    }

    public void addEnergy(int val)
    {
        playerCurrentEnergy = playerCurrentEnergy + val; 
        OnEnergyAdded?.Invoke(this, EventArgs.Empty);
        setCardsPlayableState();
    }

    /// <summary>
    /// Skipped during an AI turn. A card that fails the energy or malfunction check becomes
    /// unplayable. With no ship selected, the remaining cards keep their previous flag and are not
    /// counted. Failing targeting or the condition makes a card unplayable. A card whose heat only
    /// another ship can afford gets the heat flag and still counts. noCardPlayable is set true once
    /// any card counts, and the end button throbs when it stays false with cards in hand.
    /// </summary>
    public void setCardsPlayableState()
    {
        if (cellGridManager.CurrentPlayer is AIPlayer) return;
        bool noCardPlayable = false;
        foreach (Card card in cardManager.cardsInHand)
        {
            card.DeGlow();
            if (!card.canAffordEnergy(playerCurrentEnergy) || card.IsMalfunctionState())
            {
                card.setIsPlayable(false);
                continue;
            }

            if (shipSelectionManager.currentShip == null)
            {
                continue;
            }

            if (!card.unitCanTarget(shipSelectionManager.currentShip) || !card.isCardConditionSatisfied(shipSelectionManager.currentShip))
            {
                card.setIsPlayable(false);
                continue;
            }

            if (!card.canAffordHeat(shipSelectionManager.currentShip))
            {
                if (card.canAnyShipAffordHeat())
                {
                    card.setIsPlayableHeat(false);
                    noCardPlayable = true;
                }
                else
                {
                    card.setIsPlayable(false);
                }
                continue;
            }

            if (card.ConditionMet()) card.Glow();
            card.setIsPlayable(true);
            noCardPlayable = true;


        }
        
        if (!noCardPlayable && cardManager.cardsInHand.Count > 0)
        {
            endButton.animateThrob();
        }
    }

    public void disableShipSelection()
    {
        // Also clears the current ship, so card checks that take the selected ship get null until
        // selection resumes.
        shipSelectionDisabled = true;
        shipSelectionManager.shipSelectionDisabled();
        shipDetailsPanel.SetActive(false);
        shipSelectionManager.currentShip = null;
    }

    public void enableShipSelection()
    {
        shipSelectionDisabled = false;
        try {shipSelectionManager.shipSelectionEnabled();
            shipDetailsPanel.SetActive(true); }
        catch (Exception e) {}
    }

    /// <summary>
    /// Returns true as soon as any registered hand-keeping modifier asks for it.
    /// </summary>
    public bool getDisableDiscardHandAtEOFTMod()
    {
        var discardStateMods = ReferenceManager.instance.DiscardHandEachTurnInterfaces.ToArray();
        for (int i = 0; i < discardStateMods.Length; i++)
        {
            if (discardStateMods[i].discardHandAtEndOfTurnMod()) return true;
        }
        return false;
    }

    /// <summary>
    /// Deals only on turn 2: an attack card with one extra temporary heat cost, then a defense
    /// card. On other turns nothing is drawn. IsUnityNull also treats destroyed objects as null.
    /// The end button is disabled again after 0.25 seconds.
    /// </summary>
    public IEnumerator dealHandTutorial()
    {
        if (turnCounter == 2)
        {
            endButton.disableButton(true);
            var card = DrawCard(Card.CardType.ATTACK);
            if (!Unity.VisualScripting.UnityObjectUtility.IsUnityNull(card))
            {
                card.addHeatCostTemp(1);
                card.gameObject.SetActive(true);
                card.hasBeenPlayed = false;
                cardManager.deck.Remove(card);
                onCardDrawn(card);

            }

            yield return new WaitForSeconds(0.15f);

            card = DrawCard(Card.CardType.DEFENSE);
            if (!Unity.VisualScripting.UnityObjectUtility.IsUnityNull(card))
            {
                card.gameObject.SetActive(true);
                card.hasBeenPlayed = false;
                cardManager.deck.Remove(card);
                onCardDrawn(card);

            }

            yield return new WaitForSeconds(0.15f);
        }
        setCardsPlayableState();
        endButton.disableButton(true);
        yield return new WaitForSeconds(0.25f);
        endButton.disableButton(true);
    }
    
    /// <summary>
    /// Deal new cards to the player
    /// </summary>
    public IEnumerator dealHand(int cardNum = -1)
    {
        // -1 means the player manager's draw count. An empty deck with a non-empty discard pile is
        // shuffled, with a 0.5 second pause, before anything else.
        if (cardNum == -1) cardNum = playerManager.getNumOfCardsDraw();
        if (cardManager.deck.Count == 0 && cardManager.discardPile.Count != 0)
        {
            cardManager.Shuffle();
            yield return new WaitForSeconds(0.5f);
        }


        logger.Info("Dealing hand");


        // cardNumBonus is spent here and reset after the draw loop. On the first turn, each
        // initiative card moves from the deck to the hand and uses up one draw. With 5 draws, a
        // bonus of 1 and 2 initiative cards, 4 normal draws follow.
        var drawHandSize = cardNum + cardNumBonus;
        if (turnCounter == 0)
        {
            List<Card> initiativeCards = cardManager.deck.Where(c => c.initiativeCard).ToList();
            foreach (var card in initiativeCards)
            {
                card.gameObject.SetActive(true);
                card.hasBeenPlayed = false;
                cardManager.deck.Remove(card);
                onCardDrawn(card);
                drawHandSize--;
                yield return new WaitForSeconds(0.15f);

            }
        }

        for (int i = 0; i < drawHandSize; i++)
        {
            // Each normal draw checks the hand cap and reshuffles when needed, spacing cards 0.15
            // seconds apart.
            if (cardManager.cardsInHand.Count >= MAX_HAND_SIZE)
            {
                logger.Info("Hand is full! ");
                break;
            }
            if (cardManager.deck.Count == 0 && cardManager.discardPile.Count != 0)
            {
                cardManager.Shuffle();
                yield return new WaitForSeconds(0.5f);
            }

            var card = DrawCard();
            if (!Unity.VisualScripting.UnityObjectUtility.IsUnityNull(card))
            {
                card.gameObject.SetActive(true);
                card.hasBeenPlayed = false;
                cardManager.deck.Remove(card);
                onCardDrawn(card);

            }

            yield return new WaitForSeconds(0.15f);



        }

        cardNumBonus = 0;

        // Each registered interface may name an extra card. An empty name is skipped, and a full
        // hand stops the remaining interfaces. Named cards are created new, started, parked and
        // parented before they join the hand.
        var cardInterfaces = ReferenceManager.instance.DrawCardNameInterfaces.ToArray();
        for (int i = 0; i < cardInterfaces.Length; i++)
        {
            var cardInterface = cardInterfaces[i];
            var cardName = cardInterface.drawCard();
            if (cardName != "")
            {
                if (cardManager.cardsInHand.Count >= MAX_HAND_SIZE)
                {
                    logger.Info("Hand is full! ");
                    break;
                }

                if (cardManager.deck.Count == 0 && cardManager.discardPile.Count != 0)
                {
                    cardManager.Shuffle();
                    yield return new WaitForSeconds(0.5f);
                }

                Card card = cardManager.createCardFromName(cardName).GetComponent<Card>();
                card.gameObject.SetActive(true);
                card.Start();
                setCardParent(card.gameObject);
                card.hasBeenPlayed = false;
                cardManager.deck.Remove(card);
                onCardDrawn(card);

                yield return new WaitForSeconds(0.15f);
            }
        }
        setCardsPlayableState();
        yield return new WaitForSeconds(0.25f);
        endButton.showPanel();

        // The ritual seal rises only when the hand holds enough non-malfunctioning cards to pay
        // the sacrifice. OnHandDealt fires last, after the end turn panel is shown.
        var numOfCardsNeeded = numberOfCardsToSacrifice;
        
        if (battleModManager.LowerRitualCardCost()) numOfCardsNeeded = 1;
        
        if (cardManager.cardsInHand.Where((c) => !c.isMalfunction).Count() >= numOfCardsNeeded) ritualSealButton.sealUp();
        OnHandDealt?.Invoke(this,EventArgs.Empty);
    }
    
    #endregion
    #region Game Methods

    private void setCardParent(GameObject c)
    {
        c.transform.position = new Vector3(CardsHiddenLocation.position.x,  CardsHiddenLocation.position.y,  CardsHiddenLocation.position.z);
        c.transform.parent = cardsParent.transform;
    }
    public void gameStarted(object sender, EventArgs e)
    {
        // Marks the battle started, parks and activates every deck card, then hands off to
        // gameStartedSeq.
        battleStarted = true;

        logger = Singleton<CLogManager>.Instance.GetLogger(this);
        logger.Info("Started play");
        foreach (Card a in cardManager.deck)
        {
            
            setCardParent(a.gameObject);
            a.gameObject.SetActive(true);
        }
        
        StartCoroutine(gameStartedSeq());
       
        
    }

    /// <summary>
    /// The deal runs as its own coroutine, so OnBattleReady fires 0.5 seconds after the deal
    /// begins, not after it finishes.
    /// </summary>
    private IEnumerator gameStartedSeq()
    { 
        yield return new WaitForSeconds(0.5f);
        if (tutorialMode)
        {
            StartCoroutine(dealHandTutorial());
        }
        else
        { 
            StartCoroutine(dealHand()); 
        }
        yield return new WaitForSeconds(0.5f);
        OnBattleReady?.Invoke(this,EventArgs.Empty);
        
    }
    
    /// <summary>
    /// Have the card buttons enabled
    /// </summary>

    public void enableCardInteractability()
    {
        // When held hostage or after the game has finished, this returns before changing anything,
        // so cardInteractionsDisabled stays true. The hide tween is killed so that the show tween
        // wins, and the two tween IDs must stay paired with disableCardInteractability.
        if (holdCardHostage) return;
        if (cellGridManager.GameFinished) return;
        if (ReferenceManager.instance.undoManager.undoPossible) showUndoButton();
        DOTween.Kill("cardParentHide");
        var finalY = 2.776395f;
        cardsParent.transform.DOLocalMoveY(-finalY, 0.3f).SetEase(Ease.OutBack).SetId("cardParentShow");
        OnEnableCardInteract?.Invoke(this, EventArgs.Empty);
        cardInteractionsDisabled = false;
        foreach (Card card in cardManager.cardsInHand.ToArray())
        {
            card.enableInteractability();
        }
    }
    
    /// <summary>
    /// Have the cards buttons disabled
    /// </summary>
    public void disableCardInteractability()
    {
        // Has no guard: it hides the hand, hides undo and locks every hand card whatever the
        // current state.
        OnDisableCardInteract?.Invoke(this, EventArgs.Empty);
        DOTween.Kill("cardParentShow");
        var finalY = 3.024f;
        cardsParent.transform.DOLocalMoveY(-finalY, 0.3f).SetEase(Ease.OutBack).SetId("cardParentHide");
        hideUndoButton();
        cardInteractionsDisabled = true;
        foreach (Card card in cardManager.cardsInHand.ToArray())
        {
            card.disableInteractability();
        }
    }

    /// <summary>
    /// Locks the hand and clears each ship's movement display before the turn passes.
    /// </summary>
    public void PrepEndOfTurn()
    {
        foreach (Card card in cardManager.cardsInHand.ToArray())
        {
            card.disableInteractability();
            card.setIsPlayable(false);
        }

        foreach (var ship in cellGridManager.GetPlayerShipUnits())
        {
            ship.gameObject.GetComponent<MoveAbility>().CleanUp(cellGridManager);
        }
    }
    
    public void turnEnded()
    {
        // The counter rises on every turn change, including enemy turns. Only when player 0
        // becomes current are cards unlocked, energy reset and a new hand dealt. In tutorial mode
        // no hand is dealt before the counter reaches 3.
        turnCounter++;
        if (cellGridManager.CurrentPlayerNumber == 0)
        {
        
            foreach (Card card in cardManager.cardsInHand.ToArray())
            {
                card.enableInteractability();
                card.setIsPlayable(true);
            }

            playerCurrentEnergy = playerManager.getEnergyLevel();
            OnEnergyAdded?.Invoke(this, EventArgs.Empty);

            if (turnCounter >= 3 || !tutorialMode)
            {
                StartCoroutine(dealHand());
            }
            StartCoroutine(handleStealthTicks());
        }
    }

    /// <summary>
    /// After 0.5 seconds, each stealthed friendly gains one stack on its stealth burnout tick. The
    /// status is added first if the unit lacks it.
    /// </summary>
    private IEnumerator handleStealthTicks()
    {
        yield return new WaitForSeconds(0.5f);
        foreach (var friendly in cellGridManager.GetPlayerFriendlies())
        {
            if (friendly.stealthMode)
            {
                var stealthTick = friendly.gameObject.GetComponentInChildren<StealthBurnoutTick>();
                if (stealthTick == null)
                {
                    stealthTick = (StealthBurnoutTick)tickManager.addStatus(friendly, "stealthburnouttick");
                }
                stealthTick.addStack(1);
            }
        }
    }

    public void handlePlayerEndTurn()
    {
        hideUndoButton();
        foreach (Card card in cardManager.cardsInHand.ToArray())
        {
            card.disableInteractability();
            card.setIsPlayable(false);
        }
        // Listeners see the hand before it is discarded. If a modifier keeps the hand, only
        // transient cards are removed.
        BeforePlayerEndTurnHandDiscard?.Invoke(this,new PlayTurnDiscardEvents(cardManager.cardsInHand));
        if (!getDisableDiscardHandAtEOFTMod()) DiscardHand();
        else
        {
            cardManager.removeTransient();
        }
    }

    /// <summary>
    /// Lays the hand along a quadratic curve through DeckPointPositions 0, 1 and 3, using t values
    /// centred on 0.5. The spread is 1 - e^(-c(n-1)), with c = 0.35 below 6 cards and 0.2 from 6.
    /// One card sits at t = 0.5. Five cards give a spread of about 0.753, t from about 0.123 to
    /// 0.877 in steps of about 0.188.
    /// </summary>
    public void SetCardPositions()
    {
        int cardsCount = cardManager.cardsInHand.Count;
        float constVal = 0.35f;
        if (cardsCount <= 2)
        {
            constVal = 0.35f;
        }

        if (cardsCount >= 6)
        {
            constVal = 0.2f;
        }
        
        float t = 0f;
        
        
        float angleRange = 1- Mathf.Exp(constVal * ((cardsCount - 1) * -1));

        float angleOffset = (1.0f - angleRange) / 2f; // Calculate the starting angle offset

        float step;
        if(cardsCount > 1)
        {
            step = angleRange / (cardsCount - 1);
        }
        else
        {
            step = 0f;
        }
        
        for (int i = 0; i < cardsCount; i++)
        {
            // Calculate the angle for this card
            t = angleOffset + i * step;
            Vector3 desiredPosition = (1 - t) * ((1 - t) * DeckPointPositions[0].position + t * DeckPointPositions[1].position) + t * ((1 - t) * DeckPointPositions[1].position + t * DeckPointPositions[3].position);
            // Each card steps 0.03 further along -z and takes its index as sorting order, so cards
            // later in the list sort above earlier ones.
            desiredPosition.z = -2 + (-.03f * i);
            cardManager.cardsInHand[i].GetComponent<SortingGroup>().sortingOrder = i;
            cardManager.cardsInHand[i].zPos = desiredPosition.z;
            cardManager.cardsInHand[i].handPos = cardsParent.transform.InverseTransformPoint(desiredPosition);
            cardManager.cardsInHand[i].handSortingOrder = i;
            cardManager.cardsInHand[i].gameObject.GetComponent<SortingGroup>().sortingOrder = cardManager.cardsInHand[i].handSortingOrder;
            cardManager.cardsInHand[i].animateCardMove(cardManager.cardsInHand[i].handPos, false, false);
            
        }

    }

    /// <summary>
    /// Same curve as the plain layout, but the card at the highlighted index is lifted to local Y
    /// 1.62 with sorting order 30 and moved in highlight mode. newIndex ends up equal to i on every
    /// pass, so each card is placed at its own slot. An index outside the hand lifts no card.
    /// </summary>
    public void SetCardPositions(int cardNumHighlighted)
    {
        int cardsCount = cardManager.cardsInHand.Count;
        float constVal = 0.35f;
        if (cardsCount <= 2)
        {
            constVal = 0.35f;
        }

        if (cardsCount >= 6)
        {
            constVal = 0.2f;
        }
        float t = 0f;
        
        
        float angleRange = 1- Mathf.Exp(constVal * ((1f - cardsCount)));
        
        float angleOffset = (1.0f - angleRange) / 2f; // Calculate the starting angle offset

        float step;
        if(cardsCount > 1)
        {
            step = angleRange / (cardsCount - 1);
        }
        else
        {
            step = 0f;
        }
        int newIndex = 0;
        for (int i = 0; i < cardsCount; i++)
        {
            if (i == cardNumHighlighted)
            {
                newIndex = cardNumHighlighted;
            }
            // Calculate the angle for this card
            t = angleOffset + i * step;
            Vector3 desiredPosition = (1 - t) * ((1 - t) * DeckPointPositions[0].position + t * DeckPointPositions[1].position) + t * ((1 - t) * DeckPointPositions[1].position + t * DeckPointPositions[3].position);
            desiredPosition.z = -2 + (-.03f * i);
            cardManager.cardsInHand[newIndex].GetComponent<SortingGroup>().sortingOrder = i;
            cardManager.cardsInHand[newIndex].zPos = desiredPosition.z;
            cardManager.cardsInHand[newIndex].handPos = cardsParent.transform.InverseTransformPoint(desiredPosition);
            cardManager.cardsInHand[newIndex].handSortingOrder = i;

            
            
            if (newIndex == cardNumHighlighted)
            {
                
                logger.Info("highlight position here");
                cardManager.cardsInHand[newIndex].handPos.y = 1.62f;
                cardManager.cardsInHand[newIndex].gameObject.GetComponent<SortingGroup>().sortingOrder = 30;
                cardManager.cardsInHand[newIndex].animateCardMove(cardManager.cardsInHand[newIndex].handPos, false, true);
            } else {
                cardManager.cardsInHand[newIndex].gameObject.GetComponent<SortingGroup>().sortingOrder = cardManager.cardsInHand[newIndex].handSortingOrder;
                cardManager.cardsInHand[newIndex].animateCardMove(cardManager.cardsInHand[newIndex].handPos, false, false);
            }
            

            newIndex++;
        }
    }

    /// <summary>
    /// Highlighting a card re-lays the hand with that card lifted, and dehighlighting restores the
    /// plain layout.
    /// </summary>
    public void onCardHighlighted(object sender, EventArgs e)
    {
        Card card = (Card) sender;
        int cardNum = cardManager.getCardNumberInHand(card);
        SetCardPositions(cardNum);
    }
    
    public void onCardDeHighlighted(object sender, EventArgs e)
    {
        Card card = (Card) sender;
        SetCardPositions();
    }

    public void DiscardHand()
    {
        logger.Info("Discarding hand");

        cardManager.discardHand();
    }
    

   

    #endregion

    /// <summary>
    /// Refreshes the deck, discard and energy labels every frame.
    /// </summary>
    private void Update()
    {
        deckSizeText.text = cardManager.deck.Count.ToString();
        discardPileSizeText.text = cardManager.discardPile.Count.ToString();
        energyText.text = playerCurrentEnergy.ToString();

    }

    #region Save/Load

    public void LoadData(GameData data)
    {
        // The credit modifier changes are relative to its current value: +0.30 for boss and rift
        // sectors and -0.50 for reduced credit. tutorialMode is taken from the save only while the
        // combat tutorial has not been seen; otherwise the inspector value stands.
        if (data.sectorData.increasedCredit) extraCreditReward = true;
        switch (data.sectorData.mapPointType)
        {
            case WarmholeManager.MapPointType.Boss:
            case WarmholeManager.MapPointType.Rift:
                creditRewardModifier += 0.30f;
                break;
        }
        

        if (data.sectorData.reducedCredit)
        {
            creditRewardModifier -= 0.50f;
        }
        sectorData = data.sectorData;

        factions = data.sectorData.factions;
        artifactReward = data.sectorData.artifactGuaranteed;
        diceReward = data.sectorData.diceReward;
        repairReward = data.sectorData.repairShips;
        rareCardReward = data.sectorData.rareCardReward;
        ritualCardReward = data.sectorData.ritualCardReward;
        shipReward = data.sectorData.shipReward;
        sanityShardReward = data.sectorData.reducedCorruption;
        actNum = data.act;
        goToRewards = data.goToRewards;
        numOfCombat = data.numOfCombat;
        if (!data.tutorial.hadCombatTutorial)
        {
            tutorialMode = data.tutorial.tutorialModeEnabled;
        }
    }

    public int LoadPriority()
    {
        return 0;
    }

    public void SaveData(GameData data)
    {
        // The per-act counters in the save reset only on the first save after actNum moves past
        // the saved act. preBossShop is written only then too.
        if(data.act != actNum)
        {
            data.act = actNum;
            data.preBossShop = preBossShop;
            data.turnsSinceFacilities = 0;
            data.numberOfTurnsSinceRandomEncouter = 0;
            data.facilitiesSeen = 0;
            data.turnsSinceRift = 0;
            data.riftsSeen = 0;
        }
        data.numOfCombat = numOfCombat;
        data.defeat = defeatedRun;
        if (tutorialMode)
        {
            data.tutorial.hadCombatTutorial = true;
        }
        data.gameInProgress = gameInprogress;

        data.goToRewards = goToRewards;
    }

    #endregion

    
    
    #region Combat Controls

    /// <summary>
    /// Gates the gamepad card handlers and the undo button. It is set only by the interactability
    /// methods.
    /// </summary>
    public bool cardInteractionsDisabled = false;
    [SerializeField] private InputActionReference selectNextCardAction;
    [SerializeField] private InputActionReference selectPrevCardAction;
    [SerializeField] private InputActionReference cancelSelectionAction;
    [SerializeField] private InputActionReference targetCardAction;
    [SerializeField] private InputActionReference playCardAction;
    public int numOfCombat = 0;
    public InputActionAsset asset;
    public InputActionMap combatMap;
    private bool combatDisabled;

    /// <summary>
    /// While true, enableCardInteractability does nothing, so the hand stays locked.
    /// </summary>
    public bool holdCardHostage = false;
    private bool actChanged;
    /// <summary>
    /// Extra cards for the next dealHand only; dealHand resets it to 0 after use.
    /// </summary>
    public int cardNumBonus;
    public bool shipSelectionDisabled;
    public GameObject shipDetailsPanel;
    public int turnCounter;
    public bool tutorialMode = false;
    private bool defeatedRun = false;
    /// <summary>
    /// Set by DidRunEnd, and read by loadEncounter to choose the end-of-run scenes over the next
    /// sector.
    /// </summary>
    private bool runEnded = false;
    private bool demoMode = false;
    public Button undoButton;
    public GameObject hazaardSprite;
    public bool battleIsOver = false;
    public GameObject proceedButton;
    private bool proceedClicked = false;
    #endregion

    // Audio
    private RTPCPitchHandler pitchHandler;

}
