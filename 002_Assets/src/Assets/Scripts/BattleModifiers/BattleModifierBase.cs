/*
 * Common MonoBehaviour for battle modifiers. Start pulls the shared managers from
 * ReferenceManager, copies the turn count from details, and counts the current battle or scene
 * visit against the limits in details via CheckTicks. Only then does it call the subclass
 * Initialize, and only if conditionMet holds; it finishes by loading the localized name and
 * description. OnEnable and OnDisable hand the game object to ReferenceManager's interface
 * subscription, and OnDestroy removes the mod from BattleModManager. The tick hooks count
 * numOfturns down, and blink plays the activation sound and slot flash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using DG.Tweening;
using FeedbacksForThirdParty.MoreMountains.NiceVibrations;
using PixelCrushers.DialogueSystem;
using TbsFramework.Units;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class BattleModifierBase : MonoBehaviour, InternalName
{
    /// <summary>
    /// Per-mod counters, name and description. CheckTicks decrements the visit counters, where -1
    /// marks a counter that is not tracked.
    /// </summary>
    public BattleModDetails details;
    public TickManager tickManager;
    public NavigationManager navigationManager;
    public GameManager gm;
    public BattleModManager battleModManager;
    public PopupTextManager popupTextManager;
    protected CLogger logger;
    
    public List<Keyword> FixedKeywords = new List<Keyword>();

    public Sprite sprite;

    public List<ModType> modType;

    public EventHandler UpdateDetails;

    public BattleModSlot bmSlot;
    

    /// <summary>
    /// Working copy of details.numberOfTurns, set in Start and counted down by tick.
    /// </summary>
    public int numOfturns;

    #region Base Methods

    

    public virtual void Start()
    {
        logger = CLogManager.Instance.GetLogger(this);
        tickManager = ReferenceManager.instance.tickManager;
        battleModManager = ReferenceManager.instance.battleModManager;
        navigationManager = NavigationManager.instance;
        popupTextManager = ReferenceManager.instance.popupTextManager;
        gm = ReferenceManager.instance.gameManager;

        // Copied before CheckTicks subscribes the handlers that count it down.
        numOfturns = details.numberOfTurns;

        CheckTicks();
        // Initialize runs after CheckTicks, so subclasses see counters already adjusted for the
        // current scene. It is skipped entirely when conditionMet is false, for example for a
        // battle-only mod in a store scene.
        if (conditionMet())
        {
            Initialize();
        }

        var desc = LocalHelper.GetLocalizedTextInTable(getInternalID(), "battlemod_local");
        details.description = ReferenceManager.instance.keywordManager.underlineKeywordsInString(desc);
        details.name = LocalHelper.GetLocalizedTextInTable(getInternalID(), "battlemod_name_local");
    }

    public void OnDestroy()
    {
        battleModManager.removeMod(this);
    }
    
    public virtual void OnPickUp()
    {
    }

    public void OnEnable()
    {
        ReferenceManager.instance.subscribeInterface(gameObject);
    }

    public void OnDisable()
    {
        ReferenceManager.instance.unSubscribeInterface(gameObject);
    }

    #endregion




    #region Base Mod Methods

   


    /// <summary>
    /// Plays the activation sound even when there is no slot. With a slot, it resets
    /// _NegativeAmount to 0 and tweens it 0 to 1 over 0.5 s, back to 0 over 0.25 s, waits 0.1 s,
    /// then repeats both steps: a double flash of about 1.6 s.
    /// </summary>
    public virtual void blink()
    {
        SoundEffectManager.instance.battleModActivate();
        if (bmSlot == null)
        {
            return;
        }
        bmSlot.spriteRend.material.SetFloat("_NegativeAmount",0);
        
        var seq = DOTween.Sequence();
        seq.Append(DOTween.To(
            () => bmSlot.spriteRend.material.GetFloat("_NegativeAmount"),
            x => bmSlot.spriteRend.material.SetFloat("_NegativeAmount",  x), 1f, 0.5f).SetEase(Ease.OutExpo));
        seq.Append(DOTween.To(
            () => bmSlot.spriteRend.material.GetFloat("_NegativeAmount"),
            x => bmSlot.spriteRend.material.SetFloat("_NegativeAmount",  x), 0f, 0.25f).SetEase(Ease.InExpo));
        seq.Append(DOTween.To(
            () => bmSlot.spriteRend.material.GetFloat("_NegativeAmount"),
            x => bmSlot.spriteRend.material.SetFloat("_NegativeAmount", x), 1f, 0.5f).SetEase(Ease.OutExpo).SetDelay(0.1f));
        seq.Append(DOTween.To(
            () => bmSlot.spriteRend.material.GetFloat("_NegativeAmount"),
            x => bmSlot.spriteRend.material.SetFloat("_NegativeAmount", x), 0f, 0.25f).SetEase(Ease.InExpo));

        // The name banner coroutine starts only while the banner is inactive, so a blink during a
        // running flash does not restart it.
        if (!bmSlot.nameFlash.gameObject.activeSelf)
        {
            StartCoroutine(nameFlashSeq());
        }
    }
    
    /// <summary>
    /// Shows the name banner, starts its disappearing typewriter text after 2 s if the banner is
    /// still active, and hides it 1 s later. Exceptions from the typewriter call are swallowed, so
    /// the banner is still deactivated.
    /// </summary>
    IEnumerator nameFlashSeq()
    {
        bmSlot.nameFlash.gameObject.SetActive(true);

        yield return new WaitForSeconds(2);
        try
        {
            if (bmSlot.nameFlash.isActiveAndEnabled)
            {
                bmSlot.nameFlash.gameObject.GetComponent<Febucci.UI.TypewriterByCharacter>().StartDisappearingText();
            }
        }
        catch (Exception e)
        {
            
        }
        
        yield return new WaitForSeconds(1);
        
        bmSlot.nameFlash.gameObject.SetActive(false);

    }

    /// <summary>
    /// Sums damageModifier over every registered card damage modifier and returns only the total
    /// adjustment, not damage plus adjustment. Example: modifiers returning 2 and -1 give 1.
    /// </summary>
    public virtual int getDamageModifiers(int damage, Unit actorUnit, Unit targetUnit)
    {

        var modifiers = ReferenceManager.instance.CardDamageModifierInterfaces.ToArray();
        var totalMod = 0;
        for (int i = 0; i < modifiers.Length; i++)
        {
            var gain = modifiers[i];
            var mod = gain.damageModifier(damage, actorUnit, targetUnit);
            totalMod += mod;
        }

        return totalMod;
    }


    /// <summary>
    /// Subscribes the tick handlers when a game manager exists, and consumes one use of each visit
    /// counter that matches the current scene. Example: in the ship store with numberOfStores 2 and
    /// numberOfShipStores 1, they become 1 and 0; a counter at -1 stays untouched.
    /// </summary>
    public virtual void CheckTicks()
    {
        if (gm != null)
        {
            gm.cellGridManager.GameStarted += gameStarted;
            gm.OnBattleReady += battleReady;
            gm.cellGridManager.TurnEnded += turnEnded;

            // The battle count stops at 0, unlike the scene counters below, which stop at -1.
            if (details.numberOfBattles > 0)
            {
                details.numberOfBattles--;
            }
        }

        if (navigationManager.currentScene == NavigationManager.SceneEnums.RandomEncounter &&
            details.numberOfRandomEncounters != -1)
        {
            details.numberOfRandomEncounters--;
        }

        if (navigationManager.currentScene == NavigationManager.SceneEnums.WormholeChoices &&
            details.numberOfWarpChoices != -1)
        {
            details.numberOfWarpChoices--;
        }

        if (navigationManager.currentScene == NavigationManager.SceneEnums.CardStore ||
            navigationManager.currentScene == NavigationManager.SceneEnums.ShipStore ||
            navigationManager.currentScene == NavigationManager.SceneEnums.ResearchCenter)
        {
            if (details.numberOfStores != -1)
            {
                details.numberOfStores--;
            }
        }

        if (navigationManager.currentScene == NavigationManager.SceneEnums.CardStore &&
            details.numberOfCardStores != -1)
        {
            details.numberOfCardStores--;
        }

        if (navigationManager.currentScene == NavigationManager.SceneEnums.ShipStore &&
            details.numberOfShipStores != -1)
        {
            details.numberOfShipStores--;
        }

    }



    public virtual void Initialize()
    {
        
    }

    public virtual bool conditionMet()
    {
        return true;
    }

    public enum ModRarity
    {
        Common,
        Rare,
        Epic

    }

    public enum ModType
    {
        Hindrance,
        Advantage,
        Special,
        Dice,
        CardDraw,
        Proxima,
        Ritual,
        Boss,
        Store,
        Credit,
        Battle,
        Strategy,
        Info
    }

    #endregion

    public virtual int modifier()
    {
        return 0;
    }
    
    #region Tick

    public virtual void turnEnded(object sender, EventArgs e)
    {
        // Ticks only when CurrentPlayerNumber is not 0 at the moment TurnEnded fires.
        if (gm.cellGridManager.CurrentPlayerNumber != 0)
        {
            tick();
        }
    }

    public void popupText(string text, Transform transform)
    {
        if (popupTextManager == null)
        {
            return;
        }
        popupTextManager.spawnText(text,transform, new Color(0.8313726f, 0.8705883f, 0.5843138f, 1f));
    }

    public virtual void tick()
    {
        // Floors the counter at 0, so repeated ticks never make it negative.
        if (numOfturns <= 0)
        {
            return;
        }

        numOfturns--;
    }
    
    public virtual void battleReady(object sender, EventArgs e)
    {
        tick();
    }

    public virtual void gameStarted(object sender, EventArgs e)
    {
        tick();
    }
    

    #endregion


    #region Descriptions
    
    
    public virtual string textAnnouncement()
    {
        return "This is the base";
    }

    #endregion

    
    #region Identifiers
    
    
    /// <summary>
    /// Lower-cased internal name, used by Start as the key into both localization tables.
    /// </summary>
    public string getInternalID()
    {
        return details.internalName.ToLower();
    }

    public virtual List<ModType> getModType()
    {
        return modType;
    }
    
    public virtual ModRarity getModRarity()
    {
        return ModRarity.Common;
    }
    
    
    #endregion


    #region extra information

    public virtual string GetExtraInfo()
    {
        return "";
    }

    
    #endregion


    #region Shield

    /// <summary>
    /// Returns the shield value plus the summed modifiers. Example: 5 with modifiers +2 and +1
    /// gives 8, whereas getDamageModifiers returns only the adjustment.
    /// </summary>
    public virtual int getShieldGain(int shieldValue, Unit actor, Unit target)
    {
        return shieldValue + getShieldModifiers(shieldValue, actor, target);
    }

    public virtual int getShieldModifiers(int gain, Unit actor, Unit target)
    {
        var modifiers = ReferenceManager.instance.CardShieldModifierInterfaces.ToArray();
        var totalMod = 0;
        for (int i = 0; i < modifiers.Length; i++)
        {
            var mod = modifiers[i].shieldGainModifier(gain, actor, target, null);
            totalMod += mod;
        }

        return totalMod;
    }

    #endregion
    
    
}
