/*
 * Tracks the battle modifiers active in a run: it builds weighted pools of unlocked mods to offer,
 * instantiates chosen mods under itself with a UI slot, answers queries about specific mods, and
 * saves and restores them. LoadData must run before any lookup by name, because it builds the
 * combined prefab list that addMod, getModPrefab and createBattleMod search. Start splits the
 * designer probability lists into the available pools that the get* pickers draw from. After save
 * data is applied, a one-shot handler rebuilds the boss reward pools, skipping boss mods the
 * player already holds. ModAdded and ModRemoved let other code react to changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PixelCrushers;
using RNGNeeds;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;

[Serializable]
public class BattleModDetails
{
    [Header("----AvailableFor-----")]
    public bool bossReward;

    public bool notRewardable;

    [Header("----Details-----")]
    public string name;
    public string internalName;
    public string description;
    public Sprite sprite;
    public bool permenant;

    /// <summary>
    /// Mods with doNotSave are skipped by SaveData, so they do not survive a reload.
    /// </summary>
    public bool doNotSave;
    //how many battles left until the mod is no longer active
    [Header("----Duration-----")]
    public int numberOfBattles = -1;
    public int numberOfRandomEncounters = -1;
    public int numberOfWarpChoices = -1;
    public int numberOfStores = -1;
    public int numberOfCardStores = -1;
    public int numberOfShipStores = -1;
    public int customValue = -1;
    public int numberOfUsages = -1;
    public int numberOfTurns = -1;
}

public class BattleModManager : MonoBehaviour, IDataPersistence
{
    public ProbabilityList<GameObject> availableDiceMods;
    public ProbabilityList<GameObject> availableAdvantageMods;
    public ProbabilityList<GameObject> availableHindranceMods;
    public ProbabilityList<GameObject> availableBattleHindranceMods;
    public ProbabilityList<GameObject> availableBattleAdvantageMods;
    
    public List<GameObject> availableBossMods;
    /// <summary>
    /// availableBossMods is the pool getBossBattleMods draws from and shrinks;
    /// availableBossModsThisRun keeps every unlocked boss mod, taken or not, for
    /// GetUnlockedBossRewardForLevel.
    /// </summary>
    public List<GameObject> availableBossModsThisRun;

    public List<GameObject> battleModsPrefabs;
    public List<GameObject> battleModsBossPrefabs;
    public GameObject lucidUpgradeBoss;
    public GameObject boundUpgradeBoss;
    public GameObject siloUpgradeBoss;
    public GameObject severedUpgradeBoss;
    public GameObject echoUpgradeBoss;
    /// <summary>
    /// Normal plus boss prefabs, rebuilt in LoadData; every lookup by internal name searches this
    /// list.
    /// </summary>
    List<GameObject> battleModPrefabCombinedList = new List<GameObject>();


    public ProbabilityList<GameObject> advantageMods;
    public ProbabilityList<GameObject> hindranceMods;
    public ProbabilityList<GameObject> diceMods;

    public List<BattleModifierBase> battleMods;

    public bool battleMode = false;

    /// <summary>
    /// ModAdded is raised with the new GameObject as sender, ModRemoved with the
    /// BattleModifierBase, so handlers receive different sender types.
    /// </summary>
    public EventHandler ModAdded;
    public EventHandler ModRemoved;
    /// <summary>
    /// When false, LoadData still builds the lookup list but restores no saved mods and does not
    /// rebuild the boss pools.
    /// </summary>
    public bool loadDataOnStart = true;


    /// <summary>
    /// Optional; without a panel, mods are still added but get no BattleModSlot.
    /// </summary>
    public GameObject battleModPanel;
    public GameObject battleModSlotPrefab;

    private void Awake()
    {
    }

    public void OnEnable()
    {
        ReferenceManager.instance.battleModManager = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.battleModManager = null;
    }

    // Start is called before the first frame update
    void Start()
    {
        // The available pools are rebuilt from scratch, filled only with items whose Unlock
        // reports unlocked, each added as its original ProbabilityItem.
        availableBattleHindranceMods = new ProbabilityList<GameObject>();
        availableAdvantageMods = new ProbabilityList<GameObject>();
        availableHindranceMods = new ProbabilityList<GameObject>();
        availableBattleAdvantageMods = new ProbabilityList<GameObject>();
        availableDiceMods = new ProbabilityList<GameObject>();

        for (int i = 0; i < hindranceMods.ItemCount; i++)
        {
            ProbabilityItem<GameObject> p = hindranceMods.GetProbabilityItem(i);
            // Mods whose type list includes Battle go to the battle pools and all others to the
            // general pools; dice mods below are not split.
            if (p.Value.GetComponent<BattleModifierBase>().getModType().Contains(BattleModifierBase.ModType.Battle))
            {
                if (p.Value.GetComponent<Unlock>().IsUnlocked())
                {
                    availableBattleHindranceMods.AddItem(p);
                }
            }
            else
            {
                if (p.Value.GetComponent<Unlock>().IsUnlocked())
                {
                    availableHindranceMods.AddItem(p);
                }
            }
        }


        for (int i = 0; i < advantageMods.ItemCount; i++)
        {
            ProbabilityItem<GameObject> p = advantageMods.GetProbabilityItem(i);
            if (p.Value.GetComponent<BattleModifierBase>().getModType().Contains(BattleModifierBase.ModType.Battle))
            {
                if (p.Value.GetComponent<Unlock>().IsUnlocked())
                {
                    availableBattleAdvantageMods.AddItem(p);
                }
            }
            else
            {
                if (p.Value.GetComponent<Unlock>().IsUnlocked())
                {
                    availableAdvantageMods.AddItem(p);
                }
            }
        }

        for (int i = 0; i < diceMods.ItemCount; i++)
        {
            ProbabilityItem<GameObject> p = diceMods.GetProbabilityItem(i);

            if (p.Value.GetComponent<Unlock>().IsUnlocked())
            {
                availableDiceMods.AddItem(p);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Returns null when a mod with the same internal ID is already active or a registered modifier
    /// vetoes it, otherwise the new instance. ModAdded fires before OnPickUp, and the UI slot is
    /// made last.
    /// </summary>
    public GameObject addMod(string modName, bool hideCounter = false)
    {
        foreach (BattleModifierBase battleMod in battleMods)
        {
            if (battleMod.getInternalID() == modName)
            {
                return null;
            }
        }
        // Relies on battleModPrefabCombinedList, which stays empty until LoadData runs.
        GameObject a = ObjectGeneration.findInList<BattleModifierBase>(battleModPrefabCombinedList, modName);

        if (!getCanAddModifier(a.GetComponent<BattleModifierBase>()))
        {
            return null;
        }

        var go = Instantiate(a, new Vector3(0, 0, 0), Quaternion.identity);

        go.transform.SetParent(transform);
        battleMods.Add(go.GetComponent<BattleModifierBase>());
        ModAdded?.Invoke(go, EventArgs.Empty);
        go.GetComponent<BattleModifierBase>().OnPickUp();
        addBMToPanel(go, hideCounter);
        return go;
    }

    public void TriggerBoundMod(BaseShip ship)
    {
        // Uses the first base Necromancer mod if any; only when none is held does it fall back to
        // the first upgraded one.
        var corpseMods = battleMods.Where(x => x.GetComponent<NecromancerBM>() != null).ToList();
        var upgradedCorpseMods = battleMods.Where(x => x.GetComponent<NecromancerUpgradedBM>() != null).ToList();
        if (corpseMods.Count > 0)
        {
            corpseMods[0].GetComponent<NecromancerBM>().triggerCorpseEffect(ship);
        }
        else
        {
            upgradedCorpseMods[0].GetComponent<NecromancerUpgradedBM>().triggerCorpseEffect(ship);
        }
    }

    public int GetLucidRepair()
    {
        // The base mod takes precedence over the upgraded one; the chosen mod blinks as a side
        // effect, and 0 means neither is held.
        var lucidMods = battleMods.Where(x => x.GetComponent<PerseveranceBM>() != null).ToList();
        var upgradedLucidMods = battleMods.Where(x => x.GetComponent<PerseveranceUpgradedBM>() != null).ToList();
        if (lucidMods.Count > 0)
        {
            lucidMods[0].GetComponent<PerseveranceBM>().blink();
            return lucidMods[0].GetComponent<PerseveranceBM>().GetRepairValue();
        }
        else if (upgradedLucidMods.Count > 0)
        {
            upgradedLucidMods[0].GetComponent<PerseveranceUpgradedBM>().blink();
            return upgradedLucidMods[0].GetComponent<PerseveranceUpgradedBM>().GetRepairValue();
        }
        else
        {
            return 0;
        }
    }

    public void ShowBoundNotification()
    {
        // Shows the base mod's localized name if it is held, otherwise the upgraded boss version's
        // name.
        if (battleMods.Where(x => x.GetComponent<NecromancerBM>() != null).ToList().Count > 0)
        {
            string text = LocalHelper.GetLocalizedTextInTable("necromancer", "battlemod_name_local");
            ReferenceManager.instance.popupTextManager.spawnText(text, transform, "string");
        }
        else
        {
            string text = LocalHelper.GetLocalizedTextInTable("necromancerupgraded_boss", "battlemod_name_local");
            ReferenceManager.instance.popupTextManager.spawnText(text, transform,"string");
        }
    }

    public bool MaxEightyFivePercentEnabled()
    {
        // These query methods blink the first matching mod each time they return true, so every
        // such call also shows the blink.
        var coincedenceMods = battleMods.Where(x => x.GetComponent<CoincidenceBM>() != null).ToList();
        if (coincedenceMods.Count > 0)
        {
            coincedenceMods[0].GetComponent<CoincidenceBM>().blink();
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool ExtraArtifactReward()
    {
        // Null entries are filtered out; only the first Compensation mod is consulted, and it
        // blinks only when shouldGiveReward agrees.
        var compensationMods = battleMods.Where(x => x != null && x.GetComponent<CompensationBM>() != null).ToList();
        if (compensationMods.Count > 0 && compensationMods[0].GetComponent<CompensationBM>().shouldGiveReward())
        {
            compensationMods[0].GetComponent<CompensationBM>().blink();
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool LowerRitualCardCost()
    {
        var occultist = battleMods.Where(x => x.GetComponent<OccultistBM>() != null).ToList();
        if (occultist.Count > 0)
        {
            occultist[0].GetComponent<OccultistBM>().blink();
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool LuckyCatEnabled()
    {
        var coincedenceMods = battleMods.Where(x => x.GetComponent<LuckyCatBM>() != null).ToList();
        if (coincedenceMods.Count > 0)
        {
            coincedenceMods[0].GetComponent<LuckyCatBM>().blink();
            return true;
        }
        else
        {
            return false;
        }
    }

    public string getHindrance()
    {
        // The four pickers draw a weighted value from the pools built in Start and return its
        // internal name, which addMod(string) accepts.
        return availableHindranceMods.PickValue().GetComponent<BattleModifierBase>().details.internalName;
    }

    public string getAdvantage()
    {
        return availableAdvantageMods.PickValue().GetComponent<BattleModifierBase>().details.internalName;
    }

    public string getBattleHindrance()
    {
        return availableBattleHindranceMods.PickValue().GetComponent<BattleModifierBase>().details.internalName;

    }

    public string getBattleAdvantage()
    {
        return availableBattleAdvantageMods.PickValue().GetComponent<BattleModifierBase>().details.internalName;

    }

    private bool getCanAddModifier(BattleModifierBase mod)
    {
        // Any single registered BattleModAddedModifier can veto; the loop runs over an array copy
        // of the collection.
        foreach (BattleModAddedModifier modifier in ReferenceManager.instance.BattleModAddedModifiers.ToArray())
        {
            if (!modifier.canAddBattleMod(mod))
            {
                return false;
            }
        }
        return true;
    }

    public BattleModifierBase getModPrefab(string internalName)
    {
        return ObjectGeneration.findInList<BattleModifierBase>(battleModPrefabCombinedList, internalName).GetComponent<BattleModifierBase>();
    }

    /// <summary>
    /// Same duplicate check and add sequence as the string overload, but it takes the prefab
    /// directly, does not consult getCanAddModifier and returns nothing.
    /// </summary>
    public void addMod(BattleModifierBase modPrefab)
    {
        foreach (BattleModifierBase battleMod in battleMods)
        {
            if (battleMod.getInternalID() == modPrefab.getInternalID())
            {
                return;
            }
        }

        var go = Instantiate(modPrefab.gameObject, new Vector3(0, 0, 0), Quaternion.identity);

        go.transform.SetParent(transform);
        battleMods.Add(go.GetComponent<BattleModifierBase>());
        ModAdded?.Invoke(go, EventArgs.Empty);
        go.GetComponent<BattleModifierBase>().OnPickUp();
        addBMToPanel(go);
    }

    /// <summary>
    /// Removes from the list, raises ModRemoved, then destroys the slot and the mod; the other
    /// overloads do the same inside a try, so the list and event changes have already happened if a
    /// destroy throws.
    /// </summary>
    public void removeMod(GameObject go)
    {
        BattleModifierBase mod = go.GetComponent<BattleModifierBase>();
        battleMods.Remove(mod);
        ModRemoved?.Invoke(mod, EventArgs.Empty);
        Destroy(go.GetComponent<BattleModifierBase>().bmSlot.gameObject);
        Destroy(go.gameObject);
    }

    public void removeMod(string mod)
    {
        // Only the first mod with this internal ID is removed; an unknown ID does nothing.
        var battleMod = battleMods.Where(x => x.getInternalID() == mod).ToList();
        if (battleMod.Count > 0)
        {
            BattleModifierBase modToRemove = battleMod[0];
            battleMods.Remove(modToRemove);
            ModRemoved?.Invoke(modToRemove, EventArgs.Empty);
            try
            {
                Destroy(modToRemove.bmSlot.gameObject);
                Destroy(modToRemove.gameObject);
            }
            catch (Exception e)
            {
            }
        }
    }

    public void removeMod(BattleModifierBase mod)
    {
        battleMods.Remove(mod);
        ModRemoved?.Invoke(mod, EventArgs.Empty);
        try
        {
            Destroy(mod.bmSlot.gameObject);
            Destroy(mod.gameObject);
        }
        catch (Exception e)
        {
            
        }
    }

    /// <summary>
    /// Draws three different boss mods with the seeded modsRandom, removing each from
    /// availableBossMods so it is neither repeated now nor offered again later; the pool needs at
    /// least three entries.
    /// </summary>
    public List<GameObject> getBossBattleMods()
    {
        List<GameObject> bossBattleModReward = new List<GameObject>();
        bossBattleModReward.Add(availableBossMods[RandomManager.instance.modsRandom.Next(0, availableBossMods.Count)]);
        availableBossMods.Remove(bossBattleModReward.Last());
        bossBattleModReward.Add(availableBossMods[RandomManager.instance.modsRandom.Next(0, availableBossMods.Count)]);
        availableBossMods.Remove(bossBattleModReward.Last());
        bossBattleModReward.Add(availableBossMods[RandomManager.instance.modsRandom.Next(0, availableBossMods.Count)]);
        availableBossMods.Remove(bossBattleModReward.Last());
        return bossBattleModReward;
    }

    /// <summary>
    /// Rebuilds a saved mod by looking up its prefab by saved name and copying the saved counters
    /// and permenant flag onto the instance. Unlike addMod, it raises no ModAdded and calls no
    /// OnPickUp.
    /// </summary>
    void createBattleMod(BattleModData battleModData)
    {
        var go = Instantiate(ObjectGeneration.findInList<BattleModifierBase>(battleModPrefabCombinedList, battleModData.name), new Vector3(0, 0, 0), Quaternion.identity);
        go.GetComponent<BattleModifierBase>().details.numberOfBattles = battleModData.numberOfBattles;
        go.GetComponent<BattleModifierBase>().details.numberOfRandomEncounters = battleModData.numberOfRandomEncounters;
        go.GetComponent<BattleModifierBase>().details.numberOfWarpChoices = battleModData.numberOfWarpChoices;
        go.GetComponent<BattleModifierBase>().details.numberOfStores = battleModData.numberOfStores;
        go.GetComponent<BattleModifierBase>().details.numberOfCardStores = battleModData.numberOfCardStores;
        go.GetComponent<BattleModifierBase>().details.numberOfShipStores = battleModData.numberOfShipStores;
        go.GetComponent<BattleModifierBase>().details.customValue = battleModData.customValue;
        go.GetComponent<BattleModifierBase>().details.numberOfUsages = battleModData.numberOfUsages;
        go.GetComponent<BattleModifierBase>().details.permenant = battleModData.permenant;
        battleMods.Add(go.GetComponent<BattleModifierBase>());
        addBMToPanel(go);
    }

    /// <summary>
    /// Always reparents the mod under this manager; with a panel it creates a slot, links slot and
    /// mod both ways so removeMod can destroy the slot, and keeps the slot's local layout with
    /// worldPositionStays false and unit scale.
    /// </summary>
    public void addBMToPanel(GameObject go, bool hideCounter = false)
    {
        go.transform.SetParent(transform);
        if (battleModPanel != null)
        {
            GameObject desc = Instantiate(battleModSlotPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            desc.GetComponent<BattleModSlot>().battleModBase = go.GetComponent<BattleModifierBase>();
            go.GetComponent<BattleModifierBase>().bmSlot = desc.GetComponent<BattleModSlot>();
            desc.transform.SetParent(battleModPanel.transform, false);
            desc.transform.localScale = new Vector3(1, 1, 1);
            if (hideCounter)
            {
                desc.GetComponent<BattleModSlot>().numOfturnsText.gameObject.SetActive(false);
            }
        }
    }

    public List<GameObject> GetUnlockedBossRewardForLevel(int level)
    {
        
        return UnlockHelper.GetUnlockedForAccountLevel(level, battleModsBossPrefabs, availableBossModsThisRun);
    }
    /// <summary>
    /// It unsubscribes itself first, so each LoadData subscription produces one rebuild.
    /// </summary>
    void SaveSystemOnsaveDataApplied()
    {
        SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
        availableBossMods = new List<GameObject>();
        availableBossModsThisRun = new List<GameObject>();

        //remove taken boss battle mods
        List<string> bossRewardsTaken = new List<string>();
        foreach (var battleMod in battleMods)
        {
            if (battleMod.details.bossReward)
            {
                bossRewardsTaken.Add(battleMod.getInternalID());
            }
        }

        // Keeps boss prefabs whose internal ID is not among held boss rewards, and the loop below
        // drops locked ones. For example, a held boss reward is missing from availableBossMods but
        // still present in availableBossModsThisRun.
        var bossMods = battleModsBossPrefabs.Select(modsBossPrefab =>
            new { modsBossPrefab = modsBossPrefab, modBase = modsBossPrefab.GetComponent<BattleModifierBase>() }).Where(a => !bossRewardsTaken.Contains(a.modBase.getInternalID()))
            .Select(a => a.modsBossPrefab);
        foreach (var bossMod in bossMods)
        {
            if (bossMod.GetComponent<Unlock>().IsUnlocked())
            {
                availableBossMods.Add(bossMod);
            }
        }
        foreach (var bossMod in battleModsBossPrefabs)
        {
            if (bossMod.GetComponent<Unlock>().IsUnlocked())
            {
                availableBossModsThisRun.Add(bossMod);
            }
        }
    }
    
    public void LoadData(GameData data)
    {
        // The combined list is rebuilt on every load, and the character's upgraded boss mod is
        // appended to battleModsBossPrefabs before that list is copied in.
        battleModPrefabCombinedList = new List<GameObject>();
        switch (data.characterType)
        {
            case PlayerManager.CharacterType.Lucid:
                battleModsBossPrefabs.Add(lucidUpgradeBoss);
                break;
            case PlayerManager.CharacterType.Bound:
                battleModsBossPrefabs.Add(boundUpgradeBoss);
                break;
            case PlayerManager.CharacterType.Silo:
                battleModsBossPrefabs.Add(siloUpgradeBoss);
                break;
            case PlayerManager.CharacterType.Severed:
                battleModsBossPrefabs.Add(severedUpgradeBoss);
                break;
            case PlayerManager.CharacterType.Echo:
                // Echo first removes unyielding_clutch_boss from the boss list, iterating an array
                // copy so removal during the loop is allowed, then adds its own upgrade.
                foreach (var prefab in battleModsBossPrefabs.ToArray())
                {
                    if (prefab.GetComponent<BattleModifierBase>().getInternalID() == "unyielding_clutch_boss")
                    {
                        battleModsBossPrefabs.Remove(prefab);
                    }
                }
                battleModsBossPrefabs.Add(echoUpgradeBoss);
                break;
        }
        battleModPrefabCombinedList.AddRange(battleModsPrefabs);
        battleModPrefabCombinedList.AddRange(battleModsBossPrefabs);
        
        if (!loadDataOnStart)
        {
            return;
        }
        // The handler is attached before the saved mods are recreated below, so by the time
        // saveDataApplied is raised, battleMods already holds them for the held-reward check.
        SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;
        foreach (BattleModData battleModData in data.battleMods)
        {
            createBattleMod(battleModData);
        }

    }
    
    BattleModData battleModDataFromPrefab(BattleModifierBase battleModifierBase)
    {
        // The saved name is the internal ID, which createBattleMod uses to find the prefab again.
        return new BattleModData()
        {
            name = battleModifierBase.getInternalID(),
            numberOfBattles = battleModifierBase.details.numberOfBattles,
            numberOfRandomEncounters = battleModifierBase.details.numberOfRandomEncounters,
            numberOfWarpChoices = battleModifierBase.details.numberOfWarpChoices,
            numberOfStores = battleModifierBase.details.numberOfStores,
            numberOfCardStores = battleModifierBase.details.numberOfCardStores,
            numberOfShipStores = battleModifierBase.details.numberOfShipStores,
            numberOfUsages = battleModifierBase.details.numberOfUsages,
            customValue = battleModifierBase.details.customValue,
            permenant = battleModifierBase.details.permenant
        };
    }

    public void SaveData(GameData data)
    {
        List<BattleModData> battleModsToSave = new List<BattleModData>();
        foreach (BattleModifierBase battleModifier in battleMods)
        {
            if (battleModifier.details.doNotSave)
            {
                continue;
            }
            // A mod is kept if permenant, or if none of the seven checked counters has reached 0.
            // Example: numberOfBattles 0 with permenant false drops the mod, while numberOfBattles
            // 2 and all others -1 keeps it. customValue is saved but not checked.
            if (battleModifier.details.permenant || 
                (battleModifier.details.numberOfBattles != 0 && 
                battleModifier.details.numberOfRandomEncounters != 0 &&
                battleModifier.details.numberOfWarpChoices != 0 &&
                battleModifier.details.numberOfStores != 0 &&
                battleModifier.details.numberOfCardStores != 0 &&
                battleModifier.details.numberOfShipStores != 0 &&
                battleModifier.details.numberOfUsages != 0))
            {
                battleModsToSave.Add( battleModDataFromPrefab(battleModifier));
            }
        }

        // Replaces the saved list wholesale, so mods dropped above disappear from the save.
        data.battleMods = battleModsToSave;
    }

    public int LoadPriority()
    {
        return 0;
    }
}
