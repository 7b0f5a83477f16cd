/*
 * Turns a finished run into insight and then into account and faction level-ups, which are stored
 * in Dialogue System Lua variables. Start subscribes to SaveSystem.saveDataApplied. When save data
 * is applied, a coroutine reads the stored account level, the accumulated insight and each deck
 * faction's insight and level, then raises ScoringReady. CalculateScore or HandleRunEnded then
 * runs three steps in order: CalculateInsightGained scores each combat in RunInfoData, SetUnlocks
 * splits those scores into level-sized ProgressSteps and lists what each new level unlocks, and
 * SetNewValues works out the totals. PersistData writes those totals back. Level thresholds are
 * running sums of per-level amounts taken from animation curves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using Unity.Mathematics;
using UnityEngine;
using Random = UnityEngine.Random;
using static Card;

/// <summary>
/// Scaling applied per act; CalculateInsightGained matches it by act number, and SetScorePerLevel
/// adds modifierForCombat × score to each combat's base score.
/// </summary>
[Serializable]
public class ModifierPerAct {
    public int act;
    public float modifierForCombat;
    public float modifierForRift;
    public float modifierForBoss;

    public ModifierPerAct(int act, float modifierForCombat, float modifierForRift, float modifierForBoss) {
        this.act = act;
        this.modifierForCombat = modifierForCombat;
        this.modifierForRift = modifierForRift;
        this.modifierForBoss = modifierForBoss;
    }
}

/// <summary>
/// One level gained during scoring, either for the account or for a faction. ConstructSteps creates
/// it with StartingInsight and LevelThreshold set to 0, and SetUnlocks later fills UnLockedItems.
/// Account unlocks keep the default COUNTER_HORROR faction.
/// </summary>
[Serializable]
public class LevelUnlock {
    public int StartingInsight;
    public int LevelThreshold;
    public int Level;
    public CardFaction faction;

    public LevelUnlockType LevelUnlockType;

    public List<UnLockedItem> UnLockedItems;

    public LevelUnlock(int startingInsight, int levelThreshold, int level, LevelUnlockType levelUnlockType, CardFaction Faction = CardFaction.COUNTER_HORROR) {
        StartingInsight = startingInsight;
        LevelThreshold = levelThreshold;
        Level = level;
        LevelUnlockType = levelUnlockType;
        faction = Faction;
    }
}

/// <summary>
/// Display record for one unlocked card, ship, artifact, boss reward or faction, holding its
/// prefab.
/// </summary>
[Serializable]
public class UnLockedItem {
    public string Name;
    public string Description;
    public GameObject UnlockPrefab;
    public UnlockType UnlockType;

    public UnLockedItem(string name, string description, GameObject unlockPrefab, UnlockType unlockType) {
        Name = name;
        Description = description;
        UnlockPrefab = unlockPrefab;
        UnlockType = unlockType;
    }
}

/// <summary>
/// Score breakdown for one act, filled by CalculateInsightGained. TotalScore is the sum of the five
/// per-level scores, and CombatScores is ordered by CombatID.
/// </summary>
[Serializable]
public class ActScore {
    public int TotalScore;
    public int RegularCombatScoreLevel1;
    public int RegularCombatScoreLevel2;
    public int RegularCombatScoreLevel3;
    public int RiftCombatScore;
    public int BossCombatScore;

    public int ActNum;

    public List<CombatScore> CombatScores;
}

/// <summary>
/// Insight state of one faction. ConstructSteps sets unlocked once the faction gains a level, and
/// after that the faction gets no further faction steps.
/// </summary>
[Serializable]
public class FactionData {
        public bool unlocked;
        public int startingInsight;
        public int currentInsight;
        public int factionLevel;
}

/// <summary>
/// One segment of insight gain that stays inside a single level. currentInsight is the insight
/// before the segment, Score is the amount added, and start/end are the insight range of
/// currentLevel. levelUnlocked and LevelUnlock mark a segment that fills its level. factionSteps
/// holds the faction segments produced by the same combat.
/// </summary>
[Serializable]
public class ProgressStep {
    public List<string> Enemies;
    public int Score;
    public LevelUnlock LevelUnlock;
    public bool levelUnlocked = false;
    public int start;
    public int end;
    public int currentLevel;
    public int currentInsight;
    public CardFaction faction;
    public List<Sprite> EnemySprites = new List<Sprite>();
    public List<ProgressStep> factionSteps = new List<ProgressStep>();

}

/// <summary>
/// Insight earned for one cleared combat, with the enemies it contained.
/// </summary>
[Serializable]
public class CombatScore {
    public List<string> Enemies;
    public int Score; 

    public EncounterManager.EncounterLevel EncounterLevel;
    public int CombatID;

    public CombatScore(List<string> enemies, int score, EncounterManager.EncounterLevel encounterLevel, int combatID) {
        Enemies = enemies;
        Score = score;
        EncounterLevel = encounterLevel;
        CombatID = combatID;
    }
}

/// <summary>
/// Registers itself in ReferenceManager while enabled. As IDataPersistence it only loads
/// RunInfoData; the scoring results go out through DialogueLua in PersistData instead.
/// </summary>
public class RunScorerManager : MonoBehaviour, IDataPersistence {

    /// <summary>
    /// The curve value at a level is read as a percentage of 3960, which gives the insight needed
    /// to clear that level.
    /// </summary>
    [Header("----CONFIG-----")]
    [SerializeField]
    public AnimationCurve levelingCurve;

    /// <summary>
    /// Same scheme as levelingCurve for faction levels, but the percentage is taken of 2970.
    /// </summary>
    public AnimationCurve factionLevelingCurve;

    public int scoreForCombatLevel1Cleared = 50;
    public int scoreForCombatLevel2Cleared = 80;
    public int scoreForCombatLevel3Cleared = 100;
    public int scoreForCombatRiftCleared = 200;
    public int scoreForCombatBossCleared = 400;

    /// <summary>
    /// Account level cap. ConstructSteps stops splitting scores only when the level equals this
    /// value exactly.
    /// </summary>
    public int totalAccountLevels = 40;
    public List<ModifierPerAct> ModifierPerActs;

    /// <summary>
    /// Deck factions loaded in initSequence. ConstructSteps changes their insight and level, and
    /// PersistData writes them out.
    /// </summary>
    public Dictionary<CardFaction, FactionData> deckFactionsUnlocked = new Dictionary<CardFaction, FactionData>();

    /// <summary>
    /// Factions unlocked by account level-ups in SetUnlocks. Each is added with a default
    /// FactionData, so PersistData stores zero insight and level 0 for it.
    /// </summary>
    public Dictionary<CardFaction, FactionData> newUnlockedFactions = new Dictionary<CardFaction, FactionData>();

    public List<LevelUnlock> levelUnlocks = new List<LevelUnlock>();

    public List<ProgressStep> progressSteps = new List<ProgressStep>();

    [Header("----BEFORE-----")]
    public RunInfoData RunInfoData;
    /// <summary>
    /// Values read in initSequence before scoring. insightRemainingFromPreviousRuns is the insight
    /// already inside the current level.
    /// </summary>
    public int currentAccountLevel;
    public int insightAccumulatedAcrossRuns;
    public int insightRemainingFromPreviousRuns;
    public int insightNeededToUnlockNextLevel;

    [Header("----AFTER-----")]
    public int insightGainedThisRun;

    public int insightAvailableThisRun;
    public int totalInsight;
    public int totalLevels;
    public int accountLevelGained;
    public int remainingInsightAfterRun;

    public List<ActScore> actScores;
    public EnemySpawnerConsole enemySpawnerManager;
  
    /// <summary>
    /// Raised once the stored values have been read. Scoring run before this would work from zeroed
    /// "before" values.
    /// </summary>
    public EventHandler ScoringReady;

    void Start()
    {
        // The handler unsubscribes itself, so initialisation happens only once per instance.
        SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;
        enemySpawnerManager = ReferenceManager.instance.EnemySpawnerConsole;
    }

    private void SaveSystemOnsaveDataApplied()
    {
        SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
        // Unity's overloaded equality makes a destroyed component compare equal to null, so no
        // coroutine is started on a destroyed object.
        if (this == null)
        {
            return;
        }
        StartCoroutine(initSequence());
    }

    IEnumerator initSequence() {
        // An integer yield is treated like null, so the reads below happen one frame later.
        yield return 4;
        

        currentAccountLevel = DialogueLua.GetVariable("account_level").asInt;
        insightAccumulatedAcrossRuns = DialogueLua.GetVariable("insight_accumulated").asInt;
        insightRemainingFromPreviousRuns = 0;
  
        // Level L covers the insight range from GetLevelStart(L) to GetThresholdForLevel(L). For
        // example, with deltas of 100 for level 0 and 150 for level 1, a player at level 1 with
        // 180 accumulated insight has 180 − 100 = 80 insight remaining.
        if(GetThresholdForLevel(currentAccountLevel) != 0) {
            insightRemainingFromPreviousRuns = insightAccumulatedAcrossRuns - GetLevelStart(currentAccountLevel);
        }

        // Using the same numbers, the insight needed is |150 − 80| = 70.
        insightNeededToUnlockNextLevel = Math.Abs(GetThresholdDeltaForLevel(currentAccountLevel) - insightRemainingFromPreviousRuns);

        

        var deckFactions = ReferenceManager.instance.cardManager.deckFactions;
        if (deckFactions != null)
        {
            // COUNTER_HORROR is excluded, so it gets no faction insight tracking.
            deckFactions.Remove(CardFaction.COUNTER_HORROR);

            foreach (var faction in deckFactions)
            {
                var fData = new FactionData();
                // Insight is read from the lower-cased faction name plus "_insight", and the level
                // from the faction name as it is. PersistData writes back to the same keys.
                fData.startingInsight = DialogueLua.GetVariable(faction.ToString().ToLower() + "_insight").asInt;
                fData.currentInsight = fData.startingInsight;
                fData.factionLevel = DialogueLua.GetVariable(faction.ToString()).asInt;
                deckFactionsUnlocked.Add(faction, fData);

            }
        }


        ScoringReady?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The order matters. ConstructSteps needs the actScores that CalculateInsightGained builds,
    /// and SetNewValues needs the accountLevelGained that SetUnlocks sets.
    /// </summary>
    public void CalculateScore() {
        CalculateInsightGained();
        SetUnlocks();
        SetNewValues();
    }

    /// <summary>
    /// Same pipeline as CalculateScore, but nothing is computed when "unlock_all" is set, so the
    /// result fields keep their previous values.
    /// </summary>
    public void HandleRunEnded()
    {
        if (DialogueLua.GetVariable("unlock_all").asBool)
        {
            return;
        }

        

        CalculateInsightGained();
        SetUnlocks();
        SetNewValues();
    }

    /// <summary>
    /// Rebuilds the steps and level unlocks through NewLevelsUnlocked, then asks the relevant
    /// managers what each unlocked level grants.
    /// </summary>
    public void SetUnlocks() {
        var unlocks = NewLevelsUnlocked();
        accountLevelGained = unlocks;

        foreach (var LevelUnlock in levelUnlocks) {
            if (LevelUnlock.LevelUnlockType == LevelUnlockType.Account){

                var ritualCards = ReferenceManager.instance.cardManager.GetUnlockedRitualCardsForLevel(LevelUnlock.Level);
                var CounterHorrorCards = ReferenceManager.instance.cardManager.GetUnlockedCounterHorrorCardsForLevel(LevelUnlock.Level);
                var shipsUnlocked = ReferenceManager.instance.shipManager.GetUnlockedShipsForLevel(LevelUnlock.Level);
                var artifactUnlocked = ReferenceManager.instance.shipManager.GetUnlockedArtifactsForLevel(LevelUnlock.Level);
                var BossRewardUnlocked = ReferenceManager.instance.battleModManager.GetUnlockedBossRewardForLevel(LevelUnlock.Level);
                var FactionUnlocked = ReferenceManager.instance.factionManager.GetUnlockedFactionsForLevel(LevelUnlock.Level);
                // UnLockedItems is replaced on each call, so items from earlier calls are not
                // kept.
                LevelUnlock.UnLockedItems = new List<UnLockedItem>();

                foreach (var cardGameObject in ritualCards)
                {
                    var card = cardGameObject.GetComponent<Card>();
                    LevelUnlock.UnLockedItems.Add(new UnLockedItem(card.name, card.descriptionTemplate, cardGameObject, UnlockType.Card));

                }
                foreach (var cardGameObject in CounterHorrorCards)
                {
                    var card = cardGameObject.GetComponent<Card>();
                    LevelUnlock.UnLockedItems.Add(new UnLockedItem(card.name, card.descriptionTemplate, cardGameObject, UnlockType.Card));
                }
                foreach (var gameObject in shipsUnlocked)
                {
                    var part = gameObject.GetComponent<BaseUnit>();
                    LevelUnlock.UnLockedItems.Add(new UnLockedItem(part.name, "", gameObject, UnlockType.Ship));
                }

                foreach (var artifact in artifactUnlocked)
                {
                    var part = artifact.GetComponent<ArtifactBase>();

                    LevelUnlock.UnLockedItems.Add(new UnLockedItem(part.artifactDetails.name, part.artifactDetails.description, artifact, UnlockType.Artifact));
                }

                foreach (var bossMod in BossRewardUnlocked)
                {
                    var part = bossMod.GetComponent<BattleModifierBase>();

                    LevelUnlock.UnLockedItems.Add(new UnLockedItem(part.details.name, part.details.description, bossMod, UnlockType.BossReward));
                }

                // A faction unlocked by account level is added to newUnlockedFactions so
                // PersistData stores a starting state for it.
                foreach (var faction in FactionUnlocked)
                {
                    var part = faction.GetComponent<Faction>();

                    LevelUnlock.UnLockedItems.Add(new UnLockedItem(part.name, part.description, faction, UnlockType.Faction));

                    var fData = new FactionData();
                    fData.startingInsight = 0;
                    fData.currentInsight = 0;
                    fData.factionLevel = 0;
                    newUnlockedFactions.Add(part.faction,new FactionData());
                }

                continue;

            }

            // Faction level-ups grant only that faction's cards and artifacts for the new level.
            if (LevelUnlock.LevelUnlockType == LevelUnlockType.Faction)
            {
                var cardsUnlocked = ReferenceManager.instance.cardManager.GetUnlockedCardsForFactionLevel(LevelUnlock.Level, LevelUnlock.faction);
                var artifactUnlocked = ReferenceManager.instance.shipManager.GetUnlockedArtifactsForFactionLevel(LevelUnlock.Level, LevelUnlock.faction);
                LevelUnlock.UnLockedItems = new List<UnLockedItem>();

                foreach (var card in cardsUnlocked)
                {
                    var part = card.GetComponent<Card>();
                    LevelUnlock.UnLockedItems.Add(new UnLockedItem(part.name, part.descriptionTemplate, card, UnlockType.Card));
                }

                foreach (var artifact in artifactUnlocked)
                {
                    var part = artifact.GetComponent<ArtifactBase>();

                    LevelUnlock.UnLockedItems.Add(new UnLockedItem(part.artifactDetails.name, part.artifactDetails.description, artifact, UnlockType.Artifact));
                }
                continue;

            }

        }
    }

    /// <summary>
    /// Example: 180 accumulated, 120 gained, level 1 plus 1 level gained gives totalInsight 300 and
    /// totalLevels 2. With deltas of 100, 150 and 200, remainingInsightAfterRun is 300 −
    /// GetLevelStart(2) = 300 − 250 = 50.
    /// </summary>
    public void SetNewValues() {
        totalInsight = insightAccumulatedAcrossRuns + insightGainedThisRun;
        insightAvailableThisRun = insightGainedThisRun + insightRemainingFromPreviousRuns;
        totalLevels = accountLevelGained + currentAccountLevel;
        remainingInsightAfterRun = totalInsight - GetLevelStart(totalLevels);
    }

    /// <summary>
    /// Must run after SetNewValues, because it writes totalLevels and totalInsight. Nothing is
    /// written while "unlock_all" is set.
    /// </summary>
    public void PersistData()
    {
        var unlockAll = DialogueLua.GetVariable("unlock_all");

         if (unlockAll.asBool)
        {
            return;
        }
        DialogueLua.SetVariable("account_level", totalLevels);

        // Negative totals are stored as 0, and the field itself is clamped too.
        if(totalInsight < 0)
        {
            totalInsight = 0;
        }

        DialogueLua.SetVariable("insight_accumulated", totalInsight);
        // Faction insight below zero is clamped the same way before writing to the keys that
        // initSequence reads.
        foreach (var fData in deckFactionsUnlocked)
        {
            if (fData.Value.currentInsight < 0)
            {
                fData.Value.currentInsight = 0;
            }
            DialogueLua.SetVariable(fData.Key.ToString().ToLower() + "_insight", fData.Value.currentInsight);
            DialogueLua.SetVariable(fData.Key.ToString(), fData.Value.factionLevel);


        }
        foreach (var fData in newUnlockedFactions)
        {
            if (fData.Value.currentInsight < 0)
            {
                fData.Value.currentInsight = 0;
            }
            DialogueLua.SetVariable(fData.Key.ToString().ToLower() + "_insight", fData.Value.currentInsight);
            DialogueLua.SetVariable(fData.Key.ToString(), fData.Value.factionLevel);


        }
    }

    /// <summary>
    /// The cast truncates. For example, a curve value of 2.5 gives (int)(3960 × 0.025) = 99.
    /// </summary>
    public int GetThresholdDeltaForLevel(int accountLevel) {
        var curve = levelingCurve;
        return (int)(3960 * (curve.Evaluate(accountLevel) / 100));
    }

    /// <summary>
    /// Level 0 starts at 0. Any other level starts at the cumulative threshold of the level before
    /// it.
    /// </summary>
    public int GetLevelStart(int level) {
        if (level == 0) {
            return 0;
        }

        return GetThresholdForLevel(level - 1);
    }

    /// <summary>
    /// Sums the deltas of levels 0 to level inclusive, so each call costs level + 1 curve
    /// evaluations.
    /// </summary>
    public int GetThresholdForLevel(int level) {
        var thresholdSum = 0;
        for (int i = 0; i <= level; i++) {
            thresholdSum += GetThresholdDeltaForLevel(i);
        }

        return thresholdSum;
    }

    /// <summary>
    /// Faction version of GetThresholdDeltaForLevel, with truncation the same way.
    /// </summary>
    public int GetThresholdDeltaForFactionLevel(int factionLevel)
    {
        return (int)(2970 * (factionLevelingCurve.Evaluate(factionLevel) / 100));
    }

    /// <summary>
    /// Faction version of GetLevelStart: level 0 starts at 0, any other at the previous level's
    /// cumulative faction threshold.
    /// </summary>
    public int GetFactionLevelStart(int level)
    {
        if (level == 0)
        {
            return 0;
        }

        return GetThresholdForFactionLevel(level - 1);
    }

    /// <summary>
    /// Cumulative faction threshold: the sum of faction deltas for levels 0 to level inclusive.
    /// </summary>
    public int GetThresholdForFactionLevel(int level)
    {
        var thresholdSum = 0;
        for (int i = 0; i <= level; i++)
        {
            thresholdSum += GetThresholdDeltaForFactionLevel(i);
        }

        return thresholdSum;
    }

    /// <summary>
    /// Exact equality only, so a level above totalAccountLevels does not count as maxed.
    /// </summary>
    public bool IsAccountLevelMaxReached(int newAccountLevel) {
        return newAccountLevel == totalAccountLevels;
    }

    public bool MaxAccountLevelReached() {
        return currentAccountLevel == totalAccountLevels;
    }


    /// <summary>
    /// Walks the combats act by act, in CombatID order, and splits each score across level
    /// boundaries. Example: level 1 spans 100 to 250, current insight is 180, and a combat gives
    /// 200. The first step gets 70 and insight reaches 250. The remainder 130 then goes to level 2
    /// (ending at 450), which gets a LevelUnlock, and insight ends at 380. If a score exactly
    /// reaches a threshold, the loop does not run; the level-up is then recorded at the next
    /// combat, whose first step has Score 0.
    /// </summary>
    public int ConstructSteps(int inSightVal, int accountLevel) {
        int currentLevel = accountLevel;
        int currentInsight = inSightVal;

        progressSteps = new List<ProgressStep>();
        levelUnlocks = new List<LevelUnlock>();

        foreach (var as1 in actScores) {
            var combats = as1.CombatScores;

            foreach (var combat in combats) {
                var progressStep = new ProgressStep();
                progressStep.Score = combat.Score;
                progressStep.Enemies = combat.Enemies;
                progressStep.currentLevel = currentLevel;
                progressStep.currentInsight = currentInsight;
                progressStep.start = GetLevelStart(currentLevel);
                progressStep.end = GetThresholdForLevel(currentLevel);

                // At the cap the whole score becomes one step, and currentInsight is not advanced.
                if (IsAccountLevelMaxReached(currentLevel)) {
                    progressSteps.Add(progressStep);
                } else if ((currentInsight + combat.Score) >= GetThresholdForLevel(currentLevel)) {

                    bool showEnemies = true;
                    int remainder = combat.Score;

                    //score doesnt fit inside a level, so split it up into levels and update the progressStep accordingly
                    progressStep.Score = GetThresholdForLevel(currentLevel) - currentInsight;

                    progressSteps.Add(progressStep);
                    currentInsight += progressStep.Score;


                    // progressStep is always the step just added, so this subtracts the amount
                    // last placed from what is left of the combat's score.
                    while (remainder - progressStep.Score > 0) {
                        remainder = remainder - progressStep.Score;

                        progressStep.levelUnlocked = true;

                        var extraStep = new ProgressStep();
   
                        currentLevel++;
                        
                        extraStep.Score = Mathf.Min(remainder, GetThresholdForLevel(currentLevel) - currentInsight);
                        extraStep.currentLevel = currentLevel;
                        extraStep.currentInsight = currentInsight;
                        currentInsight += extraStep.Score;
                        extraStep.start = GetLevelStart(currentLevel);
                        extraStep.end = GetThresholdForLevel(currentLevel);
                        progressSteps.Add(extraStep);


                        //construct new levelupObject
                        var newLevelUnlock = new LevelUnlock(0, 0, currentLevel, LevelUnlockType.Account);
                        levelUnlocks.Add(newLevelUnlock);
                        progressStep.LevelUnlock = newLevelUnlock;

                        // Enemy sprites are attached only to the first step of a split combat.
                        if (enemySpawnerManager != null && showEnemies)
                        {
                            foreach (string enemyName in progressStep.Enemies)
                            {
                                var prefab = enemySpawnerManager.SelectPrefabFromName(enemyName);
                            
                                if (prefab != null)
                                {
                                    progressStep.EnemySprites.Add(prefab.GetComponent<TbsFramework.Units.Unit>().unitSprite.GetComponent<SpriteRenderer>().sprite);
                                }
                            }
                        }

                        showEnemies = false;
                        progressStep = extraStep;
                    }
                }
                else {
                    if (enemySpawnerManager != null)
                    {
                        foreach (string enemyName in progressStep.Enemies)
                        {
                            var prefab = enemySpawnerManager.SelectPrefabFromName(enemyName);

                            if (prefab != null)
                            {
                                progressStep.EnemySprites.Add(prefab.GetComponent<TbsFramework.Units.Unit>().unitSprite.GetComponent<SpriteRenderer>().sprite);
                            }
                        }
                    }
                    currentInsight += progressStep.Score;
                    progressSteps.Add(progressStep);
                }

                // Iterates over a copy, because entries of deckFactionsUnlocked are reassigned
                // inside the loop.
                foreach (var faction in new Dictionary<CardFaction, FactionData>(deckFactionsUnlocked))
                {
                    if (!faction.Value.unlocked)
                    {
                        // Level 10 is treated as the faction cap, and a maxed faction gets no
                        // step.
                        if (faction.Value.factionLevel != 10)
                        {
                            var factionStep = new ProgressStep();
                            factionStep.currentInsight = faction.Value.currentInsight;
                            factionStep.start = GetFactionLevelStart(faction.Value.factionLevel);
                            factionStep.end = GetThresholdForFactionLevel(faction.Value.factionLevel);
                            factionStep.faction = faction.Key;
                            factionStep.currentLevel = faction.Value.factionLevel;
                            // Unlike account steps, a faction keeps only the part of the score
                            // that reaches its threshold. For example, with a threshold of 300,
                            // insight of 250 and a score of 120, the step gets 50, the level rises
                            // by one and insight stops at 300.
                            if ((factionStep.currentInsight + combat.Score) >= GetThresholdForFactionLevel(factionStep.currentLevel))
                            {
                                factionStep.Score = GetThresholdForFactionLevel(factionStep.currentLevel) - factionStep.currentInsight;
                                factionStep.currentLevel++;
                                //construct new levelupObject
                                var newLevelUnlock = new LevelUnlock(0, 0, factionStep.currentLevel, LevelUnlockType.Faction, faction.Key);
                                levelUnlocks.Add(newLevelUnlock);
                                factionStep.LevelUnlock = newLevelUnlock;
                                factionStep.levelUnlocked = true;
                                faction.Value.unlocked = true;
                                faction.Value.factionLevel = factionStep.currentLevel;
                                deckFactionsUnlocked[faction.Key] = faction.Value;
                            }
                            else
                            {
                                factionStep.Score = combat.Score;
                            }
                            faction.Value.currentInsight += factionStep.Score;

                            progressStep.factionSteps.Add(factionStep);
                        }

                    }
                }


            } //inner for
        }

        // The count includes both account and faction unlocks.
        return levelUnlocks.Count;
    }

    /// <summary>
    /// Recomputes the remaining insight exactly as initSequence does, then builds steps from the
    /// stored totals. Only account unlocks are counted.
    /// </summary>
    public int NewLevelsUnlocked() {
        insightRemainingFromPreviousRuns = 0;

        if(GetThresholdForLevel(currentAccountLevel) != 0) {
            insightRemainingFromPreviousRuns = insightAccumulatedAcrossRuns - GetLevelStart(currentAccountLevel);
        }

        ConstructSteps(insightAccumulatedAcrossRuns, currentAccountLevel);

        return levelUnlocks.FindAll((u) => u.LevelUnlockType == LevelUnlockType.Account).ToList().Count;
    }

    /// <summary>
    /// Every combat in the level gets the same score. Example: a base of 80 with modifier 0.25
    /// gives 100, and with an insight bonus of 0.2 it becomes (int)(100 × 1.5 × 1.2) = 180. A null
    /// level adds nothing and returns 0. Each score is appended to the caller's combatScores list.
    /// </summary>
    public int SetScorePerLevel(ModifierPerAct modifierPerAct, List<CombatScore> combatScores, Level level, int scorePerLevel) {

        if(level == null) {
            return 0;
        }

        int scoreForCombat = 0;

        float insightBonus = 0;
        if(ReferenceManager.instance != null && ReferenceManager.instance.playerManager != null) {
            insightBonus = ReferenceManager.instance.playerManager.insightBonus;
        }

        foreach (var combat in level.Combats) {
            
            var score = scorePerLevel;
            score += (int)(modifierPerAct.modifierForCombat * score);
            score = (int)(score*1.5f*(1+ insightBonus));
            var combatScore = new CombatScore(combat.enemiesList, score, level.encounterLevel, combat.combatID);
            combatScores.Add(combatScore);
            scoreForCombat += score;
        }

        return scoreForCombat;
    }


    /// <summary>
    /// Rebuilds actScores from RunInfoData and stores the sum of all act totals in
    /// insightGainedThisRun.
    /// </summary>
    public int CalculateInsightGained() {

        actScores = new List<ActScore>();


        foreach (var actEncounters in RunInfoData.ActsEncountersList) {
            

            ActScore actScore = new ActScore();
            actScore.ActNum = actEncounters.act;

            // An act with no matching modifier uses zero modifiers, so only the 1.5 factor and the
            // insight bonus apply.
            var modifierPerAct = ModifierPerActs.Find(x => x.act == actEncounters.act) ?? new ModifierPerAct(0,0,0,0);

            var combatScores = new List<CombatScore>();
            
            actScore.RegularCombatScoreLevel1 = SetScorePerLevel(modifierPerAct, combatScores, actEncounters.level_1, scoreForCombatLevel1Cleared);
            actScore.RegularCombatScoreLevel2 = SetScorePerLevel(modifierPerAct, combatScores, actEncounters.level_2, scoreForCombatLevel2Cleared);
            actScore.RegularCombatScoreLevel3 = SetScorePerLevel(modifierPerAct, combatScores, actEncounters.level_3, scoreForCombatLevel3Cleared);
            actScore.RiftCombatScore = SetScorePerLevel(modifierPerAct, combatScores, actEncounters.rift, scoreForCombatRiftCleared);
            actScore.BossCombatScore = SetScorePerLevel(modifierPerAct, combatScores, actEncounters.boss, scoreForCombatBossCleared);

            // The combats from all five levels are merged and ordered by CombatID, which is the
            // order ConstructSteps walks them in.
            actScore.CombatScores = combatScores.OrderBy((c) => c.CombatID).ToList();

            actScore.TotalScore = actScore.RegularCombatScoreLevel1 + actScore.RegularCombatScoreLevel2 +
                                  actScore.RegularCombatScoreLevel3 +
                                  actScore.RiftCombatScore + actScore.BossCombatScore;

            var regularCombatScore = actScore.RegularCombatScoreLevel1 + actScore.RegularCombatScoreLevel2 +
                                  actScore.RegularCombatScoreLevel3;
            
            Debug.Log("break down for scoring for act #: " + actScore.ActNum);
            Debug.Log("Regular Combat scoring: " + regularCombatScore);
            Debug.Log("Rift scoring: " + actScore.RiftCombatScore);
            Debug.Log("Boss scoring: " + actScore.BossCombatScore);
            Debug.Log("TOTAL scoring: " + actScore.TotalScore);
            Debug.Log("===========================");
            
            actScores.Add(actScore);
        }

        var totalScore = 0;

        foreach (var score in actScores) {
            totalScore += score.TotalScore;
        }

        insightGainedThisRun = totalScore;

        return totalScore;
    }

    /// <summary>
    /// Makes this instance reachable to other code through ReferenceManager while it is enabled.
    /// </summary>
    public void OnEnable()
    {
        ReferenceManager.instance.RunScorerManager = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.RunScorerManager = null;
    }

    private void Update()
    {
      
    }



    /// <summary>
    /// Only the run's encounter data comes from GameData. SaveData writes nothing back.
    /// </summary>
    public void LoadData(GameData data) {
        this.RunInfoData = data.RunInfoData;
    }

    public void SaveData(GameData data) {
    }

    public int LoadPriority() {
        return 0;
    }

    /// <summary>
    /// endIndex is inclusive: Slice(list, 1, 3) returns items 1 to 3. Skip and Take stop at the end
    /// of the list, and an endIndex below startIndex gives an empty list.
    /// </summary>
    public static List<string> Slice(List<string> inputList, int startIndex, int endIndex) {
        int count = endIndex - startIndex + 1;
        return inputList.Skip(startIndex).Take(count).ToList();
    }
}
