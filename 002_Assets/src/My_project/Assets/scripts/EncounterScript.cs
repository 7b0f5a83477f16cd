/*
 * Runs the enemy waves of one combat. Start hooks the cell grid's GameStarted and UnitDestroyed
 * events and, unless the game is heading to rewards, starts the grid half a second later.
 * onGameStarted then spawns the opening wave through levelLoaded and rolls the wave count and
 * cooldown. NewTurn counts the cooldown down and launches SpawnWave, and onUnitDestroyed launches
 * one early when no enemy units or portals are left. Every enemy goes through SpawnEnemy, which
 * picks a free cell and places a portal registered with the grid, carrying health and damage
 * bonuses summed from encounter, per-enemy and difficulty modifiers.
 */
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Units;
using UnityEngine;
using System;
using System.Linq;
using RNGNeeds;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using UnityEngine.UIElements;
using static UnityEngine.EventSystems.EventTrigger;
using static UnityEngine.Rendering.DebugUI;

public class EncounterScript : MonoBehaviour
{

    public CombatDirector combatDirector;
    public GameObject spawnPortalPrefab;
    public GameObject spawnPortalEnragedPrefab;
    public List<Cell> spawnCells;
    public bool overrideSpawnCells;

    public ProbabilityList<GameObject> startWavePrefabsProb;
    public ProbabilityList<GameObject> wavePrefabsProb;
    public ProbabilityList<GameObject> bonusWavePrefabsProb;

    /// <summary>
    /// Per-prefab bonuses matched by prefab reference; only the first matching entry counts.
    /// </summary>
    public List<EnemyMod> healthModList = new List<EnemyMod>();
    public List<EnemyMod> damageModList = new List<EnemyMod>();

    public Dictionary<GameObject, float> healthMod = new Dictionary<GameObject, float>();
    public Dictionary<GameObject, float> damageMod = new Dictionary<GameObject, float>();

    /// <summary>
    /// Added to every non-boss enemy's bonus in getHealthMod and getDamageMod.
    /// </summary>
    public float healthModAll;
    public float damageModAll;

    /// <summary>
    /// Starts at totalNumberOfWaves and each SpawnWave lowers it by one; the opening wave from
    /// levelLoaded is not counted.
    /// </summary>
    public int numberOfWavesRemaining;
    public int totalNumberOfWaves;
    /// <summary>
    /// Checked as NextDouble() &lt;= bonusSpawnProbability, so 0.7 gives about a 70% chance per
    /// wave until one bonus wave has spawned in this combat.
    /// </summary>
    public float bonusSpawnProbability = 0.7f;
    public List<GameObject> spawnedWaves = new List<GameObject>();
    /// <summary>
    /// coolDown is the reset value rolled from coolDownProb; coolingDown is the live counter that
    /// NewTurn lowers and SpawnWave refills.
    /// </summary>
    public int coolDown;

    protected int coolingDown;

    protected CellGrid cellGridManager;
    public GameManager gameManager;

    public ProbabilityList<int> numberOfWavesProb;
    public ProbabilityList<int> coolDownProb;

    public ActManager actManager;

    /// <summary>
    /// Indices into cellGridManager.Cells used for every SpawnWave; a wave's own index list
    /// replaces them.
    /// </summary>
    public List<int> overrideSpawnWaveCellIndex;

    public GameObject lastWave;
    public GameObject firstWave;

    public bool debugMode;
    private bool spawnedSanityUnit = false;
    protected CLogger logger;

    public bool bonusWaveSpawnedThisCombat;

    /// <summary>
    /// Set while a SpawnEnemyAsync call is inside, so queued calls spawn one at a time.
    /// </summary>
    private bool spawnEnemyAsyncExecuting;
    /// <summary>
    /// startGame yields before calling StartGame, so the GameStarted subscription below is in place
    /// when the grid starts. The handlers are attached even when goToRewards skips starting.
    /// </summary>
    protected virtual void Start()
    {
        debugMode = false;
        logger = CLogManager.Instance.GetLogger(this);

        cellGridManager = ReferenceManager.instance.cellGrid;
        gameManager = ReferenceManager.instance.gameManager;
        actManager = ReferenceManager.instance.actManager;

        if (!gameManager.goToRewards)
        {
            StartCoroutine(startGame());
		}
        cellGridManager.GameStarted += onGameStarted;
        cellGridManager.UnitDestroyed += onUnitDestroyed;

        // Repick makes the list draw again instead of returning the same wave prefab twice in a
        // row.
        wavePrefabsProb.PreventRepeat = PreventRepeatMethod.Repick;

        // combatDirector may be absent; each use below checks it for null.
        combatDirector = gameObject.GetComponent<CombatDirector>();
    }
    public void EnterDebugMode()
    {
        debugMode = true;
        actManager.firstWaveText.gameObject.SetActive(true);
        actManager.lastWaveText.gameObject.SetActive(true);
        actManager.firstWaveText.enabled = true;
        actManager.lastWaveText.enabled = true;
    }
    public void ExitDebugMode()
    {
        debugMode = false;
        actManager.firstWaveText.gameObject.SetActive(false);
        actManager.lastWaveText.gameObject.SetActive(false);
        actManager.firstWaveText.enabled = false;
        actManager.lastWaveText.enabled = false;
    }

