/*
 * Holds the difficulty mods active in a run as instantiated prefabs, can show each one in a slot
 * on a UI panel, and saves and loads them by internal ID. Mods are added by name through addMod or
 * rebuilt from GameData in LoadData. Both paths look the prefab up in difficultyModsPrefabs and go
 * through addDMToPanel. Query methods test the list for specific modifier components. The
 * GetModified methods instead sum contributions from modifier interfaces registered on
 * ReferenceManager, not from difficultyMods directly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PixelCrushers;

// DOC
// Only inherit from DifficultyModifierBase if you are creating a new mod
// From prefab : are you sure its difficulty mod that you want ? is that a modifier ? in that case use instead the ModifierManager.
public class DifficultyModManager : MonoBehaviour, IDataPersistence
{
    public List<GameObject> difficultyModsPrefabs;


    public GameObject difficultyModPanel;

    public GameObject difficultyModSlotPrefab;


    /// <summary>
    /// Components of the instantiated mod objects; SaveData writes one entry per element, so a mod
    /// added twice is saved twice.
    /// </summary>
    public List<DifficultyModifierBase> difficultyMods;


    /// <summary>
    /// When false, LoadData returns at once and saved mods are not recreated.
    /// </summary>
    public bool loadDataOnStart = true;

    private void Awake()
    {
    }

    public void OnEnable()
    {
        // Registering on enable and clearing on disable means ReferenceManager holds this manager
        // only while it is active.
        ReferenceManager.instance.difficultyModManager = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.difficultyModManager = null;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void addMod(string modName)
    {
        // LoadData passes saved internal IDs to this same lookup, so the names given here should
        // match how findInList identifies prefabs.
        var modGameObject = Instantiate(ObjectGeneration.findInList<DifficultyModifierBase>(difficultyModsPrefabs, modName),
            new Vector3(0, 0, 0), Quaternion.identity);
        difficultyMods.Add(modGameObject.GetComponent<DifficultyModifierBase>());
        addDMToPanel(modGameObject);


    }

    public void addDMToPanel(GameObject go)
    {
        // The mod object is parented under this manager, so it lives and dies with this object in
        // the hierarchy.
        go.transform.SetParent(this.transform);

        // Without a panel the mod is still added to the list but gets no slot, and its
        // difficultyModSlot stays unset.
        if (difficultyModPanel != null)
        {
            var difficultyModSlot = Instantiate(difficultyModSlotPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            // The slot and the mod reference each other in both directions.
            difficultyModSlot.GetComponent<DifficultyModSlot>().difficultyModifierBase = go.GetComponent<DifficultyModifierBase>();
            go.GetComponent<DifficultyModifierBase>().difficultyModSlot = difficultyModSlot.GetComponent<DifficultyModSlot>();
            // Passing false keeps the slot's local layout values relative to the panel instead of
            // preserving its world position.
            difficultyModSlot.transform.SetParent(difficultyModPanel.transform, false);
            difficultyModSlot.transform.localScale = new Vector3(1, 1, 1);
        }

    }

    private void createDifficultyMod(DifficultyModData difficultyModData)
    {

        var diceGameObject =
            Instantiate(ObjectGeneration.findInList<DifficultyModifierBase>(difficultyModsPrefabs, difficultyModData.name),
                new Vector3(0, 0, 0), Quaternion.identity);
        difficultyMods.Add(diceGameObject.GetComponent<DifficultyModifierBase>());
        addDMToPanel(diceGameObject);
    }

    public bool StasisDisabled()
    {
        // True when any mod object carries a StasisDisabledDifficultyModifier component.
        if (difficultyMods.Where(x => x.GetComponent<StasisDisabledDifficultyModifier>() != null).ToList().Count > 0)
        {
            return true;
        }

        return false;

    }

    public bool MoreEnragedEnemiesEnabled()
    {
        if (difficultyMods.Where(x => x.GetComponent<EnragedDifficultyModifier>() != null).ToList().Count > 0)
        {
            return true;
        }

        return false;
    }


    public bool IsDifficultyModEnabled(string modName)
    {
        // Matches modName against getInternalID, the same value SaveData stores.
        if (difficultyMods.Where(x => x.GetComponent<DifficultyModifierBase>().getInternalID() == modName).ToList().Count > 0)
        {
            return true;
        }

        return false;

    }

    public bool isEasyModeEnabled()
    {
        // This is not a foolproof strategy to find easy mode. Maybe cache the reference to easy mode
        return difficultyMods.Where(x => x.GetComponent<EasyMode>() != null).ToList().Count > 0;
    }

    public float GetMaxRepairPercentageAllowed()
    {
        // Easy mode overrides any repair mod and allows 100 percent.
        if (isEasyModeEnabled())
        {
            return 1f;
        }
        
        var allRepairMods = difficultyMods.Where(x => x.GetComponent<RepairDifficultyModifier>() != null).ToList();
        if (allRepairMods.Count > 0)
        {
            // Only the first repair mod in list order counts; with none present, the cap is 0.5.
            return allRepairMods[0].GetComponent<RepairDifficultyModifier>().MaxRepairPercentageAllowed();
        }

        // Default 
        return 0.5f;
    }

    public int GetModifiedEnemyWave()
    {
        // Each call sums all registered contributions from scratch: wave modifiers returning 1 and
        // 2 give 3, and with none registered the result is 0.
        int modification = 0;
        var iEnemyWaveModifierInterfaces = ReferenceManager.instance.EnemyWaveModifierInterfaces.ToArray();
        for (int i = 0; i < iEnemyWaveModifierInterfaces.Length; i++)
        {
            var modifier = iEnemyWaveModifierInterfaces[i];
            var modification2 = modifier.extraWave();
            modification += modification2;
        }

        return modification;
    }
    // Call one time per encounter
    public float GetModifiedEnemyHealth()
    {
        var interfaces = ReferenceManager.instance.EnemyHealthModifierInterfaces.ToArray();
        // Contributions are added, not multiplied: modifiers of 0.25 and 0.5 give 0.75.
        float modification = 0f;
        for (int i = 0; i < interfaces.Length; i++)
        {
            var modifier = interfaces[i];
            var modification2 = modifier.healthModifier();
            modification += modification2;
        }

        return modification;
    }
    // Call one time when enemy attacks
    public float GetModifiedEnemyDamage()
    {
        var interfaces = ReferenceManager.instance.EnemyDamageModifierInterfaces.ToArray();
        // Summed the same way as health; with no registered modifiers the result is 0f.
        float modification = 0f;
        for (int i = 0; i < interfaces.Length; i++)
        {
            var modifier = interfaces[i];
            var modification2 = modifier.damageModifier();
            modification += modification2;
        }

        return modification;
    }
    
    public int GetModifiedShardsNumber()
    {
        var interfaces = ReferenceManager.instance.ShardModifierInterfaces.ToArray();
        // Integer sum, so contributions of 2 and -1 give 1.
        var modification = 0;
        for (int i = 0; i < interfaces.Length; i++)
        {
            var modifier = interfaces[i];
            var modification2 = modifier.shardModifier();
            modification += modification2;
        }

        return modification;
    }

    void SaveSystemOnsaveDataApplied()
    {
        // Only removes its own subscription, which LoadData adds, so it runs once per load.
        SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
    }


    private DifficultyModData difficultyModDataFromPrefab(DifficultyModifierBase difficultyModifierBase)
    {
        return new DifficultyModData()
        {
            //Previous implementation was 'value' that is not unique. Now use internal id that should be unique
            name = difficultyModifierBase.getInternalID()
        };
    }

    public void LoadData(GameData data)
    {
        if (!loadDataOnStart)
        {
            return;
        }

        // The subscription is added before the mods are created; its handler only unsubscribes
        // itself.
        SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;
        // Loaded mods are appended to whatever difficultyMods already holds, so existing entries
        // are kept.
        foreach (var d in data.difficultyMods)
        {

            createDifficultyMod(d);
        }


    }
    public void SaveData(GameData data)
    {
        List<DifficultyModData> diceDatas = new List<DifficultyModData>();

        foreach (var diceData in difficultyMods)
        {
            //We have no Vector here
            diceDatas.Add(difficultyModDataFromPrefab(diceData));
        }

        data.difficultyMods = diceDatas;
    }
    public int LoadPriority()
    {
        return 0;
    }
}
