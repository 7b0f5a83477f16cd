/*
 * Keeps the player's fleet as a list of ShipData save records and converts it to and from live
 * BaseShip units on the battle grid, display-only ship instances, and ShipDetails objects for the
 * interface. LoadData takes the saved fleet and subscribes to SaveSystem.saveDataApplied, whose
 * handler filters the artifact and ship catalogs down to unlocked prefabs and then raises
 * DataLoaded. In battle mode, Start takes its grid, player and game managers from
 * ReferenceManager, initializes the grid and spawns every saved ship with its artifacts on random
 * spawn cells. SaveData then rebuilds shipData from the units still on the battlefield before
 * writing. Between battles, the other methods edit shipData by list index (damage, repair,
 * upgrades, artifacts) and draw artifact and ship rewards from RandomManager's random streams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.Feedbacks;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;
using static ShipManager;
using TbsFramework.Grid;
using TbsFramework.Cells;
using TbsFramework.Units;
using static Card;
using TMPro;

/// <summary>
/// Fills the IDataPersistence role through LoadData, SaveData and LoadPriority. While enabled, it
/// registers itself in ReferenceManager so other systems can reach it.
/// </summary>
public class ShipManager : MonoBehaviour, IDataPersistence
{
    /// <summary>
    /// Raised by changeShipnameByIndex with the index and the new name, after the name has been
    /// stored in shipData.
    /// </summary>
    public event EventHandler<ShipNameChangeEventArgs> OnShipNameChange;

    /// <summary>
    /// Rebuilt in SaveSystemOnsaveDataApplied from artifactsPrefabs, keeping only unlocked prefabs.
    /// The reward and store queries read from this list rather than the full catalog.
    /// </summary>
    public List<GameObject> availableArtifactsPrefabs;
    /// <summary>
    /// Rebuilt from shipPrefabs with unlocked ships only. getShopShips draws its offers from here.
    /// </summary>
    public List<GameObject> availableShipPrefabs;
    /// <summary>
    /// Full ship catalog. Every conversion from a ShipData or ShipDetails looks up the prefab here
    /// by internal name through ObjectGeneration.findInList.
    /// </summary>
    public List<GameObject> shipPrefabs;
    public List<GameObject> boundShipPrefabs;
    public List<GameObject> echoShipPrefabs;
    public List<GameObject> severedShipPrefabs;
    public CellGrid cellGridManager;
    private GalvoLia.CLog.Core.CLogger logger;
    /// <summary>
    /// BaseShip instances created by this manager. shipDetailByIndex reads ships[shipIndex] with
    /// the same index it uses for shipData to link artifact instances, so this list's order is
    /// expected to follow shipData.
    /// </summary>
    public List<BaseShip> ships = new List<BaseShip>();

    public PlayerManager playerManager;
    public bool loadDataOnStart = true;
    /// <summary>
    /// When true, Start spawns the saved fleet and SaveData replaces shipData with a snapshot of
    /// the battle.
    /// </summary>
    public bool battleMode = true;
    public GameManager gm;
    /// <summary>
    /// The saved fleet. An index into this list is the "ship index" taken by most methods here and
    /// written into ShipDetails.shipIndex and shipSaveID.
    /// </summary>
    public List<ShipData> shipData = new List<ShipData>();
    /// <summary>
    /// Act number from the save. ApplyTierStacking brings offered or previewed ships up to this
    /// tier.
    /// </summary>
    public int actNum;
    /// <summary>
    /// Fraction of total armor missing across the fleet, worked out only in LoadData. It stays at
    /// its previous value when total max armor is zero.
    /// </summary>
    private float percentageDamage;
    void Start()
    {
        logger = GalvoLia.Common.Patterns.Singleton<GalvoLia.CLog.Core.CLogManager>.Instance.GetLogger((object)this);

        // grid and gm must be set before loadShips runs: loadShips places units through
        // cellGridManager.AddUnit and reads gm.tutorialMode.
        if (battleMode)
        {
            this.cellGridManager = ReferenceManager.instance.cellGrid;
            this.playerManager = ReferenceManager.instance.playerManager;

            cellGridManager.Initialize();
            gm = ReferenceManager.instance.gameManager;
            loadShips();
        }
    }

    public void OnEnable()
    {
        // Other code reaches this manager through ReferenceManager.instance.shipManager. OnDisable
        // clears the entry again.
        ReferenceManager.instance.shipManager = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.shipManager = null;
    }


    /// <summary>
    /// Returns unlocked artifacts flagged for combat rewards. The result depends on
    /// availableArtifactsPrefabs having been rebuilt by the saveDataApplied handler.
    /// </summary>
    public List<GameObject> getRewardableArtifacts()
    {
        return availableArtifactsPrefabs
            .Where(item => item.GetComponent<ArtifactBase>().artifactDetails.availableInCombat)
            .ToList();
    }

    /// <summary>
    /// Candidate cells for random placement. The spawn loops retry until they hit a suitable cell,
    /// so the list must hold at least one suitable cell for each ship spawned.
    /// </summary>
    public List<Cell> possibleSpwanCells;
    public List<Cell> flankSpawnCells;
    /// <summary>
    /// Full artifact catalog. Saved artifacts are instantiated and described by looking up their
    /// internal name here.
    /// </summary>
    public List<GameObject> artifactsPrefabs;
    /// <summary>
    /// Saved and loaded with the game. Each unit adds 10 points to the rare and epic weights in
    /// getRewardArtifact.
    /// </summary>
    public int commonArtifactsRolled = 0;





    //Get Artifact from a Rarity and Faction
    public GameObject getRewardArtifact(CardFaction factionSelected)
    {
        // Worked example: with 0 rolled, probOffset is -5, so the weights are common 65, rare 25
        // and epic clamp(-2)=0, sum 90, giving 0.72/0.28/0. With 1 rolled, the offset is 5,
        // weights 65/35/8, sum 108, giving 0.60/0.32/0.07. Rare and epic each cap at 40.
        int probOffset = -5 + (commonArtifactsRolled * 10);
        float commonLoot = Mathf.Clamp(65 + 0, 0, 100);
        float rareLoot = Mathf.Clamp(30 + probOffset, 0, 40);
        float epicLoot = Mathf.Clamp(3 + probOffset, 0, 40);
        // Rebalance rather than cap
        float sum = commonLoot + rareLoot + epicLoot;
        commonLoot = commonLoot / sum;
        rareLoot = rareLoot / sum;
        epicLoot = epicLoot / sum;
        float[] roll = { commonLoot, rareLoot, epicLoot };
        // PickOne returns 0, 1 or 2 in the order of roll. The cast relies on CardRarity using
        // those values for common, rare and epic in that order.
        CardRarity rarity = (CardRarity)PickOne(roll);

        // The pool must match combat availability, the rolled rarity and the requested faction. It
        // also excludes the last artifact handed out, so the same artifact is not given twice in a
        // row.
        var rewardPools = availableArtifactsPrefabs
            .Where(item => item.GetComponent<ArtifactBase>().artifactDetails.availableInCombat &&
                        item.GetComponent<ArtifactBase>().getArtifactRarity() == rarity &&
                        item.GetComponent<ArtifactBase>().GetArtifactFaction() == factionSelected &&
                        item.GetComponent<ArtifactBase>().getInternalID() != lastArtfiactReward)
            .ToList();
        //If no artifact is available for the selected faction (Example: last artifact of this faction has been ewarded already)
        //We Want to spawn another artifact of the "Core" faction
        if (rewardPools.Count == 0) //If we didn't find an artifact within the chosen faction w/ appropriate rarity reward from the common faction
        {
            // The fallback drops the rarity condition and takes any combat artifact of faction
            // value 0, still excluding the last reward. The random draw below needs this pool to
            // be non-empty.
            rewardPools = availableArtifactsPrefabs
            .Where(item => item.GetComponent<ArtifactBase>().artifactDetails.availableInCombat &&
                         (item.GetComponent<ArtifactBase>().GetArtifactFaction() == 0) &&
                        item.GetComponent<ArtifactBase>().getInternalID() != lastArtfiactReward)
            .ToList();
        }
        // Checked after the pools are built, so the first reward is always the first tutorial
        // artifact. The flag is cleared so this happens once, and lastArtfiactReward is updated so
        // the next draw excludes it.
        if (DialogueLua.GetVariable("first_artifact_reward").asBool)
        {
            DialogueLua.SetVariable("first_artifact_reward", false);
            lastArtfiactReward = artifactTutorialRewards[0].GetComponent<ArtifactBase>().getInternalID();
            return artifactTutorialRewards[0];
        }
        // Uses artifactsRandom, the same stream PickOne drew from above, so the result depends on
        // how many draws came before.
        GameObject possibleReward = rewardPools[RandomManager.instance.artifactsRandom.Next(0, rewardPools.Count)];
        lastArtfiactReward = possibleReward.GetComponent<ArtifactBase>().getInternalID();

        return possibleReward;
    }

    public List<GameObject> getStoreArtifacts()
    {
        return availableArtifactsPrefabs
            .Where(item => item.GetComponent<ArtifactBase>().artifactDetails.availableInStore)
            .ToList();
    }
    /// <summary>
    /// Returns the value computed at the last LoadData. The damage and repair methods in this class
    /// do not update it.
    /// </summary>
    public float getPercentageShipsDamage()
    {
        return percentageDamage;
    }


    /// <summary>
    /// Raised at the end of SaveSystemOnsaveDataApplied, once both available lists have been
    /// rebuilt.
    /// </summary>
    public EventHandler DataLoaded;
    public List<GameObject> artifactTutorialRewards;
    public List<GameObject> shipTutorialRewards;
    /// <summary>
    /// Internal ID of the most recent artifact reward. It is saved and loaded, and excluded from
    /// the next draw.
    /// </summary>
    public string lastArtfiactReward;

    /// <summary>
    /// The debug lists mirror the rewardable subsets. They are filled during the rebuild and not
    /// read anywhere in this class.
    /// </summary>
    [Header("DEBUG")]
    public List<GameObject> rewardableArtifactsListDebug;
    public List<GameObject> rewardableShipsListDebug;

    /// <summary>
    /// Unsubscribes first so that each subscription made by LoadData triggers exactly one rebuild.
    /// Both available lists are recreated from scratch, so entries from an earlier rebuild do not
    /// survive.
    /// </summary>
    private void SaveSystemOnsaveDataApplied()
    {
        SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
        availableArtifactsPrefabs = new();
        rewardableArtifactsListDebug = new();
        foreach (var artifactPrefab in artifactsPrefabs)
        {
            // An artifact's unlock check receives its faction enum name as the argument. A ship's
            // check below receives null.
            var unlockArgs = new Unlock.UnlockArgs(artifactPrefab.GetComponent<ArtifactBase>().GetArtifactFaction().ToString());
            if (artifactPrefab.GetComponent<Unlock>().IsUnlocked(unlockArgs))
            {
                availableArtifactsPrefabs.Add(artifactPrefab);
                if (artifactPrefab.GetComponent<ArtifactBase>().artifactDetails.availableInCombat)
                {
                    rewardableArtifactsListDebug.Add(artifactPrefab);
                }
            }
        }
        availableShipPrefabs = new();
        rewardableShipsListDebug = new();
        foreach (var shipPrefab in shipPrefabs)
        {
            if (shipPrefab.GetComponent<Unlock>().IsUnlocked(null))
            {
                availableShipPrefabs.Add(shipPrefab);
                if (!shipPrefab.GetComponent<BaseShip>().notRewardable)
                {
                    rewardableShipsListDebug.Add(shipPrefab);
                }
            }
        }
        DataLoaded?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// These three helpers pass the full catalog and the current unlocked subset to UnlockHelper.
    /// Before the saveDataApplied rebuild, they see whatever the available lists held beforehand.
    /// </summary>
    public List<GameObject> GetUnlockedArtifactsForLevel(int level)
    {
        return UnlockHelper.GetUnlockedForAccountLevel(level, artifactsPrefabs, availableArtifactsPrefabs);
    }

    public List<GameObject> GetUnlockedArtifactsForFactionLevel(int factionLevel, CardFaction faction)
    {
        return UnlockHelper.GetUnlockedForFactionLevel(factionLevel, faction, artifactsPrefabs, availableArtifactsPrefabs);
    }

    public List<GameObject> GetUnlockedShipsForLevel(int level)
    {
        return UnlockHelper.GetUnlockedForAccountLevel(level, shipPrefabs, availableShipPrefabs);
    }



    public void LoadData(GameData data)
    {
        // The subscription is made before the loadDataOnStart check, so the unlocked lists are
        // rebuilt even when the saved fleet is not loaded.
        SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;
        //If our load data flag is false then don't load the data at all. This probably shouldn't really ever be used
        if (!loadDataOnStart)
        {
            return;
        }
        this.shipData = data.shipData;
        this.actNum = data.act;
        // Above will probably get ShipData when we go to combat, but in case we don't
        // 0, 0 will be equal 1.0, 0f which will also cause SiloShip errors
        int currentArmor = 0, maxArmor = 0;
        // Example: ships at 10/20 and 5/10 sum to 15/30, so percentageDamage = 1 - 0.5 = 0.5. The
        // float cast keeps 15/30 from becoming integer 0, which would give 1.0.
        foreach (var ship in shipData)
        {
            currentArmor += ship.currentArmor;
            maxArmor += ship.maxArmor;
        }
        // With no ships, or zero total max armor, the division is skipped rather than producing
        // NaN from 0/0.
        if (maxArmor != 0)
        {
            this.percentageDamage = 1.0f - currentArmor / (float)maxArmor;
        }
        this.commonArtifactsRolled = data.commonArtifactsRolled;
        this.lastArtfiactReward = data.lastArtifact;
    }

    public int LoadPriority()
    {
        return 0;
    }


    //Main requirement for combat
    //Gets a random ship from memory and spawns it on the combat grid
    //Parameter "Ship" - Which ship do we want to generate from 
    //Paramater "shipDetail" - Data to pass to the HUD to aid in displaying details
    public GameObject CreateShipInstanceInBattle(string shipName, ShipData ship, ShipDetails shipDetails)
    {
        var shipPrefab = ObjectGeneration.findInList<BaseShip>(shipPrefabs, shipName);
        Cell cell;
        //Continue to generate a random location to spawn in UNTIL we have an empty cell
        do
        {
            // Spawn positions come from the encRandom stream, so they follow the encounter's
            // random sequence.
            cell = possibleSpwanCells[RandomManager.instance.encRandom.Next(0, possibleSpwanCells.Count)];
        } while (!checkIfCellIsEmpty(cell)); //Here we use an empty cell
        //Spawn the unit at given cell
        GameObject ins = UnityEngine.Object.Instantiate(shipPrefab, new Vector3(cell.gameObject.transform.position.x, cell.gameObject.transform.position.y, cell.gameObject.transform.position.z), Quaternion.identity);
        // Parented under the grid's unitRoot with the other units.
        ins.transform.parent = cellGridManager.unitRoot.transform; //Add ship to correct root
        //Set data from file including ship, armor data, movement points, artifacts, artifact data, ship details etc.
        BaseShip shipIns = ins.GetComponent<BaseShip>();
        shipIns.currentArmor = ship.currentArmor;
        shipIns.shipDetails.name = ship.shipName;
        shipIns.tier = ship.tier;
        shipIns.maxArmor = ship.maxArmor;
        shipIns.maxShield = ship.maxShield;
        shipIns.maxHeat = ship.heatCapacity;
        shipIns.heatCooldownRate = ship.heatCooldownRate;
        shipIns.MovementPoints = ship.movementRange;
        shipIns.maxArtifactSlots = ship.maxArtifactSlots;
        // Artifacts marked removed are not instantiated, so artifactsInst holds only the entries
        // still equipped.
        foreach (ArtifactData artifactData in ship.artifacts)
        {
            if (!artifactData.removed)
            {
                addArtifactToShip(shipIns, artifactData);
            }
        }

        ins.GetComponent<BaseShip>().shipDetails = shipDetails;

        //Now that the ship has spawned required information, we can give it a cell and spawn it
        //Reassure Unit has its required cell position
        ins.GetComponent<Unit>().Cell = cell;
        //Cell is no longer free
        cell.IsTaken = true;
        //Add to entire grid including the appropriate root ships and select an open cell
        ships.Add(shipIns);
        // Cell and IsTaken are set before AddUnit so the grid receives the unit already bound to
        // its cell.
        cellGridManager.AddUnit(ins.GetComponent<Transform>(), cell);
        return ins;
    }

    //In battle, we must load every ship that has been recorded when we last save
    public void loadShips()
    {
        int id = 0;
        foreach (ShipData ship in shipData)
        {
            var shipPrefab = ObjectGeneration.findInList<BaseShip>(shipPrefabs, ship.shipName);
            Cell cell;
            //Continue to generate a random location to spawn in UNTIL we have an empty cell
            do
            {
                cell = possibleSpwanCells[RandomManager.instance.encRandom.Next(0, possibleSpwanCells.Count)];
            } while (!checkIfCellCanSpawn(cell)); //Unlike before, here we can use an occupied cell
            //Spawn unit at cell position
            GameObject ins = UnityEngine.Object.Instantiate(shipPrefab, new Vector3(cell.gameObject.transform.position.x, cell.gameObject.transform.position.y, cell.gameObject.transform.position.z), Quaternion.identity);
            ins.transform.parent = cellGridManager.unitRoot.transform;
            //Load data from file into spawn - includes, ship name, armor, artifacts etc..
            BaseShip shipIns = ins.GetComponent<BaseShip>();
            shipIns.currentArmor = ship.currentArmor;
            shipIns.tier = ship.tier;
            shipIns.maxArmor = ship.maxArmor;
            shipIns.maxShield = ship.maxShield;
            shipIns.maxHeat = ship.heatCapacity;
            shipIns.heatCooldownRate = ship.heatCooldownRate;
            shipIns.MovementPoints = ship.movementRange;
            shipIns.maxArtifactSlots = ship.maxArtifactSlots;
            // The payload is left out of ships but still placed on the grid below.
            if (shipIns.getInternalID() != "payload")//Ship does not need to be added if ship is payload ~ Effectively pointless
            {
                ships.Add(shipIns);
            }
            foreach (ArtifactData artifactData in ship.artifacts)
            {
                if (!artifactData.removed)
                {
                    addArtifactToShip(shipIns, artifactData);
                }
            }
            // Builds the HUD details from shipData[id] and links artifact instances through ships.
            ins.GetComponent<BaseShip>().shipDetails = shipDetailByIndex(id);

            //In tutorial mode, the main ship starts without movement points
            if (id == 0 && gm.tutorialMode)
            {
                ins.GetComponent<BaseShip>().MovementPoints = 0;
            }

            //In tutorial mode, we disable subsequent ships until we reach them ~ ensures we can not access without reaching
            if (id > 0 && gm.tutorialMode)
            {
                ins.GetComponent<Unit>().Cell = cell;
                cell.IsTaken = true;
                cellGridManager.AddUnit(ins.GetComponent<Transform>(), cell);
                ins.GetComponent<BaseShip>().resetCellVal();//Remove new cell from attachments
                ins.SetActive(false);//Disables unit upon spawn
                cell.IsTaken = false;//Reassign Cell so addUnit thinks cell isn't full
            }
            else//Add units regularly
            {
                ins.GetComponent<Unit>().Cell = cell;
                cell.IsTaken = true;
                cellGridManager.AddUnit(ins.GetComponent<Transform>(), cell);
            }
            id++;
        }
    }

    /// <summary>
    /// Builds a display-only copy of one saved ship at the origin, with its behaviours switched
    /// off. ship must be an element of shipData: IndexOf returning -1 would make shipDetailByIndex
    /// index out of range.
    /// </summary>
    public GameObject generateShipFromShipData(ShipData ship)
    {
        var shipPrefab = ObjectGeneration.findInList<BaseShip>(shipPrefabs, ship.shipName);
        GameObject ins = UnityEngine.Object.Instantiate(shipPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        BaseShip shipIns = ins.GetComponent<BaseShip>();
        shipIns.currentArmor = ship.currentArmor;
        shipIns.tier = ship.tier;
        shipIns.maxArmor = ship.maxArmor;
        shipIns.maxShield = ship.maxShield;
        shipIns.maxHeat = ship.heatCapacity;
        shipIns.heatCooldownRate = ship.heatCooldownRate;
        shipIns.MovementPoints = ship.movementRange;
        shipIns.maxArtifactSlots = ship.maxArtifactSlots;

        //Make sure we only have the given monobehaviours we need to see, ~ Prevents unwanted behaviours and shenanigans
        //Source - https://stackoverflow.com/a/46510683
        shipIns.enabled = false;
        // GetComponents only covers the root object, so MonoBehaviours on child objects stay
        // enabled.
        foreach (MonoBehaviour component in ins.GetComponents<MonoBehaviour>())
        {
            component.enabled = false;
        }
        // The armor and shield labels are written directly because the disabled behaviours will
        // not update them.
        shipIns.armorText_s.text = shipIns.currentArmor.ToString();
        shipIns.shieldText_s.text = shipIns.maxShield.ToString();
        if (shipIns.getInternalID() != "payload")//Ship does not need to be added if ship is payload
        {
            // Every call appends to ships, so calling this again for the same ship adds another
            // instance.
            ships.Add(shipIns);
        }
        foreach (ArtifactData artifactData in ship.artifacts)
        {
            if (!artifactData.removed)
            {
                addArtifactToShip(shipIns, artifactData);
            }
        }
        int shipIndex = shipData.IndexOf(ship);
        ins.GetComponent<BaseShip>().shipDetails = shipDetailByIndex(shipIndex);
        return ins;
    }

    /// <summary>
    /// Does the same as generateShipFromShipData for every saved ship in order and returns the
    /// instances. The local shipPrefabs list shadows the field, which is why the catalog is reached
    /// as this.shipPrefabs. Each call appends a fresh set of instances to ships.
    /// </summary>
    public List<GameObject> loadPlayerShipPrefabs()
    {
        List<GameObject> shipPrefabs = new List<GameObject>();
        int id = 0;
        foreach (ShipData ship in shipData)
        {
            var shipPrefab = ObjectGeneration.findInList<BaseShip>(this.shipPrefabs, ship.shipName);
            GameObject ins = UnityEngine.Object.Instantiate(shipPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            BaseShip shipIns = ins.GetComponent<BaseShip>();
            shipIns.currentArmor = ship.currentArmor;
            shipIns.tier = ship.tier;
            shipIns.maxArmor = ship.maxArmor;
            shipIns.maxShield = ship.maxShield;
            shipIns.maxHeat = ship.heatCapacity;
            shipIns.heatCooldownRate = ship.heatCooldownRate;
            shipIns.MovementPoints = ship.movementRange;
            shipIns.maxArtifactSlots = ship.maxArtifactSlots;

            //Make sure we only have the given monobehaviours we need to see, ~ Prevents unwanted behaviours and shenanigans
            //Source - https://stackoverflow.com/a/46510683
            shipIns.enabled = false;
            foreach (MonoBehaviour component in ins.GetComponents<MonoBehaviour>())
            {
                component.enabled = false;
            }
            shipIns.armorText_s.text = shipIns.currentArmor.ToString();
            shipIns.shieldText_s.text = shipIns.maxShield.ToString();
            if (shipIns.getInternalID() != "payload")//Ship does not need to be added if ship is payload
            {
                ships.Add(shipIns);
            }
            foreach (ArtifactData artifactData in ship.artifacts)
            {
                if (!artifactData.removed)
                {
                    addArtifactToShip(shipIns, artifactData);
                }
            }
            ins.GetComponent<BaseShip>().shipDetails = shipDetailByIndex(id);
            shipPrefabs.Add(ins);
            id++;
        }
        return shipPrefabs;
    }

    /// <summary>
    /// Looks up the catalog prefab by internal name and returns its ArtifactBase, not an instance.
    /// </summary>
    public ArtifactBase GetArtifactPrefab(string internalName)
    {
        return ObjectGeneration.findInList<ArtifactBase>(artifactsPrefabs, internalName).GetComponent<ArtifactBase>();
    }

    /// <summary>
    /// unlockedOnly chooses between the unlocked list and the full catalog before filtering by
    /// faction.
    /// </summary>
    public List<ArtifactBase> getFactionArtifacts(CardFaction faction, bool unlockedOnly = false)
    {
        var list = unlockedOnly ? availableArtifactsPrefabs.Where(c => c.GetComponent<ArtifactBase>().GetArtifactFaction() == faction).ToList() : artifactsPrefabs.Where(c => c.GetComponent<ArtifactBase>().GetArtifactFaction() == faction).ToList();
        List<ArtifactBase> temp = new List<ArtifactBase>();
        foreach (var a in list)
        {
            temp.Add(a.GetComponent<ArtifactBase>());
        }
        return temp;
    }

    /// <summary>
    /// Instantiates the catalog artifact named in data, parents it under the ship and copies the
    /// four state flags. u must be a BaseShip for the artifactsInst append to work. Because the
    /// artifact is a child object, generateShipDataFromBattle later finds it with
    /// GetComponentsInChildren.
    /// </summary>
    public ArtifactBase addArtifactToShip(Unit u, ArtifactData data)
    {
        var ins = Instantiate(ObjectGeneration.findInList<ArtifactBase>(artifactsPrefabs, data.artifcatName), new Vector3(0, 0, 0), Quaternion.identity);
        ins.transform.parent = u.transform;
        ins.GetComponent<ArtifactBase>().artifactDetails.destroyed = data.destroyed;
        ins.GetComponent<ArtifactBase>().artifactDetails.removed = data.removed;
        ins.GetComponent<ArtifactBase>().artifactDetails.consumed = data.consumed;
        ins.GetComponent<ArtifactBase>().artifactDetails.unremovable = data.unremovable;
        (u as BaseShip).artifactsInst.Add(ins.GetComponent<ArtifactBase>());
        return ins.GetComponent<ArtifactBase>();
    }

    /// <summary>
    /// Changes s in place (ShipData is a class, since list elements are assigned through the
    /// indexer) and returns it. Example: max armor 15 gets ceil(7.5)=8 more, so 23 max and 8 more
    /// current; shield 5 gets ceil(2.5)=3, so 8. currentShield is untouched.
    /// </summary>
    public ShipData ApplyEasyModeToShip(ShipData s)
    {
        var hullToAdd = s.maxArmor * 0.5f;
        s.currentArmor += (int)Math.Ceiling(hullToAdd);
        s.maxArmor += (int)Math.Ceiling(hullToAdd);
        float shieldToAdd = s.maxShield * 0.5f;

        s.maxShield = s.maxShield + (int)Math.Ceiling(shieldToAdd);
        return s;
    }

    public ShipData addShipDataFromPrefab(BaseShip ship)
    {//This method adds a ShipData made from a ship Prefab
        ShipData newShipData = shipDataFromPrefab(ship);
        shipData.Add(newShipData);
        return newShipData;
    }

    /// <summary>
    /// Builds a fresh save record from a prefab's own stats. Easy mode is applied only when a
    /// DifficultyModManager exists and reports it enabled. Pre-equipped artifacts are stored by
    /// internal ID with their current state flags. currentShield keeps its default.
    /// </summary>
    public ShipData shipDataFromPrefab(BaseShip ship)
    {//Return ShipData made from a Prefab ~ Doesn't add to List like above method - addShipDataFromPrefab
        ShipData newShipData = new ShipData();

        newShipData.shipName = ship.getInternalID();
        newShipData.shipDisplayName = ship.shipDetails.name;
        newShipData.tier = ship.tier;
        newShipData.currentArmor = ship.currentArmor;
        newShipData.maxArmor = ship.maxArmor;
        newShipData.maxShield = ship.maxShield;
        newShipData.heatCapacity = ship.maxHeat;
        newShipData.heatCooldownRate = ship.heatCooldownRate;
        newShipData.movementRange = ship.MovementPoints;
        newShipData.maxArtifactSlots = ship.maxArtifactSlots;

        DifficultyModManager difficultyModManager = ReferenceManager.instance.difficultyModManager;
        if(difficultyModManager != null && difficultyModManager.isEasyModeEnabled())
        {
            newShipData = ApplyEasyModeToShip(newShipData);
        }

        List<ArtifactData> artifactDatas = new List<ArtifactData>();
        int count = 0;
        foreach (GameObject artifact in ship.preEquippedArtifacts)
        {
            ArtifactBase ar = artifact.GetComponent<ArtifactBase>();
            ArtifactData d = createArtifactData(ar.artifactDetails);
            d.artifcatName = ar.getInternalID();
            artifactDatas.Add(d);
            count++;
        }

        newShipData.artifacts = artifactDatas;
        return newShipData;
    }

    /// <summary>
    /// Damage here can never destroy a ship: the hull floors at 1. Example: 10 hull minus 15 damage
    /// gives 1.
    /// </summary>
    public void addDamageToShip(int shipIndex, int damage)
    {
        var shipCurrentHull = shipData[shipIndex].currentArmor;
        var newHullValue = Math.Max(1, shipCurrentHull - damage);
        shipData[shipIndex].currentArmor = newHullValue;
    }

    public int getShipDataCurrentArmor(int shipIndex)
    {
        return shipData[shipIndex].currentArmor;
    }

    /// <summary>
    /// Keeps only ships with armor above 0 and assigns a new list, so indices of the remaining
    /// ships shift down and earlier ShipDetails.shipIndex values may no longer match.
    /// </summary>
    public void removeDestroyedShips()
    {
        List<ShipData> temp = new List<ShipData>();
        foreach (var ship in shipData)
        {
            if (ship.currentArmor > 0)
            {
                temp.Add(ship);
            }
        }
        shipData = temp;
    }

    /// <summary>
    /// Builds a new save list from the live battle. Each saved ship is matched to the first player
    /// unit with the same internal ID. Saved ships with no matching unit, and the silo_mirage ship,
    /// are dropped. Movement is taken from TotalMovementPoints, not the remaining MovementPoints.
    /// </summary>
    public List<ShipData> generateShipDataFromBattle()
    {
        //Get a list of every ships in battle
        List<Unit> battleShips = cellGridManager.GetPlayerShipUnits();
        List<ShipData> tempShipData = new List<ShipData>();
        //Cycle through saved ships while looking up the matching ship in battle
        foreach (var ship in shipData)
        {
            BaseShip s = (BaseShip)battleShips.Find((x) => ((BaseShip)x).getInternalID() == ship.shipName);
            if (s == null)
            {
                continue;
            }
            //Fix burden showing up on your normal sprites
            if (s.shipDetails.internalName == "silo_mirage")
            {
                continue;
            }
            ShipData tempS = new ShipData();
            tempS.shipDisplayName = s.shipDetails.name;
            tempS.currentArmor = s.currentArmor;
            tempS.currentShield = s.currentShield;
            tempS.tier = s.tier;
            tempS.maxArmor = s.maxArmor;
            tempS.maxShield = s.maxShield;
            tempS.heatCapacity = s.maxHeat;
            tempS.heatCooldownRate = s.heatCooldownRate;
            tempS.movementRange = s.TotalMovementPoints;
            tempS.maxArtifactSlots = s.maxArtifactSlots;
            tempS.shipName = s.getInternalID();
            // Every child artifact is recorded with its current flags, including destroyed,
            // consumed or removed ones.
            var arts = s.gameObject.GetComponentsInChildren<ArtifactBase>();
            List<ArtifactData> list = new List<ArtifactData>();
            foreach (var a in arts)
            {
                list.Add(createArtifactData(a.artifactDetails));
            }
            tempS.artifacts = list;

            tempShipData.Add(tempS);
        }
        // The payload is appended last, and only when GetPayloadShip returns exactly one unit.
        List<Unit> payLoadShip = cellGridManager.GetPayloadShip();
        if (payLoadShip.Count == 1)
        {
            BaseShip pl = (BaseShip)payLoadShip[0];
            // The cast passes null through, so this check catches a null entry in the payload
            // list.
            if (pl != null)
            {
                ShipData newShip = new ShipData();
                newShip.currentArmor = pl.currentArmor;
                newShip.tier = pl.tier;
                newShip.maxArmor = pl.maxArmor;
                newShip.currentShield = pl.currentShield;
                newShip.maxShield = pl.maxShield;
                newShip.heatCapacity = pl.maxHeat;
                newShip.heatCooldownRate = pl.heatCooldownRate;
                newShip.movementRange = pl.TotalMovementPoints;
                newShip.maxArtifactSlots = pl.maxArtifactSlots;
                newShip.shipName = pl.getInternalID();
                var arts = pl.gameObject.GetComponentsInChildren<ArtifactBase>();
                List<ArtifactData> list = new List<ArtifactData>();
                foreach (var a in arts)
                {
                    list.Add(createArtifactData(a.artifactDetails));
                }
                newShip.artifacts = list;

                tempShipData.Add(newShip);
            }
        }

        return tempShipData;
    }

    public void SaveData(GameData data)
    {
        // Replacing shipData with the battle snapshot first means ships no longer on the field are
        // missing from what gets written.
        if (battleMode )
        {//shipData will be overwritten if we are in battle AND NOT if we are saving from a cutscne ~ Even if we are in battlemode
            shipData = generateShipDataFromBattle();
            //From this point forwatd all newly updated information in shipData is saved every time the player stars a dialogue scene
            //Were're saving every time the player starts a dialogue scene because it's easier and combat does not allow for save scumming losing this way
        }
        data.shipData = shipData;
        data.commonArtifactsRolled = commonArtifactsRolled;
        data.lastArtifact = lastArtfiactReward;
    }

    /// <summary>
    /// Only the internal name and the four state flags are persisted. Every other ArtifactDetails
    /// field is rebuilt from the catalog when the artifact is loaded.
    /// </summary>
    public ArtifactData createArtifactData(ArtifactDetails artifactDetails)
    {
        ArtifactData artifactData = new ArtifactData();
        artifactData.artifcatName = artifactDetails.internalName;
        artifactData.destroyed = artifactDetails.destroyed;
        artifactData.removed = artifactDetails.removed;
        artifactData.consumed = artifactDetails.consumed;
        artifactData.unremovable = artifactDetails.unremovable;
        return artifactData;
    }
    //Validates if cell can be occupied by loaded ship
    public bool checkIfCellCanSpawn(Cell c)
    {
        foreach (BaseShip n in UnityEngine.Object.FindObjectsOfType(typeof(BaseShip)))
        {
            if (n.Cell == c)
            {
                return false;
            }
        }
        return true;
    }
    //Validates if cell is empty for spawn
    public bool checkIfCellIsEmpty(Cell c)
    {
        return !c.IsTaken;
    }
    private void Update()
    {

    }

    /// <summary>
    /// Roulette selection: subtracts each probability from a draw in [0,1) until it reaches 0 or
    /// below, then steps back one. Example: roll {0.72, 0.28, 0} with b=0.8 gives 0.08, then -0.2,
    /// so index 1. If NextDouble returns 0, the loop is skipped and -1 is returned.
    /// </summary>
    public static int PickOne(float[] prob)
    {
        int index = 0;
        double b = RandomManager.instance.artifactsRandom.NextDouble();
        while (b > 0)
        {
            b -= prob[index];
            ++index;
        }
        --index;
        return index;
    }

    /// <summary>
    /// Offers ships the player does not already own, excluding starter and non-rewardable prefabs,
    /// filtered by the shop or reward availability flag. Picks are drawn without replacement, so
    /// the filtered list must hold at least numOfShips entries.
    /// </summary>
    public List<ShipDetails> getShopShips(int numOfShips = 2, bool fromShop = false)
    {
        var myShips = new List<string>();
        foreach (var shipData in shipData)
        {
            myShips.Add(shipData.shipName);
        }
        var shipDetailsList = new List<ShipDetails>();
        var availableShipList =
          availableShipPrefabs
            .Where(s => !s.GetComponent<BaseShip>().starterShip
                      && !s.GetComponent<BaseShip>().notRewardable
                      && !myShips.Contains(s.GetComponent<BaseShip>().shipDetails.internalName))
            .ToList()
            .Where(s => fromShop ? s.GetComponent<BaseShip>().availableInShops : s.GetComponent<BaseShip>().availableInRewards)
                    .ToList();
        for (int i = 0; i < numOfShips; i++)
        {
            int rngNumber = RandomManager.instance.shipsRandom.Next(0, availableShipList.Count);
            GameObject selectedShip = availableShipList[rngNumber];
            availableShipList.RemoveAt(rngNumber);
            var details = shipDetailsByPrefab(selectedShip.GetComponent<BaseShip>());
            //Apply the current act's tier to the offered ship
            ApplyTierStacking(details, selectedShip.GetComponent<BaseShip>(), true);
            shipDetailsList.Add(details);
        }
        // Slot 0 is replaced by the tutorial ship if the player does not own it yet. This method
        // does not reset first_ship_reward, so the replacement repeats while that variable stays
        // true.
        if (DialogueLua.GetVariable("first_ship_reward").asBool)
        {
            var tutorialRewardDetails = shipDetailsByPrefab(shipTutorialRewards[0].GetComponent<BaseShip>());
            if (!myShips.Contains(tutorialRewardDetails.internalName))
            {
                ApplyTierStacking(tutorialRewardDetails, shipTutorialRewards[0].GetComponent<BaseShip>(), true);
                shipDetailsList[0] = tutorialRewardDetails;
            }
        }

        return shipDetailsList;
    }

    /// <summary>
    /// Silo always reports 0. Bound has 2 slots, and every other type has 3, with Severed one
    /// fewer. Example: Severed with 1 ship gives 3 - 1 - 1 = 1. shipData also counts the payload,
    /// and the result goes negative once the count exceeds the slots.
    /// </summary>
    public int getMissingShipsCount()
    {
        if(ReferenceManager.instance.playerManager.characterType == PlayerManager.CharacterType.Silo)
        {
            return 0;
        }
        else if(ReferenceManager.instance.playerManager.characterType == PlayerManager.CharacterType.Bound)
        {
            return 2 - shipData.Count();
        }
        else
        {
            return 3 - shipData.Count() - (ReferenceManager.instance.playerManager.characterType == PlayerManager.CharacterType.Severed ? 1 : 0);
        }
    }

    /// <summary>
    /// With latestFromCombat, shipData itself is replaced by the battle snapshot before the details
    /// are built.
    /// </summary>
    public List<ShipDetails> getShipDetails(bool latestFromCombat = false)
    {
        if (latestFromCombat)
        {
            shipData = generateShipDataFromBattle();
        }
        List<ShipDetails> shipsDetailsList = new List<ShipDetails>();
        for (int i = 0; i < shipData.Count(); i++)
        {
            ShipDetails details = shipDetailByIndex(i);
            shipsDetailsList.Add(details);
        }
        return shipsDetailsList;
    }

    /// <summary>
    /// Builds interface details from the saved record, using the catalog prefab for the fallback
    /// name and the sprite. The sprite must sit on a child named "Sprite" under unitOrientation.
    /// Artifact details are shallow copies of the catalog entries, so editing them leaves the
    /// prefab's details alone.
    /// </summary>
    public ShipDetails shipDetailByIndex(int shipIndex)
    {
        var requestedShip = shipData[shipIndex];
        ShipDetails details = new ShipDetails();
        GameObject shipInfo = ObjectGeneration.findInList<BaseShip>(shipPrefabs, requestedShip.shipName);
        // A custom name set through changeShipnameByIndex takes precedence over the prefab's name.
        if (requestedShip.shipDisplayName != "")
        {
            //Ship Labels
            //Custom Ship names that playerManager can add to now have custom names
            details.name = requestedShip.shipDisplayName;
        }
        else
        {
            details.name = shipInfo.GetComponent<BaseShip>().shipDetails.name;
        }
        details.internalName = requestedShip.shipName;
        details.tier = requestedShip.tier;
        details.shield = requestedShip.maxShield;
        details.currentArmor = requestedShip.currentArmor;
        details.currentShield = requestedShip.currentShield;
        details.maxArmor = requestedShip.maxArmor;
        details.heat = requestedShip.heatCapacity;
        details.cooldown = requestedShip.heatCooldownRate;
        details.shipSaveID = shipIndex;
        details.maxArtifactSlots = requestedShip.maxArtifactSlots;
        details.shipIndex = shipIndex;
        details.movementPoints = (int)requestedShip.movementRange;
        details.sprite = shipInfo.GetComponent<BaseShip>().unitOrientation.transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite;
        int id = 0;
        foreach (var shipArtifact in requestedShip.artifacts)
        {
            var artifactInfo = ObjectGeneration.findInList<ArtifactBase>(artifactsPrefabs, shipArtifact.artifcatName);
            ArtifactDetails artifactDetails = artifactInfo.GetComponent<ArtifactBase>().artifactDetails.Copy();
            artifactDetails.internalName = artifactInfo.GetComponent<ArtifactBase>().getInternalID();
            // Links each entry to the live instance at the same position in artifactsInst. If that
            // position does not exist, the exception is swallowed and artifactBase keeps the value
            // copied from the catalog details.
            if (ships.Any() && ships.Count > shipIndex)
            {
                try { artifactDetails.artifactBase = ships[shipIndex].artifactsInst[id]; }
                catch (Exception) {
                    }
            }
            details.artifacts.Add(artifactDetails);
            id++;
        }

        return details;
    }

    /// <summary>
    /// A null or empty name is ignored, and no event is raised.
    /// </summary>
    public void changeShipnameByIndex(int index, string name)
    {
        if (string.IsNullOrEmpty(name))
            return;
        shipData[index].shipDisplayName = name;
        OnShipNameChange?.Invoke(this, new ShipNameChangeEventArgs(index, name));
    }

    /// <summary>
    /// Adds tierData[i] for every i from the ship's tier to actNum-1, then sets the tier to actNum.
    /// Example: tier 1 at act 3 adds tierData[1] and tierData[2]. If the tier is already actNum or
    /// higher, no bonuses are added, but the tier is still set to actNum. Current armor follows max
    /// armor only when applyMaxArmorAsCurrent is true.
    /// </summary>
    public void ApplyTierStacking(ShipDetails shipDetails, BaseShip component, bool applyMaxArmorAsCurrent = false)
    {
        for(int i = shipDetails.tier; i <= actNum - 1; i++)
        {
            shipDetails.maxArmor += component.tierData[i].armor;
            if (applyMaxArmorAsCurrent)
            {
                shipDetails.currentArmor = shipDetails.maxArmor;
            }
            shipDetails.shield += component.tierData[i].shield;
            shipDetails.movementPoints += component.tierData[i].movePoints;
            shipDetails.cooldown += component.tierData[i].cooldown;
            shipDetails.maxArtifactSlots += component.tierData[i].artifactSlots;
            shipDetails.heat += component.tierData[i].heat;
        }
        shipDetails.tier = actNum;
    }

    /// <summary>
    /// Builds offer details from a prefab through shipDataFromPrefab, so easy mode applies. The
    /// prefab's own ArtifactDetails objects are added rather than copies, so the internalName
    /// assignment and later edits to these entries reach the prefab's details.
    /// </summary>
    public ShipDetails shipDetailsByPrefab(BaseShip shipPrefab)
    {
        var requestedShip = shipDataFromPrefab(shipPrefab);
        ShipDetails details = new ShipDetails();
        details.name = shipPrefab.GetComponent<BaseShip>().shipDetails.name;
        details.internalName = requestedShip.shipName;
        details.tier = requestedShip.tier;
        details.shield = requestedShip.maxShield;
        details.currentArmor = requestedShip.currentArmor;
        details.maxArmor = requestedShip.maxArmor;
        details.heat = requestedShip.heatCapacity;
        details.cooldown = requestedShip.heatCooldownRate;
        details.maxArtifactSlots = requestedShip.maxArtifactSlots;
        details.price = shipPrefab.price;
        details.movementPoints = (int)requestedShip.movementRange;
        details.sprite = shipPrefab.GetComponent<BaseShip>().unitOrientation.transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite;

        foreach (var shipArtifact in requestedShip.artifacts)
        {
            var artifactInfo = ObjectGeneration.findInList<ArtifactBase>(artifactsPrefabs, shipArtifact.artifcatName);
            ArtifactDetails artifactDetails = artifactInfo.GetComponent<ArtifactBase>().artifactDetails;
            artifactDetails.internalName = artifactInfo.GetComponent<ArtifactBase>().getInternalID();
            details.artifacts.Add(artifactDetails);
        }
        // Keeps the generated record so a purchased or accepted ship can be saved from it
        // directly.
        details.shipData = requestedShip;
        return details;
    }
    /// <summary>
    /// The reverse of shipDetailByIndex. The float stats are truncated by the int casts (e.g. 7.9
    /// becomes 7). currentShield and price are not carried over.
    /// </summary>
    public ShipData shipDataByShipDetails(ShipDetails shipDetails)
    {
        ShipData newShipData = new ShipData();
        newShipData.shipName = shipDetails.internalName;
        newShipData.shipDisplayName = shipDetails.name;
        newShipData.currentArmor = (int)shipDetails.currentArmor;
        newShipData.tier = shipDetails.tier;
        newShipData.maxArmor = (int)shipDetails.maxArmor;
        newShipData.maxShield = (int)shipDetails.shield;
        newShipData.heatCapacity = (int)shipDetails.heat;
        newShipData.heatCooldownRate = (int)shipDetails.cooldown;
        newShipData.movementRange = shipDetails.movementPoints;
        newShipData.maxArtifactSlots = shipDetails.maxArtifactSlots;

        List<ArtifactData> artifacDetails = new List<ArtifactData>();
        foreach (ArtifactDetails details in shipDetails.artifacts)
        {
            artifacDetails.Add(createArtifactData(details));
        }
        newShipData.artifacts = artifacDetails;

        return newShipData;
    }

    public void repairShipSaveFile(int shipIndex, int value)
    {
        SoundEffectManager.instance.shipRepaired();

        // Capped at max armor. Example: 8/20 repaired by 15 gives 20.
        shipData[shipIndex].currentArmor = Math.Min(shipData[shipIndex].maxArmor, shipData[shipIndex].currentArmor + value);
    }

    /// <summary>
    /// Applies the bonuses in tierData at the ship's current tier, then increments the tier. Max
    /// and current armor both rise by the same amount. The tierData array must have an entry at the
    /// current tier.
    /// </summary>
    public void upgradeShipSaveFile(int shipIndex)
    {
        SoundEffectManager.instance.shipUpgraded();

        var shipTier = shipData[shipIndex].tier;
        ShipData data = shipData[shipIndex];
        var shipInfo = ObjectGeneration.findInList<BaseShip>(shipPrefabs, data.shipName).GetComponent<BaseShip>();
        shipData[shipIndex].maxArmor += shipInfo.tierData[shipTier].armor;
        shipData[shipIndex].currentArmor += shipInfo.tierData[shipTier].armor;
        shipData[shipIndex].maxShield += shipInfo.tierData[shipTier].shield;
        shipData[shipIndex].heatCooldownRate += shipInfo.tierData[shipTier].cooldown;
        shipData[shipIndex].maxArtifactSlots += shipInfo.tierData[shipTier].artifactSlots;
        shipData[shipIndex].heatCapacity += shipInfo.tierData[shipTier].heat;
        shipData[shipIndex].movementRange += shipInfo.tierData[shipTier].movePoints;
        shipData[shipIndex].tier++;
    }

    //Gets the change in value before buying
    public ShipManager.ShipDetails getUpgradePreview(int shipIndex)
    {
        var shipTier = shipData[shipIndex].tier;
        ShipDetails details = shipDetailByIndex(shipIndex);
        var shipInfo = ObjectGeneration.findInList<BaseShip>(shipPrefabs, details.internalName).GetComponent<BaseShip>();
        ApplyTierStacking(details, shipInfo);
        details.price = shipInfo.price;
        details.movementPoints = (int)shipInfo.MovementPoints;
        return details;
    }

    /// <summary>
    /// Ships at 0 armor and the payload are skipped. The result is clamped to 0..max, so a negative
    /// val lowers armor but not below 0.
    /// </summary>
    public void repairAllShips(int val)
    {
        SoundEffectManager.instance.shipRepaired();

        for (int i = 0; i < shipData.Count; i++)
        {
            if (shipData[i].currentArmor != 0)//0 means ship was destroyed
            {
                if (shipData[i].shipName == "payload")
                {//Won't need health, will remove after this round ¯\_(ツ)_/¯
                    continue;
                }
                shipData[i].currentArmor = Mathf.Clamp(shipData[i].currentArmor + val, 0, shipData[i].maxArmor);
            }

        }
    }

    public void repairAllShipsByPercentage(double repairPercentage)
    {
        SoundEffectManager.instance.shipRepaired();

        for (int i = 0; i < shipData.Count; i++)
        {
            if (shipData[i].currentArmor != 0)//0 means ship was destroyed
            {
                if (shipData[i].shipName == "payload")
                {//Won't need health, will remove after this round ¯\_(ツ)_/¯
                    continue;
                }
                // The repair amount is rounded up. Example: 25% of a 30 max gives ceil(7.5) = 8.
                var repairValue = Mathf.CeilToInt((float)repairPercentage / 100f * shipData[i].maxArmor);
                shipData[i].currentArmor = Mathf.Clamp(shipData[i].currentArmor + repairValue, 0, shipData[i].maxArmor);
            }

        }
    }

    /// <summary>
    /// Raises max and current armor together for every ship not at 0 armor, the payload included.
    /// </summary>
    public void addMaxArmorAllShips(int val)
    {
        for (int i = 0; i < shipData.Count; i++)
        {
            if (shipData[i].currentArmor != 0)//0 means ship was destroyed
            {
                shipData[i].maxArmor += val;
                shipData[i].currentArmor += val;
            }
        }
    }

    /// <summary>
    /// Only maxShield changes. Ships at 0 armor are skipped.
    /// </summary>
    public void addMaxShieldAllShips(int val)
    {
        for (int i = 0; i < shipData.Count; i++)
        {
            if (shipData[i].currentArmor != 0)//0 means ship was destroyed
            {
                shipData[i].maxShield += val;
            }
        }
    }

    public int getShipCount()
    {
        return shipData.Count;
    }

    /// <summary>
    /// Unlike the other repair methods, this one has no 0-armor or payload check, so every entry is
    /// restored to max armor.
    /// </summary>
    public void repairAllShipsFully()
    {
        for (int i = 0; i < shipData.Count; i++)
        {
            shipData[i].currentArmor = shipData[i].maxArmor;
        }
    }

    /// <summary>
    /// Appends the artifact to the saved loadout as a name plus state flags.
    /// </summary>
    public void addArtifactToShipSave(int shipIndex, ArtifactDetails artifactDetails)
    {
        shipData[shipIndex].artifacts.Add(createArtifactData(artifactDetails));
    }

    /// <summary>
    /// Calls the catalog prefab's OnRemoval with the ship's record and index before the slot is
    /// overwritten with the new artifact's data.
    /// </summary>
    public void replaceArtifactToShipSave(int shipIndex, int artifactIndex, ArtifactDetails artifactDetails)
    {
        var toRemoveArtifact = shipData[shipIndex].artifacts[artifactIndex];
        GameObject shipInfo = ObjectGeneration.findInList<ArtifactBase>(artifactsPrefabs, toRemoveArtifact.artifcatName);
        shipInfo.GetComponent<ArtifactBase>().OnRemoval(shipData[shipIndex], shipIndex);
        shipData[shipIndex].artifacts[artifactIndex] = createArtifactData(artifactDetails);
    }


    [Serializable]
    public class ShipDetails
    {
        [Header("----Details-----")]
        public string name;
        public string internalName;
        public int tier = 1;
        public float shield;
        public float currentArmor;
        public float currentShield;
        public float maxArmor;
        public float heat;
        public float cooldown;
        public int movementPoints;
        public Sprite sprite;
        public int maxArtifactSlots;
        public int shipSaveID;
        public List<ArtifactDetails> artifacts = new List<ArtifactDetails>();
        public ShipData shipData;
        public int price;
        public int shipIndex;
        public int adjustedPrice;
    }

    [Serializable]
    public class ArtifactDetails
    {
        [Header("Details")]
        public string name;
        public string internalName;
        public string description;
        public Sprite sprite;
        public string shipName;
        [Header("State")]
        public bool destroyed;
        public bool removed;
        public bool consumed;
        public bool unremovable;
        public bool invisible;
        [Tooltip("Whether this artifact is pre-equipped for a ship. Assumes unremovable.")]
        public bool preEquipped;
        [Tooltip("The artifact instance")]
        public ArtifactBase artifactBase;
        [Header("Availability")]
        public bool availableInStore = true;
        public bool availableInCombat = true;

        /// <summary>
        /// Shallow copy: sprite and artifactBase still point to the same objects as the source.
        /// </summary>
        public ArtifactDetails Copy()
        {
            return (ArtifactDetails)MemberwiseClone();
        }
    }
}