    /// <summary>
    /// Draws and discards one value from each random stream, then spawns a fresh opening wave and
    /// rerolls the wave count. Unlike onGameStarted it adds no difficulty wave modifier and leaves
    /// the cooldown as it is.
    /// </summary>
    public void SpawnNewDebugWave()
	{
        var encounterRandom = RandomManager.instance.encRandom.Next();
        var battleRandom = RandomManager.instance.battleRandom.Next();
        levelLoaded();
        this.totalNumberOfWaves = numberOfWavesProb.PickValue();
        numberOfWavesRemaining = totalNumberOfWaves;
        updateWavesText();

    }

    public void OnEnable()
    {
        ReferenceManager.instance.encounterScript = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.encounterScript = null;
    }


    public virtual void updateWavesText()
    {
        actManager.waveCounterText.text = LocalHelper.GetLocalizedTextInTable("wavesremaining", "battle_local") + " " + numberOfWavesRemaining.ToString();

        // The debug labels are filled only when both the text object and the wave exist.
        if (actManager.lastWaveText != null && lastWave != null)
        {
            actManager.lastWaveText.text = "Last Wave: " + lastWave.name;
        }
        if (actManager.firstWaveText != null && firstWave != null)
        {
            actManager.firstWaveText.text = "First Wave: " + firstWave.name;
        }

        return;
    }

    /// <summary>
    /// The destroyed unit may still be in the grid's list, so having exactly that unit left counts
    /// as none. Only player 1 units that are neither disabled nor corpses count. Example: one live
    /// enemy that is e.unit, no portals and two waves left spawns a wave at once, leaving one; any
    /// open portal or a count of zero stops it.
    /// </summary>
    private void onUnitDestroyed(object sender, UnitDestroyedEventArgs e)
    {
        int num_active_portals = gameManager.cellGridManager.GetSpawnEnemyPortals().Count;
        List<Unit> activeUnits = gameManager.cellGridManager.GetAllUnits().Where(u => !u.disabledThisCombat && !u.isCorpse && u.PlayerNumber == 1).ToList();
        bool zeroActiveUnits = activeUnits.Count == 0;
        bool onlyGetDestroyedUnitRemaining = activeUnits.Count == 1 && e.unit == activeUnits[0];
        
        // Force a next wave if we are down to 0 units somehow and 0 portals remaining
        if (!(zeroActiveUnits || onlyGetDestroyedUnitRemaining) || num_active_portals != 0)
            return;

        if (this.numberOfWavesRemaining <= 0)
            return;

        logger.Info("Spawning enemy wave immediately");
        StartCoroutine(SpawnWave());
        
    }

    public void onGameStarted(object sender, System.EventArgs e)
    {
        levelLoaded();


        // Difficulty adds waves to the rolled count: a pick of 3 with a modifier of 1 gives 4.
        int modNumber = ReferenceManager.instance.difficultyModManager.GetModifiedEnemyWave();

        totalNumberOfWaves = numberOfWavesProb.PickValue() + modNumber;

        numberOfWavesRemaining = totalNumberOfWaves;
        updateWavesText();

        logger.Info("Spawning Enemies");

        // coolingDown starts full, so the first NewTurn wave comes after coolDown turns that only
        // count down.
        coolDown = coolDownProb.PickValue();
        coolingDown = coolDown;
    }

    public void endTurnHandler(object sender, System.EventArgs e)
    {


    }


