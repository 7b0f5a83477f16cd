/*
 * Holds the player's run resources (shards, credit, energy, keys, card-draw count, character and
 * tutorial state), moves them to and from GameData and raises change events for credit, shards and
 * keys. Effective values add modifier sums from lists held by ReferenceManager: any credit
 * modifier can block a gain, and card-draw and energy modifiers each add to the base. The animated
 * gain methods spawn a flying effect prefab and then apply the change after a delay in a
 * coroutine, while the animated loss methods apply their change, if any, straight away. The
 * component registers itself in ReferenceManager while enabled and also updates Dialogue System
 * Lua run counters and win achievements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using PixelCrushers.StateMachineSystem;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerManager : MonoBehaviour, IDataPersistence
{
    /// <summary>
    /// A value of -1 marks that shards still have to be worked out from startingShards and
    /// modifiedShards; SetStartingShards writes it and LoadData resolves it.
    /// </summary>
    private int shards;
    private int startingShards;
    private int modifiedShards;
    /// <summary>
    /// Base energy; getEnergyLevel adds the modifier sum on top of it.
    /// </summary>
    private int energy = 6;
    /// <summary>
    /// Public, so a direct write skips onCreditChange; the methods below raise it.
    /// </summary>
    public int credit = 100;
    public int sectorLevel;
    public int numberOfCardsDraw = 5;
    /// <summary>
    /// addKey caps this at 3; a direct write does not.
    /// </summary>
    public int keys;
    
    public DiceManager diceManager;
    
    public EventHandler<CreditChangeArgs> onCreditChange;
    public EventHandler<ShardChangeArgs> onCorruptionChange;
    public EventHandler OnKeyGained;
    
    public BossSelectionManager bossSelectionManager;
    public enum CharacterType
    {
        Lucid,
        Silo,
        Echo,
        Bound,
        Severed
    }

    /// <summary>
    /// When false, LoadData returns at once and the inspector values stay in place.
    /// </summary>
    public bool loadDataOnStart = true;
    public CharacterType characterType;
    public string character = "";
    public int actNum;

    public bool tutorialMode;
    public TutorialData tutorialData;
    
    public GameObject coinsEffectPrefab;
    public GameObject keyEffectPrefab;
    public GameObject diceEffectPrefab;
    public GameObject realityAnchorEffectPrefab;
    public GameObject bmGainedAnimPrefab;
    
    public GameObject coinsLostEffectPrefab;
    public GameObject diceLostEffectPrefab;
    public GameObject realityAnchorLostEffectPrefab;


    public bool catInTheHouse;

    public float insightBonus;

    /// <summary>
    /// LoadData and SaveData assign this list by reference, so after either one this component and
    /// GameData hold the same list object.
    /// </summary>
    public List<string> depthsCurrentlyOn;

    // Start is called before the first frame update
    void Start()
    {
        // The animated dice methods depend on diceManager, which is only cached here.
        diceManager = ReferenceManager.instance.diceManager;
        bossSelectionManager = ReferenceManager.instance.bossSelectionManager;
    }

 
    /// <summary>
    /// The registration lasts only while the component is enabled; OnDisable clears it.
    /// </summary>
    public void OnEnable()
    {
        ReferenceManager.instance.playerManager = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.playerManager = null;
    }

    public void LoadData(GameData data)
    {
        if (!loadDataOnStart)
        {
            return;
        }
        this.energy = data.energy;
        this.startingShards = data.startingShards;
        this.modifiedShards = data.modifiedShards;
        
        // The -1 marker is resolved from the saved values: startingShards 5 and modifiedShards 1
        // give 4 shards.
        if (data.shards == -1)
        {
            this.shards = startingShards - data.modifiedShards;
        }
        else
        {
            this.shards = data.shards;
        }
        this.sectorLevel = data.sectorLevel;
        this.credit = data.credit;
        this.numberOfCardsDraw = data.numberOfCardsDraw;
        this.character = data.character;
        this.characterType = data.characterType;
        this.actNum = data.act;
        this.tutorialMode = data.tutorial.tutorialModeEnabled;
        this.tutorialData = data.tutorial;
        this.insightBonus = data.insightBonus;
        this.keys = data.keys;
        this.catInTheHouse = data.catInTheHouse;

        this.depthsCurrentlyOn = data.depthOn;
    }

    /// <summary>
    /// Starts a run's shard count: shards becomes the -1 marker until LoadData resolves it, so
    /// getShardsNum returns -1 in between, and modifiedShards comes from the difficulty mods.
    /// </summary>
    public void SetStartingShards(int startingShards)
    {
        this.startingShards = startingShards;
        shards = -1;
        
        DifficultyModManager difficultyModManager = ReferenceManager.instance.difficultyModManager;
        modifiedShards = difficultyModManager.GetModifiedShardsNumber();
    }

    public void SaveData(GameData data)
    {
        data.energy = energy;
        data.shards = shards;
        data.startingShards = startingShards;
        data.modifiedShards = modifiedShards;
        data.credit = credit;
        data.sectorLevel = sectorLevel;
        data.numberOfCardsDraw = numberOfCardsDraw;
        // The lowercase name, such as "lucid" for Lucid, matches the prefix used for the Lua
        // run-stat variables.
        data.character = characterType.ToString().ToLower();
        data.characterType = characterType;
        data.tutorial.tutorialModeEnabled = tutorialMode;
        data.tutorial = tutorialData;
        data.insightBonus = insightBonus;
        data.keys = keys;
        data.catInTheHouse = catInTheHouse;
        data.depthOn = depthsCurrentlyOn;
    }

//shards
    public void removeShard(int val = 1)
    {
        if (shards == 0)
        {
            return;
        }

        int previousVal = shards;
        shards -= val;
        SoundEffectManager.instance.sanityShardRemoved();
        onCorruptionChange?.Invoke(this, new ShardChangeArgs(previousVal, shards));
    }

    /// <summary>
    /// No upper bound is applied; the event reports the old and new counts.
    /// </summary>
    public void addShard(int val = 1)
    {
        int previousVal = shards;
        shards += val;
        SoundEffectManager.instance.sanityShardRemoved();

        onCorruptionChange?.Invoke(this, new ShardChangeArgs(previousVal, shards));
    }
    
//keys
    public void addKey()
    {
        // At 3 keys the call does nothing and OnKeyGained is not raised.
        if (keys >= 3)
        {
            return;
        }
        keys += 1;
        OnKeyGained?.Invoke(this, EventArgs.Empty);
    }
    public int getKeysHeld()
    {
        return keys;
    }
    
    
    /// <summary>
    /// Shards become the start value minus the difficulty reduction minus one per act after the
    /// first: start 5, reduction 1, act 3 gives 4 - 2 = 2, while act 4 always gives 1.
    /// </summary>
    public void resetShard(int actNum)
    {
        int previousVal = shards;
        shards = (startingShards - modifiedShards) - (actNum - 1);
        if (actNum == 4)
        {
            shards = 1;
        }
        onCorruptionChange?.Invoke(this, new ShardChangeArgs(previousVal, shards));
    }

//credits
    public int addCredit(int val)
    {
        if (getCreditAdditionModifiers())
        {
            int previousVal = credit;
            int computedVal = val + getCreditModifiers(val);
            credit += computedVal;

            onCreditChange?.Invoke(this, new CreditChangeArgs(previousVal, credit));
            return computedVal;
        }

        return 0;
    }

    /// <summary>
    /// The coin effect flies to the credit icon while coinSeq pays out one second later.
    /// </summary>
    public void addCredit_animated(int val, Vector3 position)
    {
        GameObject coinsPref = Instantiate(coinsEffectPrefab, position, Quaternion.identity);
       
        coinsPref.GetComponent<CreditGainedFlyingCoins>().endPos =
            ReferenceManager.instance.creditIconPosition.transform.position;
        
        StartCoroutine(coinSeq(val));
    }
    
    public void addCredit_animated(int val, Vector3 position, Vector3 targetPosition)
    {
        GameObject coinsPref = Instantiate(coinsEffectPrefab, position, Quaternion.identity);
       
        coinsPref.GetComponent<CreditGainedFlyingCoins>().endPos = targetPosition;
        
        StartCoroutine(coinSeq(val));
    }

    /// <summary>
    /// Modifiers are checked when the delayed payout runs, not when the animation starts.
    /// </summary>
    IEnumerator coinSeq(int val)
    {
        yield return new WaitForSeconds(1f);
        addCredit(val);
    }
    
    /// <summary>
    /// Spawns the loss effect toward the target and calls takeCredit at once, with no delay.
    /// </summary>
    public void removeCreditAnimated(int val, Vector3 position, Vector3 targetPosition)
    {
        GameObject coinsPref = Instantiate(coinsLostEffectPrefab, position, Quaternion.identity);

        coinsPref.GetComponent<ResourceLostEffect>().endPos = targetPosition;
        
        takeCredit(-val);
    }

    public void addBmAnimated(String bmName, Vector3 position)
    {
        GameObject go = Instantiate(bmGainedAnimPrefab, position, Quaternion.identity);
        StartCoroutine(delayAddBM(go, bmName));
    }

    /// <summary>
    /// Waits one frame at a time until the missile stops travelling, then plays the icon sound and
    /// adds the mod, so the mod appears as the missile lands.
    /// </summary>
    IEnumerator delayAddBM(GameObject go, String bmName)
    {
        BMGainedAnim missile = go.GetComponent<BMGainedAnim>();
        SoundEffectManager.instance.addBattleModMissile();
        
        while (missile.bulletTraveling)
        {
            yield return 0;
        }

        SoundEffectManager.instance.addBattleModIcon();
        
        ReferenceManager.instance.battleModManager.addMod(bmName, false);
       
    }
    

    //keys
    public void addKey_animated(Vector3 position)
    {
        GameObject keyPref = Instantiate(keyEffectPrefab, position, Quaternion.identity);
       
        keyPref.GetComponent<CreditGainedFlyingCoins>().endPos = ReferenceManager.instance.keyIconPosition.transform.position;

        StartCoroutine(keySeq());
    }
    
    IEnumerator keySeq()
    {
        yield return new WaitForSeconds(1f);
        addKey();
    }

    //dice

    public void addDiceAnimated(int diceVal, Vector3 position)
    {
        if (diceManager.dicePanelFull())
        {
            return;
        }
        GameObject dicePref = Instantiate(diceEffectPrefab, position, Quaternion.identity);
        dicePref.GetComponent<CreditGainedFlyingCoins>().endPos =
            ReferenceManager.instance.diceIconPosition.transform.position;
        
        Dice diceToAdd = diceManager.createDice(diceVal);
        
        dicePref.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = diceToAdd.diceSprites[diceVal - 1];
        
        
        StartCoroutine(diceSeq(diceToAdd, dicePref.transform.GetChild(0).GetComponent<SpriteRenderer>(), diceVal));
    }
    /// <summary>
    /// Same as the overload above, but flies to the given target instead of the dice icon.
    /// </summary>
    public void addDiceAnimated(int diceVal, Vector3 position, Vector3 targetPosition)
    {
        if (diceManager.dicePanelFull())
        {
            return;
        }
        GameObject diceRef = Instantiate(diceEffectPrefab, position, Quaternion.identity);
        diceRef.GetComponent<CreditGainedFlyingCoins>().endPos = targetPosition;

        Dice diceToAdd = diceManager.createDice(diceVal);
        
        diceRef.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = diceToAdd.diceSprites[diceVal - 1];

        StartCoroutine(diceSeq(diceToAdd, diceRef.transform.GetChild(0).GetComponent<SpriteRenderer>(), diceVal));
    }

    /// <summary>
    /// Shows five random faces over 0.4 seconds with growing waits, lands on the real face, then
    /// after one more second plays the sound and adds the dice, about 1.4 seconds after the start.
    /// </summary>
    IEnumerator diceSeq(Dice dice, SpriteRenderer diceSprite, int diceVal)
    {
        diceSprite.sprite = dice.diceSprites[UnityEngine.Random.Range(0, 5)];
        yield return new WaitForSeconds(0.05f);

        diceSprite.sprite = dice.diceSprites[UnityEngine.Random.Range(0, 5)];
        yield return new WaitForSeconds(0.05f);

        diceSprite.sprite = dice.diceSprites[UnityEngine.Random.Range(0, 5)];
        yield return new WaitForSeconds(0.05f);

        diceSprite.sprite = dice.diceSprites[UnityEngine.Random.Range(0, 5)];
        yield return new WaitForSeconds(0.1f);

        diceSprite.sprite = dice.diceSprites[UnityEngine.Random.Range(0, 5)];
        yield return new WaitForSeconds(0.15f);

        diceSprite.sprite = dice.diceSprites[diceVal - 1];

        yield return new WaitForSeconds(1f);

        SoundEffectManager.instance.diceGained();

        diceManager.addDice(dice);
    }

    /// <summary>
    /// Only the loss visual: a dice is created just to supply the face sprite, and no dice is
    /// removed here.
    /// </summary>
    public void removeDiceAnimated(int diceVal, Vector3 position, Vector3 targetPosition)
    {
        GameObject dicePref = Instantiate(diceLostEffectPrefab, position, Quaternion.identity);

        dicePref.GetComponent<ResourceLostEffect>().endPos = targetPosition;
        
        Dice diceToAdd = diceManager.createDice(diceVal);
        
        dicePref.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = diceToAdd.diceSprites[diceVal - 1];
    }
    
    //reality anchor
    public void addRealityAnchorAnimated(Vector3 position)
    {
        GameObject ra = Instantiate(realityAnchorEffectPrefab, position, Quaternion.identity);
        
        ra.GetComponent<CreditGainedFlyingCoins>().endPos =
            ReferenceManager.instance.realityAnchorGainPosition.transform.position;
        
        StartCoroutine(realityAnchorSeq());
    }
    
    public void addRealityAnchorAnimated(Vector3 position, Vector3 targetPosition)
    {
        GameObject ra = Instantiate(realityAnchorEffectPrefab, position, Quaternion.identity);
       
        ra.GetComponent<CreditGainedFlyingCoins>().endPos = targetPosition;
        
        StartCoroutine(realityAnchorSeq());
    }
    
    /// <summary>
    /// The shard is removed at once through removeShard, so the zero floor there applies.
    /// </summary>
    public void removeRealityAnchorAnimated(Vector3 position, Vector3 targetPosition)
    {
        GameObject ra = Instantiate(realityAnchorLostEffectPrefab, position, Quaternion.identity);
       
        ra.GetComponent<ResourceLostEffect>().endPos = targetPosition;
        
        removeShard();
    }

    IEnumerator realityAnchorSeq()
    {
        yield return new WaitForSeconds(1.2f);
        addShard();
    }
    
//credits - private methods
    private bool getCreditAdditionModifiers()
    {
        foreach (CreditAdditionModifier modifier in ReferenceManager.instance.CreditAdditionModifiers.ToArray())
        {
            if (!modifier.canAddCredit(credit))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Each modifier sees the original creditToAdd, not a running total, and their results are
    /// summed; with no modifiers this gives 0.
    /// </summary>
    private int getCreditModifiers(int creditToAdd)
    {
        int numOfModifications = 0;
        CreditAdditionModifier[] modifiers = ReferenceManager.instance.CreditAdditionModifiers.ToArray();
        for (int i = 0; i < modifiers.Length; i++)
        {
            numOfModifications += modifiers[i].creditModifier(creditToAdd);
        }

        return numOfModifications;
    }
    
    /// <summary>
    /// There is no floor here: 30 credit minus 50 gives -20, whereas deductCredit clamps the same
    /// call to 0.
    /// </summary>
    public void takeCredit(int val)
    {
        int previousVal = credit;
        credit -= val;
        onCreditChange?.Invoke(this, new CreditChangeArgs(previousVal, credit));
    }
    
    /// <summary>
    /// An exact balance can pay: 100 credit can pay 100.
    /// </summary>
    public bool canPay(int val)
    {
        if (credit >= val)
        {
            return true;
        }

        return false;
    }

    public int getShardsNum()
    {
        return shards;
    }


    /// <summary>
    /// Each draw modifier gets the base count and returns an extra amount; base 5 with two
    /// modifiers of +1 each gives 7 in getNumOfCardsDraw.
    /// </summary>
    public int getNumOfCardsDrawModifiers()
    {
        int modifiedVal = 0;

        PlayerNumberOfCardDrawInterface[] playerNumberOfCardDraws = ReferenceManager.instance.PlayerNumberOfCardDrawInterfaces.ToArray();

        for (int i = 0; i < playerNumberOfCardDraws.Length; i++)
        {
            modifiedVal += playerNumberOfCardDraws[i].numberOfCardsToDraw(numberOfCardsDraw);
        }

        return modifiedVal;
    }
    public int getNumOfCardsDraw()
    {
        return numberOfCardsDraw + getNumOfCardsDrawModifiers();
    }

    /// <summary>
    /// Works the same way as the draw modifiers, with base energy passed to each modifier.
    /// </summary>
    public int getEnergyLevelModifiers()
    {
        int modifiedVal = 0;

        PlayerEnergyModifierInterface[] playerEnergyModifiers = ReferenceManager.instance.PlayerEnergyModifierInterfaces.ToArray();

        for (int i = 0; i < playerEnergyModifiers.Length; i++)
        {
            modifiedVal += playerEnergyModifiers[i].playerEnergyModifier(energy);
        }

        return modifiedVal;
    }

    public int getBaseEnergy()
    {
        return energy;
    }

    public void setBaseEnergy(int val)
    {
        energy = val;
    }
    
    public int getEnergyLevel()
    {
        return energy + getEnergyLevelModifiers();
    }

    /// <summary>
    /// Changes only the base energy, with no lower bound.
    /// </summary>
    public void deductEnergy(int energyToDeduct)
    {
        energy = energy - energyToDeduct;
    }

    public void addEnergy(int val)
    {
        energy += val;
    }

    /// <summary>
    /// The result is clamped to between 0 and 10,000,000, so 40 credit minus 100 gives 0 and the
    /// event reports a delta of -40.
    /// </summary>
    public void deductCredit(int value)
    {
        int previousVal = credit;
        credit = Mathf.Clamp(credit - value, 0, 10000000);
        onCreditChange?.Invoke(this, new CreditChangeArgs(previousVal, credit));
    }

    public int getCredit()
    {
        return credit;
    }

    /// <summary>
    /// Increments the Lua counter named from the lowercase character plus "_runs_total", for
    /// example "silo_runs_total".
    /// </summary>
    public void UpdateCharacterTotalStats()
    {
        var characterName = characterType.ToString();
        int existingRuns = DialogueLua.GetVariable("" + characterName.ToLower() + "_runs_total").asInt;
        DialogueLua.SetVariable("" + characterName.ToLower() + "_runs_total", existingRuns + 1);
    }
    /// <summary>
    /// An act 3 win adds to "_runs_won" and triggers achievements with false; the act 4 version
    /// adds to "_full_runs_won" and passes true.
    /// </summary>
    public void UpdateCharacterWinStatsAct3()
    {
        var characterName = characterType.ToString();
        int existingWins = DialogueLua.GetVariable("" + characterName.ToLower() + "_runs_won").asInt;
        DialogueLua.SetVariable("" + characterName.ToLower() + "_runs_won", existingWins + 1);
        ReferenceManager.instance.achievementManager.TriggerWinAchievements(characterType, false);
    }
    public void UpdateCharacterWinStatsAct4()
    {
        var characterName = characterType.ToString();
        int existingWins = DialogueLua.GetVariable("" + characterName.ToLower() + "_full_runs_won").asInt;
        DialogueLua.SetVariable("" + characterName.ToLower() + "_full_runs_won", existingWins + 1);
        ReferenceManager.instance.achievementManager.TriggerWinAchievements(characterType, true);
    }

    /// <summary>
    /// PlayerManager returns 0 here, while NavigationManager returns 1.
    /// </summary>
    public int LoadPriority()
    {
        return 0;
    }


    /// <summary>
    /// Returns 250 for acts 1 to 4 and 0 for any other act.
    /// </summary>
    public int GetBoundTributeForAct()
    {
        int val = 0;
        switch (actNum)
        {
            case 1:
                val = 250;
                break;
            case 2:
                val = 250;
                break;
            case 3:
                val = 250;
                break;
            case 4:
                val = 250;
                break;
        }

        return val;
    }
}

/// <summary>
/// increased is true only for a strict rise and delta is signed: 100 to 80 gives increased false
/// and delta -20, and an unchanged value gives false and 0.
/// </summary>
public class CreditChangeArgs : EventArgs
{
    public int previousCreditVal;
    public bool increased;
    public int currentCredit;
    public int delta;

    public CreditChangeArgs(int previousCreditVal, int currentCredit)
    {
        this.previousCreditVal = previousCreditVal;
        if (previousCreditVal < currentCredit)
        {
            increased = true;
        }
        this.currentCredit = currentCredit;
        delta = currentCredit - previousCreditVal;
    }
}

/// <summary>
/// Same rule as CreditChangeArgs: 2 to 3 shards gives increased true and delta 1.
/// </summary>
public class ShardChangeArgs : EventArgs
{
    public int previousShardVal;
    public int currentShardVal;
    public bool increased;
    public int delta;

    public ShardChangeArgs(int previousShardVal, int currentShardVal)
    {
        this.previousShardVal = previousShardVal;
        this.currentShardVal = currentShardVal;
        if (previousShardVal < currentShardVal)
        {
            increased = true;
        }
        delta = currentShardVal - previousShardVal;
    }
}
