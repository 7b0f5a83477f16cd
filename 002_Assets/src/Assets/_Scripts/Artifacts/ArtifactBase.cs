/*
 * Holds the state and helpers shared by every ship artifact, a component that sits on a child
 * object of a Unit. Awake fixes the internal name from the class name. Start then gathers the
 * managers from ReferenceManager, loads the localized name and description, and, only when
 * conditionMet holds, registers for end-of-turn effects and calls Initialize unless the battle is
 * over. Subclasses override Initialize to subscribe to game events and override the virtual hooks,
 * such as CanTrigger, applyDamage, OnPickUp and OnRemoval. The event handlers in subclasses check
 * isActive first, so the destroyed, removed and consumed flags or a stasis field switch an
 * artifact off without unsubscribing it.
 */
using System.Collections.Generic;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using TbsFramework.Units;
using UnityEngine;

public class ArtifactBase : MonoBehaviour, InternalName
{
    protected RecCardPlayed recCardPlayed;
    protected RecUnitMoved recUnitMoved;
    protected RecUnitsAttacked recUnitsAttacked;
    protected GameManager gameManager;
    /// <summary>
    /// Set in Start from the parent object, so the artifact must be parented under a Unit before
    /// Start runs.
    /// </summary>
    public Unit unit;
    protected TickManager tickManager;
    /// <summary>
    /// Changed through incrementCounter, resetCounter or SetCounter so that OnCounterChange
    /// listeners are notified.
    /// </summary>
    public int counter;
    protected CLogger logger;
    public GameObject projectilePrefab;
    public GameObject missilePrefab;
    /// <summary>
    /// Its destroyed, removed and consumed flags are what isActive reads.
    /// </summary>
    [SerializeField] public ShipManager.ArtifactDetails artifactDetails;
    public PopupTextManager popupTextManager;
    public System.EventHandler OnCounterChange;
    /// <summary>
    /// When set, and conditionMet holds at Start, the artifact is added to EndTurnManager's player
    /// or enemy end-of-turn effect list.
    /// </summary>
    public bool playerEndOfTurn = false;
    public bool enemyEndOfTurn = false;

    public List<Keyword> FixedKeywords = new List<Keyword>();

    /// <summary>
    /// The internal name is set here, before Start, because Start and other objects look up
    /// localized text by it.
    /// </summary>
    public void Awake()
    {
        artifactDetails.internalName = getInternalID();
    }
    /// <summary>
    /// The order matters: the manager references must be set before Initialize runs, because
    /// subclass overrides subscribe to events on gameManager, unit and tickManager.
    /// </summary>
    protected virtual void Start()
    {
        logger = CLogManager.Instance.GetLogger(this);

        unit = gameObject.transform.parent.GetComponent<Unit>();
        recCardPlayed = ReferenceManager.instance.recCardPlayed;
        recUnitMoved = ReferenceManager.instance.recUniMoved;
        recUnitsAttacked = ReferenceManager.instance.recUnitsAttacked;
        gameManager = ReferenceManager.instance.gameManager;
        tickManager = ReferenceManager.instance.tickManager;
        popupTextManager = ReferenceManager.instance.popupTextManager;
        
        var tempDesc = LocalHelper.GetLocalizedTextInTable(getInternalID(), "artifact_local");
        artifactDetails.description = ReferenceManager.instance.keywordManager.underlineKeywordsInString(tempDesc);
        artifactDetails.name = LocalHelper.GetLocalizedTextInTable(getInternalID(), "artifact_name_local");
        if (conditionMet())
        {
            if (playerEndOfTurn)
            {
                ReferenceManager.instance.endturnManager.playerEndOfTurnArtifactEffects.Add(this);
            }
            if (enemyEndOfTurn)
            {
                ReferenceManager.instance.endturnManager.enemyEndOfTurnArtifactEffects.Add(this);
            }

            if (!gameManager.battleIsOver)
            {
                Initialize();
            }
        }
    }

    public virtual void OnPickUp(ShipData shipData, int shipIndex)
    {
    }

    public virtual void OnRemoval(ShipData shipData, int shipIndex)
    {
    }

    /// <summary>
    /// Registers the game object's interfaces with ReferenceManager, and OnDisable removes them;
    /// modifier lists such as CardDamageModifierInterfaces are what getDamageModifiers and
    /// getShieldModifiers read.
    /// </summary>
    public void OnEnable()
    {
        ReferenceManager.instance.subscribeInterface(gameObject);
    }

    public void OnDisable()
    {
        ReferenceManager.instance.unSubscribeInterface(gameObject);
    }

    public virtual void Initialize()
    {
    }
    /// <summary>
    /// By default artifacts only set themselves up in a battle scene.
    /// </summary>
    public virtual bool conditionMet()
    {
      return NavigationManager.instance.IsBattleScene();
    }

    public virtual int modifier()
    {
        return 0;
    }

    /// <summary>
    /// Subscribed to each projectile's ProjectileHitTarget by fireProjectile and fireMissile; it
    /// does nothing here, and subclasses override it to deal the hit.
    /// </summary>
    public virtual void applyDamage(object sender, System.EventArgs e)
    {
    }

