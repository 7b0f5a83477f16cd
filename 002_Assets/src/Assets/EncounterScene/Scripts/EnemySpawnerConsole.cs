using System;
using System.Collections.Generic;
using System.Linq;
using LevelEditor;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Units;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class EnemySpawnerConsole : MonoBehaviour
{
    public EnemiesScriptableObject enemiesSpawnerValues;

    void Start()
    {

    }

    public void OnEnable()
    {
        //this would mean we can only have one of these in the scene
        ReferenceManager.instance.EnemySpawnerConsole = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.EnemySpawnerConsole = null;
    }

    /// <summary>
    ///this pool contains a prefab for each enemy full name
    ///we dont have to search the list every time we get and enemy
    /// </summary>
    Dictionary<string, GameObject> enemyDict = new Dictionary<string, GameObject>();

    /// <summary>
    /// Set the selected prefab from the enemy name
    /// </summary>
    public GameObject SelectPrefabFromName(string enemy)
    {
        if (!enemyDict.ContainsKey(enemy))
        {
            var enemyList = enemiesSpawnerValues.enemyPrefabs.Where(x => x.GetComponent<BaseUnit>().UnitName == enemy).ToList();
            if (enemyList.Count > 0)
            {
                enemyDict[enemy] = enemyList[0];
            }
            else
            {
                enemyDict[enemy] = null;
            }
        }
        //this sets the selected prefab
        enemiesSpawnerValues.selectedPrefab = enemyDict[enemy];
        return enemyDict[enemy];
    }

    public void SpawnEntities(bool active, bool enraged)
    {
        for (int i = 0; i < enemiesSpawnerValues.numberOfPrefabsToCreate; i++)
        {
            var enemy = ReferenceManager.instance.encounterManager.currentEncounter.SpawnEnemy(enemiesSpawnerValues.selectedPrefab, enraged);
            if (active)
            {
                enemy.Spawn();
            }
        }
    }
}