    /// <summary>
    /// Matches by prefab reference, so the argument must be the prefab itself, not a spawned copy;
    /// no entry gives 0.
    /// </summary>
    public float GetHealthModForEnemy(GameObject go)
    {
        List<EnemyMod> mod = healthModList.Where(x => x.gameObject == go).ToList();
        if(mod.Count <= 0)
        {
            return 0f;
        }
        return mod[0].value;
    }

    public float GetDamageModForEnemy(GameObject go)
    {
        List<EnemyMod> mod = damageModList.Where(x => x.gameObject == go).ToList();
        if (mod.Count <= 0)
        {
            return 0f;
        }
        return mod[0].value;
    }



    /// <summary>
    /// Sums three additive parts: encounter-wide, per-prefab and difficulty. Example: 0.1 + 0.2 +
    /// 0.05 gives 0.35.
    /// </summary>
    public float getHealthMod(GameObject go)
    {
        float localCorruptionEffect = healthModAll;
        float enemyTypedCorruptionEffect = GetHealthModForEnemy(go);
        float difficultyEffect = ReferenceManager.instance.difficultyModManager.GetModifiedEnemyHealth();

        return localCorruptionEffect + enemyTypedCorruptionEffect + difficultyEffect;
	}

	public float getDamageMod(GameObject go)
    {
        float localCorruptionEffect = damageModAll;
        float enemyTypedCorruptionEffect = GetDamageModForEnemy(go);
        float difficultyEffect = ReferenceManager.instance.difficultyModManager.GetModifiedEnemyDamage();

        return localCorruptionEffect + enemyTypedCorruptionEffect + difficultyEffect;
    }

    /// <summary>
    /// Returns true only when it starts a wave. With coolingDown at 0, waves left and no mercy
    /// turn, it rerolls coolDown and starts SpawnWave, which copies coolDown into coolingDown when
    /// done; otherwise coolingDown drops by one, floored at 0. Example: coolingDown 2 gives no wave
    /// on two turns (2 to 1, then 1 to 0) and a wave on the third. A mercy turn at 0 waits without
    /// spending a wave.
    /// </summary>
    public virtual bool NewTurn()
    {
        if (cellGridManager.GameFinished)
            return false;

        if (this.numberOfWavesRemaining <= 0)
            return false;

        // Don't do any new spawns on Mercy turn 
        bool mercyTurn = false;
        if (combatDirector != null) {
            mercyTurn = combatDirector.mercyCooldown();
        }

        if (coolingDown == 0 && this.numberOfWavesRemaining <= this.totalNumberOfWaves && numberOfWavesRemaining > 0 && !mercyTurn)
        {
            coolDown = coolDownProb.PickValue();
            StartCoroutine(SpawnWave());
            return true;
        }
        coolingDown = Mathf.Max(0, coolingDown - 1);
        
        return false;
    }

    /// <summary>
    /// Polls once per frame until no other call is inside, then spawns and holds the flag for one
    /// more frame before releasing it.
    /// </summary>
    public IEnumerator SpawnEnemyAsync(GameObject enemyToSpawn, bool enraged, List<Cell> spawnCells = null, bool disabledOnSpawn = false, Unit preselectedTargetUnit = null, bool forceSpawn = false)
    {
        while (spawnEnemyAsyncExecuting)
        {
            yield return null;
        }
        spawnEnemyAsyncExecuting = true;
        SpawnEnemy(enemyToSpawn, enraged, spawnCells, disabledOnSpawn, preselectedTargetUnit, forceSpawn);
        yield return null;

        spawnEnemyAsyncExecuting = false;
    }

