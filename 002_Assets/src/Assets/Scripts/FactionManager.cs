/*
 * Holds the game's faction prefabs, builds localized instances of them in Awake, and answers
 * faction lookups for names, descriptions, icons and animations. Awake clones every faction prefab
 * plus the ritual and jinxed prefabs, fills each clone's name and description from localization
 * tables, and indexes the regular clones by enum name. Once save data has been applied, it works
 * out which factions are unlocked for this run. Lookups send ritual and jinxed to their own clones
 * and every other faction through the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers;

public class FactionManager : MonoBehaviour
{
    public List<Card.CardFaction> availableFactionsThisRun;

    public List<GameObject> factions;
    public List<GameObject> factionsCopy; // so that we can modify card percentages for this run only

    public List<GameObject> availableFactionsInstances;
    public GameObject ritualFaction;
    public GameObject jinxedFaction;
    public GameObject ritualFactionLocalized;
    public GameObject jinxedFactionLocalized;
    Dictionary<string, Faction> factionDict = new Dictionary<string, Faction>();

    // Start is called before the first frame update
    void Start()
    {
    }

    // Called when the script instance is being loaded.
    private void Awake()
    {
        // Make a copy of the factions so we don't modify the originals
        factionsCopy = new List<GameObject>();
        foreach (var faction in factions)
        {
            var factionCopy = Instantiate(faction);
            factionsCopy.Add(factionCopy);
        }

        ritualFactionLocalized = Instantiate(ritualFaction);
        jinxedFactionLocalized = Instantiate(jinxedFaction);

        foreach (var factionCopy in factionsCopy)
        {
            var factionComponent = factionCopy.GetComponent<Faction>();

            // The lowercased enum name is the key in both localization tables. The dictionary key
            // keeps the enum's original casing, which is what getFactionInfo looks up.
            var factionName = factionComponent.faction.ToString().ToLower();
            var factionDescrinTable = LocalHelper.GetLocalizedTextInTable(factionName, "factions_local");
            var factionNameinTable = LocalHelper.GetLocalizedTextInTable(factionName, "factions_name_local");

            factionComponent.description = factionDescrinTable;
            factionComponent.name = factionNameinTable;
            // Dictionary.Add throws if two prefabs have the same faction value.
            factionDict.Add(factionComponent.faction.ToString(), factionComponent);

        }

        ritualFactionLocalized.GetComponent<Faction>().name =
            LocalHelper.GetLocalizedTextInTable("ritual", "factions_name_local");
        ritualFactionLocalized.GetComponent<Faction>().description =
            LocalHelper.GetLocalizedTextInTable("ritual", "factions_local");
        jinxedFactionLocalized.GetComponent<Faction>().name =
            LocalHelper.GetLocalizedTextInTable("jinxed", "factions_name_local");
        jinxedFactionLocalized.GetComponent<Faction>().description =
            LocalHelper.GetLocalizedTextInTable("jinxed", "factions_local");


        // The handler unsubscribes itself on its first call, so the unlocked factions are computed
        // only once for each FactionManager.
        SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;
    }



    // Update is called once per frame
    void Update()
    {
    }

    private void SaveSystemOnsaveDataApplied()
    {
        SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
        availableFactionsThisRun = new List<Card.CardFaction>();
        availableFactionsInstances = new List<GameObject>();
        // Checks unlocks on the original prefabs in factions, not on the localized copies, and
        // stores those originals in availableFactionsInstances.
        foreach (var factionCopy in factions)
        {
            var unlockArg = new Unlock.UnlockArgs(factionCopy.GetComponent<Faction>().faction.ToString());
            if (factionCopy.GetComponent<Unlock>().IsUnlocked(unlockArg))
            {
                availableFactionsThisRun.Add(factionCopy.GetComponent<Faction>().faction);
                availableFactionsInstances.Add(factionCopy);
            }
        }
    }

    public List<GameObject> GetUnlockedFactionsForLevel(int level)
    {
        // Hands both the full faction list and the unlocked ones to UnlockHelper for the given
        // account level.
        return UnlockHelper.GetUnlockedForAccountLevel(level, factions, availableFactionsInstances);
    }

    public void OnEnable()
    {
        ReferenceManager.instance.factionManager = this;
    }

    public void OnDisable()
    {
        // Clearing the reference on disable keeps ReferenceManager from pointing at an inactive
        // manager.
        ReferenceManager.instance.factionManager = null;
    }

    public Faction getFactionInfo(Card.CardFaction faction)
    {
        if (faction == Card.CardFaction.RITUAL)
        {
            return ritualFactionLocalized.GetComponent<Faction>();
        }
        if (faction == Card.CardFaction.JINXED)
        {
            return jinxedFactionLocalized.GetComponent<Faction>();
        }

        // Every other faction must have been indexed in Awake; an unknown key makes the indexer
        // throw KeyNotFoundException.
        return factionDict[faction.ToString()];
    }

    public Sprite getFactionIcon(Card.CardFaction faction)
    {
        return getFactionInfo(faction).sprite;
    }


    public RuntimeAnimatorController getFactionIconAnimation(Card.CardFaction faction)
    {
        return getFactionInfo(faction).animatedIcon;
    }

    public string getFactionDescr(Card.CardFaction faction)
    {
        return getFactionInfo(faction).description;
    }

    public string getFactionName(Card.CardFaction faction)
    {
        return getFactionInfo(faction).name;
    }
}
