/*
 * Keeps the boss table, swaps in localized names and descriptions on Awake, picks a boss for each
 * act and saves the choice. Each selection path sets selectedBoss, its cached BossInfo and
 * newSelection. SaveData writes the boss only when newSelection is set. LoadData restores the boss
 * and looks up its info without setting the flag. getBossInfo hands the cached info to the reveal
 * scene. While enabled, the component registers itself with ReferenceManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BossSelectionManager : MonoBehaviour, IDataPersistence
{
    public enum Boss{
        ArmoredStarfish,
        ShrinkBug,
        SpareParts,
        GalacticBrain,
        Eel,
        NonEuclidean,
        Toad,
        Snacke,
        BigBoss,
        BigBoss2
    }

    /// <summary>
    /// Serializable so the list can be filled in the Inspector; as a struct, each entry is copied
    /// on assignment.
    /// </summary>
    [System.Serializable]
    public struct BossInfo{
        public Boss boss;
        public Sprite icon16;
        public RuntimeAnimatorController iconAnimated;
        public RuntimeAnimatorController revealAnimation;
        public string description;
        public string name;
        public int actNum;
        public GameObject bossEncounter;
        public string encounterName;
        public string internalName;
    }

    public List<BossInfo> bossesData;
    public List<Boss> act1Bosses;
    public List<Boss> act2Bosses;
    public List<Boss> act3Bosses;
    public List<Boss> act4Bosses;
    // var to let save manager know whether to save boss selection
    // used to skip boss selection in the tutorial scene so saving for act boss
    // won't mess up the story
    public bool newSelection;
    public Boss selectedBoss;
    private BossInfo selectedBossInfo;

    void Awake(){
        // foreach yields struct copies, so each copy gets its localized text by internalName and
        // goes into a new list that replaces the original.
        var bossesNewWithText = new List<BossInfo>();
        foreach (var boss in bossesData)
        {
            var cloned = boss;
            cloned.description = LocalHelper.GetLocalizedTextInTable(boss.internalName,"enemy_local");
            cloned.name = LocalHelper.GetLocalizedTextInTable(boss.internalName,"enemy_name_local");
            bossesNewWithText.Add(cloned);
        }
        bossesData=bossesNewWithText;
    }
    
    // Update is called once per frame
    void Update()
    {
    }
    public void OnEnable() {
        ReferenceManager.instance.bossSelectionManager = this;
    }
    public void OnDisable() {
        ReferenceManager.instance.bossSelectionManager = null;
    }

    public void selectBossForAct1(){
        selectedBoss = act1Bosses[RandomManager.instance.gmRandom.Next(0,act1Bosses.Count)];
        // Takes the first entry whose boss matches; if none matches, indexing [0] throws.
        selectedBossInfo = bossesData.Where(x=>x.boss == selectedBoss).ToList()[0];
        newSelection = true;
    }
    public void selectBossForAct2(){
        selectedBoss = act2Bosses[RandomManager.instance.gmRandom.Next(0,act2Bosses.Count)];
        selectedBossInfo = bossesData.Where(x=>x.boss == selectedBoss).ToList()[0];
        newSelection = true;
    }
    public void selectBossForAct3(){
        selectedBoss = act3Bosses[RandomManager.instance.gmRandom.Next(0,act3Bosses.Count)];
        selectedBossInfo = bossesData.Where(x=>x.boss == selectedBoss).ToList()[0];
        newSelection = true;
    }
    public void selectBossForAct4(){
        // The Severed character fights BigBoss2; every other type fights BigBoss.
        if(ReferenceManager.instance.playerManager.characterType==PlayerManager.CharacterType.Severed){
            selectedBoss = Boss.BigBoss2;
            selectedBossInfo = bossesData.Where(x=>x.boss == selectedBoss).ToList()[0];
        }
        else{
            selectedBoss = Boss.BigBoss;
            selectedBossInfo = bossesData.Where(x=>x.boss == selectedBoss).ToList()[0];
        }
        newSelection = true;
    }

    public void SetBoss(string bossEncounterName)
    {
        var foundBosses = bossesData.Where(x=>x.encounterName == bossEncounterName).ToList();
        // An unknown encounter name returns early, leaving the previous boss and newSelection
        // unchanged.
        if(foundBosses.Count <=0 ) return;
        selectedBossInfo = foundBosses[0];
        selectedBoss = selectedBossInfo.boss;
        newSelection = true;
    }

    public BossInfo getBossInfo(){
        return selectedBossInfo;
    }
    public void LoadData(GameData data)
    {
        // newSelection is not set here, so a loaded boss is written back only after a later
        // selection.
        selectedBoss = data.bossForAct;
        selectedBossInfo = bossesData.Where(x=>x.boss == selectedBoss).ToList()[0];
    }
    

    public void SaveData(GameData data)
    {
        if (newSelection)
        {
            data.bossForAct = selectedBoss;
        }
    }

    public int LoadPriority()
    {
        return 0;
    }
}
