/*
 * Runs a survival boss fight: the player must last numOfTurnsToEnd player turns while portals and
 * bosses keep spawning. Start shows the countdown, places the boss backdrop with its health bar
 * hidden, subscribes to player-turn and save-applied events, and shuffles three boss pools. Each
 * player turn lowers the countdown and, until it reaches 0, renews portals on a cooldown; NewTurn
 * spawns a boss every third call, taking pools in rotation. At 0, winSequence plays a
 * payload-critical conversation and waits on convOngoing until OnConversationEnd clears it. It
 * then clears the board and either plays the defeat conversation or wins at once.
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
using DG.Tweening;
using TbsFramework.Units;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class Act4EncounterScript2 : EncounterScript
{
    /// <summary>
    /// winSequence sets this to 0 after the board is cleared, and that is what lets
    /// OnConversationEnd call win.
    /// </summary>
    public int currentHP = 100;
    /// <summary>
    /// Player turns left to survive. It drops at the start of every player turn, so with 15 the win
    /// begins on the fifteenth player turn.
    /// </summary>
    public int numOfTurnsToEnd = 15;
    protected bool spawnReinforcement;

    public GameObject background;

    private Animator bossAnim;
    
    public GameObject portalUnitPrefab;
    public GameObject portalUnitPrefab2;
    public GameObject portalUnitPrefab3;

    /// <summary>
    /// The pool is chosen by bossInd % 3: 1 uses act2, 2 uses act3 and 0 uses bossPrefabs, so the
    /// order runs act2, act3, base and repeats.
    /// </summary>
    private int bossInd = 1;
    /// <summary>
    /// Counts NewTurn calls down; a boss spawns at 0 and the count resets to 2, so one boss comes
    /// every third call.
    /// </summary>
    public int bossSpawnCooldown = 2;

    public  List<GameObject> bossPrefabs;
    public  List<GameObject> bossPrefabs_act2;
    public  List<GameObject> bossPrefabs_act3;
    /// <summary>
    /// Shuffled working copies that lose one entry per spawn and are rebuilt from the inspector
    /// lists when empty.
    /// </summary>
    protected List<GameObject> bossPrefabs_rnd;
    protected List<GameObject> bossPrefabs_act2_rnd;
    protected List<GameObject> bossPrefabs_act3_rnd;
    
    public GameObject payloadCriticalEffect;
    /// <summary>
    /// Set by winSequence before the payload conversation and cleared by OnConversationEnd; the
    /// coroutine polls it so it stays paused until that conversation has ended.
    /// </summary>
    private bool convOngoing;

    protected override void Start()
    {
        base.Start();
        
        actManager.waveCounterText.gameObject.SetActive(true);
        // Shows the count before any turn has passed; later text comes from updateWavesText.
        actManager.waveCounterText.text = LocalHelper.GetLocalizedTextInTable("survivefor", "battle_local") + numOfTurnsToEnd;

        // Parented to the anchor and then given localPosition again, so the z of 32 is relative to
        // the anchor.
        GameObject backgroundGO = Instantiate(background, new Vector3(0, 0, 32), Quaternion.identity);
        backgroundGO.transform.SetParent(ReferenceManager.instance.backgroundManager.anchor.transform);
        backgroundGO.transform.localPosition = new Vector3(0, 0, 32);
        bossAnim = backgroundGO.GetComponent<Animator>();
        ReferenceManager.instance.bossAnim = bossAnim;
        // The health bar is hidden because this fight ends on the turn count, not on damage.
        backgroundGO.transform.GetComponentInChildren<MMProgressBar>().gameObject.SetActive(false);

        gameManager.cellGridManager.PlayerTurnStarted += CellGridManagerOnPlayerTurnStarted;
        
        coolingDown = coolDown;
        
        SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;
        
        bossPrefabs_rnd = new List<GameObject>(bossPrefabs);
        bossPrefabs_act2_rnd = new List<GameObject>(bossPrefabs_act2);
        bossPrefabs_act3_rnd = new List<GameObject>(bossPrefabs_act3);
        // Shuffles by sorting on a random key from 0 to 99 per element; the stable sort keeps ties
        // in inspector order.
        bossPrefabs_rnd = bossPrefabs_rnd.OrderBy(x =>  RandomManager.instance.battleRandom.Next(0, 100)).ToList();
        bossPrefabs_act2_rnd = bossPrefabs_act2_rnd.OrderBy(x =>  RandomManager.instance.battleRandom.Next(0, 100)).ToList();
        bossPrefabs_act3_rnd = bossPrefabs_act3_rnd.OrderBy(x =>  RandomManager.instance.battleRandom.Next(0, 100)).ToList();
    }
    
    protected void SaveSystemOnsaveDataApplied()
    {
        // Unsubscribes first, so only the first applied save runs the check; the Lua flag plays
        // the first-encounter conversation only once.
        SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
        if(!DialogueLua.GetVariable("severed_act4_first_encounter").asBool)
        {
            DialogueLua.SetVariable("severed_act4_first_encounter", true);
            StartCoroutine(startConversationWithDelay("final_boss_severed_first_encounter", 2f));
        }
    }

    private IEnumerator startConversationWithDelay(string conv, float delay)
    {
        yield return new WaitForSeconds(delay);
        DialogueManager.StartConversation(conv, gameObject.transform);
    }
    
    private void CellGridManagerOnPlayerTurnStarted(object sender, EventArgs e)
    {
        // The decrement comes before the check, so the turn that reaches 0 starts the win instead
        // of renewing portals.
        numOfTurnsToEnd -= 1;
        updateWavesText();

        if (numOfTurnsToEnd <= 0)
        {
            StartCoroutine(winSequence());
            // Returns so that no portals open on the winning turn.
            return;
        }
        
        List<Unit> portalUnits = getPortalUnits();

        // Renews portals when the countdown has reached 0, or when no armored portal and no enemy
        // unit are left; a renewal resets the count to coolDown and the clamp below lowers it by
        // one the same turn.
        if (coolingDown == 0 || (portalUnits.Count == 0 && cellGridManager.GetPlayerEnemyUnits().Count == 0))
        {
            spawnReinforcement = false;
            foreach (var vpu in portalUnits)
            {
                // Old portals leave through selfDestruct before three new ones spawn.
                vpu.selfDestruct();
            }

            SoundEffectManager.instance.openPortals();
            
            StartCoroutine(SpawnEnemyAsync(portalUnitPrefab, false, null, false, null, true));
            StartCoroutine(SpawnEnemyAsync(portalUnitPrefab2, false, null, false, null, true));
            StartCoroutine(SpawnEnemyAsync(portalUnitPrefab3, false, null, false, null, true));
            
            
            coolingDown = coolDown;
            logger.Info("Encounter Waves Remaining: " + numberOfWavesRemaining);
        }

        // The clamp keeps the count at 0 or above, so a coolDown of 0 renews every turn.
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
                // Refills and reshuffles once a pass is used up; each inspector list needs at
                // least one prefab for the [0] read.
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
    /// Keeps only units named portalunit with armor above 0.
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
        if (currentHP <= 0)
        {
            return;
        }
        
        if (e.Defender.UnitName == "portalunit" && !e.Defender.selfDestructed)
        {
            bossAnim.ResetTrigger("damage_taken");
            bossAnim.SetTrigger("damage_taken");
            currentHP -= 10;
            if (currentHP <= 0)
            {
                StartCoroutine(winSequence());
            }
        } 
    }
    
    /// <summary>
    /// Locks player input, starts the payload effect and waits for the payload-critical
    /// conversation to end. It then fades the payload, plays the boss end animation, removes enemy
    /// units and waits 2 s. It raises the Lua count severed_act4_defeated: the first time it plays
    /// a conversation and leaves win to OnConversationEnd, and later times it wins at once.
    /// </summary>
    IEnumerator winSequence()
    {
        gameManager.DiscardHand();
        gameManager.disableCardInteractability();
        gameManager.endButton.disableButton(false);
        SoundEffectManager.instance.greedDeityAmbience();
        bossAnim.SetBool("damageLoop", true);
        
        // Uses the first unit GetPayloadShip returns, so the board must hold at least one payload
        // ship at this point.
        List<Unit> payload = gameManager.cellGridManager.GetPayloadShip();
        Unit payloadUnit = payload[0];
        payloadUnit.canvas_s.SetActive(false);
        GameObject payloadEffect = Instantiate(payloadCriticalEffect, payloadUnit.transform.position, Unity.Mathematics.quaternion.identity);
        SoundEffectManager.instance.severedPayloadChargeLoop();

        convOngoing = true;
        StartCoroutine(startConversationWithDelay("severed_act4_payload_critical", 1f));
        // Polls every 0.1 s; the end of any conversation reported to OnConversationEnd clears the
        // flag.
        while(convOngoing)
        {
            yield return new WaitForSeconds(0.1f);
        }
        SoundEffectManager.instance.severedPayloadChargeLoopStop();
        // Sets the finish bool on the effect's first child's animator.
        payloadEffect.transform.GetChild(0).GetComponent<Animator>().SetBool("finish", true);

        SoundEffectManager.instance.greedDeityAmbienceStop();
        MusicManager.instance.Play(MusicManager.Music.LastMoments);
        // DOTween fades the payload sprite's alpha to 0 over 0.5 s.
        payloadUnit.unitSprite.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
        
        bossAnim.ResetTrigger("end");
        bossAnim.SetTrigger("end");
        
        foreach (var unit in gameManager.cellGridManager.GetPlayerEnemyUnits())
        {
            unit.selfDestruct();
        }

        yield return new WaitForSeconds(2);
        // Set only after the payload conversation has ended, so that conversation's end, seen
        // while HP was still above 0, did not win early; the next conversation end will win.
        currentHP = 0;
        DialogueLua.SetVariable("severed_act4_defeated", DialogueLua.GetVariable("severed_act4_defeated").asInt+1);

        if (DialogueLua.GetVariable("severed_act4_defeated").asInt == 1)
        {
            StartCoroutine(startConversationWithDelay("final_boss_severed_defeated", 1f));
        }
        else
        {
            gameManager.win();
        }
    }

    /// <summary>
    /// Always clears convOngoing, which releases winSequence's wait. Once HP is 0 it also wins and
    /// calls unlockSevered, so the first-encounter conversation's end does not trigger a win.
    /// </summary>
    public void OnConversationEnd()
    {
        convOngoing = false;
        if (currentHP <= 0)
        {
            gameManager.win();
            ReferenceManager.instance.severedUnlock.unlockSevered();
        }
    }

    public override void updateWavesText()
    {
        // Wraps the remaining count in a blue text style after the localized label.
        actManager.waveCounterText.text = LocalHelper.GetLocalizedTextInTable("survivefor", "battle_local") + "<style=blue> " + numOfTurnsToEnd + "</style>";
    }

    /// <summary>
    /// Always false; this fight ends through winSequence and OnConversationEnd.
    /// </summary>
    public override bool canEndGame()
    {
        return false;
    }
}
