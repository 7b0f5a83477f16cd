/*
 * An arena that announces a reality anchor one second after init. Its name comes from the UI
 * table, not the enemy table. The first Act shows a spawn alert, logs, and spawns unitPrefab
 * through the encounter script. Later Acts only clear acting.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class ShardEnemyArena : ArenaBase
{
    public bool spawned;
    public GameObject unitPrefab;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void init()
    {
        StartCoroutine(nameof(initAnimation));
    }

    public IEnumerator initAnimation()
    {
        yield return new WaitForSeconds(1);
        DialogueManager.ShowAlert(LocalHelper.GetArenaLocalizedTextDetected(LocalHelper.GetValueForKeyInUI("reality_anchor")));
    }
    
    public override IEnumerator Act()
    {
        // The spawned flag makes the anchor bearer appear on the first Act only.
        if (!spawned)
        {
            spawned = true;
            DialogueManager.ShowAlert(LocalHelper.GetArenaLocalizedTextSpawned(LocalHelper.GetValueForKeyInUI("reality_anchor")));
            logger.Info("Reality Anchor Bearer Unit spawned.");
            SpawnEnemy spawnEnemy =  ReferenceManager.instance.encounterScript.SpawnEnemy(unitPrefab, false, gm.cellGridManager.Cells);
            SoundEffectManager.instance.enemyInstantSpawn();
            spawnEnemy.Spawn();
            // acting stays true for this second so the spawn plays out.
            yield return new WaitForSeconds(1);
        }
        acting = false;
    }
}
