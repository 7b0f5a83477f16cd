/*
 * Sets up one combat when the scene starts. It chooses an encounter prefab from tutorial mode, the
 * sector's map point type and the player's shard count, may activate an arena, then instantiates
 * the encounter and keeps its EncounterScript. The arena comes from a chain of cases: a custom
 * boss arena, a test-forced arena, a forced asteroid field, or a weighted random pick for ordinary
 * fights, and activations raise ArenaSelected. The internal ID of the last picked arena is saved
 * and loaded through IDataPersistence so the next selectArena can exclude it, and while enabled
 * the component registers itself in ReferenceManager.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using RNGNeeds;
using TbsFramework.Cells;
using Unity.VisualScripting;
using UnityEngine;
using static EncounterScript;
using static MapPointIcon;

using static UnityEngine.GraphicsBuffer;

public class EncounterManager : MonoBehaviour, IDataPersistence
{
	/// <summary>
	/// Level1 is set to 1, so the others number 2 through 5. StartEncounter gives Level1 to players
	/// holding three or more shards and Level3 to those holding none.
	/// </summary>
	public enum EncounterLevel
	{
		Level1 = 1,
		Level2,
		Level3,
		Rift,
		Boss

	}

    public GameManager gameManager;
    /// <summary>
    /// Read by EncounterScript.levelLoaded as the opening wave's spawn cells. When that script's
    /// overrideSpawnCells is set it takes entries 4 to 8, so the list then needs at least nine
    /// cells.
    /// </summary>
    public List<Cell> intialSpawnCells;

    public GameObject tutorial;
    /// <summary>
    /// Each tier list needs at least one prefab whenever that tier is chosen, because the index
    /// comes from Next(0, Count) and an empty list has no valid index.
    /// </summary>
    public List<GameObject> encounterLevel1Prefabs;
    public List<GameObject> encounterLevel2Prefabs;
    public List<GameObject> encounterLevel3Prefabs;
    public List<GameObject> encounterElitesPrefabs;
    /// <summary>
    /// Replaced in Start by the boss chosen through the boss selection manager, before
    /// StartEncounter reads it.
    /// </summary>
    public GameObject bossEncounter;

    public ArenaBase currentArena;
    public EncounterScript currentEncounter;
    public BossSelectionManager.Boss selectedBoss;

    public ProbabilityList<ArenaBase> arenasProb;
    public ArenaBase customArena;
    public bool useCustomArenaForBoss;
    public ArenaBase asteroidField;

    [Header("TESTING ONLY!!!")]
    public ArenaBase forcedArena;
    public bool forceArena;

    public bool noAsteroids;
    public bool noSpawns;
    public EncounterLevel currentEncounterLevel = EncounterLevel.Level1;

    public GameObject diceArena;
    public GameObject creditArena;

    public event System.EventHandler ArenaSelected;

    public string lastArena;

	private CLogger logger;

    private void Awake()
    {
        // Awake runs before Start, so these test switches are false when StartEncounter reads
        // them, whatever the inspector held.
        forceArena = false;
        noAsteroids = false;
        noSpawns = false;
    }

    private void Start()
    {
        // The logger has to exist before StartEncounter, which logs its tier choice.
        logger = CLogManager.Instance.GetLogger(this);
        logger.Info("Corruption Level is " + gameManager.playerManager.getShardsNum());

        bossEncounter = ReferenceManager.instance.bossSelectionManager.getBossInfo().bossEncounter;

        StartEncounter();

    }

    public void OnEnable()
    {
        ReferenceManager.instance.encounterManager = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.encounterManager = null;
    }

    //check if asteroids are forced for this encounter
    public bool areAsteroidsForced()
    {
        // Takes a snapshot of the registered ForceAsteroids and returns true at the first one that
        // wants asteroids; an empty list gives false.
        ForceAsteroids[] testList = (ReferenceManager.instance.ForceAsteroidsList.ToArray());
        foreach (ForceAsteroids fa in testList)
        {
            if (fa.ShouldAsteroidsShow())
            {
                return true;
            }

        }
        return false;
    }
    private void StartEncounter()
    {
        // With noSpawns set nothing below runs: no arena is activated and currentEncounter stays
        // unassigned.
        if (noSpawns)
            return;

        GameObject encounter = null;

        // Tier order matters: tutorial beats map point type, Rift and Boss beat shards, and shards
        // decide the rest (3 or more gives Level1, 1 or 2 gives Level2, anything else Level3). The
        // tutorial branch leaves currentEncounterLevel as it was.
        if (gameManager.tutorialMode)
        {
            encounter = tutorial;
            logger.Info("Starting combat tutorial encounter");
        }
        else if (gameManager.sectorData.mapPointType == WarmholeManager.MapPointType.Rift)
        {
            currentEncounterLevel = EncounterLevel.Rift;
            encounter = encounterElitesPrefabs[RandomManager.instance.encRandom.Next(0, encounterElitesPrefabs.Count)];
            logger.Info("Starting encounter of elite");

        }
        else if (gameManager.sectorData.mapPointType == WarmholeManager.MapPointType.Boss)
        {
            currentEncounterLevel = EncounterLevel.Boss;
            encounter = bossEncounter;
            logger.Info("Starting encounter BOSS!!!!!");

        }
        else if (gameManager.playerManager.getShardsNum() >= 3)
        {
            currentEncounterLevel = EncounterLevel.Level1;
            encounter = encounterLevel1Prefabs[RandomManager.instance.encRandom.Next(0, encounterLevel1Prefabs.Count)];
            logger.Info("Starting encounter of level 1");

        }
        else if (gameManager.playerManager.getShardsNum() >= 1)
        {
            currentEncounterLevel = EncounterLevel.Level2;
            encounter = encounterLevel2Prefabs[RandomManager.instance.encRandom.Next(0, encounterLevel2Prefabs.Count)];
            logger.Info("Starting encounter of level 2");

        }
        else
        {
            currentEncounterLevel = EncounterLevel.Level3;
            encounter = encounterLevel3Prefabs[RandomManager.instance.encRandom.Next(0, encounterLevel3Prefabs.Count)];
            logger.Info("Starting encounter of level 3");
        }

        bool shouldForceAsteroids = areAsteroidsForced();

        // The forceArena test below is not chained to this one, so a forced test arena takes over
        // currentArena when both apply; the forced asteroid case can take it over too.
        if (useCustomArenaForBoss && gameManager.sectorData.mapPointType == WarmholeManager.MapPointType.Boss)
        {
            customArena.gameObject.SetActive(true);
            customArena.init();
            currentArena = customArena;
            ArenaSelected?.Invoke(currentArena, System.EventArgs.Empty);
        }
        if (forceArena)
        {
            forcedArena.gameObject.SetActive(true);
            forcedArena.init();
            currentArena = forcedArena;
            ArenaSelected?.Invoke(currentArena, System.EventArgs.Empty);
        }
        else if (shouldForceAsteroids)
        {
            asteroidField.gameObject.SetActive(true);
            asteroidField.init();
            currentArena = asteroidField;
            ArenaSelected?.Invoke(currentArena, System.EventArgs.Empty);
        }
        else if (gameManager.sectorData.mapPointType != WarmholeManager.MapPointType.Rift && gameManager.sectorData.mapPointType != WarmholeManager.MapPointType.Boss && !gameManager.tutorialMode)
		{
            if (RandomManager.instance.encRandom.Next(0, 6) < 3 && gameManager.playerManager.getShardsNum() != 5 && gameManager.numOfCombat > 3)
            {
                logger.Info("Selecting an Arena!!");
				selectArena();
			}

            if (RandomManager.instance.encRandom.Next(0, 2) == 0)
            {
                if (!noAsteroids)
                {
                    asteroidField.gameObject.SetActive(true);
                    asteroidField.init();
                    ArenaSelected?.Invoke(currentArena, System.EventArgs.Empty);
                }

            }

        }



        // The prefab must carry an EncounterScript for currentEncounter to be set.
        GameObject instance = Instantiate(encounter, Vector3.zero, Quaternion.identity);
        currentEncounter = instance.GetComponent<EncounterScript>();

    }


    /// <summary>
    /// Does nothing while the game is heading to rewards. Otherwise it disables the arena used last
    /// time, dice arenas when the sector's diceReward is set and credit arenas when increasedCredit
    /// is set, then picks from the enabled entries that remain. The disabled flags stay on
    /// arenasProb after the pick.
    /// </summary>
    public void selectArena() {
        if (gameManager.goToRewards)
            return;

        for (int i = 0; i < arenasProb.ItemCount; i++)
		{
			if (arenasProb.GetProbabilityItem(i).Value.getInternalID() == lastArena)
			{
				arenasProb.GetProbabilityItem(i).Enabled = false;
			}
		}

        if (gameManager.sectorData.diceReward)
        {
            for (int i = 0; i < arenasProb.ItemCount; i++)
            {
                if (arenasProb.GetProbabilityItem(i).Value is DiceEnemyArena)
                {
                    arenasProb.GetProbabilityItem(i).Enabled = false;
                }
            }
        }

        if (gameManager.sectorData.increasedCredit)
        {
            for (int i = 0; i < arenasProb.ItemCount; i++)
            {
                if (arenasProb.GetProbabilityItem(i).Value is CreditEnemyArena)
                {
                    arenasProb.GetProbabilityItem(i).Enabled = false;
                }
            }
        }

        currentArena = arenasProb.PickValue();
		currentArena.gameObject.SetActive(true);
		// lastArena now holds this arena's ID, which SaveData writes out and the next call
		// excludes.
		lastArena = currentArena.getInternalID();

        currentArena.init();

        ArenaSelected?.Invoke(currentArena, System.EventArgs.Empty);
    }

    void Update()
    {
        
    }

    public void LoadData(GameData data)
    {
        // Only lastArena goes back out in SaveData; selectedBoss is read here but not written by
        // this class.
        this.selectedBoss = data.bossForAct;
        this.lastArena = data.lastArena;
    }

    public void SaveData(GameData data)
    {
        data.lastArena = this.lastArena;
    }

    public int LoadPriority()
    {
        return 0;
    }
}
