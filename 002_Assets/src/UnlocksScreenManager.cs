/*
 * Runs the end-of-run screen: run statistics, animated account and faction progress bars, reveals
 * of unlocked items, and the move to the next scene. Start subscribes to the scorer's ScoringReady
 * event. When that fires, initSequence sets up the bars, builds a panel for each eligible deck
 * faction, advances the character's dialogue unlock counter and saves. It then replays
 * rm.progressSteps as bar, enemy-sprite and sound animation, calling unlockItem for each unlocked
 * item. The flow pauses on showingUnlock, which nextButtonClicked clears. showPanel and hidePanel
 * toggle whichever panel currentPanel points to at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;
using Cinemachine;
using PixelCrushers.DialogueSystem;

public class UnlocksScreenManager : MonoBehaviour, IDataPersistence
{

    public PlayerManager pm;
    public CardManager cm;
    public FactionManager fm;
    public RunScorerManager rm;

    public TextMeshProUGUI levelText;
    public MMProgressBar levelProgressBar;
    public Transform factionPanelTransform;
    public GameObject factionPrefab;
    
    
    private List<LevelUnlock> levelUnlocks;
    public UnlockScreenEnemieseffectManager enemiesEffectManager;
    public EnemySpawnerConsole enemySpawnerManager;

    public Animator shutterAnimator;

    public GameObject shipAnchor;
    public GameObject shipContainerPrefab;
    public GameObject cardAnchor;
    public GameObject artifactAnchor;
    public GameObject artifactContainerPrefab;
    public GameObject bossAnchor;
    public GameObject bossContainerPrefab;
    public GameObject factionContainerPrefab;
    public CinemachineImpulseSource source;

    public TextMeshProUGUI enemiesKilledText;
    public TextMeshProUGUI actsClearedText;
    public TextMeshProUGUI creditGainedText;
    public TextMeshProUGUI timeTakenText;
    
    
    [FormerlySerializedAs("SeeRewardsDefat")]
    public GameObject SeeRewardsDefeat;
    public GameObject UnlockPanel;
    public GameObject RewardsVictory;
    public GameObject ReturnToMenu;
    public GameObject maxLevelIndicator;
    private GameObject currentPanel;

    private List<FactionInfo> factionsThisRun = new List<FactionInfo>();
    /// <summary>
    /// Keyed by faction and filled in initSequence; faction steps index these dictionaries, so each
    /// faction in a step needs a panel built for it.
    /// </summary>
    private Dictionary<Card.CardFaction, MMProgressBar> factionProgressBar = new Dictionary<Card.CardFaction, MMProgressBar>();
    private Dictionary<Card.CardFaction, TextMeshProUGUI> factionLevelText = new Dictionary<Card.CardFaction, TextMeshProUGUI>();
    private bool defeat;

    /// <summary>
    /// Incremented on each bar bump; unlockTickPitchHandler is incremented on every third enemy
    /// sprite.
    /// </summary>
    private RTPCPitchHandler unlockPitchHandler;
    private RTPCPitchHandler unlockTickPitchHandler;

    private int actNum;
    private bool dialogueUnlocked;
    private bool demoMode;

    public TextMeshProUGUI depthText;

    /// <summary>
    /// The first bar increase starts the looping progress sound, and later increases resume it.
    /// </summary>
    private bool unlockBarProgressStarted;
    
    // Start is called before the first frame update
    void Start()
    {
        // initSequence starts only after the scorer signals that scoring is ready.
        rm.ScoringReady += ScoringReady;
        unlockPitchHandler = new RTPCPitchHandler(gameObject, "UNLOCK_PITCH", 0, 5, 2);
        unlockTickPitchHandler = new RTPCPitchHandler(gameObject, "UNLOCK_TICK_PITCH", 0, 5, 0.5);

        var playerManager = ReferenceManager.instance.playerManager;
        if (playerManager.depthsCurrentlyOn.Count != 0)
        {
            depthText.gameObject.SetActive(true);
            
            // Easy mode takes precedence; otherwise the label shows how many depths are active.
            if (playerManager.depthsCurrentlyOn.Contains("easy_mode"))
            {
                depthText.text = LocalHelper.GetLocalizedTextInTable("easy_difficulty_mod", "difficultymod_name_local");
            }
            else if (playerManager.depthsCurrentlyOn.Count > 0)
            {
                depthText.text = LocalHelper.GetDepthLocalizedText(playerManager.depthsCurrentlyOn.Count);
            }
        }
    }

    /// <summary>
    /// Handles unlocking the character's dialogue
    /// </summary>
    /// <param name="characterType"></param>
    public bool unlockDialogue(PlayerManager.CharacterType characterType)
    {
        name = characterType.ToString().ToLower();
        // An unset variable reads as 0, so a new character starts at the first tier.
        int i = DialogueLua.GetVariable(name + "_dialogue_unlock", 0);
        if (i < 3)
        {
            DialogueLua.SetVariable(name + "_dialogue_unlock", i + 1);
            return true;
        }
        //disable any other unlocks for the demo
        if (demoMode)
        {
            return false;
        }
        else if (i < 6)
        {
            if (actNum < 2)
            {
                return false;
            }
            DialogueLua.SetVariable(name + "_dialogue_unlock", i + 1);
            return true;
        }
        else if (i < 9)
        {
            if (actNum < 3)
            {
                return false;
            }
            DialogueLua.SetVariable(name + "_dialogue_unlock", i + 1);
            return true;
        }
        else if (i < 10 && !defeat)
        {
            DialogueLua.SetVariable(name + "_dialogue_unlock", i + 1);
            return true;
        }
        return false;
    }

    private void ScoringReady(object sender, System.EventArgs e)
    {
        // The handler removes itself so the sequence runs only once.
        rm.ScoringReady -= ScoringReady;
        StartCoroutine(initSequence());
    }

    public void initRunStats()
    {
        enemiesKilledText.text = rm.RunInfoData.numberOfEnemiesKilled.ToString();
        actsClearedText.text = rm.RunInfoData.actsCleared.ToString();
        creditGainedText.text = rm.RunInfoData.creditGained.ToString();
        timeTakenText.text = TimeElapsedManager.instance.getTimeElapsed();
    }

    public void PlayBarUpdateSFX()
    {
        if (unlockBarProgressStarted)
        {
            SoundEffectManager.instance.unlockBarInfiniteProgressResume();
        }
        else
        {
            SoundEffectManager.instance.unlockBarInfiniteProgress();
            unlockBarProgressStarted = true;
        }
    }
    
    public void PauseBarUpdateSFX()
    {
        SoundEffectManager.instance.unlockBarInfiniteProgressPause();
    }

    public void PauseBarBumpSFX()
    {
        SoundEffectManager.instance.unlockBarIncrease();
        unlockPitchHandler.Increment();
    }

    IEnumerator initSequence()
    {
        unlockBarProgressStarted = false;
        yield return 0;
        rm.HandleRunEnded();
        
        SoundEffectManager.instance.unlockBarInfiniteProgressPause();
        
        initRunStats();

        levelUnlocks = rm.levelUnlocks;

        // At the maximum level the bar is drawn full with the max indicator shown. Otherwise it
        // shows the accumulated insight between the current level's start and its threshold.
        setCurrentLevel(rm.currentAccountLevel);
        if (rm.MaxAccountLevelReached())
        {
            levelProgressBar.SetBar(1,0,1);
            maxLevelIndicator.SetActive(true);
        }
        else
        {
            levelProgressBar.SetBar(rm.insightAccumulatedAcrossRuns,
                rm.GetLevelStart(rm.currentAccountLevel),
                rm.GetThresholdForLevel(rm.currentAccountLevel));
        }

        // These listeners tie the progress sounds to the bar's own movement and bump events.
        levelProgressBar.OnBarMovementIncreasingStart.AddListener(PlayBarUpdateSFX);
        levelProgressBar.OnBarMovementIncreasingStop.AddListener(PauseBarUpdateSFX);
        levelProgressBar.OnBump.AddListener(PauseBarBumpSFX);
        
        var factionsThisRunCards = cm.deckFactions;
        
        foreach (var factionsThisRunCard in factionsThisRunCards)
        {
            // JINXED, RITUAL and NONE factions get no progress panel.
            switch (factionsThisRunCard)
            {
                case Card.CardFaction.JINXED:
                    continue;
                case Card.CardFaction.RITUAL:
                    continue;
                case Card.CardFaction.NONE:
                    continue;
                default:
                    GameObject go = Instantiate(factionPrefab, Vector3.zero, Quaternion.identity);
                    go.transform.SetParent(factionPanelTransform);
                    go.transform.localScale = new Vector3(1,1,1);
                    factionsThisRun.Add(new FactionInfo(factionsThisRunCard, go.GetComponent<FactionUnlockProgress>()));
                    go.GetComponent<FactionUnlockProgress>().initialize(factionsThisRunCard);
                    // Dictionary.Add throws on a repeated key, so deckFactions must list each
                    // faction at most once.
                    factionProgressBar.Add(factionsThisRunCard, go.GetComponent<FactionUnlockProgress>().progressBar);
                    factionLevelText[factionsThisRunCard] = go.GetComponent<FactionUnlockProgress>().levelText;

                    // The faction level is read from a Lua variable named after the faction and
                    // padded to two digits, so 7 shows as "07". Bar insight comes from the
                    // lower-case name plus "_insight".
                    var i = DialogueLua.GetVariable(factionsThisRunCard.ToString()).asInt;
                    if (i < 10)
                    {
                        factionLevelText[factionsThisRunCard].text = "0" + DialogueLua.GetVariable(factionsThisRunCard.ToString()).asInt.ToString();
                    }
                    else
                    {
                        factionLevelText[factionsThisRunCard].text = DialogueLua.GetVariable(factionsThisRunCard.ToString()).asInt.ToString();
                    }

                    factionProgressBar[factionsThisRunCard].SetBar(DialogueLua.GetVariable(factionsThisRunCard.ToString().ToLower() + "_insight").asInt,
                        rm.GetFactionLevelStart(i),
                        rm.GetThresholdForFactionLevel(i));
                    continue;
            }
        }

        // Runs before the save below, so the counter change is made before slot 1 is written.
        dialogueUnlocked = unlockDialogue(pm.characterType);
        
        yield return new WaitForSeconds(0.5f);
        
        // The scorer persists its data one frame before the save system writes slot 1.
        rm.PersistData();
        yield return 0;
        PixelCrushers.SaveSystem.SaveToSlot(1);
        shutterAnimator.SetBool("open", true);
        showingUnlock = true;
        
        // The first panel shown is the defeat or victory rewards panel. The loop below holds until
        // nextButtonClicked clears showingUnlock.
        if (defeat)
        {
            currentPanel = SeeRewardsDefeat;
        }
        else
        {
            currentPanel = RewardsVictory;
        }

        while (showingUnlock)
        {
            yield return 0;
        }
        shutterAnimator.SetBool("open", false);
        yield return new WaitForSeconds(0.5f);
        currentPanel = UnlockPanel;
        // Each step fills the account bar unless the level is capped. It then shows the step's
        // enemy sprites at random gaps of up to 0.06 s, with a spawn sound and pitch increment on
        // sprites 0, 3, 6 and so on.
        foreach (var step in rm.progressSteps)
        {
            //increase and wait
            if (!step.levelUnlocked)
            {
                if (!rm.IsAccountLevelMaxReached(step.currentLevel))
                {
                    levelProgressBar.UpdateBar(step.Score + step.currentInsight,
                        step.start,
                        step.end);
                }

                for (int j = 0; j < step.EnemySprites.Count; j++)
                {
                    var sprite = step.EnemySprites[j];
                    enemiesEffectManager.showEffect(sprite);
                    if (j % 3 == 0)
                    {
                        SoundEffectManager.instance.unlockBarMonsterSpawn();
                        unlockTickPitchHandler.Increment();
                    }

                    yield return new WaitForSeconds(Random.Range(0.0f, 0.06f));
                }
                yield return new WaitForSeconds(0.1f);
            }
            //increase and wait and tilt
            else
            {
                if (!rm.IsAccountLevelMaxReached(step.currentLevel))
                {
                    levelProgressBar.UpdateBar(step.Score + step.currentInsight,
                        step.start,
                        step.end);
                }
                for (int j = 0; j < step.EnemySprites.Count; j++)
                {
                    var sprite = step.EnemySprites[j];
                    enemiesEffectManager.showEffect(sprite);
                    if (j % 3 == 0)
                    {
                        SoundEffectManager.instance.unlockBarMonsterSpawn();
                        unlockTickPitchHandler.Increment();
                    }
                    yield return new WaitForSeconds(Random.Range(0.0f, 0.06f));
                }
                    yield return new WaitForSeconds(1f);

                if (!rm.IsAccountLevelMaxReached(step.currentLevel + 1))
                {
                    levelProgressBar.UpdateBar(0,0,1);
                    source.GenerateImpulse();
                    SoundEffectManager.instance.unlockBarLastTilt();
                    setCurrentLevel(step.currentLevel + 1);
                    yield return new WaitForSeconds(0.5f);
                }
                else
                {
                    maxLevelIndicator.SetActive(true);
                    levelProgressBar.UpdateBar(1,0,1);
                    setCurrentLevel(step.currentLevel + 1);
                    source.GenerateImpulse();
                    SoundEffectManager.instance.unlockBarLastTilt();
                }
                
                if (step.levelUnlocked)
                {
                    // The shutter stays open while each unlocked item is shown in turn, and each
                    // one waits for the Next button.
                    shutterAnimator.SetBool("open", true);
                    foreach (var levelUnlock in step.LevelUnlock.UnLockedItems)
                    {
                        yield return StartCoroutine(unlockItem(levelUnlock));
                    }
                    shutterAnimator.SetBool("open", false);
                    yield return new WaitForSeconds(0.5f);
                }
            }
            // Each faction bar fills for its step. On a faction level-up, a sound plays, the level
            // text is padded to two digits, and any items it unlocked are revealed.
            foreach (var progressStep in step.factionSteps)
            {
                if (!progressStep.levelUnlocked)
                {
                    factionProgressBar[progressStep.faction].UpdateBar(progressStep.Score + progressStep.currentInsight,
                        progressStep.start,
                        progressStep.end);
                }
                else
                {
                    factionProgressBar[progressStep.faction].UpdateBar(progressStep.Score + progressStep.currentInsight,
                        progressStep.start,
                        progressStep.end);
                    
                    SoundEffectManager.instance.unlockFactionLevelUp();
                    if (progressStep.currentLevel < 10)
                    {
                        factionLevelText[progressStep.faction].text =
                            "0" + progressStep.currentLevel.ToString();
                    }
                    else
                    {
                        factionLevelText[progressStep.faction].text = progressStep.currentLevel.ToString();
                    }
                    if (progressStep.LevelUnlock.UnLockedItems != null && progressStep.levelUnlocked)
                    {
                        // Items are revealed only when the list exists and is not empty.
                        if (progressStep.LevelUnlock.UnLockedItems != null && progressStep.LevelUnlock.UnLockedItems.Count != 0)
                        {
                            yield return new WaitForSeconds(0.1f);
                            shutterAnimator.SetBool("open", true);
                            foreach (var levelUnlock in progressStep.LevelUnlock.UnLockedItems)
                            {
                                yield return StartCoroutine(unlockItem(levelUnlock));
                            }
                            shutterAnimator.SetBool("open", false);
                            yield return new WaitForSeconds(0.5f);
                        }
                    }
                }
            }
        }

        // The final panel offers the return to the menu and again waits for the Next button.
        shutterAnimator.SetBool("open", true);
        showingUnlock = true;
        currentPanel = ReturnToMenu;
        while (showingUnlock)
        {
            yield return 0;
        }
        shutterAnimator.SetBool("open", false);
        
        yield return new WaitForSeconds(0.5f);
        SoundEffectManager.instance.unlockBarInfiniteProgressStop();

        // A dialogue unlock sends the player to the dialogue scene first, ahead of the demo or
        // menu scenes.
        if (dialogueUnlocked)
        {
            NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.Dialogue, false);
        } else if (demoMode)
        {
            NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.DemoCompletedScene, true);
        }
        else
        {
            NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.MenuScreen, false);
        }
    }

    public void showPanel()
    {
        currentPanel.SetActive(true);
    }
    
    public void hidePanel()
    {
        currentPanel.SetActive(false);
    }

    /// <summary>
    /// The level is clamped to 0–50 and padded to two digits, so 5 shows as "05" and 60 shows as
    /// "50".
    /// </summary>
    public void setCurrentLevel(int level)
    {
        level = Mathf.Clamp(level,0,50);
        levelText.text = (level < 10? "0" : "") + level;
    }

    /// <summary>
    /// This handles the animation and spawning of card, artifact ect.
    /// </summary>
    /// <param name="unlockedItem"></param>
    /// <returns></returns>
    public IEnumerator unlockItem(UnLockedItem unlockedItem)
    {
        showingUnlock = true;
        yield return new WaitForSeconds(0.1f);

        GameObject go = null;
        
        switch (unlockedItem.UnlockType)
        {
            case UnlockType.Card:
                go = Instantiate(unlockedItem.UnlockPrefab, cardAnchor.transform.position, Quaternion.identity);
                go.transform.parent = cardAnchor.transform;
                var card = go.GetComponent<Card>();
                // The Card is disabled but its Start is called directly, so it sets itself up once
                // without per-frame updates. Targeting is switched off so the card cannot be
                // played.
                card.enabled = false;
                card.Start();
                go.GetComponent<Targeting>().enabled = false;
                var wincard = go.GetComponent<WinScreenCard>();
                
                //don't play anything if its a new card
                if (wincard.cardDepleteAnim)
                {
                    wincard.cardDepleteAnim.PlaySound = false;
                }
                wincard.enabled = true;
                
                while (showingUnlock)
                {
                    yield return 0;
                }

                break;
            case UnlockType.Artifact:
                go = Instantiate(artifactContainerPrefab, artifactAnchor.transform.position, Quaternion.identity);
                go.transform.parent = artifactAnchor.transform;
                var artifactContainer = go.GetComponent<ArtifactFullDescriptionUI>();
                var artifactPrefab = unlockedItem.UnlockPrefab.GetComponent<ArtifactBase>();
                // The artifact's details and internal ID are copied from the prefab's ArtifactBase
                // before the container renders them.
                artifactContainer.artifactDetails = artifactPrefab.artifactDetails;
                artifactContainer.artifactDetails.internalName = artifactPrefab.getInternalID();
                artifactContainer.fillDetails();
                while (showingUnlock)
                {
                    yield return 0;
                }
                break;
            case UnlockType.Ship:
                // Ship details are looked up by the prefab's BaseShip component, and the panel is
                // placed at the anchor's local origin.
                ShipManager.ShipDetails shipdetails =
                    ReferenceManager.instance.shipManager.shipDetailsByPrefab(unlockedItem.UnlockPrefab.GetComponent<BaseShip>());
                go = Instantiate(shipContainerPrefab, new Vector3(0, 0, 0), Quaternion.identity);
                go.GetComponent<ShipDetails>().fillDetails(shipdetails, "");
                go.GetComponent<ShipDetails>().disableOnSelect = false;
                go.transform.parent = shipAnchor.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = new Vector3(1, 1, 1);
                while (showingUnlock)
                {
                    yield return 0;
                }
                break;
            case UnlockType.BossReward:
                go = Instantiate(bossContainerPrefab, bossAnchor.transform.position, Quaternion.identity);
                go.transform.parent = bossAnchor.transform;
                go.GetComponent<BattleModContainer>().fillDetails(unlockedItem.UnlockPrefab.GetComponent<BattleModifierBase>());
                go.GetComponent<BattleModContainer>().background.sortingLayerName = "Default";
                go.transform.localScale = new Vector3(1, 1, 1);
                while (showingUnlock)
                {
                    yield return 0;
                }
                break;
            case UnlockType.Faction:
                // Faction unlocks share the boss anchor with boss rewards.
                go = Instantiate(factionContainerPrefab, bossAnchor.transform.position, Quaternion.identity);
                go.transform.parent = bossAnchor.transform;
                go.GetComponent<FactionUnlockContainer>().fillDetails(unlockedItem.UnlockPrefab.GetComponent<Faction>());
                go.transform.localScale = new Vector3(1, 1, 1);
                while (showingUnlock)
                {
                    yield return 0;
                }
                break;
            default:
                while (showingUnlock)
                {
                    yield return 0;
                }
                break;
        }
        
        Destroy(go);
    }

    /// <summary>
    /// Clears the shared flag, releasing whichever wait loop in initSequence or unlockItem is
    /// currently holding.
    /// </summary>
    public void nextButtonClicked()
    {
        showingUnlock = false;
    }

    public void LoadData(GameData data)
    {
        defeat = data.defeat;
        actNum = data.act;
    }

    public void SaveData(GameData data)
    {
        // Marks the run as over in the saved game data.
        data.gameInProgress = false;
    }

    public int LoadPriority()
    {
        return 0;
    }

    /// <summary>
    /// Shared by initSequence, unlockItem and nextButtonClicked to pace the screen one button press
    /// at a time.
    /// </summary>
    public bool showingUnlock;


    /// <summary>
    /// Pairs a deck faction with the progress panel created for it.
    /// </summary>
    private class FactionInfo
    {
        public Card.CardFaction cardFaction;
        public FactionUnlockProgress factionUnlockProgress;

        public FactionInfo(Card.CardFaction card_faction, FactionUnlockProgress faction_unlock_progress)
        {
            cardFaction = card_faction;
            factionUnlockProgress = faction_unlock_progress;
        }
    }
}
