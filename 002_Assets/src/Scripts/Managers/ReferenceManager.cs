/*
 * Serves as a scene-wide registry: managers assign themselves to its public fields, and objects
 * holding modifier components are added to typed interface lists that the rest of the game reads,
 * and removed from them. The instance getter finds an existing component or creates one, so
 * callers never get null. subscribeInterface, unSubscribeInterface and resetData all find those
 * lists by reflection through InterfaceLists, so a new public List field whose element type is an
 * interface is handled with no other change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using TbsFramework.Grid;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

/// <summary>
/// One place where the scene's managers register themselves, and where the modifier interfaces of the
/// active artifacts, status effects, battle mods and cards are collected.
/// </summary>
public class ReferenceManager : MonoBehaviour
{
    /// <summary>
    /// Filled by the getter or by Awake; Unity's overloaded null check treats a destroyed instance
    /// as null, so the getter looks it up again.
    /// </summary>
    private static ReferenceManager _instance;

    public static ReferenceManager instance
    {
        get
        {
            // Lookup order is the cached instance, then any ReferenceManager in the loaded scenes,
            // then a new GameObject with a fresh component, whose manager fields all start empty.
            if (_instance == null)
            {
                _instance = FindObjectOfType<ReferenceManager>();
            }
            if (_instance == null)
            {
                _instance = new GameObject("ReferenceManager").AddComponent<ReferenceManager>();
            }
            return _instance;
        }
    }

    // managers of the scene
    public GameManager gameManager;
    public PlayerManager playerManager;
    public CellGrid cellGrid;
    public EndTurnManager endturnManager;
    public ShipManager shipManager;
    public PopupTextManager popupTextManager;
    public KeywordsManager keywordManager;
    public CardManager cardManager;
    public TickManager tickManager;
    public AchievementManager achievementManager;
    public UndoManager undoManager;
    public BattleModManager battleModManager;
    public UnitEffectsManager effectsManager;
    public GamepadCursor gamepadCursor;
    public MenuIngameManager menuIngameManager;
    public DifficultyModManager difficultyModManager;
    public FactionManager factionManager;
    public ShipStoreManager shipStoreManager;
    public EncounterManager encounterManager;
    public EncounterScript encounterScript;
    public DiceManager diceManager;
    public BossSelectionManager bossSelectionManager;
    public TimeLineController timeLineController;
    public StoreManager storeManager;
    public SiloUpgradesManager siloUpgradesManager;
    public BackgroundManager backgroundManager;
    public ShipSelectionManager shipSelectionManager;
    public PauseManager pauseManager;
    public MenuManager menuManager;
    public CardDisplayController cardDisplayController;
    public CardCursor cardCursor;
    public ActManager actManager;
    public WarmholeManager wormholeManager;
    public SeveredUnlock severedUnlock;
    public EchoManager echoManager;
    public HeatProgressBarPool heatProgressBarPool;
    public CRTEffectController crtEffectController;
    public AsteroidsArena asteroidsArena;
    public EnemySpawnerConsole EnemySpawnerConsole;
    public GameObject UnlockAllToggle;
    public GameObject UnlockAllAbandonPanel;
    public RunScorerManager RunScorerManager;
    public RunInfoTracker RunInfoTracker;
    public MovementFreedomUnitSelection unitSelection;
    public RecCardPlayed recCardPlayed;
    public RecUnitMoved recUniMoved;
    public RecUnitsAttacked recUnitsAttacked;
    public Animator bossAnim;
    public EventSystem eventSystem;
    public PlayerInput playerInput;

    // positions the resource animations fly to
    public GameObject creditIconPosition;
    public GameObject diceIconPosition;
    public GameObject keyIconPosition;
    public GameObject realityAnchorGainPosition;

    public float animSpeedAddition = 1;
    public bool overviewPanelIsOn;
    public List<SparePartsStasis> sparePartsStases = new List<SparePartsStasis>();

    // the modifier interfaces of the objects subscribed through subscribeInterface
    public List<CardDamageModifierInterface> CardDamageModifierInterfaces = new List<CardDamageModifierInterface>();
    public List<CardShieldModifierInterface> CardShieldModifierInterfaces = new List<CardShieldModifierInterface>();
    public List<CardRangeModifierInterface> CardRangeModifierInterfaces = new List<CardRangeModifierInterface>();
    public List<CardMultiplierInterface> CardMultiplierModifierInterfaces = new List<CardMultiplierInterface>();
    public List<CardHeatModifierOverrideInterface> CardHeatModifierOverrideInterfaces = new List<CardHeatModifierOverrideInterface>();
    public List<CardDepleteModifier> CardDepleteModifiers = new List<CardDepleteModifier>();
    public List<DefenseModifierInterface> DefenseModifierInterfaces = new List<DefenseModifierInterface>();
    public List<ArmorDamageModifierInterface> ArmorDamageModifierInterfaces = new List<ArmorDamageModifierInterface>();
    public List<UnitHeatModifierInterface> UnitHeatModifierInterfaces = new List<UnitHeatModifierInterface>();
    public List<UnitCooldownModifierOverrideInterface> UnitCooldownModifierOverrideInterfaces = new List<UnitCooldownModifierOverrideInterface>();
    public List<UnitCanMoveAfterAttackInterface> UnitCanMoveAfterAttackInterfaces = new List<UnitCanMoveAfterAttackInterface>();
    public List<UnitMovementModifierInterface> UnitMovementModifierInterfaces = new List<UnitMovementModifierInterface>();
    public List<TurretModifierInterface> TurretModifierInterfaces = new List<TurretModifierInterface>();
    public List<ShardModifierInterface> ShardModifierInterfaces = new List<ShardModifierInterface>();
    public List<PlayerEnergyModifierInterface> PlayerEnergyModifierInterfaces = new List<PlayerEnergyModifierInterface>();
    public List<PlayerNumberOfCardDrawInterface> PlayerNumberOfCardDrawInterfaces = new List<PlayerNumberOfCardDrawInterface>();
    public List<MaxShieldResetInterface> MaxShieldResetInterfaces = new List<MaxShieldResetInterface>();
    public List<EnemyWaveModifierInterface> EnemyWaveModifierInterfaces = new List<EnemyWaveModifierInterface>();
    public List<EnemyHealthModifierInterface> EnemyHealthModifierInterfaces = new List<EnemyHealthModifierInterface>();
    public List<EnemyDamageModifierInterface> EnemyDamageModifierInterfaces = new List<EnemyDamageModifierInterface>();
    public List<EnemiesAttackAfterSpawnInterface> EnemiesAttackAfterSpawnInterfaces = new List<EnemiesAttackAfterSpawnInterface>();
    public List<DrawCardNameInterface> DrawCardNameInterfaces = new List<DrawCardNameInterface>();
    public List<DiscardHandEachTurnInterface> DiscardHandEachTurnInterfaces = new List<DiscardHandEachTurnInterface>();
    public List<DisablePortalDamageInterface> DisablePortalDamageInterfaces = new List<DisablePortalDamageInterface>();
    public List<RepairCostModifier> RepairCostModifiers = new List<RepairCostModifier>();
    public List<CreditAdditionModifier> CreditAdditionModifiers = new List<CreditAdditionModifier>();
    public List<ShipUpgradeModifier> ShipUpgradeModifiers = new List<ShipUpgradeModifier>();
    public List<BattleModAddedModifier> BattleModAddedModifiers = new List<BattleModAddedModifier>();
    public List<CardRemovalModifier> CardRemovalModifiers = new List<CardRemovalModifier>();
    public List<CardUpgradeModifier> CardUpgradeModifiers = new List<CardUpgradeModifier>();
    public List<CardServicesOffering> CardServicesOfferings = new List<CardServicesOffering>();
    public List<DiscountsAvailability> DiscountsAvailabilities = new List<DiscountsAvailability>();
    public List<ShowSpawningEnemies> ShowSpawningEnemies = new List<ShowSpawningEnemies>();
    /// <summary>
    /// ShowSpawningEnemies and ForceAsteroidsList are handled like the other lists because the
    /// loops select fields by element type, not by name.
    /// </summary>
    public List<ForceAsteroids> ForceAsteroidsList = new List<ForceAsteroids>();
    // the game objects that hold a random encounter
    public List<GameObject> RandomEncounterBases = new List<GameObject>();

    /// <summary>
    /// Takes the cache only when it is empty, so an instance that the getter already found or
    /// created keeps its place and a second component does not replace it.
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    /// <summary>
    /// Yields each public instance field declared as List&lt;T&gt; where T is an interface;
    /// List&lt;CardDamageModifierInterface&gt; qualifies, while List&lt;GameObject&gt; does not.
    /// </summary>
    private static IEnumerable<FieldInfo> InterfaceLists()
    {
        foreach (FieldInfo field in typeof(ReferenceManager).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // GetGenericTypeDefinition is only valid on generic types, so IsGenericType is checked
            // first.
            if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) &&
                field.FieldType.GetGenericArguments()[0].IsInterface)
            {
                yield return field;
            }
        }
    }

    // adds the components of the object to every list of the interfaces they implement
    public void subscribeInterface(GameObject go)
    {
        foreach (FieldInfo field in InterfaceLists())
        {
            // The element type serves as the component filter: GetComponents(type) returns every
            // component on the object that implements that interface, so one component
            // implementing three interfaces lands in three lists.
            Type type = field.FieldType.GetGenericArguments()[0];
            // Each List<T> also implements the non-generic IList, which lets one loop add to lists
            // of different element types.
            IList list = (IList)field.GetValue(this);
            foreach (Component component in go.GetComponents(type))
            {
                // Subscribing the same object again adds nothing, so each component appears at
                // most once in a list.
                if (!list.Contains(component))
                {
                    list.Add(component);
                }
            }
        }
        // An object carrying a RandomEncounterBase is also kept as a GameObject, at most once.
        if (go.GetComponent<RandomEncounterBase>() != null && !RandomEncounterBases.Contains(go))
        {
            RandomEncounterBases.Add(go);
        }
    }

    public void unSubscribeInterface(GameObject go)
    {
        foreach (FieldInfo field in InterfaceLists())
        {
            IList list = (IList)field.GetValue(this);
            foreach (Component component in go.GetComponents(field.FieldType.GetGenericArguments()[0]))
            {
                // Remove returns false on a missing item and changes nothing, so unsubscribing an
                // object that was never subscribed leaves the lists as they were.
                list.Remove(component);
            }
        }
        RandomEncounterBases.Remove(go);
    }

    // forgets every subscribed modifier (a new run starts)
    public void resetData()
    {
        // Clears every interface list found by reflection, then the two other lists; the manager
        // fields are left untouched.
        foreach (FieldInfo field in InterfaceLists())
        {
            ((IList)field.GetValue(this)).Clear();
        }
        RandomEncounterBases.Clear();
        sparePartsStases.Clear();
    }
}
