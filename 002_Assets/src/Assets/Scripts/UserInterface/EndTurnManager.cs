/*
 * Runs the steps between the player ending a turn and the grid moving to the next turn, one after
 * another in a coroutine with pauses so each visual effect can play. The order is end-of-turn
 * status effects, artifact effects, the arena action, portal knockback, enemy spawning, turrets,
 * new portals and finally the grid's EndTurn. The effect lists are only checked for non-null
 * entries; the actual work is done by whoever handles the events raised here. inIntermediateTurn
 * stays true for the whole sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using TbsFramework.Grid;
using TbsFramework.Units;
using System.Linq;
using TbsFramework.Cells;

//helper class to deal potential concurrency issues with invoking enemy's actions, player's actions, spawning enemies etc.
public class EndTurnManager : MonoBehaviour
{
    private ActManager actManager;
    
    private CellGrid cellGridManager;
    private GameManager gameManager;

    /// <summary>
    /// Set in playerEndTurn and cleared only on the coroutine's last step, so other code can tell
    /// that a turn hand-off is still running.
    /// </summary>
    public bool inIntermediateTurn;
    
    public List<BaseStatusEffect> playerEndOfTurnStatusEffects = new List<BaseStatusEffect>();
    public List<BaseStatusEffect> enemyEndOfTurnStatusEffects = new List<BaseStatusEffect>();

    public List<ArtifactBase> enemyEndOfTurnArtifactEffects = new List<ArtifactBase>();
    public List<ArtifactBase> playerEndOfTurnArtifactEffects = new List<ArtifactBase>();

    public event EventHandler OnPlayerEndedTurn;
    public event EventHandler OnEnemySpawned;
    public event EventHandler OnPlayerEndTurnComplete;
    public event EventHandler OnNewPortalsOpened;
    public event EventHandler OnActivateStatusEffect;

    public event EventHandler OnActivatePlayerEndOfTurnArtifactEffect;
    public event EventHandler OnActivateEnemyEndOfTurnArtifactEffect;


    private void Start()
    {
        cellGridManager = ReferenceManager.instance.cellGrid;
        gameManager = ReferenceManager.instance.gameManager;
        actManager = ReferenceManager.instance.actManager;
    }

    public void OnEnable()
    {
        // Registers itself globally while enabled, and OnDisable removes it, so lookups through
        // ReferenceManager find nothing once this object is disabled.
        ReferenceManager.instance.endturnManager = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.endturnManager = null;
    }
    public void playerEndTurn()
    {
        // The flag is raised before any event or coroutine step, so listeners to OnPlayerEndedTurn
        // already see the turn as in progress.
        inIntermediateTurn = true;
        OnPlayerEndedTurn?.Invoke(this, EventArgs.Empty);
        StartCoroutine(playerHandleEndTurn());
    }

    /// <summary>
    /// Callers can yield on this enemy-side coroutine, which waits 0.5 s, raises the event and
    /// waits 1 s only if the list has a non-null entry, and otherwise finishes at once.
    /// </summary>
    public IEnumerator invokeEndOfEnemyTurnStatusEffects()
    {
        if(enemyEndOfTurnStatusEffects.Where(s => s != null).Count() > 0)
        {
            yield return new WaitForSeconds(0.5f);

            OnActivateStatusEffect?.Invoke(this, EventArgs.Empty);

            yield return new WaitForSeconds(1f);
        }
    }


    public IEnumerator invokeEndOfEnemyTurnArtifactEffects()
    {
        if(enemyEndOfTurnArtifactEffects.Where(s => s != null).Count() > 0)
        {
            yield return new WaitForSeconds(0.5f);

            OnActivateEnemyEndOfTurnArtifactEffect?.Invoke(this, EventArgs.Empty);

            yield return new WaitForSeconds(1f);
        }
    }


    private IEnumerator playerHandleEndTurn()
    {
        cellGridManager.PrepEndOfTurn();

        // Null entries are ignored, so a list holding only nulls skips both the event and the 1.5
        // s of waits.
        if(playerEndOfTurnStatusEffects.Where(s => s != null).Count() > 0)
        {
            yield return new WaitForSeconds(0.5f);

            OnActivateStatusEffect?.Invoke(this, EventArgs.Empty);

            yield return new WaitForSeconds(1f);
        }

        if (playerEndOfTurnArtifactEffects.Where(s => s != null).Count() > 0)
        {
            yield return new WaitForSeconds(0.5f);

            OnActivatePlayerEndOfTurnArtifactEffect?.Invoke(this, EventArgs.Empty);

            yield return new WaitForSeconds(1f);
        }

        if (actManager.encounterManager.currentArena != null)
        {
            // The turn pauses here, checking every 0.1 s, until the arena reports that it is no
            // longer acting.
            actManager.encounterManager.currentArena.play();

            //wait until the arena ability has finished acting before continuing the turn
            while (actManager.encounterManager.currentArena.acting)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        // FIRST SPAWN ENEMIES
        SpawnEnemy[] spawnPortals = cellGridManager.GetSpawnEnemyPortals().ToArray();

        
        if(spawnPortals.Length > 0)
        {
            // Each portal that actually knocks something back adds a 1 s pause, so two acting
            // portals add 2 s.
            foreach(SpawnEnemy portal in spawnPortals)
            {
                if(portal.portalKnockback())
                {
                    yield return new WaitForSeconds(1f);
                }
            }
        }
        

        // Knockback happens before spawning, and spawnEnemies fetches the portal list again; it
        // returns true whenever any portal exists, which triggers the spawn sound, the event and a
        // 2 s wait.
        if(spawnEnemies())
        {
            SoundEffectManager.instance.enemySpawn();
            OnEnemySpawned?.Invoke(this, EventArgs.Empty);
            yield return new WaitForSeconds(2f);
        }

        // THEN HAVE ENEMIES ACT
        
        OnPlayerEndTurnComplete?.Invoke(this, EventArgs.Empty);
        if(cellGridManager.GetTurrets().Count > 0)
        {
            yield return new WaitForSeconds(1f);
        }

        // NewTurn on the encounter is only called when player 0 is current, and its result decides
        // whether the new-portals event and its 1 s wait happen.
        if(cellGridManager.CurrentPlayerNumber==0 && actManager.getCurrentEncounter().NewTurn())
        {
            OnNewPortalsOpened?.Invoke(this, EventArgs.Empty);

            yield return new WaitForSeconds(1f);
        }

        gameManager.handlePlayerEndTurn();
        cellGridManager.EndTurn();
        // Waiting one frame after EndTurn comes before the flag is cleared.
        yield return null;

        inIntermediateTurn = false;
    }

    //used in tutorial
    public bool portalKnockback()
    {
        // Same knockback pass as in the turn coroutine, with no pauses; the result is true if at
        // least one portal acted.
        SpawnEnemy[] spawnPortals = cellGridManager.GetSpawnEnemyPortals().ToArray();

        bool acted = false;
        if (spawnPortals.Length > 0)
        {
            foreach (SpawnEnemy portal in spawnPortals)
            {
                if (portal.portalKnockback())
                {
                    acted = true;
                }
            }
        }

        return acted;
    }

    //used in tutorial
    public bool spawnEnemies()
    {
        // Calls Spawn on every current portal, and returns false only when there are no portals.
        SpawnEnemy[] spawnPortals = cellGridManager.GetSpawnEnemyPortals().ToArray();

        if (spawnPortals.Length > 0)
        {
            foreach (SpawnEnemy portal in spawnPortals)
            {
                portal.Spawn();
            }
            return true;
        }

        return false;
    }

    private void Update()
    {
    }
}