    IEnumerator SpawnWave()
    {
        EnemiesSpawnedTracker.instance.NewWaveStarted();

        // The counter drops before any unit appears, so the UI shows the new count at once.
        numberOfWavesRemaining -= 1;
        updateWavesText();

        GameObject waveToSpawn = wavePrefabsProb.PickValue();

        // One extra draw if the pick equals the previous wave; a second equal draw is kept.
        if (lastWave == waveToSpawn)
		{
			waveToSpawn = wavePrefabsProb.PickValue();
		}

        lastWave = waveToSpawn;
        spawnedWaves.Add(lastWave);

        // The instance supplies the EnemyWave whose unit list and spawn overrides are read below.
        GameObject instance = Instantiate(waveToSpawn, new Vector3(0f, 0f, 0f), Quaternion.identity);
        SoundEffectManager.instance.openPortals();

        EnemyWave wave = instance.GetComponent<EnemyWave>();

        List<GameObject> enemiesToSpawn = wave.getWaveUnitPrefabs();
        List<Cell> spawnCells = null;

        // Spawn cells: null means any cell of the grid. The encounter's index list is applied
        // first and a wave's own list replaces it; every index must be valid in
        // cellGridManager.Cells.
        if(overrideSpawnWaveCellIndex.Count > 0)
        {
            spawnCells = new List<Cell>();
            foreach (int index in overrideSpawnWaveCellIndex) {
                spawnCells.Add(cellGridManager.Cells[index]);
            }
        }

        if(wave.overrideSpawnWaveCellIndex.Count > 0)
        {
            spawnCells = new List<Cell>();
            foreach (int index in wave.overrideSpawnWaveCellIndex)
            {
                spawnCells.Add(cellGridManager.Cells[index]);
            }
        }

        bool spawnBonusWave = false;
        // The bonus roll uses bonusWaveRandom, and the flag limits bonus waves to one per combat.
        if(RandomManager.instance.bonusWaveRandom.NextDouble() <= bonusSpawnProbability && !bonusWaveSpawnedThisCombat)
		{
            bonusWaveSpawnedThisCombat = true;
            spawnBonusWave = true;
		}

        // A wave that brings a bonus wave gets no enraged units, which also rules out the
        // difficulty extra below.
        int numberOfEnragedUnits = spawnBonusWave ? 0 : wave.numberOfEnragedProb.PickValue();

        GameObject difficultyModEnragedAddition = null;
        // With the difficulty option on, one random unit of this wave is spawned again, enraged,
        // after the main loop; it bypasses the power budget.
        if(ReferenceManager.instance.difficultyModManager.MoreEnragedEnemiesEnabled() &&
            numberOfEnragedUnits > 0 && enemiesToSpawn.Count > 0)
        {
            difficultyModEnragedAddition = enemiesToSpawn[RandomManager.instance.encRandom.Next(0,enemiesToSpawn.Count)];
        }
        // Without a director the budget is 1000.
        float maxPowerInWave = 1000;
        if(combatDirector != null) {
            maxPowerInWave = combatDirector.getMaxPowerPerWave(spawnBonusWave);
        }
        float powerInWave = 0;
        // Each unit adds waveSizePowerInc plus its power, and an enraged one adds half its power
        // again. Example: an increment of 5 and an enraged unit of power 40 add 65. The unit that
        // pushes the total over maxPowerInWave is not spawned and the loop ends. A unit without
        // UnitCombatPower throws inside the try, adds nothing and, if one is due, uses up an
        // enraged slot without being enraged.
        foreach (GameObject enemy in enemiesToSpawn) {
            bool enraged = false;

            if (combatDirector != null) {
                powerInWave += combatDirector.waveSizePowerInc;
            }
            try {
                powerInWave += enemy.GetComponent<UnitCombatPower>().power;
            } catch (Exception) { // no combat power comp
            }

            if (numberOfEnragedUnits > 0)
            {
                numberOfEnragedUnits--;
                try {
                    powerInWave += enemy.GetComponent<UnitCombatPower>().power/2f;
                    enraged = true;
                } catch (Exception) { // no combat power comp
                }
            }

            // Stop adding more enemiese if over the combat power limit 
            if (powerInWave > maxPowerInWave) {
                break;
            }

            // Enemies must have a BaseUnit; its UnitName is tracked before the portal opens, and
            // wave units spawn disabled.
            EnemiesSpawnedTracker.instance.TrackEnemySpawned(enemy.GetComponent<BaseUnit>().UnitName);
            SpawnEnemy(enemy, enraged, spawnCells, true);
            yield return null;
        }

        if(difficultyModEnragedAddition != null)
        {
            EnemiesSpawnedTracker.instance.TrackEnemySpawned(difficultyModEnragedAddition.GetComponent<BaseUnit>().UnitName);
            SpawnEnemy(difficultyModEnragedAddition, true, spawnCells, true);
            yield return null;
        }

        if (spawnBonusWave)
        {
            bonusWaveSpawnedThisCombat = true;
            // Bonus units are read straight from the picked prefab without instantiating it. They
            // spawn on any free grid cell, are never enraged, skip the budget and are not reported
            // to EnemiesSpawnedTracker.
            List<GameObject> bonusWave = bonusWavePrefabsProb.PickValue().GetComponent<EnemyWave>().getWaveUnitPrefabs();

            foreach (GameObject enemy in bonusWave)
            {
                SpawnEnemy(enemy, false, null, true);
                yield return null;
            }
        }

        // The cooldown restarts after every unit has been queued, and GameManager is then told the
        // portals are out.
        coolingDown = coolDown;
        logger.Info("Encounter Waves Remaining: " + numberOfWavesRemaining);

        gameManager.onPortalsSpawned();
    }

