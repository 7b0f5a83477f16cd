/*
 * Counts spawned enemies by name at three nested scopes: the current wave, encounter and run. Each
 * spawn increments all three lists, and each New*Started method clears its own scope plus any
 * narrower ones. Only the run list is saved and restored through IDataPersistence; wave and
 * encounter counts exist only in memory. The first tracker persists across scene loads and later
 * ones destroy themselves.
 */
using System;
using System.Collections.Generic;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using UnityEngine;
using UnityEngine.Localization.Components;

[Serializable]
public class EnemySpawned
{
    public string enemyName;
    public int enemyCount;

    public EnemySpawned(string enemyName, int enemyCount)
    {
        this.enemyName = enemyName;
        this.enemyCount = enemyCount;
    }
}

public class EnemiesSpawnedTracker : MonoBehaviour, IDataPersistence
{
    /// <summary>
    /// Assigned only in Start, so it is still null for anything that reads it earlier in the first
    /// frame.
    /// </summary>
    public static EnemiesSpawnedTracker instance { get; private set; }
    public List<EnemySpawned> spawnedThisWave = new List<EnemySpawned>();
    public List<EnemySpawned> spawnedThisEncounter = new List<EnemySpawned>();
    public List<EnemySpawned> spawnedThisRun = new List<EnemySpawned>();
    private CLogger logger;
    // Start is called before the first frame update
    void Start()
    {
        logger = CLogManager.Instance.GetLogger(this);
        // A second tracker destroys its own GameObject, which leaves the first instance and its
        // counts in place.
        if (instance != null) {
            logger.Info("Found more than one EnemiesSpawnedTracker in the scene. Destroying the newest one.");
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Linear search by name: an existing entry is incremented, otherwise a new one starts at 1, so
    /// this method never adds a second entry for a name. A null list is skipped.
    /// </summary>
    private void _trackEnemySpawned(string enemyName, List<EnemySpawned> list)
    {
        if (list == null) return;
        var enemySpawned = list.Find(x => x.enemyName == enemyName);
        if (enemySpawned != null)
        {
            enemySpawned.enemyCount++;
        } else
        {
            list.Add(new EnemySpawned(enemyName, 1));
        }

    }

    public void TrackEnemySpawned(string enemyName)
    {
        // For example, tracking "Bat" twice gives 2 in every list; a following NewWaveStarted sets
        // the wave count back to 0 while the encounter and run counts stay at 2.
        _trackEnemySpawned(enemyName, spawnedThisEncounter);
        _trackEnemySpawned(enemyName, spawnedThisRun);
        _trackEnemySpawned(enemyName, spawnedThisWave);
    }

    public int GetEnemySpawnedCountInWave(string enemyName)
    {
        var enemySpawned = spawnedThisWave.Find(x => x.enemyName == enemyName);
        if (enemySpawned != null)
        {
            return enemySpawned.enemyCount;
        }
        return 0;
    }

    public void NewRunStarted()
    {
        spawnedThisWave.Clear();
        spawnedThisRun.Clear();
        spawnedThisEncounter.Clear();
    }

    public void NewEncounterStarted()
    {
        spawnedThisEncounter.Clear();
        spawnedThisWave.Clear();
    }

    public void NewWaveStarted()
    {
        spawnedThisWave.Clear();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void LoadData(GameData data)
    {
        var enemiesSpawned = new List<EnemySpawned>();
        foreach (var item in data.enemiesSpawnedData)
        {
            var enemy = new EnemySpawned(item.enemyName, item.enemyCount);
            enemiesSpawned.Add(enemy);
        }
        // Replaces the run list with copies of the saved entries; the wave and encounter lists
        // keep whatever they held.
        spawnedThisRun = enemiesSpawned;
    }

    public void SaveData(GameData data)
    {
        var enemiesSpawned = new List<EnemiesSpawnedData>();
        foreach (var item in spawnedThisRun)
        {
            var enemy = new EnemiesSpawnedData();
            enemy.enemyCount = item.enemyCount;
            enemy.enemyName = item.enemyName;
            
            enemiesSpawned.Add(enemy);
        }
        data.enemiesSpawnedData = enemiesSpawned;
    }

    public int LoadPriority()
    {
        return 0;
    }
}
