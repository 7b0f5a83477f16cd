/*
 * Starts a new run for one of five characters, each through its own public method. Every method
 * resets the save with NewGame, adds the character's starting ships, seeds RandomManager, builds
 * three dice, sets the character type and base stats, and sets up the starting deck. It then
 * applies one or two named battle mods, picks the act 1 boss, saves, and loads the act screen.
 * Only the Sarge run can enter a tutorial mode, chosen from a Dialogue System variable, which
 * fixes the seed and the dice. The methods differ in ship sources, starting credit, cards drawn
 * and mods.
 */
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using static Card;
using static PlayerManager;

public class RunInitManager : MonoBehaviour
{
    public DataPersistenceManager dpManager;
    public CardManager cardManager;
    public PlayerManager playerManager;
    public ShipManager shipManager;
    public BossSelectionManager bossSelectionManager;
    public NavigationManager navigationManager;
    public DiceManager diceManager;
    public BattleModManager battleModManager;

    /// <summary>
    /// Private and only read in sargeNewGame. Setting it false makes that method always take the
    /// non-tutorial branch, whatever finished_tut holds.
    /// </summary>
    private bool tutorialAllowed = true;

    public List<CardFaction> defaultFactions;
    public List<CardFaction> availableFactions;

    void Start()
    {
        dpManager = DataPersistenceManager.instance;
        navigationManager = NavigationManager.instance;
    }