    /// <summary>
    /// Spawns the opening wave. Units come from a start-wave pick and are budgeted like SpawnWave
    /// but never enraged, and their portals are flagged initialCombatWave and not disabled.
    /// numberOfWavesRemaining is left untouched.
    /// </summary>
    public void levelLoaded()
    {
        gameManager = ReferenceManager.instance.gameManager;
        logger.Info("Level Loaded, Spawning Enemies");

        lastWave = startWavePrefabsProb.PickValue();
        firstWave = lastWave;
        spawnedWaves.Add(lastWave);

        GameObject instance = Instantiate(lastWave, new Vector3(0f, 0f, 0f), Quaternion.identity);
        List<GameObject> enemiesToSpawn = instance.GetComponent<EnemyWave>().getWaveUnitPrefabs();
        SoundEffectManager.instance.enemyInstantSpawn();

        EnemyWave wave = instance.GetComponent<EnemyWave>();

        float maxPowerInWave = 1000;
        if(combatDirector != null) {
            maxPowerInWave = combatDirector.getMaxPowerPerWave();
        }
        float powerInWave = 0;
        foreach (GameObject enemy in enemiesToSpawn)
        {
            if (combatDirector != null) {
                powerInWave += combatDirector.waveSizePowerInc;
            }
            try { // some units don't come with combat power
                powerInWave += enemy.GetComponent<UnitCombatPower>().power;
            } catch (Exception) { 
            }
            

            // Cells are recomputed per unit. They start as the encounter manager's initial cells,
            // narrow to entries 4 to 8 through GetRange(4, 5) when overrideSpawnCells is set, and
            // switch to the wave's own indices when it has any.
            List<Cell> spawnCells = actManager.encounterManager.intialSpawnCells;
            if (overrideSpawnCells)
            {
                this.spawnCells = actManager.encounterManager.intialSpawnCells.GetRange(4, 5);
                spawnCells = this.spawnCells;
            }

            if (wave.overrideSpawnWaveCellIndex.Count > 0)
            {
                this.spawnCells = new List<Cell>();
                foreach (int index in wave.overrideSpawnWaveCellIndex)
                {
                    this.spawnCells.Add(cellGridManager.Cells[index]);
                    spawnCells = this.spawnCells;
                }
            }

            // Stop adding more enemiese if over the combat power limit 
            if (powerInWave > maxPowerInWave) {
                break;
            }

            EnemiesSpawnedTracker.instance.TrackEnemySpawned(enemy.GetComponent<BaseUnit>().UnitName);
            SpawnEnemy(enemy, false, spawnCells, false, null, false, true);
        }

        // The portals placed above open afterwards in this coroutine.
        StartCoroutine(spawnLevelLoadedSeq(instance));
    }

    IEnumerator spawnLevelLoadedSeq(GameObject wave)
    {
        // Copies the grid's portal list so the loop is unaffected if Spawn changes it. Every
        // portal registered at that point opens one frame apart, then the wave instance is
        // destroyed and OnLevelLoaded follows one second later.
        SpawnEnemy[] enemySpawns = cellGridManager.SpawnEnemiesPortals.ToArray();
        if (enemySpawns.Length > 0)
        {
            foreach(SpawnEnemy enemySpawn in enemySpawns)
            {
                enemySpawn.Spawn();
                yield return null;
            }
        }

        Destroy(wave);

        StartCoroutine(TriggerLevelLoaded());
    }

    IEnumerator TriggerLevelLoaded()
    {
        yield return new WaitForSeconds(1f);
        gameManager.OnLevelLoaded();
    }

    IEnumerator startGame()
    {
        // The half-second wait lets Start finish, including its event subscriptions, before the
        // grid starts.
        yield return new WaitForSeconds(0.5f);
        gameManager.cellGridManager.StartGame();
    }



