/*
 * Adds a heat resource, a ship status display and hover projections on top of the grid unit base
 * class. Heat capacity is maxHeat plus maxHeatMod. addHeat clamps heat to that capacity, while
 * addOverHeat lets heat go past it and raises OnShipOverheat when it crosses the limit. removeHeat
 * and cooldownHeat lower heat, and CheckOverHeatExit raises OnShipExitOverheat when heat drops
 * back within capacity. Every heat change is shaped by modifiers from ReferenceManager lists,
 * reported to the game manager, shown as popup text and drawn on the heat bar. Update redraws the
 * armor and shield text every frame, showing either real values or the projected values set by
 * EnableProjectionOnUnit.
 */
using System;
using System.Collections.Generic;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using MoreMountains.Tools;
using PixelCrushers.DialogueSystem;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Units;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Definition of a unit - contains definition about its statistics and how it can act.<br />
/// </summary>


public class BaseUnit : Unit, InternalName
{
    /// <summary>
    /// Base heat capacity. A unit whose total capacity is 0 ignores addHeat and removeHeat
    /// entirely.
    /// </summary>
    [Header("=================================================================")]
    [Header("STATS")]
    public int maxHeat = 4;

    public int maxArtifactSlots = 3;

    /// <summary>
    /// Can exceed getHeatCapacity() only through addOverHeat, and that excess is the overheated
    /// state the overheat events track.
    /// </summary>
    public int currentHeat = 0;
    /// <summary>
    /// Added to maxHeat in getHeatCapacity, so maxHeat 4 with a mod of 1 gives a capacity of 5.
    /// </summary>
    public int maxHeatMod = 0;
    /// <summary>
    /// Base heat removed at each turn start, before any override or modifier is applied in
    /// getCooldownRate.
    /// </summary>
    public int heatCooldownRate = 2;

    public List<GameObject> preEquippedArtifacts = new List<GameObject>();

    [Header("=================================================================")]
    private bool projectionEnabled = false;
    private AttackStats damageProjection;
    private DefenseStats defenseProjection;
    public Vector3 offset = new Vector3(0, 0, 0);

    public string UnitName;
    public string UnitNameLocalizedKey;
    public bool isBoss = false;
    public bool passive = false;
    public List<GameObject> muzzles;
    protected CLogger logger;

    /// <summary>
    /// Last values drawn to the UI. A value of -1 means nothing is cached, which forces the next
    /// Update to redraw that text.
    /// </summary>
    private float previousArmorValue = -1;
    private float previousShieldValue = -1;
    private float previousArmorProjectionValue = -1;
    private float previousShieldProjectionValue = -1;

    // events
    public event EventHandler UnitTurningComplete;
    public event EventHandler<HeatEventArgs> UnitHeatGained;
    public event EventHandler<HeatEventArgs> UnitHeatLost;
    public event EventHandler OnShipExitOverheat;
    public event EventHandler OnShipOverheat;
    public event EventHandler<HeatEventArgs> UnitHeatCooledDown;

    public Renderer rend;

    public GameObject statusPanel;
    public GameObject statusContainerPrefab;
    [Header("UI Variables")]
    public GameObject canvas_s;
    public TextMeshProUGUI armorText_s;
    public TextMeshProUGUI shieldText_s;
    public TextMeshProUGUI heatText_s;
    public GameObject canvas_l;
    public Text armorText_l;
    public Text shieldText_l;
    public Text heatText_l;

    [SerializeField]
    public ShipManager.ShipDetails shipDetails;

    public MMProgressBar shieldProgressBar;
    public MMProgressBar armorProgressBar;
    public HeatProgressBar heatProgressBar;
    public string localizedDescription;
    /// <summary>
    /// Round-robin index into muzzles, advanced by getMuzzle.
    /// </summary>
    int muzzleCounter;
    public GameObject unitDescription;
    public string nameEntryKey;

