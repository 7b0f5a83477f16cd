/*
 * Builds the list of unit prefabs for one enemy wave. Required prefabs always go in first and
 * count toward combat power. If any power-range entries are enabled, it picks a power budget and
 * adds random prefabs until the budget is met or five units exist, disabling picks that would
 * overshoot. Otherwise it picks a spawn count and draws that many prefabs. The result is shuffled
 * with the encounter random source.
 */
using System.Collections.Generic;
using System.Linq;
using RNGNeeds;
using UnityEngine;

public class EnemyWave : MonoBehaviour
{
    /// <summary>
    /// Weighted pool of units to add; entries are disabled during budget filling when they would
    /// exceed the budget.
    /// </summary>
    public ProbabilityList<SpawnProbabilityInfluence> unitPrefabsProb;
    public GameManager gm;
    public List<GameObject> mustSpawnUnitPrefabs = new List<GameObject>();
    public ProbabilityList<int> numberOfSpawnsProb;
    public ProbabilityList<int> numberOfEnragedProb;
    public ProbabilityList<float> powerRangeProb;
    public List<int> overrideSpawnWaveCellIndex;
    // Start is called before the first frame update
    void Start()
    {
        gm = ReferenceManager.instance.gameManager;

    }

    public List<GameObject> getWaveUnitPrefabs()
    {
        var prefabs = new List<GameObject>();
        float currPower = 0;
        foreach (var mustSpawnUnitPrefab in mustSpawnUnitPrefabs)
        {
            prefabs.Add(mustSpawnUnitPrefab);
            currPower += mustSpawnUnitPrefab.GetComponent<UnitCombatPower>().power;
        }

        unitPrefabsProb.MaintainPickCountIfDisabled = true;

        if (powerRangeProb.EnabledItemsCount > 0)
        {
            var powerRange = powerRangeProb.PickValue();
            // The required units alone may already meet the budget, in which case no random units
            // are added.
            if (currPower >= powerRange)
            {
                return prefabs;
            }
            
            // The cap of five includes the required units. Example: budget 10, required power 4; a
            // pick of power 8 would make 12, so it is disabled and another is tried; a pick of 5
            // brings the total to 9.
            while (currPower < powerRange && prefabs.Count < 5)
            {
                if (!unitPrefabsProb.TryPickValueWithIndex(out var unitInfluence, out var index))
                    break;

                var prefab = unitInfluence.gameObject;
                var power = prefab.GetComponent<UnitCombatPower>().power;
                if (power + currPower > powerRange)
                {
                    //disable the unit since it's too much    
                    unitPrefabsProb.SetItemEnabled(index, false);
                    if (unitPrefabsProb.EnabledItemsCount > 0)
                        continue;
                    break;
                }

                currPower += power; 
                prefabs.Add(prefab);
            } 
        }
        else
        {
            //pick number of spawns
            var numberOfSpawns = numberOfSpawnsProb.PickValue();
            for (var i = 0; i < numberOfSpawns; i++)
            {
                var unitInfluence = unitPrefabsProb.PickValue();
                //retry null picks, refilling the list before the last tries
                for (int j = 0; j < 10; j++)
                {
                    if (unitInfluence != null)
                        break;
                    if (j == 8)
                        unitPrefabsProb.RefillItems();
                    unitInfluence = unitPrefabsProb.PickValue();
                }
                var prefab = unitInfluence.gameObject;
                prefabs.Add(prefab);
            } 
        }

        // Sorting by a fresh random key per item shuffles the order, so required units do not
        // always come first.
        return prefabs.OrderBy(x => RandomManager.instance.encRandom.Next(0, 100)).ToList();
    }
}