    public void sargeNewGame()
    {
        dpManager.NewGame();
        // Ships are added right after NewGame and before the tutorial check, so both branches
        // start with the same three ships from addShips.
        addShips();
        var dices = new List<Dice>();

        // The tutorial runs only when the Dialogue System variable finished_tut is false and
        // tutorialAllowed is true. It seeds RandomManager with the fixed value 42 rather than a
        // random seed and marks every tutorial step as not yet had. It also resets the dialogue
        // run counter and the first-reward flags, and gives the fixed dice arguments 3, 2 and 2.
        if (!DialogueLua.GetVariable("finished_tut").asBool && tutorialAllowed)
        {
            RandomManager.instance.init(42);
            TutorialData tutorialData = new TutorialData();
            tutorialData.tutorialModeEnabled = true;
            tutorialData.hadCombatTutorial = false;
            tutorialData.hadDiceTutorial = false;
            tutorialData.hadRitualTutorial = false;
            tutorialData.hadWormholeTutorial = 0;
            playerManager.tutorialMode = tutorialData.tutorialModeEnabled;
            playerManager.tutorialData = tutorialData;
            DialogueLua.SetVariable("sarge_run_number", 0);
            DialogueLua.SetVariable("first_artifact_reward", true);
            DialogueLua.SetVariable("first_ship_reward", true);
            DialogueLua.SetVariable("first_card_reward", true);
            dices.Add(diceManager.createDice(3));
            dices.Add(diceManager.createDice(2));
            dices.Add(diceManager.createDice(2));
        }
        else
        {
            // Outside the tutorial every step is marked as already had, and hadWormholeTutorial is
            // set to 2, against 0 in the tutorial branch.
            TutorialData tutorialData = new TutorialData();
            tutorialData.tutorialModeEnabled = false;
            tutorialData.hadCombatTutorial = true;
            tutorialData.hadDiceTutorial = true;
            tutorialData.hadRitualTutorial = true;
            tutorialData.hadWormholeTutorial = 2;
            playerManager.tutorialMode = tutorialData.tutorialModeEnabled;
            playerManager.tutorialData = tutorialData;
            // Unity's integer Random.Range excludes the upper bound, so the seed lies between 0
            // and 99999. The dice are then drawn from RandomManager's own generator after it is
            // seeded, with the second die's argument offset by one from the first and third.
            RandomManager.instance.init(Random.Range(0, 100000));
            dices.Add(diceManager.createDice(RandomManager.instance.gmRandom.Next(1, 3)));
            dices.Add(diceManager.createDice(1 + RandomManager.instance.gmRandom.Next(1, 3)));
            dices.Add(diceManager.createDice(RandomManager.instance.gmRandom.Next(1, 3)));
        }

        // These starting values are shared by the tutorial and normal branches: five cards drawn,
        // five shards, five base energy and 75 credit.
        playerManager.characterType = CharacterType.Lucid;
        playerManager.UpdateCharacterTotalStats();
        cardManager.intializeDefaultDeck();
        playerManager.numberOfCardsDraw = 5;
        playerManager.SetStartingShards(5);
        playerManager.setBaseEnergy(5);
        playerManager.credit = 75;
        diceManager.dices = dices;
        battleModManager.addMod("perseverance_sarge");
        bossSelectionManager.selectBossForAct1();
        dpManager.SaveGame();
        NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.ActScreen);
    }

    public void siloNewGame()
    {
        dpManager.NewGame();
        // Looks up the ship prefab named silo instead of taking a prefab by index. The character's
        // default deck is passed explicitly here, while Sarge uses the parameterless call.
        var siloShip = ObjectGeneration.findInList<BaseShip>(shipManager.shipPrefabs, "silo");
        shipManager.addShipDataFromPrefab(siloShip.GetComponent<BaseShip>());
        var dices = new List<Dice>();
        RandomManager.instance.init(Random.Range(0, 100000));
        dices.Add(diceManager.createDice(RandomManager.instance.gmRandom.Next(1, 3)));
        dices.Add(diceManager.createDice(1 + RandomManager.instance.gmRandom.Next(1, 3)));
        dices.Add(diceManager.createDice(RandomManager.instance.gmRandom.Next(1, 3)));
        playerManager.characterType = CharacterType.Silo;
        playerManager.UpdateCharacterTotalStats();
        
        cardManager.intializeDefaultDeck(cardManager.siloDefaultDeck);
        
        playerManager.numberOfCardsDraw = 5;
        playerManager.SetStartingShards(5);
        playerManager.setBaseEnergy(5);
        playerManager.credit = 75;
        diceManager.dices = dices;
        battleModManager.addMod("spacedisplacement_silo");
        bossSelectionManager.selectBossForAct1();
        dpManager.SaveGame();
        NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.ActScreen);

    }

    public void boundNewGame()
    {
        // Here RandomManager is seeded before NewGame, the reverse of the Sarge and Silo order,
        // and the dice below are drawn after the deck is set up.
        RandomManager.instance.init(Random.Range(0, 100000));
        dpManager.NewGame();
        // Needs boundShipPrefabs to hold at least two entries; the first two are added in order.
        shipManager.addShipDataFromPrefab(shipManager.boundShipPrefabs[0].GetComponent<BaseShip>());
        shipManager.addShipDataFromPrefab(shipManager.boundShipPrefabs[1].GetComponent<BaseShip>());
        playerManager.characterType = CharacterType.Bound;
        playerManager.UpdateCharacterTotalStats();
        cardManager.intializeDefaultDeck(cardManager.boundDefaultDeck);
        playerManager.numberOfCardsDraw = 5;
        playerManager.SetStartingShards(5);
        playerManager.setBaseEnergy(5);
        // Bound is the only character here that starts with negative credit, -50.
        playerManager.credit = -50;
        var dices = new List<Dice>();
        dices.Add(diceManager.createDice(RandomManager.instance.gmRandom.Next(1, 3)));
        dices.Add(diceManager.createDice(1 + RandomManager.instance.gmRandom.Next(1, 3)));
        dices.Add(diceManager.createDice(RandomManager.instance.gmRandom.Next(1, 3)));
        diceManager.dices = dices;
        battleModManager.addMod("binding_agreement");
        battleModManager.addMod("necromancer");
        bossSelectionManager.selectBossForAct1();
        dpManager.SaveGame();
        NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.ActScreen);
    }
    public void echoNewGame()
    {
        RandomManager.instance.init(Random.Range(0, 100000));
        dpManager.NewGame();
        shipManager.addShipDataFromPrefab(shipManager.echoShipPrefabs[0].GetComponent<BaseShip>());
        shipManager.addShipDataFromPrefab(shipManager.echoShipPrefabs[1].GetComponent<BaseShip>());
        shipManager.addShipDataFromPrefab(shipManager.echoShipPrefabs[2].GetComponent<BaseShip>());
        playerManager.characterType = CharacterType.Echo;
        playerManager.UpdateCharacterTotalStats();
        cardManager.intializeDefaultDeck(cardManager.echoDefaultDeck);
        // Echo draws four cards, while the other characters draw five.
        playerManager.numberOfCardsDraw = 4;
        playerManager.SetStartingShards(5);
        playerManager.setBaseEnergy(5);
        playerManager.credit = 75;
        var dices = new List<Dice>();
        dices.Add(diceManager.createDice(RandomManager.instance.gmRandom.Next(1, 3)));
        dices.Add(diceManager.createDice(1 + RandomManager.instance.gmRandom.Next(1, 3)));
        dices.Add(diceManager.createDice(RandomManager.instance.gmRandom.Next(1, 3)));
        diceManager.dices = dices;
        battleModManager.addMod("echo_proxima_bm");
        battleModManager.addMod("echo_engineer_proxima_bm");
        bossSelectionManager.selectBossForAct1();
        dpManager.SaveGame();
        NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.ActScreen);
    }
    
    public void severedNewGame()
    {
        RandomManager.instance.init(Random.Range(0, 100000));
        dpManager.NewGame();
        // Severed gets the first three entries of its own prefab list plus the shared prefab found
        // by the name payload, four ships in all.
        shipManager.addShipDataFromPrefab(shipManager.severedShipPrefabs[0].GetComponent<BaseShip>());
        shipManager.addShipDataFromPrefab(shipManager.severedShipPrefabs[1].GetComponent<BaseShip>());
        shipManager.addShipDataFromPrefab(shipManager.severedShipPrefabs[2].GetComponent<BaseShip>());
        var payload = ObjectGeneration.findInList<BaseShip>(shipManager.shipPrefabs, "payload");
        shipManager.addShipDataFromPrefab(payload.GetComponent<BaseShip>());
        playerManager.characterType = CharacterType.Severed;
        playerManager.UpdateCharacterTotalStats();
        cardManager.intializeDefaultDeck(cardManager.severedDefaultDeck);
        playerManager.numberOfCardsDraw = 5;
        playerManager.SetStartingShards(5);
        playerManager.setBaseEnergy(5);
        playerManager.credit = 75;
        var dices = new List<Dice>();
        dices.Add(diceManager.createDice(RandomManager.instance.gmRandom.Next(1, 3)));
        dices.Add(diceManager.createDice(1 + RandomManager.instance.gmRandom.Next(1, 3)));
        dices.Add(diceManager.createDice(RandomManager.instance.gmRandom.Next(1, 3)));
        diceManager.dices = dices;
        battleModManager.addMod("severedconnection_severed");
        bossSelectionManager.selectBossForAct1();
        dpManager.SaveGame();
        NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.ActScreen);
    }

    /// <summary>
    /// Loads the same act screen the new-game methods end on, without touching save data.
    /// </summary>
    public void OnConversationEnd()
    {
        NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.ActScreen);
    }


    /// <summary>
    /// Adds the first three entries of shipPrefabs in order, so the list needs at least three
    /// entries. Only sargeNewGame calls this here.
    /// </summary>
    public void addShips()
    {
        shipManager.addShipDataFromPrefab(shipManager.shipPrefabs[0].GetComponent<BaseShip>());
        shipManager.addShipDataFromPrefab(shipManager.shipPrefabs[1].GetComponent<BaseShip>());
        shipManager.addShipDataFromPrefab(shipManager.shipPrefabs[2].GetComponent<BaseShip>());
    }

    void Update()
    {
        
    }
}
