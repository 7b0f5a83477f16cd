using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Carries the value a dice had when removeDice took it out of the list.
/// </summary>
public class DiceUsedArgs : EventArgs
{
    public int diceValUsed;

    public DiceUsedArgs(int diceValUsed)
    {
        this.diceValUsed = diceValUsed;
    }

}
public class DiceChangeArgs : EventArgs
{
    public int previousDiceCount;
    public int currentDiceCount;
    public bool increased;
    public int delta;
    public string source;

    /// <summary>
    /// delta is signed and increased is true only when the count grew. Going from 3 to 2 gives
    /// delta -1 and increased false; equal counts give delta 0 and false.
    /// </summary>
    public DiceChangeArgs(int previousDiceCount, int currentDiceCount, string source = "")
    {
        this.previousDiceCount = previousDiceCount;
        this.currentDiceCount = currentDiceCount;
        if (previousDiceCount < currentDiceCount)
        {
            this.increased = true;
        }
        this.delta = currentDiceCount - previousDiceCount;
        this.source = source;
    }

}

// DOC
// Interface with the hub: providing RandomEvents, modifier, ...
public class DiceManager : MonoBehaviour, IDataPersistence
{
    // Use this to write where the dice has come from
    public static string Civilian = "civ";
    public static string RandomEvent = "random_event";
    public static string RerollReward = "reroll_award";

    public GameObject dicePrefab;

    public List<Dice> dices = new List<Dice>(); //List of dices during combat 

    public GameObject dicePanel; //Parent of the dice when dropped/rolled. [FRBU]

    /// <summary>
    /// Only the addDice overloads enforce this cap. LoadData adds every saved dice without checking
    /// it.
    /// </summary>
    public int maxDice = 6; //Max dice a player can have in his panel

    public Canvas canvas;

    public EventHandler<DiceChangeArgs> OnDiceChange;
    public EventHandler<DiceUsedArgs> OnDiceUsed;

    public bool loadDices = false;

    public bool REMode = false;
    /// <summary>
    /// The manager registers itself on enable and clears the reference on disable. The last one
    /// enabled is the registered one.
    /// </summary>
    public void OnEnable()
    {
        ReferenceManager.instance.diceManager = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.diceManager = null;
    }

    //Just instantiate dice, with right values.
    public Dice createDice(DiceData diceData)
    {
        return createDice(diceData.value);
    }
    /// <summary>
    /// Only builds the dice object. It is neither added to dices nor parented, so callers must do
    /// that.
    /// </summary>
    public Dice createDice(int val)
    {
        var iDice = Instantiate(dicePrefab, new Vector3(0, 0, 0), Quaternion.identity);
        iDice.transform.position = new Vector3(192.12090f, -42.2f, -1);
        iDice.GetComponent<Dice>().value = val;
        iDice.GetComponent<Dice>().canvas = canvas;
        iDice.GetComponent<Dice>().dicePanel = dicePanel;

        return iDice.GetComponent<Dice>();
    }

    //When dice are created (at run init and after combat), they are stored not visible. Then, we need to add them to the dice panel.
    public void addDiceToPanel(GameObject panel, bool enableInteraction = true)
    {

        // Puts copies into the panel. The copies are not added to dices, so removal and saving
        // keep working on the originals.
        foreach (var dice in dices)
        {
            Dice disPanelDice = Instantiate(dice, Vector3.zero, Quaternion.identity);
            disPanelDice.gameObject.SetActive(true);
            disPanelDice.transform.SetParent(panel.transform);
            disPanelDice.transform.localScale = new Vector3(1, 1, 1);
            disPanelDice.transform.position = new Vector3(disPanelDice.transform.position.x, disPanelDice.transform.position.y, 0);
            disPanelDice.gameObject.GetComponent<Canvas>().sortingLayerName = "Above Above UI";
            disPanelDice.gameObject.GetComponent<Canvas>().sortingOrder = 2;
            disPanelDice.enableInteraction = enableInteraction;

            //These two lines literally force the dice to be at the original position to stay together, don't ask me why if the others are better
            disPanelDice.GetComponent<RectTransform>().localPosition = new Vector3(
                disPanelDice.GetComponent<RectTransform>().localPosition.x,
                disPanelDice.GetComponent<RectTransform>().localPosition.y,
                0);
            disPanelDice.GetComponent<RectTransform>().localPosition = new Vector3(192.12090f, -42.2f);

            disPanelDice.GetComponent<Dice>().dicePanel = panel;

            // Disabled on each copy when present; copies without the component are skipped.
            if (disPanelDice.GetComponent<Akassets.SmoothGridLayout.LerpToPlaceholder>() != null)
            {
                disPanelDice.GetComponent<Akassets.SmoothGridLayout.LerpToPlaceholder>().enabled = false;
            }

        }
        
        
    }

    /// <summary>
    /// Reparents the originals and updates their dicePanel reference, so both point to the same
    /// transform.
    /// </summary>
    public void moveDiceToPanel(Transform t)
    {
        foreach (var dice in dices)
        {
            dice.dicePanel = t.gameObject;
            dice.transform.SetParent(t);
        }
    }