    /// <summary>
    /// Both firing helpers need unit to be a BaseUnit for the cast. They spawn the prefab at the
    /// unit's muzzle, aim it at the target, hook applyDamage to the hit event and record the shot
    /// on the unit with the matching AttackType.
    /// </summary>
    public void fireProjectile(Unit target)
    {
        if (target == null) return;
        var p = ((BaseUnit)unit).getMuzzle();
        var projectile = Instantiate(projectilePrefab, p.transform.position, p.transform.rotation);
        var missile = projectile.GetComponent<Missile>();
        missile.target = target.transform;
        missile.targetUnit = target;
        missile.targetUnit = missile.target.GetComponent<Unit>();
        missile.ProjectileHitTarget += applyDamage;
        unit.unitFiredThisTurn(target, AttackType.ARTIFACT_PROJECTILE, false);
    }
    public void fireMissile(Unit target)
    {
        if (target == null) return;
        var p = ((BaseUnit)unit).getMuzzle();
        var projectile = Instantiate(missilePrefab, p.transform.position, p.transform.rotation);
        var missile = projectile.GetComponent<Missile>();
        missile.target = target.transform;
        missile.targetUnit = target;
        missile.targetUnit = missile.target.GetComponent<Unit>();
        missile.ProjectileHitTarget += applyDamage;
        unit.unitFiredThisTurn(target, AttackType.MISSILE, false);
    }

    /// <summary>
    /// The lower-cased class name, e.g. AutoRelease gives "autorelease", is the key used for the
    /// localization tables.
    /// </summary>
    public string getInternalID()
    {
        return GetType().Name.ToLower();
    }

    /// <summary>
    /// The this == null check uses Unity's overloaded equality, which is true once the component
    /// has been destroyed, so handlers on a destroyed artifact stop early.
    /// </summary>
    public bool isActive()
    {
        if (this == null) return false;
        return !artifactDetails.destroyed && !artifactDetails.removed && !artifactDetails.consumed && !unit.statisFieldEnabled;
    }
    
    public void popupName()
    {
        if (unit == null) return;
        popupTextManager.spawnText(artifactDetails.name, unit.transform, artifactDetails.sprite);
    }
    
    public void popupText(string text)
    {
        if (popupTextManager == null) return;
        popupTextManager.spawnText(text, unit.gameObject.transform, new Color(0.8313726f, 0.8705883f, 0.5843138f));
    }

    public void setConsumed(bool consumed)
    {
        artifactDetails.consumed = consumed;
    }

    public void setDestroyed(bool destroyed)
    {
        artifactDetails.destroyed = destroyed;
    }

    public void setRemoved(bool removed)
    {
        artifactDetails.removed = removed;
    }

    public void setUnRemovable(bool unremovable)
    {
        artifactDetails.unremovable = unremovable;
    }

    public void incrementCounter()
    {
        this.counter++;
        this.OnCounterChange?.Invoke(this, System.EventArgs.Empty);
    }

    public void resetCounter()
    {
        this.counter = 0;
        this.OnCounterChange?.Invoke(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// Unlike the other counter setters, it raises OnCounterChange only when the value actually
    /// changes.
    /// </summary>
    public void SetCounter(int c)
    {
        if (c == this.counter) return;
        this.counter = c;
        this.OnCounterChange?.Invoke(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// Sums the damageModifier result of every registered CardDamageModifierInterface, passing a
    /// null card. For example, modifiers returning 1 and 2 give 3, which callers add to the base
    /// damage.
    /// </summary>
    public virtual int getDamageModifiers(Unit actor, Unit targetedUnit, int damage)
    {
        CardDamageModifierInterface[] enumerable =
            ReferenceManager.instance.CardDamageModifierInterfaces.ToArray();
        int mod = 0;
        for (int index = 0; index < enumerable.Length; ++index)
        {
            int i = enumerable[index].damageModifier(damage, actor, targetedUnit, null);
            mod += i;
        }

        return mod;
    }

    /// <summary>
    /// For example, a gain of 5 with registered modifiers summing to 2 gives 7.
    /// </summary>
    public virtual int getShieldGain(int shieldValue, Unit actor, Unit target)
    {
        return shieldValue + getShieldModifiers(shieldValue, actor, target);
    }

    public virtual int getShieldModifiers(int gain, Unit actor, Unit target)
    {
        CardShieldModifierInterface[] enumerable =
            ReferenceManager.instance.CardShieldModifierInterfaces.ToArray();
        int mod = 0;
        for (int index = 0; index < enumerable.Length; ++index)
        {
            int i = enumerable[index].shieldGainModifier(gain, actor, target, null);
            mod += i;
        }

        return mod;
    }

    /// <summary>
    /// Tells whether the artifact would fire for a given targeting; by default it never does.
    /// </summary>
    public virtual bool CanTrigger(Targeting targeting)
    {
        return false;
    }

    public virtual Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.COUNTER_HORROR;
    }

    public virtual Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.COMMON;
    }
}
