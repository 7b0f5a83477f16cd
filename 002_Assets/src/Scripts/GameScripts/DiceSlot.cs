/*
 * Holds at most one dice and shows its success chance. A dice meeting requiredDiceVal reads 100%,
 * or 85% when that battle modifier is on. A lower dice reads 50% (75% with LuckyCat), and an empty
 * slot 25% (50% with LuckyCat). Slotting and unslotting raise events with the dice as sender, and
 * the drag methods switch between the highlight and docked sprites.
 */
using System;
using TMPro;
using UnityEngine;

public class DiceSlot : MonoBehaviour
{
    public Dice currentDice;

    public GameObject highlightedSprite;
    public GameObject dockedSprite;
    public TextMeshProUGUI diceText;
    public int requiredDiceVal;
    public bool draggingMode;

    public TextMeshProUGUI probText;

   
    /// <summary>
    /// These are public delegate fields rather than events, so outside code can assign them
    /// outright as well as add handlers.
    /// </summary>
    public EventHandler OnDiceSlotted;
    public EventHandler OnDiceUnSlotted;

    void Start()
    {
       
            // With no battle modifier manager the slot falls back to the plain 25% label.
            BattleModManager mManager = ReferenceManager.instance.battleModManager;
            if (mManager != null)
            {
                if (mManager.LuckyCatEnabled())
                {
                    probText.text = "50%";
                    probText.color = new Color(222f / 255f, 158f / 255f, 63f / 255f);
                }
                else
                {
                    probText.text = "25%";
                    probText.color = new Color(166f / 255f, 47f / 255f, 47f / 255f);
                }
            }
            else
            {
                probText.text = "25%";
                probText.color = new Color(166f / 255f, 47f / 255f, 47f / 255f);
            }
      

    }

    public virtual void slotDice(Dice dice)
    {

  

        //if slot already occupied, unslot current dice
        if (currentDice != null)
        {
            // A dice already here is sent back to its position and replaced without
            // OnDiceUnSlotted being raised.
            currentDice.resetDicePosition();
        }

        BattleModManager battleMod = ReferenceManager.instance.battleModManager;
        dockedSprite.SetActive(true);
        currentDice = dice;

    
        // Example: with requiredDiceVal 4, a 3 with LuckyCat on shows 75%, while a 5 shows 100%,
        // or 85% if MaxEightyFivePercent is on.
        if (currentDice.value >= requiredDiceVal)
        {
            if (battleMod != null && battleMod.MaxEightyFivePercentEnabled())
            {
                probText.text = "85%";
                probText.color = new Color(222f / 255f, 158f / 255f, 63f / 255f);
            }
            else
            {
                //100%
                probText.text = "100%";                                      //100% text        

                probText.color = new Color(208f / 255f, 218f / 255f, 145f / 255f);
            }
        }
        else
        {

            if (battleMod != null)
            {
                if (battleMod.LuckyCatEnabled())
                {
                    probText.text = "75%";
                    probText.color = new Color(222f / 255f, 158f / 255f, 63f / 255f);
                } else
                {
                    probText.text = "50%";
                    probText.color = new Color(222f / 255f, 158f / 255f, 63f / 255f);
                }
            } else
            {
                //50%
                probText.text = "50%";

                probText.color = new Color(222f / 255f, 158f / 255f, 63f / 255f);
            }
            

            
        }

        SoundEffectManager.instance.diceUsed();
        OnDiceSlotted?.Invoke(dice, EventArgs.Empty);
    }

    public virtual void unSlotDice(bool destroyDice = false)
    {
        if (currentDice == null)
        {
            return; //no dice to unslot
        }
        dockedSprite.SetActive(false);
        highlightedSprite.SetActive(false);

        // Raised before the dice is destroyed or moved, so listeners still receive a live dice
        // object.
        OnDiceUnSlotted?.Invoke(currentDice, EventArgs.Empty);

        if (destroyDice)
        {
            Destroy(currentDice.gameObject);
        }
        else
        {
            currentDice.resetDicePosition();
        }

        currentDice = null;

        BattleModManager battleMod = ReferenceManager.instance.battleModManager;
     
        if (battleMod != null)
        {
            if (battleMod.LuckyCatEnabled())
            {
                // Returns early so the 25% fallback below doesn't overwrite the LuckyCat label.
                probText.text = "50%";
                probText.color = new Color(222f / 255f, 158f / 255f, 63f / 255f);
                return;
            }
            
        } 
            //25%
            probText.text = "25%";
            probText.color = new Color(166f / 255f, 47f / 255f, 47f / 255f);
        
    }


    public virtual void diceDraggingStarted()
    {
        draggingMode = true;
        // While dragging, the highlight replaces the docked sprite; diceDraggingStopped shows the
        // docked sprite again only if a dice is still slotted.
        dockedSprite.SetActive(false);
        highlightedSprite.SetActive(true);
    }

    public virtual void diceDraggingStopped()
    {
        draggingMode = false;
        highlightedSprite.SetActive(false);
        if (currentDice != null)
        {
            dockedSprite.SetActive(true);
        }
    }

    void Update()
    {
        
    }
}