    public override void Start()
    {
        base.Start();
        // If ReferenceManager is not available, the exception is swallowed and gm and
        // popupTextManager stay unset, yet the heat methods call both.
        try
        {
            gm = ReferenceManager.instance.gameManager;
            popupTextManager = ReferenceManager.instance.popupTextManager;
        } catch (Exception) { }
        logger = CLogManager.Instance.GetLogger(this);
        // Uniformly set position depth
        transform.position = new Vector3(transform.position.x, transform.position.y, -0.01f);
        // The heat bar is found by child path only for units with nonzero maxHeat; other units
        // keep whatever bar is assigned.
        if (maxHeat != 0)
        {
            heatProgressBar = transform.Find("CanvasSmall/heatProgressBar").GetComponent<HeatProgressBar>();
        }

        // happy all same-looking ship have different animation staring frame
        if(rend != null)
        {
            Animator anim = rend.gameObject.GetComponent<Animator>();
            if(anim != null)
            {
                AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
                // Layer -1 lets the Animator choose the layer, and the random normalized time
                // starts the current state partway through.
                anim.Play(state.fullPathHash, -1, UnityEngine.Random.Range(0f, 1f));
            }
        }
        if(heatProgressBar != null)
        {
            heatProgressBar.updateBar(currentHeat, getHeatCapacity());
        }
    }

    public override void Initialize()
    {
        base.Initialize();
        // The offset is applied after base initialization, once per Initialize call.
        transform.position += offset;
        if (isBoss)
        {
            gm.BossSpawned(this);
        }
    }

    /// <summary>
    /// Cycles through the muzzles in order, so with three muzzles it returns 0, 1, 2, 0 and so on.
    /// An empty list throws.
    /// </summary>
    public GameObject getMuzzle()
    {
        GameObject temp = muzzles[muzzleCounter];
        muzzleCounter += 1;
        muzzleCounter = muzzleCounter % muzzles.Count;
        return temp;
    }

    /// <summary>
    /// Extends the undo snapshot with heat, so OnUndoTrigered can restore both current and maximum
    /// heat.
    /// </summary>
    protected override void OnSaveUndoState(object sender, EventArgs e)
    {
        base.OnSaveUndoState(sender, e);
        undoSaveData.currentHeat = currentHeat;
        undoSaveData.maxHeat = maxHeat;
    }

    /// <summary>
    /// unit reset to as soon as undo saving
    /// </summary>
    protected override void OnUndoTrigered(object sender, EventArgs e)
    {
        base.OnUndoTrigered(sender, e);
        if(undoSaveData != null)
        {
            this.currentHeat = undoSaveData.currentHeat;
            this.maxHeat = undoSaveData.maxHeat;
            if (heatProgressBar != null)
            {
                heatProgressBar.updateBar(currentHeat, getHeatCapacity());
            }
        }
    }

    public void dimShieldText()
    {
        shieldText_s.color = new Color(0.22f, 0.22f, 0.22f);
    }

    public void unDimShieldText()
    {
        shieldText_s.color = Color.white;
    }

    public int getHeatCapacity()
    {
        return maxHeat + maxHeatMod;
    }

    /// <summary>
    /// A cost of 0 is always affordable, even when overheated. With capacity 4 and current heat 3,
    /// a cost of 1 passes and 2 fails. The raw cost is checked, not the value after GetHeatAdded.
    /// </summary>
    public virtual bool canAffordHeat(int val)
    {
        if (val == 0) { return true; }
        if (val + currentHeat <= getHeatCapacity()) return true;
        return false;
    }