    /// <summary>
    /// Builds one dice per saved entry. Without a dicePanel the dice are created inactive but still
    /// added to dices, so the count and the next save include them.
    /// </summary>
    void IDataPersistence.LoadData(GameData data)
    {
        foreach (var d in data.diceData)
        {
            Dice disPanelDice = createDice(d);
            if (dicePanel != null)
            {
                disPanelDice.transform.SetParent(dicePanel.transform);
                disPanelDice.transform.localScale = new Vector3(1, 1, 1);
                disPanelDice.transform.position = new Vector3(disPanelDice.transform.position.x, disPanelDice.transform.position.y, 0);
                disPanelDice.GetComponent<RectTransform>().localPosition = new Vector3(
                    disPanelDice.GetComponent<RectTransform>().localPosition.x,
                    disPanelDice.GetComponent<RectTransform>().localPosition.y,
                    0);
                disPanelDice.GetComponent<RectTransform>().localPosition = new Vector3(192.12090f, -42.2f);

                // In REMode the loaded dice are drawn with sortingOrder -2.
                if (REMode)
                {
                    disPanelDice.GetComponent<Canvas>().sortingOrder = -2;
                }

            }
            else
            {
                disPanelDice.gameObject.SetActive(false);
            }
            dices.Add(disPanelDice);
        }




    }
    /// <summary>
    /// Only values are saved. Parent and position are not, so loading places every dice at the
    /// fixed start point.
    /// </summary>
    void IDataPersistence.SaveData(GameData data)
    {
        List<DiceData> diceDatas = new List<DiceData>();

        foreach (Dice d in dices)
        {
            //We have no Vector here
            diceDatas.Add(new DiceData(d.value));
        }

        data.diceData = diceDatas;


    }




    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //Number of dice currently held
    public int getDiceCount()
    {
        return dices.Count;
    }

    //Remove a specific dice from dices
    public void removeDice(Dice dice, string source)
    {
        var previousCount = dices.Count;
        int diceValueUsed = dice.value;
        dices.Remove(dice);
        OnDiceChange?.Invoke(this, new DiceChangeArgs(previousCount, dices.Count, source));
        OnDiceUsed?.Invoke(this, new DiceUsedArgs(diceValueUsed));
        
    }

    //Destroy a specific dice from dices
    public void destroyDice(Dice dice, string source)
    {
        var previousCount = dices.Count;
        dices.Remove(dice);
        Destroy(dice.gameObject);
        OnDiceChange?.Invoke(this, new DiceChangeArgs(previousCount, dices.Count, source));
    }

    //Remove a random dice from dices, returning the value of the removed dice
    public int destroyRandomDice(string source)
    {
        // With no dice, this returns 0 and raises no event.
        if (dices.Count == 0)
        {
            return 0;
        }
        var previousCount = dices.Count;

        // Next's upper bound is exclusive, so the index always falls within 0 to Count-1.
        var diceToDestroy = dices[RandomManager.instance.gmRandom.Next(0, dices.Count)];
        var val = diceToDestroy.value;

        dices.Remove(diceToDestroy);
        Destroy(diceToDestroy.gameObject);
        OnDiceChange?.Invoke(this, new DiceChangeArgs(previousCount, dices.Count, source));
        
        return val;
    }

    //When a new dice object is given as arg 
    public void addDice(Dice dice)
    {
        // When the list is full this returns silently. The passed dice is left where it was,
        // neither parented nor destroyed.
        if (dices.Count >= maxDice)
        {
            return;
        }
        var previousCount = dices.Count;
        // Parenting is skipped without a panel, but the dice is still added and the event raised
        // with an empty source.
        if (dicePanel != null)
        {
            dice.transform.SetParent(dicePanel.transform);
            dice.transform.localScale = new Vector3(1, 1, 1);
        }

        SoundEffectManager.instance.diceGained();
        dices.Add(dice);
        OnDiceChange?.Invoke(this, new DiceChangeArgs(previousCount, dices.Count));

        return;
    }
    //Check if the dice panel can take another dice or if its already full 
    public bool dicePanelFull()
    {
        if (dices.Count >= maxDice)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unlike addDice(Dice), this parents to dicePanel unconditionally, so dicePanel must be set.
    /// </summary>
    public void addDice(int val)
    {
        if (dices.Count >= maxDice)
        {
            return;
        }
        var previousCount = dices.Count;
        Dice disPanelDice = createDice(val);
        if (dices.Count >= maxDice)
        {
            return;
        }

        disPanelDice.transform.SetParent(dicePanel.transform);
        disPanelDice.transform.localScale = new Vector3(1, 1, 1);
        dices.Add(disPanelDice);
        SoundEffectManager.instance.diceGained();
        OnDiceChange?.Invoke(this, new DiceChangeArgs(previousCount, dices.Count));
    }

    /// <summary>
    /// Returns 0 to the persistence system's load ordering.
    /// </summary>
    public int LoadPriority()
    {
        return 0;
    }
}
