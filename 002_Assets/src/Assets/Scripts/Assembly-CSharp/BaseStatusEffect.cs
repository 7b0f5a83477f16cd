/*
 * Base component for every status effect attached to a unit. It holds a stack count, shows it on
 * an icon created by the unit, and totals damage and shield modifiers from registered interfaces.
 * Start caches manager references, subscribes turnEnded to the end-of-turn manager and files the
 * effect into the player or enemy end-of-turn list. Each qualifying turnEnded call runs tick,
 * which removes one stack. When the stack falls below one, destroySelfSeq waits a frame and
 * removes the component if nothing refilled it. Subclasses override turnEnded, tick, addStack or
 * removeStack to change when and how stacks are spent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using TbsFramework.Cards;
using TbsFramework.Grid;
using TbsFramework.Players;
using TbsFramework.Units;
using UnityEngine;
using Random = UnityEngine.Random;

public class BaseStatusEffect : MonoBehaviour, InternalName
{
    
    // references
    protected CellGrid cellGridManager;
    protected TickManager tickManager;
    protected PopupTextManager popupTextManager;

    // variables

    public int stack;
    /// <summary>
    /// The unit this effect belongs to. It may be null, and most unit-specific steps are skipped
    /// then.
    /// </summary>
    public Unit unit;
    /// <summary>
    /// Base damage for effects that attack; getAttackDamage adds modifiers to it.
    /// </summary>
    public int attackDamage;
    /// <summary>
    /// Icon object returned by the unit's addStatusContainer. Stack changes are pushed to it
    /// through updateStatusContainer.
    /// </summary>
    public GameObject statusContainer;
    public EventHandler OnStackAdded;
    public EventHandler OnStackRemoved;
    public string description;
    
    public string statusName;

    public Sprite sprite;

    public bool skipTurn;
    
    private CLogger logger;

    /// <summary>
    /// When set, Start hides the icon's count text.
    /// </summary>
    public bool noStacks;

    //set to true if skipTurn should skip the beginning of the turn. false to skip the end of turn. true for heat ticks
    public bool tickAtStartOfTurn;
    
    // set to false if unit should not subscribe to the end of turn event
    public bool subscribeToEOF = true;
    
    /// <summary>
    /// Defaults to Negative and is what GetStatusTypeType returns.
    /// </summary>
    public BaseStatusEffect.StatusType statusType = StatusType.Negative; 
    //the key for the description to display
    public string overrideInternalName = "";
    
    public virtual void Start()
    {
        logger = CLogManager.Instance.GetLogger(this);
        cellGridManager = ReferenceManager.instance.cellGrid;
        tickManager = ReferenceManager.instance.tickManager;
        popupTextManager = ReferenceManager.instance.popupTextManager;
        
        // Subscribed regardless of subscribeToEOF; turnEnded checks that flag itself, and
        // OnDestroy removes the handler.
        ReferenceManager.instance.endturnManager.OnActivateStatusEffect += turnEnded;

        if (unit != null)
        {
            statusContainer = ((BaseUnit)unit).addStatusContainer(sprite, stack);
            statusContainer.GetComponent<StatusIcon>().effect = this;
            if (noStacks)
            {
                statusContainer.GetComponent<StatusIcon>().statusText.SetActive(false);
            }


            // add to end of turn list for statuses
            if (subscribeToEOF)
            {
                // Player 0's start-of-turn effects go to the enemy end-of-turn list and its
                // end-of-turn effects to the player list. Every other player number gets the
                // reverse.
                if (unit.PlayerNumber == 0)
                {

                    if (tickAtStartOfTurn)
                    {
                        ReferenceManager.instance.endturnManager.enemyEndOfTurnStatusEffects.Add(this);

                    }
                    else
                    {
                        ReferenceManager.instance.endturnManager.playerEndOfTurnStatusEffects.Add(this);
                    }
                }
                else
                {
                    if (tickAtStartOfTurn)
                    {
                        ReferenceManager.instance.endturnManager.playerEndOfTurnStatusEffects.Add(this);
                    }
                    else
                    {
                        ReferenceManager.instance.endturnManager.enemyEndOfTurnStatusEffects.Add(this);
                    }
                }
            }
        }

        // Uses the override key when overrideInternalName is set.
        statusName = LocalHelper.GetLocalizedTextInTable(getIDForDescription(), "Keywords_name_local");
    }

    public void OnEnable()
    {
        ReferenceManager.instance.subscribeInterface(gameObject);
    }

    public void OnDisable()
    {
        ReferenceManager.instance.unSubscribeInterface(gameObject);
    }
    
    //function that triggers when the turn in the main loop ends
    public virtual void turnEnded(object sender, EventArgs e)
    {
        if (!subscribeToEOF)
        {
            return;
        }
        
        
        if (unit != null)
        {
            // turn swap issue. This is a fix for enemy units. When enemies ai are not activated, the player turn is skipped
            // because of the way turn mod function works. char sometimes return 1, sometimes return 0
            
            bool isCharacterOrMonsterTurn = unit.PlayerNumber != 0 &&
                                            unit.PlayerNumber != 1;

            // For player numbers 0 and 1, a start-of-turn effect ticks on any turn but its own
            // player's. Players 2, 3 and 4 tick only while player 1 is current. Example: a player
            // 0 unit with this flag skips its own turn and ticks when player 1 is current.
            if (tickAtStartOfTurn)
            {
                if (cellGridManager.CurrentPlayer.PlayerNumber == unit.PlayerNumber && !isCharacterOrMonsterTurn)
                {
                    return;
                }

                if (unit.PlayerNumber == 3 || unit.PlayerNumber == 4 || unit.PlayerNumber == 2)
                {
                    if (cellGridManager.CurrentPlayer.PlayerNumber != 1)
                    {
                        return;
                    }
                }
            }
            else
            {

                // For player numbers 0 and 1, an end-of-turn effect ticks only on its own player's
                // turn. Players 2, 3 and 4 tick only while player 0 is current.
                if (cellGridManager.CurrentPlayer.PlayerNumber != unit.PlayerNumber && !isCharacterOrMonsterTurn)
                {
                    return;
                }

                if (unit.PlayerNumber == 3 || unit.PlayerNumber == 4 || unit.PlayerNumber == 2)
                {
                    if (cellGridManager.CurrentPlayer.PlayerNumber != 0)
                    {
                        return;
                    }
                }
            }
        
        
        }    

        // Reached directly when unit is null, so effects without a unit tick on every call.
        tick();
    }

    public virtual void effectEnded()
    {
        // Runs on every ending path (destroySelf, destroySelfSeq, endTick and subclass paths), so
        // listeners can drop this effect.
        OnStackRemoved?.Invoke(this, EventArgs.Empty);
        ReferenceManager.instance.tickManager.stackRemoved(this);
    }

    public void destroySelf()
    {
        
        // Does nothing while stacks remain. Unlike destroySelfSeq, it removes the component
        // immediately.
        if (stack > 0)
        {
            return;
        }
        
        effectEnded();
        ReferenceManager.instance.cellGrid.TurnEnded -= turnEnded;
        // Destroys only this component; the GameObject stays.
        Destroy(this);
    }

    public virtual void setStack(int s)
    {
        // Sets the count with no events and no destruction, even at zero or below.
        stack = s;
        
        if (statusContainer != null && unit != null)
        {
            ((BaseUnit)unit).updateStatusContainer(statusContainer, stack);
        }
    }

    public virtual void addStack(int s)
    {
        
        // Matches any type whose lowercased name contains that text, such as the cooling and
        // explosive drone effects. The added amount is passed to the achievement manager.
        if (GetType().Name.ToLower().Contains("dronetick"))
        {
            ReferenceManager.instance.achievementManager.TriggerDroneArmyAchievement(s);

        }



        if (unit != null)
        {
            statusName = LocalHelper.GetLocalizedTextInTable(getIDForDescription(), "Keywords_name_local");
            popupTextManager = ReferenceManager.instance.popupTextManager;

            if (s != 0)
            {
                
                
                // Example: s = 3 shows a blue "+3" followed by the localized name above the unit.
                popupTextManager.spawnText(String.Format("<style=blue>+{0}</style> {1}", s, statusName), unit.transform, sprite, "string");
                
            }
        }
        stack += s;
        
        // Zero counts as a removal here, so addStack(0) raises OnStackRemoved and reports a
        // removal to the tick manager.
        if (s > 0)
        {
            OnStackAdded?.Invoke(this, EventArgs.Empty);
            ReferenceManager.instance.tickManager.stackAdded(this);
        }
        else
        {
            OnStackRemoved?.Invoke(this, EventArgs.Empty);
            ReferenceManager.instance.tickManager.stackRemoved(this);
        }

        
        if (statusContainer != null)
        {
            ((BaseUnit)unit).updateStatusContainer(statusContainer, stack);
        }
    }

    public void popupname()
    {
        statusName = LocalHelper.GetLocalizedTextInTable(getIDForDescription(), "Keywords_name_local");
        
        popupTextManager = ReferenceManager.instance.popupTextManager;


        popupTextManager.spawnText( statusName ?? "", unit.transform, sprite, "string");
    }

    public virtual void removeStack(int s)
    {
        // Unlike addStack this raises no events. When the stack falls below one, the icon is left
        // for destroySelfSeq to update.
        stack -= s;
        if (stack < 1)
        {
            if(this != null)
            StartCoroutine(destroySelfSeq());
        }
        else if (statusContainer != null)
        {
            ((BaseUnit)unit).updateStatusContainer(statusContainer, stack);
        }
    }

    public int getStack() => stack;

    public virtual void tick()
    {
        // Example: stack 2 becomes 1 and the icon shows 1. Stack 1 becomes 0 and destruction is
        // scheduled.
        stack -= 1;
        if (stack < 1)
        {

            
            // Skips scheduling when this component has already been destroyed.
            if (this != null) 
                StartCoroutine(destroySelfSeq());
        }
        else if (statusContainer != null && unit != null)
        {
            ((BaseUnit)unit).updateStatusContainer(statusContainer, stack);
        }
    }

    public IEnumerator destroySelfSeq()
    {
        // Waiting one frame lets a stack added in the same frame keep the effect alive. For
        // example, stack 1 ticks to 0, then addStack(2) before the next frame leaves stack 2 and
        // nothing is destroyed.
        yield return null;

        if (this != null)
        {


            // Rechecked after the wait, so a refilled stack cancels the removal.
            if (stack <= 0)
            {
                effectEnded();
                ReferenceManager.instance.cellGrid.TurnEnded -= turnEnded;
                if (statusContainer != null && unit != null)
                {
                    ((BaseUnit)unit).updateStatusContainer(statusContainer, stack);
                }
                Destroy(this);
            }
        }

    }

    public void endTick()
    {
        // Forces the effect to end whatever its stack and, unlike destroySelfSeq, destroys the
        // whole GameObject.
        stack = 0;
        if (statusContainer != null && unit != null)
        {
            ((BaseUnit)unit).updateStatusContainer(statusContainer, stack);
        }

        ReferenceManager.instance.cellGrid.TurnEnded -= turnEnded;
        effectEnded();

        if (this != null)
        {

            Destroy(gameObject);
        }
    }

    public virtual int getDamageModifiers(int damage)
    {
        // Copies every registered damage modifier. Each receives the effect's unit as the target
        // and null for actor and card.
        CardDamageModifierInterface[] cardDamageModifierInterfaces =
            ReferenceManager.instance.CardDamageModifierInterfaces.ToArray();

        // Sums the modifiers starting from zero, so with no registered modifiers the result is 0.
        return cardDamageModifierInterfaces
            .Select(cardDamageModifierInterface =>
                cardDamageModifierInterface.damageModifier(damage, null, unit, null))
            .Aggregate(0, (current, damageModifier) => current + damageModifier);
    }

    public virtual int getAttackDamage()
    {
        // Clamps at zero: attackDamage 3 with modifiers summing to -5 gives 0.
        return Mathf.Max(attackDamage + getDamageModifiers(attackDamage), 0);
    }
    
    public virtual int getDamageModifiers(int damage, Unit targetUnit)
    {
        CardDamageModifierInterface[] cardDamageModifierInterfaces =
            ReferenceManager.instance.CardDamageModifierInterfaces.ToArray();

        return cardDamageModifierInterfaces
            .Select(cardDamageModifierInterface =>
                cardDamageModifierInterface.damageModifier(damage, null, targetUnit, null))
            .Aggregate(0, (current, damageModifier) => current + damageModifier);
    }
    
    public virtual int getAttackDamage(Unit targetUnit, int damage)
    {
        // Same clamp, using a given base damage and target instead of attackDamage and the
        // effect's own unit.
        return Mathf.Max(damage + getDamageModifiers(damage, targetUnit), 0);
    }
    
    public virtual int getAttackDamage(Unit targetUnit)
    {
        return Mathf.Max(attackDamage + getDamageModifiers(attackDamage, targetUnit), 0);
    }

    protected virtual void OnDestroy()
    {
        // Drops this effect from the unit's list even when the grid is gone.
        if (unit != null && unit.statusEffects is not null)
        {
            unit.statusEffects.Remove(this);
        }
        // Without a grid, the manager cleanup below is skipped.
        if (ReferenceManager.instance.cellGrid == null)
        {
            return;
        }

        ReferenceManager.instance.cellGrid.RemoveTick(this);
        ReferenceManager.instance.endturnManager.OnActivateStatusEffect -= turnEnded;
        ReferenceManager.instance.endturnManager.playerEndOfTurnStatusEffects.Remove(this);
        ReferenceManager.instance.endturnManager.enemyEndOfTurnStatusEffects.Remove(this);
    }
    
    public string getIDForDescription()
    {
        // if the overrideInternalName is not empty, then use that instead
        
        return overrideInternalName != "" ? overrideInternalName : GetType().Name.ToLower();
    }
    
    public string getInternalID()
    {
        // Ignores overrideInternalName, unlike getIDForDescription.
        return GetType().Name.ToLower();
    }
    
    public enum StatusType
    {
        Negative,
        Positive,
        Passive,
        /// <summary>
        /// Alias with the same value as Negative.
        /// </summary>
        DEBUFF = Negative
        
    }
    
    public virtual BaseStatusEffect.StatusType GetStatusTypeType()
    {
        return statusType;
    }


    public virtual int getShieldGain(int shieldValue, Unit actor, Unit target)
    {
        // No lower bound is applied, unlike getAttackDamage: a shield of 4 with modifiers summing
        // to -6 returns -2.
        return shieldValue + getShieldModifiers(shieldValue, actor, target);
    }
    
    public virtual int getShieldModifiers(int gain, Unit actor, Unit target)
    {
        // Each registered shield modifier gets the base gain, actor and target, with null as the
        // fourth argument. Results are summed from zero.
        CardShieldModifierInterface[] cardShieldModifierInterfaces =
            ReferenceManager.instance.CardShieldModifierInterfaces.ToArray();

        int totalModifiers = 0;
        
        for (int i = 0; i < cardShieldModifierInterfaces.Length; i++)
        {
            int damageModifier = cardShieldModifierInterfaces[i].shieldGainModifier(gain, actor, target, null);
            
            
            totalModifiers += damageModifier;
        }


        return totalModifiers;
        
    }
}