    public int getAvailableHeatCapacity()
    {
        return getHeatCapacity() - currentHeat;
    }
    public GameObject addStatusContainer(Sprite sprite, int stack)
    {
        GameObject container = Instantiate(statusContainerPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        container.GetComponent<Image>().overrideSprite = sprite;
        container.transform.Find("text").GetComponent<Text>().text = stack.ToString();
        container.transform.SetParent(statusPanel.transform);
        container.transform.localScale = new Vector3(1, 1, 1);
        return container;
    }

    /// <summary>
    /// Unity's Destroy is deferred to the end of the frame, so the children stay visible until
    /// then.
    /// </summary>
    public void resetStatusContainer()
    {
        foreach (Transform child in statusPanel.transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// The count text is written before the check, and a stack of zero or less then removes the
    /// container.
    /// </summary>
    public void updateStatusContainer(GameObject go, int stack)
    {
        go.transform.Find("text").GetComponent<Text>().text = stack.ToString();
        if (stack <= 0)
        {
            Destroy(go);
        }
    }

    /// <summary>
    /// Heat is not clamped here. With capacity 4 and heat 3, adding 3 gives 6 and fires
    /// OnShipOverheat. A further add from 6 fires nothing, because the previous value was already
    /// above capacity.
    /// </summary>
    public void addOverHeat(int val)
    {
        int heatAdded = GetHeatAdded(val);
        int prevVal = currentHeat;
        currentHeat += heatAdded; // overflow to OP heat
        if(prevVal <= getHeatCapacity() && currentHeat > getHeatCapacity())
        {
            OnShipOverheat?.Invoke(this, EventArgs.Empty);
        }
        UnitHeatGained?.Invoke(this, new HeatEventArgs(this, prevVal, currentHeat));
        gm.OnUnitHeatChange(this);
        // With zero capacity, heat and events still change but the popup and bar are skipped,
        // which also avoids dividing by zero.
        if (getHeatCapacity() > 0)
        {
            float intensity = Mathf.Lerp(1.5f, 3.6f, ((float)currentHeat / getHeatCapacity()));
            float color_factor = Mathf.Pow(2.0f, intensity);
            Color color = new Color(0.749f * color_factor, 0 * color_factor, 0 * color_factor);
            popupTextManager.spawnText(String.Format("+{0} {1}", val.ToString(), "<sprite name=heatIcon>"), gameObject.transform, "string");
            if (heatProgressBar != null)
            {
                heatProgressBar.updateBar(currentHeat, getHeatCapacity());
            }
        }

    }

    /// <summary>
    /// The dimmed flag lets dimUnitReset restore the grey tint after unDimTemporary.
    /// </summary>
    public void dimUnit()
    {
        unitSprite.GetComponent<SpriteRenderer>().material.SetColor("_Color", new Color(0.22f, 0.22f, 0.22f));
        dimmed = true;
    }

    public void dimUnitReset()
    {
        if (dimmed)
        {
            unitSprite.GetComponent<SpriteRenderer>().material.SetColor("_Color", new Color(0.22f, 0.22f, 0.22f));
        }
        else
        {
            unitSprite.GetComponent<SpriteRenderer>().material.SetColor("_Color", Color.white);
        }
    }

    public void unDimTemporary()
    {
        unitSprite.GetComponent<SpriteRenderer>().material.SetColor("_Color", Color.white);
    }

    public void ResetProjection()
    {
        projectionEnabled = false;
        dimUnitReset();
    }

    /// <summary>
    /// Either stats object may be null. Update shows damage in red and defense gains in blue until
    /// ResetProjection is called.
    /// </summary>
    public void EnableProjectionOnUnit(AttackStats attackStats = null, DefenseStats defenseStats = null)
    {
        projectionEnabled = true;
        damageProjection = attackStats;
        defenseProjection = defenseStats;
        unDimTemporary();
    }

    /// <summary>
    /// Clamps to capacity, so capacity 4, heat 3, adding 2 gives 4. Because of the clamp, addHeat
    /// alone never triggers the overheat events. The popup shows the raw value, not the modified
    /// one.
    /// </summary>
    public virtual void addHeat(int val)
    {
        int maxCapacity = getHeatCapacity();
        if (maxCapacity == 0) { return; }
        int prevVal = currentHeat;
        int added = GetHeatAdded(val);
        currentHeat = Mathf.Min(currentHeat + added, maxCapacity);
        UnitHeatGained?.Invoke(this, new HeatEventArgs(this, prevVal, currentHeat));
        gm.OnUnitHeatChange(this);
        // Unity's overloaded null check is true once the object is destroyed, so UI work stops if
        // the unit is gone after the callbacks.
        if (gameObject == null) { return; }
        float intensity = Mathf.Lerp(1.5f, 3.6f, ((float)currentHeat / getHeatCapacity()));
        float color_factor = Mathf.Pow(2.0f, intensity);
        Color color = new Color(0.749f * color_factor, 0 * color_factor, 0 * color_factor);
        if (val != 0)
        {
            popupTextManager.spawnText(String.Format("+{0} {1}", val.ToString(), "<sprite name=heatIcon>"), gameObject.transform, "string");
        }

        if (heatProgressBar != null)
        {
            heatProgressBar.updateBar(currentHeat, getHeatCapacity());
        }
    }
    /// <summary>
    /// Writes heat directly: no modifiers, no heat events and no game manager notification. A popup
    /// appears only for negative values.
    /// </summary>
    public void setHeat(int val)
    {
        currentHeat = val;
        float intensity = Mathf.Lerp(1.5f, 3.6f, ((float)currentHeat / getHeatCapacity()));
        float color_factor = Mathf.Pow(2.0f, intensity);
        Color color = new Color(0.749f * color_factor, 0 * color_factor, 0 * color_factor);
        if (val < 0)
        {
            popupTextManager.spawnText(String.Format("Set {0} {1}", val.ToString(), "<sprite name=heatIcon>"), gameObject.transform, "string");
        }
        if (heatProgressBar != null)
        {
            heatProgressBar.updateBar(currentHeat, getHeatCapacity());
        }
    }

    public int getRemainingHeat()
    {
        return getHeatCapacity() - currentHeat;
    }

    /// <summary>
    /// heat_removed + currentHeat rebuilds the value before removal, which both the overheat-exit
    /// check and the HeatLost event need.
    /// </summary>
    public void removeHeat(int val)
    {
        if(getHeatCapacity() == 0) { return; }
        int heat_removed= getHeatRemoved(val);
        currentHeat -= heat_removed;
        CheckOverHeatExit(heat_removed + currentHeat);
        UnitHeatLost?.Invoke(this, new HeatEventArgs(this, heat_removed + currentHeat, currentHeat));
        gm.OnUnitHeatChange(this);
        float intensity = Mathf.Lerp(1.5f, 3.6f, ((float)currentHeat / getHeatCapacity()));
        float color_factor = Mathf.Pow(2.0f, intensity);
        Color color = new Color(0.749f * color_factor, 0 * color_factor, 0 * color_factor);
        if (val != 0)
        {
            popupTextManager.spawnText(String.Format("-{0} {1}", val.ToString(), "<sprite name=heatIcon>"), gameObject.transform, "string");
        }

        if (heatProgressBar != null)
        {
            heatProgressBar.updateBar(currentHeat, getHeatCapacity());
        }
    }

    /// <summary>
    /// override int GetHeatAdded to directly overwrite the real heat gain
    /// </summary>
    /// <returns>modifier returned</returns>
    public virtual int getHeatAddedModifier(int currentHeat, int heatGain)
    {
        // Sums every registered modifier's contribution for this unit. With a gain of 2 and
        // modifiers returning +1 and -1, the total is 0 and GetHeatAdded yields 2.
        UnitHeatModifierInterface[] mods = ReferenceManager.instance.UnitHeatModifierInterfaces.ToArray();
        int totalHeatGain = 0;
        for (int i = 0; i < mods.Length; i++)
        {
            totalHeatGain += mods[i].heatGain(currentHeat, heatGain, this);
        }
        return totalHeatGain;
    }

    /// <summary>
    /// Subclasses can override this to replace the final gain; addHeat and addOverHeat both go
    /// through it.
    /// </summary>
    public virtual int GetHeatAdded(int heatGain)
    {
        return heatGain + getHeatAddedModifier(currentHeat, heatGain);
    }

    public void fireAttack()
    {
        UnitTurningComplete?.Invoke(this, EventArgs.Empty);
    }
    /// <summary>
    /// Rotates unitOrientation about z to face the target; a target straight above gives 90
    /// degrees. When the tween completes, iTween calls fireAttack by name on this object, which
    /// raises UnitTurningComplete. Card interaction is disabled before the turn starts.
    /// </summary>
    public void lookAtTargetAnimation(GameObject target)
    {
        Vector3 direction = target.transform.position - unitOrientation.transform.position;
        direction.Normalize();
        gm.disableCardInteractability();
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        iTween.RotateTo(unitOrientation, iTween.Hash("z", angle, "speed", 500f, "easeType", "easeInOutQuad", "axis", "z", "oncomplete", "fireAttack", "oncompletetarget", gameObject));
    }
    /// <summary>
    /// overide int GetModifiedHeatCooldown to directly overwiter the real heat loss
    /// </summary>
    /// <returns>modifer returned</returns>
    public virtual int getHeatCooldownModifier(int currentHeat)
    {
        UnitHeatModifierInterface[] mods = ReferenceManager.instance.UnitHeatModifierInterfaces.ToArray();
        int totalHeatCooldown = 0;
        for(int i = 0; i < mods.Length; i++)
        {
            totalHeatCooldown += mods[i].heatCoolDown(currentHeat, heatCooldownRate, this);
        }
        return totalHeatCooldown;
    }

    /// <summary>
    /// The loop returns on its first pass, so only the first registered override is consulted. With
    /// no overrides, the passed base rate is used.
    /// </summary>
    public int getHeatCooldownOverrideMod(int heatOriginalVal)
    {
        UnitCooldownModifierOverrideInterface[] mods = ReferenceManager.instance.UnitCooldownModifierOverrideInterfaces.ToArray();
        for(int i = 0; i < mods.Length; i++)
        {
            return mods[i].cooldownValue(this);
        }
        return heatOriginalVal;
    }

    /// <summary>
    /// With base rate 2, no override and modifiers summing to -1, the unit cools by 1 per turn.
    /// </summary>
    public virtual int getCooldownRate()
    {
        return getHeatCooldownOverrideMod(heatCooldownRate) + getHeatCooldownModifier(currentHeat);
    }

    /// <summary>
    /// Heat is clamped at 0, but the popup shows the full rate, so heat 1 with rate 2 shows -2 and
    /// ends at 0. The popup is skipped when heat is already 0 or the rate is 0.
    /// </summary>
    public void cooldownHeat()
    {
        int heat_loss = getCooldownRate();

        if (currentHeat != 0 && heat_loss != 0)
        {
            popupTextManager.spawnText(String.Format("-{0} {1}", heat_loss.ToString(), "<sprite name=heatIcon>"), gameObject.transform, "string");
        }
        int prevHeatVal = currentHeat;
        currentHeat = Mathf.Max(currentHeat - heat_loss, 0);
        CheckOverHeatExit(prevHeatVal);

        UnitHeatCooledDown?.Invoke(this, new HeatEventArgs(this, prevHeatVal, currentHeat));

        gm.OnUnitHeatChange(this);
        // Units without a renderer still cool and raise events but skip the heat bar refresh.
        if(rend == null)
        {
            return;
        }

        if (getHeatCapacity() != 0)
        {
            float intensity = Mathf.Lerp(2f, 3.6f, ((float)currentHeat / getHeatCapacity()));
            float color_factor = Mathf.Pow(2.0f, intensity);
            Color color = new Color(0.749f * color_factor, 0 * color_factor, 0 * color_factor);
        }
        if (heatProgressBar != null)
        {
            heatProgressBar.updateBar(currentHeat, getHeatCapacity());
        }
    }

    /// <summary>
    /// val is the heat before the change. The event fires only on a downward crossing, for example
    /// capacity 4 going from 6 to 3.
    /// </summary>
    private void CheckOverHeatExit(int val)
    {
        if(currentHeat <= getHeatCapacity() && val > getHeatCapacity())
        {
            OnShipExitOverheat?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// override int GetHeatRemoved to directly override real heat loss
    /// </summary>
    /// <returns>modifier returned</returns>
    public virtual int getHeatRemovedModifier(int currentHeat, int heatLoss)
    {
        UnitHeatModifierInterface[] mods = ReferenceManager.instance.UnitHeatModifierInterfaces.ToArray();
        int totalHeatLoss = 0;
        for (int i = 0; i < mods.Length; i++)
        {
            totalHeatLoss += mods[i].heatLoss(currentHeat, heatLoss, this);
        }
        return totalHeatLoss;
    }

    public virtual int getHeatRemoved(int heatLoss)
    {
        return heatLoss + getHeatRemovedModifier(currentHeat, heatLoss);
    }

    /// <summary>
    /// target must have cell.
    /// </summary>
    public override bool IsUnitAttackable(Unit other, Cell otherCell, Cell sourceCell)
    {
        return otherCell != null && base.IsUnitAttackable(other, otherCell, sourceCell);
    }

    /// <summary>
    /// If any of the modifiers have disabled MaxShield reset, restore shield value instead of directly resetting
    /// </summary>
    /// <returns>true if any modifiers disable it</returns>
    public bool getDisableMaxShieldResetModifier()
    {
        // One modifier returning true is enough to disable the reset.
        MaxShieldResetInterface[] mods = ReferenceManager.instance.MaxShieldResetInterfaces.ToArray();
        foreach (var mod in mods)
        {
            if (mod.disableShieldReset(this))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Order matters: base turn logic, then cooldown, then shield trimmed to maxShield. A shield
    /// above maximum is kept when a modifier disables the reset.
    /// </summary>
    public override void OnTurnStart()
    {
        base.OnTurnStart();
        cooldownHeat();
        if (!getDisableMaxShieldResetModifier() && currentShield > maxShield)
        {
            currentShield = maxShield;
        }
    }

    private void Update()
    {
        if (projectionEnabled)
        {
            if (damageProjection != null)
            {
                // Projected values are floored at 0 and drawn only when they differ from the real
                // value and from the last projection drawn. Setting previousArmorValue to -1 makes
                // the real value redraw once projection ends.
                int proxyArmor = Math.Max(currentArmor - damageProjection.ArmorDamage, 0);
                int proxyShield = Math.Max(currentShield - damageProjection.ShieldDamage, 0);
                if (proxyArmor != currentArmor && previousArmorProjectionValue != proxyArmor)
                {
                    previousArmorProjectionValue = proxyArmor;
                    armorText_s.text = "<pulsered>" + proxyArmor + "</pulsered>";
                    previousArmorValue = -1;
                }
                if (proxyShield != currentShield && previousShieldProjectionValue != proxyShield)
                {
                    previousShieldProjectionValue = proxyShield;
                    shieldText_s.text = "<pulsered>" + proxyShield + "</pulsered>";
                    previousShieldValue = -1;
                }
            }
            // Defense gains are projected with the same caching. When both stats are set, this
            // block compares against the projection cache the damage block may have just written.
            if (defenseProjection != null)
            {
                int proxyArmor = Math.Max(currentArmor + defenseProjection.ArmorGain, 0);
                int proxyShield = Math.Max(currentShield + defenseProjection.ShieldGain, 0);
                if (proxyArmor != currentArmor && previousArmorProjectionValue != proxyArmor)
                {
                    previousArmorProjectionValue = proxyArmor;
                    armorText_s.text = "<pulseblue>" + proxyArmor + "</pulseblue>";
                    previousArmorValue = -1;
                }
                if (proxyShield != currentShield && previousShieldProjectionValue != proxyShield)
                {
                    previousShieldProjectionValue = proxyShield;
                    shieldText_s.text = "<pulseblue>" + proxyShield + "</pulseblue>";
                    previousShieldValue = -1;
                }
            }
        } else {
            // The real values are redrawn only when they change. The projection caches are reset
            // so that enabling projection again always redraws.
            if (previousArmorValue != currentArmor)
            {
                previousArmorValue = currentArmor;
                armorText_l.text = currentArmor.ToString() + "/" + maxArmor.ToString();
                armorText_s.text = currentArmor.ToString();
            }
            if (previousShieldValue != currentShield)
            {
                previousShieldValue = currentShield;
                shieldText_l.text = currentShield.ToString() + "/" + maxShield.ToString();
                shieldText_s.text = currentShield.ToString();
            }
            previousArmorProjectionValue = -1;
            previousShieldProjectionValue = -1;
        }
        // Heat text is optional and rewritten every frame, without caching.
        if (heatText_l != null)
        {
            heatText_l.text = currentHeat.ToString() + "/" + getHeatCapacity().ToString();
        }
        if (heatText_s != null)
        {
            heatText_s.text = currentHeat.ToString();
        }
    }

    /// <summary>
    /// Strips Unity's clone suffix and lowercases the name, so "Ship(Clone)" becomes "ship".
    /// </summary>
    public string getInternalID()
    {
        return transform.name.Replace("(Clone)", "").ToLower();
    }

    
}
