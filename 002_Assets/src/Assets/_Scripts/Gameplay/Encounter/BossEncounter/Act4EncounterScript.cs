/*
 * Runs a boss fight whose health falls only when portal units are destroyed in combat. Start
 * places the boss backdrop with its animator and health bar, subscribes to unit-destroyed,
 * player-turn and save-applied events, and shuffles three boss pools. On each player turn the
 * portals may be replaced by three new ones. Each NewTurn call counts down, and every third call
 * spawns a boss taken in rotation from the pools. Portal kills lower currentHP; at zero,
 * winSequence clears the board and then either starts the first-defeat conversation, whose end
 * handler wins, or wins at once.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using GameEvents;
using MoreMountains.Tools;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Units;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class Act4EncounterScript : EncounterScript
{
    /// <summary>
    /// Boss health on a 0–100 scale shown by progressBar; each portal kill takes 7, so the
    /// fifteenth kill takes 100 down to -5 and ends the fight.
    /// </summary>
    public int currentHP = 100;
    protected bool spawnReinforcement;

    public MMProgressBar progressBar;
    public GameObject background;
    
    public Animator bossAnim;

    public GameObject portalUnitPrefab;
    public GameObject portalUnitPrefab2;
    public GameObject portalUnitPrefab3;

    /// <summary>
    /// Chooses the pool by bossInd % 3: 1 uses bossPrefabs_act2, 2 uses bossPrefabs_act3 and 0 uses
    /// bossPrefabs. Starting at 1, the order is act2, act3, base, and then it repeats.
    /// </summary>
    private int bossInd = 1;
    /// <summary>
    /// NewTurn calls left before the next boss; a boss spawns when this is 0 and it is then reset
    /// to 2, so one boss arrives every third call.
    /// </summary>
    public int bossSpawnCooldown = 2;

    public  List<GameObject> bossPrefabs;
    public  List<GameObject> bossPrefabs_act2;
    public  List<GameObject> bossPrefabs_act3;
    /// <summary>
    /// Shuffled working copies. Entries are removed as bosses spawn, and a copy is rebuilt from its
    /// inspector list once empty, so each prefab appears once per pass.
    /// </summary>
    protected List<GameObject> bossPrefabs_rnd;
    protected List<GameObject> bossPrefabs_act2_rnd;
    protected List<GameObject> bossPrefabs_act3_rnd;
    
    protected override void Start()
    {
        base.Start();

        actManager.waveCounterText.gameObject.SetActive(false);

        // Parented to the background anchor and then given localPosition again, so the z of 32 is
        // measured from the anchor rather than in world space.
        GameObject backgroundGO = Instantiate(background, new Vector3(0, 0, 32), Quaternion.identity);
        backgroundGO.transform.SetParent(ReferenceManager.instance.backgroundManager.anchor.transform);
        backgroundGO.transform.localPosition = new Vector3(0, 0, 32);
        bossAnim = backgroundGO.GetComponent<Animator>();
        ReferenceManager.instance.bossAnim = bossAnim;
        
        progressBar = backgroundGO.transform.GetComponentInChildren<MMProgressBar>();
        progressBar.SetBar(1,0,1);
        
        gameManager.OnUnitDestroyed += GameManagerOnOnUnitDestroyed;
        
        gameManager.cellGridManager.PlayerTurnStarted += CellGridManagerOnPlayerTurnStarted;
        
        coolingDown = coolDown;
        
        // The handler unsubscribes itself, so it runs for the first applied save only.
        SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;
        
        bossPrefabs_rnd = new List<GameObject>(bossPrefabs);
        bossPrefabs_act2_rnd = new List<GameObject>(bossPrefabs_act2);
        bossPrefabs_act3_rnd = new List<GameObject>(bossPrefabs_act3);
        // Each element gets a random key from 0 to 99 from the battle random source, and the list
        // is sorted by that key. OrderBy is stable, so elements with equal keys keep their
        // inspector order.
        bossPrefabs_rnd = bossPrefabs_rnd.OrderBy(x =>  RandomManager.instance.battleRandom.Next(0, 100)).ToList();
        bossPrefabs_act2_rnd = bossPrefabs_act2_rnd.OrderBy(x =>  RandomManager.instance.battleRandom.Next(0, 100)).ToList();
        bossPrefabs_act3_rnd = bossPrefabs_act3_rnd.OrderBy(x =>  RandomManager.instance.battleRandom.Next(0, 100)).ToList();
    }

    protected void SaveSystemOnsaveDataApplied()
    {
        SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
        // The Lua flag, kept by the dialogue save data, limits the first-encounter conversation to
        // a single playing.
        if(!DialogueLua.GetVariable("act4_boss_encounterd").asBool)
        {
            DialogueLua.SetVariable("act4_boss_encounterd", true);
            StartCoroutine(startConversationWithDelay("final_boss_first_encounter", 2f));
        }
    }

    private IEnumerator startConversationWithDelay(string conv, float delay)
    {
        yield return new WaitForSeconds(delay);
        DialogueManager.StartConversation(conv, gameObject.transform);
    }    
    
    private void CellGridManagerOnPlayerTurnStarted(object sender, EventArgs e)
    {
        List<Unit> portalUnits = getPortalUnits();

        // Portals are renewed when the countdown has reached 0, or when no armored portal and no
        // enemy unit remain. Example with coolDown 3: a renewal sets the count to 3 and the line
        // below lowers it to 2 the same turn; later turns give 1, then 0, and the turn after that
        // renews again.
        if (coolingDown == 0 || (portalUnits.Count == 0 && cellGridManager.GetPlayerEnemyUnits().Count == 0))
        {
            spawnReinforcement = false;
            // Old portals leave through selfDestruct, which the destroyed-unit handler skips, so
            // clearing them costs the boss no health.
            foreach (var vpu in portalUnits)
            {
                vpu.selfDestruct();
            }

            SoundEffectManager.instance.openPortals();
            
            StartCoroutine(SpawnEnemyAsync(portalUnitPrefab, false, null, false, null, true));
            StartCoroutine(SpawnEnemyAsync(portalUnitPrefab2, false, null, false, null, true));
            StartCoroutine(SpawnEnemyAsync(portalUnitPrefab3, false, null, false, null, true));
            
            
            coolingDown = coolDown;
            logger.Info("Encounter Waves Remaining: " + numberOfWavesRemaining);
        }

        // Clamped at 0, so a coolDown of 0 makes portals renew every turn instead of the count
        // going negative.
        coolingDown = Mathf.Max(0, coolingDown-1);
    }

    /// <summary>
    /// Returns true only on the call that spawns a boss.
    /// </summary>
    public override bool NewTurn()
    {
        if (bossSpawnCooldown == 0)
        {
            spawnReinforcement = false;
            SoundEffectManager.instance.openPortals();
            GameObject prefab;                
    
            if (bossInd%3 ==0)
            {
                // Refills and reshuffles once a full pass is used up; each inspector list needs at
                // least one prefab for the [0] read below.
                if (bossPrefabs_rnd.Count==0)
                {
                    bossPrefabs_rnd = new List<GameObject>(bossPrefabs);
                    bossPrefabs_rnd = bossPrefabs_rnd.OrderBy(x =>  RandomManager.instance.battleRandom.Next(0, 100)).ToList();
                }
                prefab = bossPrefabs_rnd[0];
                bossPrefabs_rnd.Remove(prefab);
            }
            else if (bossInd%3 == 1)
            {
                if (bossPrefabs_act2_rnd.Count == 0)
                {
                    bossPrefabs_act2_rnd = new List<GameObject>(bossPrefabs_act2);
                    bossPrefabs_act2_rnd = bossPrefabs_act2_rnd.OrderBy(x =>  RandomManager.instance.battleRandom.Next(0, 100)).ToList();
                }
                prefab = bossPrefabs_act2_rnd[0];
                bossPrefabs_act2_rnd.Remove(prefab);
            }
            else
            {
                if (bossPrefabs_act3_rnd.Count == 0)
                {
                    bossPrefabs_act3_rnd = new List<GameObject>(bossPrefabs_act3);
                    bossPrefabs_act3_rnd = bossPrefabs_act3_rnd.OrderBy(x =>  RandomManager.instance.battleRandom.Next(0, 100)).ToList();
                }   
                prefab = bossPrefabs_act3_rnd[0];
                bossPrefabs_act3_rnd.Remove(prefab);
            }
            
            StartCoroutine(SpawnEnemyAsync(prefab, false, null, true, null, false));
            logger.Info("Spawning boss: " + prefab.name);
            bossInd += 1;
            bossSpawnCooldown = 2;
            return true;
        }
        
        bossSpawnCooldown -=1;
        return false;
    }
    
    /// <summary>
    /// Counts only units named portalunit whose armor is above 0, so portals with no armor left are
    /// not treated as live.
    /// </summary>
    public List<Unit> getPortalUnits()
    {
        List<Unit> portalUnits = new List<Unit>();
        foreach (var u in gameManager.cellGridManager.GetPlayerEnemyUnits())
        {
            if (u.UnitName == "portalunit" && u.currentArmor > 0)
            {
                portalUnits.Add(u);
            }
        }
        return portalUnits;
    }
    
    private void GameManagerOnOnUnitDestroyed(object sender, AttackEventArgs e)
    {
        // After HP reaches 0 further kills are ignored, so winSequence starts only once.
        if (currentHP <= 0)
        {
            return;
        }
        
        // Only portals killed by attacks count; those removed by selfDestruct when portals renew
        // or at the win do not.
        if (e.Defender.UnitName == "portalunit" && !e.Defender.selfDestructed)
        {
            bossAnim.ResetTrigger("damage_taken");
            bossAnim.SetTrigger("damage_taken");
            currentHP -= 7;
            if (currentHP <= 0)
            {
                StartCoroutine(winSequence());
            }
            progressBar.UpdateBar(currentHP, 0, 100);
        } 
    }
    
    /// <summary>
    /// Clears player input and enemy units, waits 2 s, then raises the Lua count act4_boss_beaten.
    /// On the first win it plays a conversation and leaves gameManager.win to OnConversationEnd; on
    /// later wins it calls win straight away.
    /// </summary>
    IEnumerator winSequence()
    {
        gameManager.DiscardHand();
        gameManager.disableCardInteractability();
        gameManager.endButton.disableButton(false);
        bossAnim.ResetTrigger("defeat");
        bossAnim.SetTrigger("defeat");

        foreach (var unit in gameManager.cellGridManager.GetPlayerEnemyUnits())
        {
            unit.selfDestruct();
        }
        SoundEffectManager.instance.abyssDeath();

        yield return new WaitForSeconds(2);
        DialogueLua.SetVariable("act4_boss_beaten", DialogueLua.GetVariable("act4_boss_beaten").asInt+1);
        if (DialogueLua.GetVariable("act4_boss_beaten").asInt == 1)
        {
            DialogueLua.SetVariable("act4_boss_encounterd", true);
            StartCoroutine(startConversationWithDelay("final_boss_first_beaten", 1f));
        }
        else
        {
            gameManager.win();
        }
    }

    
    
    /// <summary>
    /// Handles the end of a conversation started on this object. It acts only once HP is at 0, so
    /// the end of the first-encounter conversation does nothing, while the end of the first-defeat
    /// conversation wins and calls unlockSevered.
    /// </summary>
    public void OnConversationEnd()
    {
        if (currentHP <= 0)
        {
            gameManager.win();
            ReferenceManager.instance.severedUnlock.unlockSevered();
        }
    }
    

    /// <summary>
    /// Keeps the wave counter hidden each time a refresh is asked for.
    /// </summary>
    public override void updateWavesText()
    {
        actManager.waveCounterText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Always false; this fight ends through winSequence and OnConversationEnd.
    /// </summary>
    public override bool canEndGame()
    {
        return false;
    }

}
