/*
 * Accumulates run statistics into a RunInfoData object that the persistence system loads and
 * saves: credits gained, enemies killed, ships lost, and acts, encounters and rifts cleared. Start
 * subscribes to player credit changes and to the game manager's unit-destroyed, win and
 * act-cleared events. Each destroyed enemy adds its name to a per-combat list. Each win files that
 * list as a Combat under the current act and encounter level in ActsEncountersList, creating the
 * act entry and the Level on first use. OnEnable and OnDisable register and unregister the tracker
 * with ReferenceManager.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.Localization.Settings;
using static EncounterManager;

public class RunInfoTracker : MonoBehaviour, IDataPersistence
{
    public RunInfoData runInfoData;
    public GameManager gameManager;
    public PlayerManager playerManager;
    public EncounterLevel currentEncounterLevel = EncounterLevel.Level1;
    public List<string> enemiesDestroyedThisCombat = new List<string>();
    private void Start()
    {
        gameManager = ReferenceManager.instance.gameManager;
        playerManager = ReferenceManager.instance.playerManager;
        playerManager.onCreditChange += OnCreditChange;
        gameManager.OnUnitDestroyed += GameManagerOnOnUnitDestroyed;
        gameManager.OnWin += GameManagerOnOnWin;
        gameManager.ActCleared += GameManagerOnActCleared;
        enemiesDestroyedThisCombat.Clear();
    }

    private void OnCreditChange(object sender, CreditChangeArgs e)
    {
        // Only gains are summed, and spending never reduces creditGained. For example, +30
        // followed by -20 leaves creditGained 30 higher.
        if (e.increased)
        {
            runInfoData.creditGained += e.delta;
        }
    }

    private void GameManagerOnOnUnitDestroyed(object sender, TbsFramework.Units.AttackEventArgs e)
    {
        Unit unit = (Unit)sender;
        // Player number 1 is counted as the enemy side and 0 as the player's own ships. Any other
        // number changes nothing.
        if (unit.PlayerNumber == 1)
        {
            runInfoData.numberOfEnemiesKilled ++;
            string enemyName = unit.GetComponent<BaseUnit>().UnitName;
            enemiesDestroyedThisCombat.Add(enemyName);
        }

        if (unit.PlayerNumber == 0)
        {
            runInfoData.shipsLost ++;
        }
    }

    private void GameManagerOnActCleared(object sender, EventArgs e)
    {
        runInfoData.actsCleared ++;
    }

    private void GameManagerOnOnWin(object sender, EventArgs e)
    {
        runInfoData.encountersCleared++;
        currentEncounterLevel = ReferenceManager.instance.encounterManager.currentEncounterLevel;

        if (runInfoData.ActsEncountersList == null)
        {
            runInfoData.ActsEncountersList = new List<ActEncounters>();
        }

        var actEncounters = runInfoData.ActsEncountersList.Find(x => x.act == gameManager.actNum);

        if (actEncounters == null)
        {
            actEncounters = new ActEncounters(gameManager.actNum);
            runInfoData.ActsEncountersList.Add(actEncounters);
        }

        // The combat ID is the encounter count after this win, so the first win gets ID 1. Combat
        // keeps the same list object, not a copy, so later changes to enemiesDestroyedThisCombat
        // also show up in this record.
        var combat = new Combat(enemiesDestroyedThisCombat, runInfoData.encountersCleared);

        // A level without a case here records no combat, although encountersCleared was already
        // incremented above.
        switch (currentEncounterLevel)
        {
            case EncounterLevel.Level1:
                actEncounters.level_1 = SetLevelData(actEncounters.level_1, combat, EncounterLevel.Level1);
                break;
            case EncounterLevel.Level2:
                actEncounters.level_2 = SetLevelData(actEncounters.level_2, combat, EncounterLevel.Level2);
                break;
            case EncounterLevel.Level3:
                actEncounters.level_3 = SetLevelData(actEncounters.level_3, combat, EncounterLevel.Level3);
                break;
            case EncounterLevel.Rift:
                runInfoData.riftsCleared ++;
                actEncounters.rift = SetLevelData(actEncounters.rift, combat, EncounterLevel.Rift);
                break;
            case EncounterLevel.Boss:
                actEncounters.boss = SetLevelData(actEncounters.boss, combat, EncounterLevel.Boss);
                break;
        }
    }

    private Level SetLevelData(Level level, Combat combat, EncounterLevel encounterLevel)
    {
        // A null level becomes a new Level holding just this combat. An existing one gets the
        // combat appended and its level reset to the given value. The caller must store the return
        // value, since a new object is created in the null case.
        var temp = level;
        if (temp == null)
        {
            var combatList = new List<Combat> { combat };
            temp = new Level(combatList, encounterLevel);
        }
        else
        {
            temp.encounterLevel = encounterLevel;
            temp.Combats.Add(combat);
        }

        return temp;
    }

    private void Update()
    {
            
    }

    public void OnEnable()
    {
        ReferenceManager.instance.RunInfoTracker = this;

    }

    public void OnDisable()
    {
        ReferenceManager.instance.RunInfoTracker = null;
    }

    public void LoadData(GameData data)
    {
        // Replaces the tracker's object with the loaded one, so the event handlers above then
        // write into the loaded data directly.
        runInfoData = data.RunInfoData;
    }

    public void SaveData(GameData data)
    {
        data.RunInfoData = runInfoData;
    }

    public int LoadPriority()
    {
        return 0;
    }
}

[System.Serializable]
public class Combat
{
    public List<string> enemiesList;
    public int combatID;

    public Combat(List<string> enemiesList, int combatID)
    {
        this.enemiesList = enemiesList;
        this.combatID = combatID;
    }
}

[System.Serializable]
public class Level
{
    public List<Combat> Combats;
    public EncounterManager.EncounterLevel encounterLevel;

    public Level(List<Combat> combats, EncounterManager.EncounterLevel encounterLevel)
    {
        Combats = combats;
        this.encounterLevel = encounterLevel;
    }
}
