/*
 * Turns gameplay events into Steam achievements. Start subscribes it to game manager events, and
 * while enabled it registers in ReferenceManager so other code can call its Trigger methods. Every
 * check ends in UnlockAchievement, which does nothing without an initialized SteamManager and
 * skips achievements already set. Counters live either in int fields saved and loaded through
 * IDataPersistence or in Dialogue System Lua variables read and written on each event.
 * TriggerWinAchievements runs the win-time checks, which inspect the deck, ships and difficulty
 * mods at that moment.
 */
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using RNGNeeds;
using Steamworks;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AchievementManager : MonoBehaviour, IDataPersistence
{
    // Variables
    public int teleportFromCardCounter;
    /// <summary>
    /// Per-run counters: ResetRunStats zeroes these four, and SaveData/LoadData carry them between
    /// sessions.
    /// </summary>
    public int malfunctionsFixed;
    public int turretDeployed;
    public int scams;
    /// <summary>
    /// drones and missiles are neither saved, loaded nor reset here, so they only build up during
    /// this component's lifetime.
    /// </summary>
    public int drones;
    public int missiles;
    /// <summary>
    /// Read from save data in LoadData and compared on boss wins. SaveData never writes it back.
    /// </summary>
    public BossSelectionManager.Boss boss;

    /// <summary>
    /// Each string is passed to SteamUserStats as the achievement's API name, so it has to match
    /// the name Steam knows for that achievement.
    /// </summary>
    public static string SiloUnlocked = "UNLOCK_SILO_ACH";
    public static string BoundUnlocked = "UNLOCK_BOUND_ACH";
    public static string EchoUnlocked = "UNLOCK_ECHO_ACH";
    public static string SeveredUnlocked = "UNLOCK_SEVERED_ACH";
    public static string LucidWin = "LUCID_WIN_ACH";
    public static string SiloWin = "SILO_WIN_ACH";
    public static string BoundWin = "BOUND_WIN_ACH";
    public static string EchoWin = "ECHO_WIN_ACH";
    public static string SeveredWin = "SEVERED_WIN_ACH";
    public static string LucidFullWin = "LUCID_FULL_WIN_ACH";
    public static string SiloFullWin = "SILO_FULL_WIN_ACH";
    public static string BoundFullWin = "BOUND_FULL_WIN_ACH";
    public static string EchoFullWin = "ECHO_FULL_WIN_ACH";
    public static string SeveredFullWin = "SEVERED_FULL_WIN_ACH";
    public static string AllFullWin = "ALL_FULL_WIN_ACH";
    public static string MegaMine = "MEGA_MINE_ACH";
    public static string AllOverThePlace = "ALL_OVER_THE_PLACE_ACH";
    public static string Caster = "CASTER_ACH";
    public static string CloseCall = "CLOSE_CALL_ACH";
    public static string FinancialAnxiety = "FINANCIAL_ANXIETY_ACH";
    public static string Ailurophile = "AILUROPHILE_ACH";
    public static string IceCool = "ICE_COOL_ACH";
    public static string CollateralDamage = "COLLATERAL_DAMAGE_ACH";
    public static string SafetyHazard = "SAFETY_HAZARD_ACH";
    public static string TurretArray = "TURRET_ARRAY_ACH";
    public static string DroneArmy = "DRONE_ARMY_ACH";
    public static string Fireworks = "FIREWORKS_ACH";
    public static string DeckedOut = "DECKED_OUT_ACH";
    public static string Ratatatata = "RATATATA_ACH";
    public static string Enraged = "ENRAGED_ACH";
    public static string WhoIsTheHorrorNow = "WHO_IS_THE_HORROR_NOW_ACH";
    public static string WhoNeedsMaths = "WHO_NEEDS_MATHS_ACH";
    public static string Checkmate = "CHECKMATE_ACH";
    public static string Fundamentals = "FUNDAMENTALS_ACH";
    public static string Principles = "PRINCIPLES_ACH";
    public static string Aggression = "AGGRESSION_ACH";
    public static string Miscalculation = "MISCALCULATION_ACH";
    public static string Driven = "DRIVEN_ACH";
    public static string Grifter = "GRIFTER_ACH";
    public static string FixerUpper = "FIXER_UPPER_ACH";
    public static string Precious = "PRECIOUS_ACH";
    public static string DEPTH_1 = "DEPTH_1_ACH";
    public static string DEPTH_3 = "DEPTH_3_ACH";
    public static string DEPTH_8 = "DEPTH_8_ACH";

    private void Start()
    {
        // Subscriptions happen only if a game manager exists when Start runs. Without one, only
        // the directly called Trigger methods can unlock anything.
        var gameManager = ReferenceManager.instance.gameManager;
        if (gameManager != null)
        {
            gameManager.OnUnitDestroyed += GameManagerOnOnUnitDestroyed;
            gameManager.OnCardPlayed += GameManagerOnOnCardPlayed;
            gameManager.OnWin += GameManagerOnOnWin;
            gameManager.OnBattleReady += GameManagerOnOnBattleReady;
            gameManager.HeatChanged += GameManagerOnHeatChanged;
        }
    }

    /// <summary>
    /// Lua-variable counters, drones and missiles are not touched here.
    /// </summary>
    public void ResetRunStats()
    {
        teleportFromCardCounter = 0;
        malfunctionsFixed = 0;
        turretDeployed = 0;
        scams = 0;
    }

    public void ResetAchievements()
    {
        // Each ClearAchievement only changes the local state; the single StoreStats call at the
        // end sends all the changes to Steam together.
        if (SteamManager.Initialized)
        {
            SteamUserStats.ClearAchievement(SiloUnlocked);
            SteamUserStats.ClearAchievement(BoundUnlocked);
            SteamUserStats.ClearAchievement(EchoUnlocked);
            SteamUserStats.ClearAchievement(SeveredUnlocked);
            SteamUserStats.ClearAchievement(LucidWin);
            SteamUserStats.ClearAchievement(SiloWin);
            SteamUserStats.ClearAchievement(BoundWin);
            SteamUserStats.ClearAchievement(EchoWin);
            SteamUserStats.ClearAchievement(SeveredWin);
            SteamUserStats.ClearAchievement(LucidFullWin);
            SteamUserStats.ClearAchievement(SiloFullWin);
            SteamUserStats.ClearAchievement(BoundFullWin);
            SteamUserStats.ClearAchievement(EchoFullWin);
            SteamUserStats.ClearAchievement(SeveredFullWin);
            SteamUserStats.ClearAchievement(AllFullWin);
            SteamUserStats.ClearAchievement(MegaMine);
            SteamUserStats.ClearAchievement(AllOverThePlace);
            SteamUserStats.ClearAchievement(Caster);
            SteamUserStats.ClearAchievement(CloseCall);
            SteamUserStats.ClearAchievement(FinancialAnxiety);
            SteamUserStats.ClearAchievement(Ailurophile);
            SteamUserStats.ClearAchievement(IceCool);
            SteamUserStats.ClearAchievement(CollateralDamage);
            SteamUserStats.ClearAchievement(SafetyHazard);
            SteamUserStats.ClearAchievement(TurretArray);
            SteamUserStats.ClearAchievement(DroneArmy);
            SteamUserStats.ClearAchievement(Fireworks);
            SteamUserStats.ClearAchievement(DeckedOut);
            SteamUserStats.ClearAchievement(Ratatatata);
            SteamUserStats.ClearAchievement(Enraged);
            SteamUserStats.ClearAchievement(Enraged);
            SteamUserStats.ClearAchievement(WhoIsTheHorrorNow);
            SteamUserStats.ClearAchievement(WhoNeedsMaths);
            SteamUserStats.ClearAchievement(Checkmate);
            SteamUserStats.ClearAchievement(Fundamentals);
            SteamUserStats.ClearAchievement(Principles);
            SteamUserStats.ClearAchievement(Aggression);
            SteamUserStats.ClearAchievement(Miscalculation);
            SteamUserStats.ClearAchievement(Driven);
            SteamUserStats.ClearAchievement(Grifter);
            SteamUserStats.ClearAchievement(FixerUpper);
            SteamUserStats.ClearAchievement(Precious);
            SteamUserStats.ClearAchievement(DEPTH_1);
            SteamUserStats.ClearAchievement(DEPTH_3);
            SteamUserStats.ClearAchievement(DEPTH_8);
            SteamUserStats.StoreStats();
        }
    }

    private void GameManagerOnHeatChanged(object sender, System.EventArgs e)
    {
        // Casts the sender to BaseUnit, so the event has to come from a unit. A heat of -15
        // unlocks the achievement, while -14 does not.
        if (((BaseUnit)sender).currentHeat <= -15)
        {
            UnlockAchievement(IceCool);
        }
    }

    private void GameManagerOnOnBattleReady(object sender, System.EventArgs e)
    {
        var gameManager = ReferenceManager.instance.gameManager;
        var playerManager = ReferenceManager.instance.playerManager;
        // All three conditions must hold at battle start: act 3, a boss sector, and at least 1000
        // credit.
        if (gameManager.actNum == 3 && gameManager.sectorData.mapPointType == WarmholeManager.MapPointType.Boss && playerManager.getCredit() >= 1000)
        {
            UnlockAchievement(FinancialAnxiety);
        }
    }

    private void GameManagerOnOnWin(object sender, System.EventArgs e)
    {
        var gameManager = ReferenceManager.instance.gameManager;
        // Only ships with a payload are checked, and their flags are read at the moment the win is
        // reported.
        var didPlayerStatisFieldDuringEncounter = false;
        // Starts true and becomes false if any checked ship has tookArmorDamage set. Despite its
        // name, it stays true only when no ship reports armor damage, and it also stays true when
        // there are no ships.
        var didPlayerTakeArmorDamageDuringEncounter = true;
        foreach (var shipUnit in gameManager.cellGridManager.GetPlayerShipUnitsWithPayload())
        {
            if (shipUnit.statisFieldEnabled)
            {
                didPlayerStatisFieldDuringEncounter = true;
            }

            if (shipUnit.tookArmorDamage)
            {
                didPlayerTakeArmorDamageDuringEncounter = false;
            }
        }

        if (didPlayerStatisFieldDuringEncounter)
        {
            UnlockAchievement(CloseCall);
        }

        if (didPlayerTakeArmorDamageDuringEncounter && gameManager.sectorData.mapPointType == WarmholeManager.MapPointType.Boss)
        {
            UnlockAchievement(WhoIsTheHorrorNow);
        }

        if (didPlayerTakeArmorDamageDuringEncounter && gameManager.sectorData.mapPointType == WarmholeManager.MapPointType.Rift)
        {
            UnlockAchievement(Enraged);
        }

        // These boss checks compare against the boss value loaded from save data, not against the
        // units on the field.
        if (gameManager.sectorData.mapPointType == WarmholeManager.MapPointType.Boss && boss == BossSelectionManager.Boss.NonEuclidean)
        {
            UnlockAchievement(WhoNeedsMaths);
        }

        if (gameManager.sectorData.mapPointType == WarmholeManager.MapPointType.Boss && boss == BossSelectionManager.Boss.GalacticBrain)
        {
            UnlockAchievement(Checkmate);
        }
    }

    public void RadioactiveCloudAdded()
    {
        var cellCount = ReferenceManager.instance.cellGrid.Cells.Count;
        // The float cast avoids integer division, which would give 0. For example, 70 poisoned
        // cells out of 100 gives 0.7 and unlocks, while 69 does not.
        if (ReferenceManager.instance.cellGrid.PoisonMist.Count / (float)cellCount >= 0.7f)
        {
            UnlockAchievement(SafetyHazard);
        }
    }

    public void TriggerRatatata()
    {
        UnlockAchievement(Ratatatata);
    }

    public void TriggerDeadByOverHeat()
    {
        UnlockAchievement(Miscalculation);
    }

    public void TriggerOverHeat20()
    {
        UnlockAchievement(Aggression);
    }

    public void TriggerPrecious()
    {
        UnlockAchievement(Precious);
    }

    public void TriggerDeadByKnockBack()
    {
        UnlockAchievement(CollateralDamage);
    }

    public void TriggerBoundCorpse()
    {
        // Only counts when playing Bound.
        if (ReferenceManager.instance.playerManager.characterType != PlayerManager.CharacterType.Bound)
        {
            return;
        }
        // Kept in a Lua variable rather than a field, so ResetRunStats does not clear it. The
        // 200th counted corpse unlocks the achievement.
        var corspseCountForBound = PixelCrushers.DialogueSystem.DialogueLua.GetVariable("ach_bound_corpse", 0);
        corspseCountForBound++;
        PixelCrushers.DialogueSystem.DialogueLua.SetVariable("ach_bound_corpse", corspseCountForBound);
        if (corspseCountForBound >= 200)
        {
            UnlockAchievement(Driven);
        }
    }

    public void PetTheCat()
    {
        var catPet = PixelCrushers.DialogueSystem.DialogueLua.GetVariable("ach_pet_cat", 0);
        catPet++;
        PixelCrushers.DialogueSystem.DialogueLua.SetVariable("ach_pet_cat", catPet);
        // The fifth pet unlocks the achievement.
        if (catPet >= 5)
        {
            UnlockAchievement(Ailurophile);
        }
    }

    private void GameManagerOnOnCardPlayed(object sender, System.EventArgs e)
    {
        // Assumes every OnCardPlayed event carries CardPlayedArgs, because the cast throws
        // otherwise.
        var args = (CardPlayedArgs)e;


        var ritualCount = DialogueLua.GetVariable("ach_rituals_played", 0);
        if (args.card != null && args.card.GetCardFaction() == Card.CardFaction.RITUAL)
        {
            ritualCount++;
        }

        // Written back on every card play, even when the count did not change. Once the count
        // reaches 40, every later card play repeats the unlock, and UnlockAchievement skips it.
        DialogueLua.SetVariable("ach_rituals_played", ritualCount);
        if (ritualCount >= 40)
        {
            UnlockAchievement(Caster);
        }
    }

    private void OnDestroy()
    {
        var gameManager = ReferenceManager.instance.gameManager;
        if (gameManager != null)
        {
            gameManager.OnUnitDestroyed -= GameManagerOnOnUnitDestroyed;
        }
    }

    public void TriggerSiloUnlockedAchievement()
    {
        UnlockAchievement(SiloUnlocked);
    }

    public void TriggerBoundUnlockedAchievement()
    {
        UnlockAchievement(BoundUnlocked);
    }

    public void TriggerEchoUnlockedAchievement()
    {
        UnlockAchievement(EchoUnlocked);
    }

    public void TriggerSeveredUnlockedAchievement()
    {
        UnlockAchievement(SeveredUnlocked);
    }

    public void TriggerWinAchievements(PlayerManager.CharacterType characterType, bool fullWin)
    {
        // Grants the plain or full-win achievement for the character that won. Any other character
        // type grants nothing here.
        switch (characterType)
        {
            case PlayerManager.CharacterType.Lucid:
                UnlockAchievement(fullWin ? LucidFullWin : LucidWin);
                break;
            case PlayerManager.CharacterType.Silo:
                UnlockAchievement(fullWin ? SiloFullWin : SiloWin);
                break;
            case PlayerManager.CharacterType.Bound:
                UnlockAchievement(fullWin ? BoundFullWin : BoundWin);
                break;
            case PlayerManager.CharacterType.Echo:
                UnlockAchievement(fullWin ? EchoFullWin : EchoWin);
                break;
            case PlayerManager.CharacterType.Severed:
                UnlockAchievement(fullWin ? SeveredFullWin : SeveredWin);
                break;
        }
        
        // The deck and ship checks run on every win, full or not.
        CheckFundamentalsAchievement();
        CheckPrinciplesAchievement();

        // A full win also grants the plain win, and only a full win can grant the depth
        // achievements.
        if (fullWin)
        {
            switch (characterType)
            {
                case PlayerManager.CharacterType.Lucid:
                    UnlockAchievement(LucidWin);
                    break;
                case PlayerManager.CharacterType.Silo:
                    UnlockAchievement(SiloWin);
                    break;
                case PlayerManager.CharacterType.Bound:
                    UnlockAchievement(BoundWin);
                    break;
                case PlayerManager.CharacterType.Echo:
                    UnlockAchievement(EchoWin);
                    break;
                case PlayerManager.CharacterType.Severed:
                    UnlockAchievement(SeveredWin);
                    break;
            }

            CheckDepthAchievements();
        }

        // This only reads the five Lua win counters. Whether the current win counts depends on
        // those counters being updated before this method is called.
        if (DidAllCharactersWin())
        {
            UnlockAchievement(AllFullWin);
        }
    }

    private void CheckDepthAchievements()
    {
        var difficultyMods = ReferenceManager.instance.difficultyModManager;
        // Skipped when there is no difficulty mod manager or easy mode is on. The thresholds are
        // cumulative: for example, 3 mods unlock DEPTH_1 and DEPTH_3, but not DEPTH_8.
        if (difficultyMods != null && !difficultyMods.isEasyModeEnabled())
        {
            if (difficultyMods.difficultyMods.Count >= 1)
            {
                UnlockAchievement(DEPTH_1);
            }

            if (difficultyMods.difficultyMods.Count >= 3)
            {
                UnlockAchievement(DEPTH_3);
            }

            if (difficultyMods.difficultyMods.Count >= 8)
            {
                UnlockAchievement(DEPTH_8);
            }
        }
    }

    private void CheckPrinciplesAchievement()
    {
        var hasAllround = false;
        var hasAssault = false;
        var hasFighter = false;
        // Only Lucid can earn this. It needs all three ship internal IDs among the player's ships
        // at the moment of the win.
        if (ReferenceManager.instance.playerManager.characterType == PlayerManager.CharacterType.Lucid)
        {
            foreach (var playerShipUnit in ReferenceManager.instance.cellGrid.GetPlayerShipUnits())
            {
                if (playerShipUnit.getInternalID() == "allroundship")
                {
                    hasAllround = true;
                }
                
                if (playerShipUnit.getInternalID() == "assaultship")
                {
                    hasAssault = true;
                }
            
                if (playerShipUnit.getInternalID() == "fightership")
                {
                    hasFighter = true;
                }
            }
        }

        if (hasAllround && hasAssault && hasFighter)
        {
            UnlockAchievement(Principles);
        }
    }

    private void CheckFundamentalsAchievement()
    {
        var playerManager = ReferenceManager.instance.playerManager;
        var cardManager = ReferenceManager.instance.cardManager;
        var playerStartedWithDefaultDeck = false;
        var defaultDeck = new List<CardData>();
        // If the character type matches no case, defaultDeck stays empty, the comparison below
        // finds nothing to fail on, and the achievement unlocks.
        switch (playerManager.characterType)
        {
            case PlayerManager.CharacterType.Lucid:
                defaultDeck = cardManager.defaultDeck;
                break;
            case PlayerManager.CharacterType.Silo:
                defaultDeck = cardManager.siloDefaultDeck;
                break;
            case PlayerManager.CharacterType.Bound:
                defaultDeck = cardManager.boundDefaultDeck;
                break;
            case PlayerManager.CharacterType.Echo:
                defaultDeck = cardManager.echoDefaultDeck;
                break;
            case PlayerManager.CharacterType.Severed:
                defaultDeck = cardManager.severedDefaultDeck;
                break;
        }


        // Counts copies per card. The default deck is keyed by the CardData asset name and the
        // player's deck by internal ID, so the check depends on those two strings matching.
        Dictionary<string, int> defaultDeckDict = new Dictionary<string, int>();
        foreach (var card in defaultDeck)
        {
            if (defaultDeckDict.ContainsKey(card.name))
            {
                defaultDeckDict[card.name] += 1;
            }
            else
            {
                defaultDeckDict.Add(card.name, 1);
            }
        }

        Dictionary<string, int> playerDeckDict = new Dictionary<string, int>();
        foreach (var card in cardManager.initialDeck)
        {
            if (playerDeckDict.ContainsKey(card.getInternalID()))
            {
                playerDeckDict[card.getInternalID()] += 1;
            }
            else
            {
                playerDeckDict.Add(card.getInternalID(), 1);
            }
        }

        // Passes when the initial deck holds at least as many copies of every default card, and
        // extra cards are allowed. For example, a default deck of 4 X passes against 4 X plus 2 Y,
        // but fails against 3 X.
        playerStartedWithDefaultDeck = true;
        foreach (var playerDeckItem in defaultDeckDict)
        {
            if (playerDeckDict.ContainsKey(playerDeckItem.Key))
            {
                if (playerDeckItem.Value > playerDeckDict[playerDeckItem.Key])
                {
                    playerStartedWithDefaultDeck = false;
                }
            }
            else
            {
                playerStartedWithDefaultDeck = false;
            }
        }

        if (playerStartedWithDefaultDeck)
        {
            UnlockAchievement(Fundamentals);
        }
    }

    private bool DidAllCharactersWin()
    {
        var lucidWins = DialogueLua.GetVariable("lucid_full_runs_won", 0);
        var siloWins = DialogueLua.GetVariable("silo_full_runs_won", 0);
        var boundWins = DialogueLua.GetVariable("bound_full_runs_won", 0);
        var echoWins = DialogueLua.GetVariable("echo_full_runs_won", 0);
        var severedWins = DialogueLua.GetVariable("severed_full_runs_won", 0);

        return lucidWins > 0 && siloWins > 0 && boundWins > 0 && echoWins > 0 && severedWins > 0;
    }

    public void TriggerDeckedOutAchievement()
    {
        UnlockAchievement(DeckedOut);
    }

    public void TriggerFireworkAchievement()
    {
        missiles = missiles + 1;
        if (missiles >= 40)
        {
            UnlockAchievement(Fireworks);
        }
    }

    public void TriggerDroneArmyAchievement(int stacks)
    {
        // Adds stacks rather than 1, so three calls with 10 stacks reach the threshold of 30.
        drones = drones + stacks;
        if (drones >= 30)
        {
            UnlockAchievement(DroneArmy);
        }
    }

    public void TriggerTurretArrayAchievement()
    {
        turretDeployed = turretDeployed + 1;
        if (turretDeployed >= 50)
        {
            UnlockAchievement(TurretArray);
        }
    }

    public void TriggerFixerUpperAchievement()
    {
        // Only counts when playing Echo. The 50th fix unlocks the achievement.
        if (ReferenceManager.instance.playerManager.characterType != PlayerManager.CharacterType.Echo)
        {
            return;
        }
        malfunctionsFixed = malfunctionsFixed + 1;
        if (malfunctionsFixed >= 50)
        {
            UnlockAchievement(FixerUpper);
        }
    }

    public void TriggerGrifterAchievement()
    {
        scams = scams + 1;
        if (scams >= 3)
        {
            UnlockAchievement(Grifter);
        }
    }

    public void TriggerAllOverThePlaceAchievement()
    {
        // The 30th card teleport unlocks the achievement. Because the counter is saved, it can
        // span sessions.
        var cardMoves = teleportFromCardCounter + 1;
        teleportFromCardCounter = cardMoves;
        if (cardMoves >= 30)
        {
            UnlockAchievement(AllOverThePlace);
        }
    }

    public void TriggerMegaMineAchievement()
    {
        UnlockAchievement(MegaMine);
    }

    private void GameManagerOnOnUnitDestroyed(object sender, AttackEventArgs e)
    {
        var unit = (Unit)sender;
        var playerNumber = unit.PlayerNumber;
    }

    public void OnEnable()
    {
        // While the component is disabled the reference is null, so callers have to check it
        // before calling Trigger methods.
        ReferenceManager.instance.achievementManager = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.achievementManager = null;
    }

    public void UnlockAchievement(string achievementName)
    {
        if (SteamManager.Initialized)
        {
            // Reads Steam's current state first, so SetAchievement and StoreStats run only once
            // per achievement even though thresholds are rechecked on later events.
            SteamUserStats.GetAchievement(achievementName, out bool alreadyUnlocked);
            if (!alreadyUnlocked)
            {
                SteamUserStats.SetAchievement(achievementName);
                SteamUserStats.StoreStats();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void LoadData(GameData data)
    {
        this.teleportFromCardCounter = data.teleportFromCardCounter;
        this.malfunctionsFixed = data.malfunctionsFixed;
        this.turretDeployed = data.turretDeployed;
        this.boss = data.bossForAct;
        this.scams = data.scams;
    }

    public void SaveData(GameData data)
    {
        data.teleportFromCardCounter = this.teleportFromCardCounter;
        data.turretDeployed = this.turretDeployed;
        data.malfunctionsFixed = this.malfunctionsFixed;
        data.scams = this.scams;
    }

    public int LoadPriority()
    {
        // Returns the same priority value as ActManager.
        return 0;
    }
}
