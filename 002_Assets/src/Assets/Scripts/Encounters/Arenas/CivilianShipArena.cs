/*
 * Sets the arena up in Start. It places one unitPrefab instance on a random free cell from
 * possibleSpwanCells. It then spawns each prefab in enemyUnits through the current encounter. init
 * only shows a localized alert after a second, and Act does nothing but clear acting.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using TbsFramework.Cells;
using UnityEngine;

public class CivilianShipArena : ArenaBase
{

    public bool spawned;

    public GameObject unitPrefab;
    public List<Cell> possibleSpwanCells;

    public GameObject encounter;

    public List<GameObject> enemyUnits;
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        // Redraws from battleRandom until it lands on a listed cell that isn't taken.
        Cell randomCell;
        do
        {
            randomCell = possibleSpwanCells[RandomManager.instance.battleRandom.Next(0, possibleSpwanCells.Count)];
        } while (randomCell.IsTaken);

        var unit = Instantiate(unitPrefab, new Vector3(randomCell.gameObject.transform.position.x, randomCell.gameObject.transform.position.y, randomCell.gameObject.transform.position.z), Quaternion.identity);
        // The unit is parented under the grid's unit root, bound to the cell, marks it taken and
        // is registered with the grid.
        unit.transform.parent = gm.cellGridManager.unitRoot.transform;
        unit.GetComponent<TbsFramework.Units.Unit>().Cell = randomCell;
        randomCell.IsTaken = true;
        gm.cellGridManager.AddUnit(unit.GetComponent<Transform>(), randomCell);
        EncounterManager encManager = ReferenceManager.instance.encounterManager;
        // Each prefab is spawned with the whole grid as candidate cells, each with its own
        // instant-spawn sound.
        foreach (GameObject tentacle in enemyUnits)
        {
            SpawnEnemy spawnEnemy = encManager.currentEncounter.SpawnEnemy(tentacle, false, gm.cellGridManager.Cells);

            SoundEffectManager.instance.enemyInstantSpawn();
            spawnEnemy.Spawn();
        }
        
    }
    
    
    public override void init()
    {
        StartCoroutine("initAnimation");
    }

    public IEnumerator initAnimation()
    {
        yield return new WaitForSeconds(1);
        DialogueManager.ShowAlert(LocalHelper.GetValueForKeyInUI("civilian_ship_arena"));
    }
    
    public override IEnumerator Act()
    {
        acting = false;
        yield return null;
    }
}