    public SpawnEnemy SpawnEnemy(GameObject enemyToSpawn, bool enraged, List<Cell> spawnCells = null, bool disabledOnSpawn = false, Unit preselectedTargetUnit = null, bool forceSpawn = false, bool initialCombatWave = false)
    {
        // Fetches the logger here too, so calls that arrive before Start can log.
        logger = CLogManager.Instance.GetLogger(this);

        logger.Info("Spawning Enemy " + enemyToSpawn.name + (enraged?" Enraged":""));

        if (spawnCells == null)
        {
            // Shuffles by sorting on random keys from 0 to 99; ties keep their list order because
            // OrderBy is stable. A null list means the whole grid.
            spawnCells = cellGridManager.Cells.OrderBy(x => RandomManager.instance.encRandom.Next(0, 100)).ToList();
        }
        else
        {
            spawnCells = spawnCells.OrderBy(x => RandomManager.instance.encRandom.Next(0, 100)).ToList();
        }
        Cell spawnCell = null;
        foreach (Cell cell in spawnCells) {
            if (checkIfCellCanSpawn(cell)) {
                spawnCell = cell;
                break;
            }
        }

        // If the given list has no free cell, the whole grid is tried; a full grid returns null,
        // and the callers here don't use the return value.
        if (spawnCell == null) {
            // try again with any cell in the cell grid
            spawnCells = cellGridManager.Cells.OrderBy(x => RandomManager.instance.encRandom.Next(0, 100)).ToList();
            foreach (Cell cell in spawnCells) {
                if (checkIfCellCanSpawn(cell)) {
                    spawnCell = cell;
                    break;
                }
            }

            if (spawnCell == null) {
                return null;
            }
        }


        // Not sure why health mod and damage mod weren't part of the unitData in the first place,
        // but we can't set them since unitData is a prefab (everything is shared),
        // so pass into spawnPortal below.
        BaseUnit unitData = enemyToSpawn.GetComponent<BaseUnit>();
        float healthBonus = 0, damageBonus = 0;
        // Bosses get no bonuses.
        if (!unitData.isBoss)
        {
            healthBonus = getHealthMod(enemyToSpawn);
            damageBonus = getDamageMod(enemyToSpawn);
        }

        return spawnPortal(enemyToSpawn, spawnCell, disabledOnSpawn, healthBonus, damageBonus, preselectedTargetUnit, enraged, forceSpawn, initialCombatWave);
    }

    public bool checkIfCellCanSpawn(Cell c)
    {
        // A cell is free when no unit holds it and no pending portal sits on it, so a wave never
        // stacks two portals on one cell.
        if (c.IsTaken) { return false; }

        SpawnEnemy[] enemySpawns = ReferenceManager.instance.cellGrid.SpawnEnemiesPortals.ToArray();
        foreach(SpawnEnemy enemySpawn in enemySpawns)
        {
            if (enemySpawn.cell == c)
                return false;
        }

        return true;
    }

    public SpawnEnemy spawnPortal(GameObject unitPrefab, Cell cell, bool disabledOnSpawn = false, float healthBonus = 0f, float damageBonus = 0f, Unit preselectedTargetUnit = null, bool enraged = false, bool forceSpawn = false, bool initialCombatWave = false)
    {

        // The enraged flag chooses which portal prefab is placed at the cell's position; the
        // portal then gets every spawn setting before it is registered with the grid.
        GameObject instance = Instantiate(enraged? spawnPortalEnragedPrefab:spawnPortalPrefab, new Vector3(cell.gameObject.transform.position.x, cell.gameObject.transform.position.y, cell.gameObject.transform.position.z), Quaternion.identity);
        SpawnEnemy inTile = instance.GetComponent<SpawnEnemy>();

        inTile.unitPrefab = unitPrefab;
        inTile.cell = cell;

        instance.name = "portal";
        inTile.disabledOnSpawn = disabledOnSpawn;
        inTile.damageMod = damageBonus;
        inTile.healthMod = healthBonus;
        inTile.preselectedTarget = preselectedTargetUnit;
        inTile.unitEnraged = enraged;
        inTile.forceSpawn = forceSpawn;
        inTile.initialCombatWave = initialCombatWave;

        ReferenceManager.instance.cellGrid.AddSpawnEnemyPortal(inTile);

        return instance.GetComponent<SpawnEnemy>();
    }

    public virtual bool canEndGame()
    {
        // Zero or negative waves remaining allows the combat to end; one or more blocks it.
        if(numberOfWavesRemaining >= 1)
        {
            return false;
        }

        return true;
    }

    void Update()
    {
        
    }
}


/// <summary>
/// Serializable so prefab-and-value pairs can be edited in the healthModList and damageModList
/// inspector lists.
/// </summary>
[Serializable]
public class EnemyMod
{
    public GameObject gameObject;
    public float value;
}
