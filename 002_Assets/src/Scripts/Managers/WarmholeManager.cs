/*
 * Builds the next choice of destination in a run, shows each option as a clickable panel and loads
 * the scene for the one the player picks. Two seconds after Start, makeSelection chooses the kind
 * of offer from the player's shard count: two encounter options while shards remain, then a card
 * and ship store pair, then a single boss. Encounter generation shares pacing counters for stores,
 * rifts and random encounters, plus a reward-weight list whose entries are zeroed once offered.
 * Clicking a panel spends a shard, raises WormholeChoiceSelected and runs a timed transition. The
 * chosen sector and the counters move through LoadData and SaveData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Display name, selection weight and target scene for one map point type, as stored in
/// pointsMapping.
/// </summary>
public struct MapPointDetails {
    public string name;
    public float probability;
    public NavigationManager.SceneEnums scene;

    public MapPointDetails (string name, float probability, NavigationManager.SceneEnums scene){
        this.name = name; this.probability = probability; this.scene = scene;
    }
}

/// <summary>
/// Event payload holding the sectors that were offered and the id of the clicked panel.
/// </summary>
public class WormholeChoicesEventArgs : EventArgs
{
    public List<SectorData> Sectors;
    public int SelectedIndex;

    public WormholeChoicesEventArgs(List<SectorData> sectors, int selectedIndex)
    {
        this.Sectors = sectors;
        this.SelectedIndex = selectedIndex;
    }
}

public class WarmholeManager : MonoBehaviour, IDataPersistence
{
    public enum MapPointType {Start, Normal, Rift, RandomEncounter, CardStore, ShipStore, Exit, ArtifactStore, ResearchCenter, Boss, Toll}

    public DataPersistenceManager dataPersistenceManager;
    public PlayerManager playerManager;
    public NavigationManager navigationManager;
    public CardManager cardManager;
    public GameObject sectorParametersViewPrefab;
    public GameObject sectorsContainer;
    public PanelDrop sectorPanelDrop;
    public SectorData sectorData;
    public List<GameObject> anchors;
    /// <summary>
    /// Counts the panels placed so far and indexes anchors. Nothing in this class resets it, so one
    /// instance can place at most anchors.Count panels.
    /// </summary>
    private int sectorChoicesAdded;
    private List<SectorData> sectorDatas;

    /// <summary>
    /// Encounter rounds since a store was offered. evalIsFacility forces a store once this reaches
    /// 4, and makeSelection zeroes it when the pre-boss shop appears.
    /// </summary>
    private int turnsSinceFacilities = 0;
    /// <summary>
    /// Set the first time the shard count reaches zero, so the next zero-shard selection offers the
    /// boss instead of the shops again. Stored in GameData.
    /// </summary>
    private bool preBossShop = false;
    public List<MapPointType> facilityTypes = new()
    {
        MapPointType.CardStore, 
        MapPointType.ShipStore, 
        MapPointType.ArtifactStore,
        MapPointType.ResearchCenter,
    };
    private int facilitiesSeen = 0;

    /// <summary>
    /// turnsSinceRift counts encounter options built without a rift. riftsSeen lowers the random
    /// rift chance by 10 points per rift.
    /// </summary>
    private int turnsSinceRift = 0;
    private int riftsSeen = 0;

    //will be assigned from data persistence
    private bool generateFacilities;
    /// <summary>
    /// Reset when the chosen sector has a random encounter before or after it, and incremented
    /// otherwise. generateEncounter forces a random encounter once this reaches 2.
    /// </summary>
    public int numberOfTurnsSinceRandomEncouter = 0;

    /// <summary>
    /// Maps each point type to its label, weight and scene. sectorSelectedSeq looks up the scene
    /// here, so any type it loads must have an entry.
    /// </summary>
    public static Dictionary<MapPointType, MapPointDetails> pointsMapping = new() {
        {MapPointType.Start, new("Start", 0, NavigationManager.SceneEnums.WormholeChoices )},
        {MapPointType.Normal, new ("Encounter", 0.6f, NavigationManager.SceneEnums.Battle )},
        {MapPointType.Rift, new("Rift", 0, NavigationManager.SceneEnums.Battle )},
        {MapPointType.RandomEncounter, new ("Unknown", 0.4f, NavigationManager.SceneEnums.RandomEncounter )},
        {MapPointType.CardStore, new ("Card Store", 0, NavigationManager.SceneEnums.CardStore )},
        {MapPointType.ShipStore, new ("Ship Store", 0, NavigationManager.SceneEnums.ShipStore )},
        {MapPointType.Exit, new ("Exit", 0, NavigationManager.SceneEnums.WormholeChoices )},
        {MapPointType.ArtifactStore, new ("Artifact Store", 0, NavigationManager.SceneEnums.WormholeChoices )},
        {MapPointType.ResearchCenter, new ("Research Center", 0, NavigationManager.SceneEnums.ResearchCenter )},
        {MapPointType.Boss, new ("Boss", 0, NavigationManager.SceneEnums.BossReveal )},
    };

    public Sprite shipStoreIcon;
    public Sprite cardStoreIcon;
    public Sprite researchStoreIcon;
    public PanelDrop selectionPanel;
    public Animator backgroundAnim;
    private List<SectorData> sectors;

    /// <summary>
    /// When set, Start runs simulate instead of the delayed makeSelection.
    /// </summary>
    public bool simulateRun = false;

    /// <summary>
    /// Only its count is read here, in evalIsRiftFight. LoadData replaces it with a copy of the
    /// saved list.
    /// </summary>
    public List<int> actTimeLine = new();

    /// <summary>
    /// Reward weights by index: 0 credit, 1 reduced corruption, 2 dice, 3 artifact, 4 ritual card,
    /// 5 rare card, 6 ship repair. These indexes match the switch in generateEncounter.
    /// </summary>
    private List<float> rewardProb = new();
    private List<SectorParametersView> sectorContainers = new();
    public EventHandler<WormholeChoicesEventArgs> WormholeChoiceSelected;

    void Start()
    {
        dataPersistenceManager = DataPersistenceManager.instance;
        navigationManager = NavigationManager.instance;
        cardManager = ReferenceManager.instance.cardManager;

        if(!simulateRun)
        {
            // Invoke calls the method by its name string, so renaming makeSelection would stop
            // this call without any compile error.
            Invoke("makeSelection", 2.0f);
        }
        else
        {
            simulate();
        }
    }

    /// <summary>
    /// Registers this instance in ReferenceManager while it is enabled, and OnDisable clears it.
    /// </summary>
    public void OnEnable()
    {
        ReferenceManager.instance.wormholeManager = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.wormholeManager = null;
    }

    /// <summary>
    /// The early returns make turnsSinceFacilities alone decide the result: false for 0 to 3, true
    /// for 4 or more. For example, after four encounter rounds without a store, the next slot
    /// becomes a store. The roll still consumes one value from gmRandom.
    /// </summary>
    public bool evalIsFacility()
    {
        int prob = RandomManager.instance.gmRandom.Next(0, 100);

        int probabilityWithSeen = Mathf.Clamp(5 + 15 * turnsSinceFacilities - 10 * facilitiesSeen, 1, 100);

        if(turnsSinceFacilities <= 1)
        {
            return false;
        }

        if(turnsSinceFacilities < 4)
        {
            return false;
        }

        if (turnsSinceFacilities >= 4)
        {
            return true;
        }

        return prob <= probabilityWithSeen;
    }

    /// <summary>
    /// With shards left, two encounter options are built. At zero shards, the first call offers the
    /// card and ship stores and sets preBossShop, and the next call offers the boss.
    /// </summary>
    public void makeSelection()
    {
        if (playerManager.getShardsNum() == 0)
        {
            if (!preBossShop)
            {
                preBossShop = true;
                generateFacilitiesOptions();
                generateFacilities = false;
                turnsSinceFacilities = 0;
            }
            else
            {
                generateBossOption();
            }
        }
        else
        {
            generateEncounterOptions();
        }
    }

    /// <summary>
    /// Runs nine rounds (i from 0 to 8) back to back and removes a shard after each one. The
    /// facility and rift counters are zeroed first.
    /// </summary>
    public void simulate()
    {
        playerManager.resetShard(1);
        this.turnsSinceFacilities = 0;
        this.facilitiesSeen = 0;

        this.turnsSinceRift = 0;
        this.riftsSeen = 0;

        for (int i = 0; i <= 8; i++)
        {
            this.makeSelection();
            playerManager.removeShard(1);
        }
    }

   

    /// <summary>
    /// Offers one boss sector tagged with one random rewardable faction. The loop keeps drawing
    /// until the list holds one faction, so getRewardableCardFactions must return at least one.
    /// </summary>
    public void generateBossOption()
    {
        sectors = new List<SectorData>();

        SectorData sector1 = new SectorData();
        sector1.mapPointType = MapPointType.Boss;

        List<Card.CardFaction> validFactions = cardManager.getRewardableCardFactions();
        do
        {
            Card.CardFaction faction = validFactions[RandomManager.instance.gmRandom.Next(0, validFactions.Count)];

            if (!sector1.factions.Contains(faction))
            {
                sector1.factions.Add(faction);
            }
        } while (sector1.factions.Count < 1);

        

        sectors.Add(sector1);

        addSectorContainer(sector1, 0);
    }

    /// <summary>
    /// The pre-boss shop is a card store on the left and a ship store on the right.
    /// </summary>
    public void generateFacilitiesOptions()
    {
        sectors = new List<SectorData>();

        SectorData sector1 = new SectorData();
        sector1.mapPointType = MapPointType.CardStore;
        sectors.Add(sector1);
        addSectorContainer(sector1, 0);


        SectorData sector2 = new SectorData();
        sectors.Add(sector2);
        sector2.mapPointType = MapPointType.ShipStore;
        addSectorContainer(sector2, 1);
    }

    public void generateEncounterOptions()
    {
        // threshold grows as shards run out: 6 shards give 0, 3 give 50 and 1 gives about 83. Ship
        // repair keeps a weight only when threshold is at least 35, which means 3 or fewer shards
        // (4 shards give about 33).
        float threshold = (1 - playerManager.getShardsNum() / 6f) * 100;
        int norecoveryMultiplier = 0;
        if(threshold >= 35)
        {
            norecoveryMultiplier = 1;
        }

        // threshold raises the floor of the last four weights. At 3 shards the weights are 70, 50,
        // 50 and 50; at 1 shard each is about 83. Reduced corruption starts at 0, so it is not
        // drawn from these weights.
        rewardProb = new()
        {
            100, 0, 100, Mathf.Max(70, threshold), Mathf.Max(50, threshold), Mathf.Max(50, threshold), Mathf.Max(50, threshold) * norecoveryMultiplier
        };

        // Tutorial runs never offer the ritual card reward.
        if(playerManager.tutorialMode == true)
        {
            rewardProb[4] = 0.0f;
        }

        sectors = new List<SectorData>();

        // Two distinct factions are picked by shuffling with random sort keys and keeping the
        // first two. Both options index this list, so at least two factions must remain after
        // COUNTER_HORROR is removed.
        List<Card.CardFaction> validFactions = cardManager.getRewardableCardFactions().ToList();
        validFactions.Remove(Card.CardFaction.COUNTER_HORROR);
        validFactions = validFactions.OrderBy(x => RandomManager.instance.gmRandom.Next(0, 100)).ToList();
        validFactions = validFactions.Take(2).ToList();
        // Act 4 offers two rifts and returns early. The first rift guarantees an artifact and the
        // second gives a ritual card.
        if (playerManager.actNum == 4)
        {
            for (int i = 0; i < 2; i++)
            {
                SectorData sector3 = generateFinalActRift(validFactions[i]);
                sector3.artifactGuaranteed = i == 0;
                sector3.ritualCardReward = i == 1;
                sectors.Add(sector3);
                addSectorContainer(sector3, i);
            }

            return;
        }

        for (int j = 0; j < 2; j++)
        {
            // Zeroing turnsSinceFacilities after a store means the second slot in the same round
            // cannot also be a store. Panels are placed in the order they are added, through
            // sectorChoicesAdded.
            if (evalIsFacility())
            {
                int prob = RandomManager.instance.gmRandom.Next(0, 100);
                if (prob < 50)
                {
                    SectorData sector1 = new SectorData();
                    sector1.mapPointType = MapPointType.CardStore;
                    sectors.Add(sector1);
                    
                    addSectorContainer(sector1, 0);
                }
                else
                {
                    SectorData sector2 = new SectorData();
                    sectors.Add(sector2);
                    sector2.mapPointType = MapPointType.ShipStore;
                    addSectorContainer(sector2, 1);
                }

                turnsSinceFacilities = 0;
            }
            else
            {
                turnsSinceFacilities += 1;

                SectorData sector3 = generateEncounter(validFactions[j]);
                sectors.Add(sector3);

                addSectorContainer(sector3, j);

                // Zeroing the weight of each reward this option carries stops the second option
                // from drawing the same reward. generateEncounter renormalises the remaining
                // weights.
                if (sector3.increasedCredit)
                    rewardProb[0] = 0.0f;
                if (sector3.reducedCorruption)
                    rewardProb[1] = 0.0f;
                if (sector3.diceReward)
                    rewardProb[2] = 0.0f;
                if (sector3.artifactGuaranteed)
                    rewardProb[3] = 0.0f;
                if (sector3.ritualCardReward)
                    rewardProb[4] = 0.0f;
                if (sector3.rareCardReward)
                    rewardProb[5] = 0.0f;
                if (sector3.repairShips)
                    rewardProb[6] = 0.0f;
            }
        }
    }

    /// <summary>
    /// Act 1 never gives a rift while more than 2 shards remain or right after a rift, and forces
    /// one after more than 4 turns if none has been seen. Acts 2 and 3 refuse when actTimeLine is
    /// empty, and force a first rift after more than 2 or more than 1 turns.
    /// </summary>
    public bool evalIsRiftFight()
    {
        if(playerManager.actNum == 1)
        {
            if (playerManager.getShardsNum() > 2 || this.turnsSinceRift == 0)
            {
                return false;
            }

            if(turnsSinceRift > 4 && riftsSeen == 0)
            {
                return true;
            }
        }
        else if(playerManager.actNum == 2)
        {
            if(actTimeLine.Count == 0)
            {
                return false;
            }

            if (turnsSinceRift > 2 && riftsSeen == 0)
            {
                return true;
            }
        }
        else if(playerManager.actNum == 3)
        {
            if (actTimeLine.Count == 0)
            {
                return false;
            }

            if (turnsSinceRift > 1 && riftsSeen == 0)
            {
                return true;
            }
        }

        // Next(1, 100) yields 1 to 99, so the chance is 25/99 with no rifts seen, 15/99 after one,
        // 5/99 after two and zero from three on.
        return RandomManager.instance.gmRandom.Next(1, 100) <= 25 - riftsSeen * 10;
    }


    /// <summary>
    /// Counts as a rift for pacing, always rewards a ship, and repairs ships for the Silo
    /// character.
    /// </summary>
    public SectorData generateFinalActRift(Card.CardFaction faction)
    {
        SectorData sector1 = new SectorData();

        sector1.factions.Add(faction);

        turnsSinceRift = 0;
        riftsSeen += 1;
        sector1.mapPointType = MapPointType.Rift;
        sector1.shipReward = true;

        if(playerManager.characterType == PlayerManager.CharacterType.Silo)
        {
            sector1.repairShips = true;
        }


        return sector1;
    }

    /// <summary>
    /// Builds one encounter option. It first rolls whether a random encounter comes with it, then
    /// makes either a rift or a normal fight with one reward drawn from rewardProb.
    /// </summary>
    public SectorData generateEncounter(Card.CardFaction faction)
    {
        SectorData sector1 = new SectorData();

        //Random Encounter
        int probRE = RandomManager.instance.gmRandom.Next(0, 100);
        // The chance grows 10 points for each turn without a random encounter: probRE (0 to 99)
        // against 40 succeeds 41% of the time, and against 50, 51%. Two or more such turns force
        // one. Before or after the fight is then a 50/50 roll.
        int probabilityWithRandomEncounter = 40 + numberOfTurnsSinceRandomEncouter * 10;
        if (probRE <= probabilityWithRandomEncounter || numberOfTurnsSinceRandomEncouter >= 2)
        {
            int prob = RandomManager.instance.gmRandom.Next(0, 100);
            if (prob >= 50)
            {
                sector1.preRandomEncounter = true;
            }
            else
            {
                sector1.postRandomEncounter = true;
            }
        }

        sector1.factions.Add(faction);

        // A rift rewards a ship and an artifact and resets turnsSinceRift. It does not use
        // rewardProb.
        if (evalIsRiftFight())
        {
            this.turnsSinceRift = 0;
            riftsSeen += 1;
            sector1.mapPointType = MapPointType.Rift;
            sector1.shipReward = true;
            sector1.artifactGuaranteed = true;
            if (playerManager.characterType == PlayerManager.CharacterType.Silo)
            {
                sector1.repairShips = true;
            }
        }
        else
        {
            this.turnsSinceRift += 1;

            sector1.mapPointType = MapPointType.Normal;

            //reward prob normalize and select
            float sum = rewardProb.Sum();
            // Normalises rewardProb in place so the weights PickOne reads sum to 1. For example,
            // [100,0,100,70,50,50,50] sums to 420, giving credit about 0.238.
            for (int i = 0; i < rewardProb.Count; i++)
            {
                rewardProb[i] = rewardProb[i] / sum;
            }
            int prob = PickOne(rewardProb.ToArray());

            switch (prob)
            {
                case 0:
                    sector1.increasedCredit = true;
                    break;
                case 1:
                    sector1.reducedCorruption = true;
                    break;
                case 2:
                    sector1.diceReward = true;
                    break;
                case 3:
                    sector1.artifactGuaranteed = true;
                    // Artifact, rare card and repair rewards hide the faction 40% of the time;
                    // ritual card rewards always hide it.
                    if (RandomManager.instance.gmRandom.NextDouble() < 0.4)
                    {
                        sector1.hiddenFaction = true;
                    }
                    
                    break;
                case 4:
                    sector1.ritualCardReward = true;
                    sector1.hiddenFaction = true;
                    break;
                case 5:
                    sector1.rareCardReward = true;
                    if (RandomManager.instance.gmRandom.NextDouble() < 0.4)
                    {
                        sector1.hiddenFaction = true;
                    }
                    break;
                case 6:
                    sector1.repairShips = true;
                    if (RandomManager.instance.gmRandom.NextDouble() < 0.4)
                    {
                        sector1.hiddenFaction = true;
                    }
                    break;
            }

            // Until the dice tutorial is done, tutorial fights are forced to have a random
            // encounter after the fight and to use the ASTRO_MEGACORP faction.
            if (playerManager.tutorialMode && !playerManager.tutorialData.hadDiceTutorial)
            {
                sector1.preRandomEncounter = false;
                sector1.postRandomEncounter = true;
                sector1.factions = new() { Card.CardFaction.ASTRO_MEGACORP };
            }
        }

        return sector1;
    }

    /// <summary>
    /// Roulette selection: subtracts each weight from a uniform r until r is no longer positive,
    /// then steps back to the last index subtracted. With weights [0.5, 0.3, 0.2] and r = 0.6, r is
    /// 0.1 after index 0 and -0.2 after index 1, so 1 is returned. A zero weight leaves r
    /// unchanged, so the loop passes over it.
    /// </summary>
    public static int PickOne(float[] prob)
    {
        int index = 0;
        double r = RandomManager.instance.gmRandom.NextDouble();

        while (r > 0 && index <= prob.Count() - 1)
        {
            r -= prob[index];
            index++;
        }
        index--;
        return index;
    }

    /// <summary>
    /// Instantiates a panel under the next anchor in order. The first panel gets leftMode and the
    /// second rightMode, and they appear with delays of 0 and 0.3 s. Clicks on the panel are routed
    /// to sectorSelected.
    /// </summary>
    public void addSectorContainer(SectorData sectorParam, int id)
    {
        GameObject go = Instantiate(sectorParametersViewPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        GameObject anchor = anchors[sectorChoicesAdded];
        sectorChoicesAdded += 1;

        if (sectorChoicesAdded == 1)
        {
            go.GetComponent<SectorParametersView>().leftMode = true;
        }

        if (sectorChoicesAdded == 2)
        {
            go.GetComponent<SectorParametersView>().rightMode = true;
        }

        go.transform.SetParent(anchor.transform);
        go.transform.localScale = new Vector3(1, 1, 1);
        go.GetComponent<EnableAfterDelay>().delay = 0.3f * (sectorChoicesAdded - 1);
        go.GetComponent<SectorParametersView>().onSectorClicked += sectorSelected;
        go.GetComponent<SectorParametersView>().sectorData = sectorParam;
        go.GetComponent<SectorParametersView>().factionHidden = sectorParam.hiddenFaction;
        go.GetComponent<RectTransform>().localPosition = Vector3.zero;
        go.GetComponent<SectorParametersView>().addSectorParam(sectorParam, sectorChoicesAdded - 1);

        sectorContainers.Add(go.GetComponent<SectorParametersView>());
    }

    private bool IsCombat(SectorData sectorData)
    {
        return sectorData.mapPointType == MapPointType.Normal || sectorData.mapPointType == MapPointType.Rift;
    }

    /// <summary>
    /// Plays the Clicked trigger on every panel and spends one shard only if any remain, so the
    /// zero-shard shop and boss choices cost nothing. It then updates the random-encounter counter,
    /// raises WormholeChoiceSelected with the clicked panel's id and starts the transition.
    /// </summary>
    public void sectorSelected(object sender, EventArgs e)
    {
        foreach (SectorParametersView parametersView in sectorContainers) {
            parametersView.animator.SetTrigger("Clicked");
        }

        SectorParametersView parameterView = (SectorParametersView)sender;
        sectorData = parameterView.sectorData;

        if (playerManager.getShardsNum() > 0)
        {
            playerManager.removeShard(1);
        }

        if(sectorData.preRandomEncounter || sectorData.postRandomEncounter)
        {
            numberOfTurnsSinceRandomEncouter = 0;
        }
        else
        {
            numberOfTurnsSinceRandomEncouter++;
        }

        WormholeChoiceSelected?.Invoke(this, new WormholeChoicesEventArgs(sectors, parameterView.id));

        // StartCoroutine is called by name, so the coroutine must keep exactly this name.
        StartCoroutine("sectorSelectedSeq");
    }

    /// <summary>
    /// Waits 0.5 s, hides the panel, waits 0.5 s, triggers the background "engage" animation, waits
    /// 2 s, then loads. A random encounter placed before the fight loads first, the Bound character
    /// goes to the toll screen instead of the boss, and any other choice loads its type's scene
    /// from pointsMapping.
    /// </summary>
    IEnumerator sectorSelectedSeq()
    {
        yield return new WaitForSeconds(0.5f);
        selectionPanel.hidePanel();
        yield return new WaitForSeconds(0.5f);
        backgroundAnim.SetTrigger("engage");
        yield return new WaitForSeconds(2f);

        if (sectorData.preRandomEncounter)
        {
            navigationManager.loadEncounter(pointsMapping[MapPointType.RandomEncounter].scene);
        }
        else
        {
            if (playerManager.characterType == PlayerManager.CharacterType.Bound && sectorData.mapPointType == MapPointType.Boss)
            {
                navigationManager.loadEncounter(NavigationManager.SceneEnums.TollScreen);
            }
            else
            {
                navigationManager.loadEncounter(pointsMapping[sectorData.mapPointType].scene);
            }
        }
    }

    /// <summary>
    /// actTimeLine is copied into a new list, so later changes to it here do not alter
    /// data.actTimeLine.
    /// </summary>
    public void LoadData(GameData data)
    {
        this.sectorData = data.sectorData;
        this.turnsSinceFacilities = data.turnsSinceFacilities;
        this.preBossShop = data.preBossShop;
        this.generateFacilities = data.generateFacilities;
        this.numberOfTurnsSinceRandomEncouter = data.numberOfTurnsSinceRandomEncouter;
        this.facilitiesSeen = data.facilitiesSeen;
        this.turnsSinceRift = data.turnsSinceRift;
        this.riftsSeen = data.riftsSeen;
        this.actTimeLine = new List<int>(data.actTimeLine);
    }

    public int LoadPriority()
    {
        return 0;
    }

    /// <summary>
    /// Writes the chosen sector and the pacing counters back into GameData.
    /// </summary>
    public void SaveData(GameData data)
    {
        data.sectorData = this.sectorData;
        data.turnsSinceFacilities = this.turnsSinceFacilities;
        data.preBossShop = this.preBossShop;
        data.generateFacilities = this.generateFacilities;
        data.numberOfTurnsSinceRandomEncouter = this.numberOfTurnsSinceRandomEncouter;
        data.facilitiesSeen = this.facilitiesSeen;
        data.turnsSinceRift = this.turnsSinceRift;
        data.riftsSeen = this.riftsSeen;
    }
}
