using System.Collections.Generic;
using UnityEngine;
using TMPro;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using ProbabilityTable;
using TbsFramework.Units;
/// <summary>
/// Description: Controls the use of the wave prefabs and allows for possible custom wave generation
/// </summary>
public class EliteEncounterScript : EncounterScript
{

    public int minNumOfAdds = 1, maxNumOfAdds = 3;
    protected bool spawnReinforcement = false;

    protected override void Start()
    {
        base.Start();
        actManager.waveCounterText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps the wave counter hidden, elite encounters don't show the number of waves remaining
    /// </summary>
    public override void updateWavesText()
    {
        actManager.waveCounterText.gameObject.SetActive(false);
    }
    /// <summary>
    /// Returns true only on a turn that spawns a wave. Once no object tagged "elite" is left, no
    /// more waves spawn.
    /// </summary>
    public override bool NewTurn(){
        // if encounter has ended, doesn't continue to spawn waves
        if (cellGridManager.GameFinished)
        {
            return false;
        }
        GameObject[] elites = GameObject.FindGameObjectsWithTag("elite");
        if (elites.Length == 0)
        {
            return false;
        }
        int enemyCount = GameObject.FindGameObjectsWithTag("enemy").Length;
        // When enemies first drop below minNumOfAdds, that turn only arms spawnReinforcement. The
        // wave can come at the earliest on the next turn.
        if (enemyCount < minNumOfAdds && !spawnReinforcement)
        {
            spawnReinforcement = true;
            return false;
        }
        // A new cooldown is rolled every turn, but it only takes effect when a wave actually
        // spawns.
        coolDown = coolDownProb.PickValue();

        if (coolingDown == 0 && enemyCount < minNumOfAdds) 
        {
            spawnReinforcement = false;
            
            GameObject wave = Instantiate(wavePrefabsProb.PickValue(), new Vector3(0, 0, 0), Quaternion.identity);
            List<GameObject> enemiesOnWave = wave.GetComponent<EnemyWave>().getWaveUnitPrefabs();
            SoundEffectManager.instance.openPortals();
            foreach (GameObject e in enemiesOnWave)
            {
                // start generating a new enemy on the next turn 
                StartCoroutine(SpawnEnemyAsync(e, false));
                enemyCount++;
                // Enemies already on the board count toward the cap. With 1 enemy alive and
                // maxNumOfAdds 3, at most 2 are spawned.
                if (enemyCount == maxNumOfAdds)
                {
                    break;
                }
            }
            
            coolingDown = coolDown;
            logger.Info("Encounter Waves Remaining: " + numberOfWavesRemaining, System.Array.Empty<object>());

            return true;
        }

        // Counts down once per turn without a spawn and never goes below 0.
        coolingDown = Mathf.Max(0, coolingDown - 1);

        return false;
    }
}
