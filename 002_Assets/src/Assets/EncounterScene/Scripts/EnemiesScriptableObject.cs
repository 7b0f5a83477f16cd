using System.Collections.Generic;
using UnityEngine;

namespace LevelEditor
{
    // the enemies the spawner console can create, and what it creates next
    [CreateAssetMenu(fileName = "EnemiesSpawnerValues", menuName = "ScriptableObjects/EnemiesScriptableObject")]
    public class EnemiesScriptableObject : ScriptableObject
    {
        /// <summary>
        /// These values live in the asset, so edits made during play mode in the editor remain in
        /// the asset.
        /// </summary>
        public List<GameObject> enemyPrefabs = new List<GameObject>();
        public GameObject selectedPrefab;
        public int numberOfPrefabsToCreate = 1;
    }
}
