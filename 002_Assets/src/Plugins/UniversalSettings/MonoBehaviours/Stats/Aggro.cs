/*
 * Keeps a threat table of player units that decides which one an enemy's ability targets, and
 * shows that choice through a DeclareTargetIntent. Start wires damage, attack and undo events;
 * init runs one second later to pick the first target and subscribe to turn and board-change
 * events, which OnDestroy removes. Threat grows by one each time this unit hits a defender, is
 * reset in favour of whoever attacks it, decays at the end of player 0's turn and is overridden by
 * taunt. selectNewTarget then picks the highest-threat unit it can still hit. AggroRandom and
 * AggroPreSelected reuse this plumbing but bypass the threat table.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Units;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using UnityEngine.Events;

// defines the targeting logic used by enemy abilities to decide the unit to activate on
public class Aggro : MonoBehaviour
{
    protected Unit unit;

    /// <summary>
    /// Threat per player unit. Keys can be destroyed units, which selectNewTarget purges before
    /// choosing.
    /// </summary>
    public Dictionary<Unit, float> enemies = new Dictionary<Unit, float>();

    /// <summary>
    /// Unit last pulsed by declareIntent, or null when nothing was pulsed; selectedTarget is the
    /// chosen target itself.
    /// </summary>
    public Unit currentAggroed;
    protected GameManager gm;
    public DeclareTargetIntent targetIntent;

    public Unit selectedTarget;
    private CLogger logger = null;

    public System.EventHandler<AggroChangeArgs> OnAggroChange;

    /// <summary>
    /// Copy of selectedTarget taken on each undo save and restored on undo; the threat table is not
    /// copied.
    /// </summary>
    public Unit undoAggro;

    /// <summary>
    /// While set, incoming attacks leave threat alone; aggroCooldown clears it at the end of player
    /// 0's turn.
    /// </summary>
    public bool taunted;

    protected virtual void Start()
    {
        logger = GalvoLia.Common.Patterns.Singleton<CLogManager>.Instance.GetLogger(this);
        
        gm = ReferenceManager.instance.gameManager;
        unit = GetComponent<Unit>();
        unit.UnitAttacked += unitAttacked;
        targetIntent = GetComponent<DeclareTargetIntent>();
        
        gm.UnitDefended += onAnyUnitDamaged;

        ReferenceManager.instance.undoManager.OnSaveUndoState += OnSaveUndoState;
        ReferenceManager.instance.undoManager.OnUndoTrigered += OnUndoTrigered;

        // Because init is invoked one second later, the first target and the turn and board
        // subscriptions do not exist until then.
        Invoke("init", 1f);
    }

    private void OnUndoTrigered(object sender, System.EventArgs e)
    {
        selectedTarget = undoAggro;
    }

    private void OnSaveUndoState(object sender, System.EventArgs e)
    {
        undoAggro = selectedTarget;
    }

    /// <summary>
    /// Only hits made by this unit count. Each hit adds one to the defender's threat, starting from
    /// zero, so three hits on one ship give it threat 3.
    /// </summary>
    public void onAnyUnitDamaged(object sender, TbsFramework.Units.AttackEventArgs e)
    {
        if(e.Attacker != unit)
            return;

        if(!enemies.TryGetValue(e.Defender, out float prevThreat))
            prevThreat = 0f;
        
        enemies[e.Defender] = prevThreat + 1f;
    }

    System.Collections.IEnumerator printAggroList()
    {
        while (true)
        {
            yield return new WaitForSeconds(2f);
            
            string str = "";
            
            foreach (var bot in enemies)
            {
                str += string.Format("{0} : {1} --", bot.Key, bot.Value);
            }
        }
    }

    /// <summary>
    /// cellOccupied is subscribed to every board change that can alter which units are attackable:
    /// occupation, stealth, stasis, abyss and destruction.
    /// </summary>
    public virtual void init()
    {
        selectedTarget = selectNewTarget();

        gm.cellGridManager.TurnEnded += turnEnded;
        gm.cellGridManager.CellOccupied += cellOccupied;
        gm.UnitEnteredStealth += cellOccupied;
        gm.UnitExitedStealth += cellOccupied;

        gm.OnShipEnteredStasis += cellOccupied;
        gm.OnShipExitStasis += cellOccupied;

        gm.OnShipEnteredAbyss += cellOccupied;
        gm.OnShipExitAbyss += cellOccupied;

        gm.OnUnitDestroyed += cellOccupied;
        gm.OnCorpseDestroyed += cellOccupied;

        declareIntent();
        if (taunted && targetIntent.targetLineEnabled)
            ReferenceManager.instance.effectsManager.AddEffect(unit, UnitEffectsManager.Taunt);
    }

    public void OnDestroy()
    {
        gm.cellGridManager.TurnEnded -= turnEnded;
        gm.cellGridManager.CellOccupied -= cellOccupied;
        gm.UnitEnteredStealth -= cellOccupied;
        gm.UnitExitedStealth -= cellOccupied;

        gm.OnShipEnteredStasis -= cellOccupied;
        gm.OnShipExitStasis -= cellOccupied;

        gm.OnShipEnteredAbyss -= cellOccupied;
        gm.OnShipExitAbyss -= cellOccupied;

        gm.OnUnitDestroyed -= cellOccupied;
        gm.OnCorpseDestroyed -= cellOccupied;

        if (ReferenceManager.instance.undoManager != null)
        {
            ReferenceManager.instance.undoManager.OnSaveUndoState -= OnSaveUndoState;
            ReferenceManager.instance.undoManager.OnUndoTrigered -= OnUndoTrigered;
        }
    }

    /// <summary>
    /// Returns the current target unchanged when the end-turn manager is absent, when it is not
    /// player 0's turn, or during an intermediate turn. Candidates are the attackable units not in
    /// excludeUnits that this unit can hit and that still have armor. pUnit is tested from pCell
    /// rather than from its own cell. With no candidates the result is null.
    /// </summary>
    public virtual Unit selectNewTarget(List<Unit> excludeUnits = null, Unit pUnit = null, Cell pCell = null)
    {
        if(ReferenceManager.instance.endturnManager == null)
            return selectedTarget;
        if(gm.cellGridManager.CurrentPlayerNumber != 0 || ReferenceManager.instance.endturnManager.inIntermediateTurn)
            return selectedTarget;
        Unit newTarget = null;
        // Rebuilding through Where drops entries whose unit was destroyed, since Unity's
        // overloaded comparison treats destroyed objects as null.
        enemies = enemies
            .Where(kvp => kvp.Key != null)
            .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        
        List<Unit> units = new List<Unit>();
        foreach (Unit u in gm.cellGridManager.GetEnemyAttackableUnits())
        {
            if (excludeUnits != null)
            {
                if (excludeUnits.Contains(u))
                    continue;
            }
            if(pUnit != null)
            {
                if(u == pUnit)
                {
                    if(unit.canExecuteAbility(u, pCell) && u.currentArmor > 0)
                        units.Add(u);
                    continue;
                }
            }
            if(unit.canExecuteAbility(u) && u.currentArmor > 0)
                units.Add(u);
        }
        
        if (units.Count == 0)
        {
            return null;
        }
        
        if (enemies.Count == 0)
        {
            // With an empty table, a random candidate is drawn from the battle random stream. The
            // upper bound of Next is exclusive, so any index from 0 to Count-1 can come up. That
            // candidate is seeded with threat 1.
            newTarget = units[RandomManager.instance.battleRandom.Next(0, units.Count)];
            enemies[newTarget] = 1f;
            return newTarget;
        }
        
        var pickedEnemies = new Dictionary <Unit, float>();
        foreach (Unit u in units)
        {
            // Each candidate gets an entry, 0 if it is new, so that it can compete.
            if(!enemies.TryGetValue(u, out float prevThreat))
                    prevThreat = 0f;
            
            enemies[u] = prevThreat;
            pickedEnemies[u] = enemies[u];
        }
        
        // The strict > keeps the earlier entry on ties. For example, {A:2, B:3, C:3} picks B,
        // whose threat then becomes 4.
        newTarget = pickedEnemies.Aggregate((l, r) => l.Value > r.Value ? l : r).Key;
        enemies[newTarget] += 1f;

        return newTarget;
    }

    /// <summary>
    /// Paths are recached before the check. The current target is kept while this unit can still
    /// use its ability on it and it has armor. Otherwise a new target is chosen, but only on player
    /// 0's turn.
    /// </summary>
    public virtual void cellOccupied(object sender, System.EventArgs e)
    {
        unit.CachePaths(gm.cellGridManager.Cells);

        if (unit.canExecuteAbility(selectedTarget) && selectedTarget.currentArmor > 0)
            return;

        if (gm.cellGridManager.CurrentPlayerNumber == 0)
            triggerSelectNewTarget();
    }

    /// <summary>
    /// OnAggroChange is raised, and intent redeclared, only when the pick actually differs from the
    /// old target.
    /// </summary>
    public void triggerSelectNewTarget()
    {
        var oldAggro = selectedTarget;

        Unit newTarget = selectNewTarget();

        if (newTarget != selectedTarget)
        {
            selectedTarget = newTarget;
            OnAggroChange?.Invoke(this, new AggroChangeArgs(selectedTarget, oldAggro, taunted));
        }

        if (oldAggro != selectedTarget)
        {
            declareIntent();
        }
    }

    public virtual void turnEnded(object sender, System.EventArgs e)
    {
        // Decay runs only when CurrentPlayer is number 0 at the time the turn-end event fires.
        if (gm.cellGridManager.CurrentPlayer.PlayerNumber == 0)
            aggroCooldown();
    }

    /// <summary>
    /// Each threat above 1 loses 20% plus 0.25 and is floored at 1; values at or below 1 stay as
    /// they are. For example, 5 becomes 3.75, then 2.75, 1.95, 1.31 and finally 1.
    /// </summary>
    public virtual void aggroCooldown()
    {
        // Keys are copied to a list so the loop can assign into the dictionary without enumerating
        // it.
        var targets = enemies.Keys.ToList();

        foreach (var bot in targets)
        {
            if (enemies[bot] > 1f)
            {
                enemies[bot] -= (enemies[bot] * 0.2f + 0.25f);
                if (enemies[bot] < 1f)
                    enemies[bot] = 1f;
            }
        }

        // A taunt lasts until this point. Its effect and flag are removed before re-choosing, so
        // the new pick comes from the decayed threat alone.
        if (taunted)
        {
            ReferenceManager.instance.effectsManager.RemoveEffect(unit, UnitEffectsManager.Taunt);
        }
        taunted = false;

        var oldAggro = selectedTarget;

        Unit newTarget = selectNewTarget();

        if (newTarget != selectedTarget)
        {
            selectedTarget = newTarget;
            OnAggroChange?.Invoke(this, new AggroChangeArgs(selectedTarget, oldAggro, taunted));
        }

        declareIntent();
    }

    /// <summary>
    /// Ignored while taunted, for attacks by the named turret and mine units, for null attackers
    /// and for attackers on player 1. Otherwise every threat is zeroed, and the attacker gets
    /// damage plus 1. For example, 4 damage gives it threat 5, making it the sole leader.
    /// </summary>
    public virtual void unitAttacked(object sender, TbsFramework.Units.AttackEventArgs e)
    {
        if (taunted)
            return;

        if (e.Attacker != null)
        {
            var unitName = e.Attacker.GetComponent<BaseUnit>().UnitName;
            if (unitName == "attackturrret")
                return;
            if (unitName == "defenseturret")
                return;
            if (unitName == "proximitymine")
                return;
        }

        if (e.Attacker == null)
            return;

        if (e.Attacker.PlayerNumber == 1)
            return;

        var targets = enemies.Keys.ToList();

        foreach (var bot in targets)
        {
            enemies[bot] = 0f;
        }

        if (!enemies.TryGetValue(e.Attacker, out float proviousThreat))
            proviousThreat = 0f;

        enemies[e.Attacker] = proviousThreat + e.Damage + 1f;

        // The threat change is kept either way, but the target itself only switches on player 0's
        // turn.
        if (gm.cellGridManager.CurrentPlayerNumber != 0)
            return;

        var oldAggro = selectedTarget;

        Unit newTarget = selectNewTarget();

        if (newTarget != selectedTarget)
        {
            selectedTarget = newTarget;
            OnAggroChange?.Invoke(this, new AggroChangeArgs(selectedTarget, oldAggro, taunted));
        }
    }

    /// <summary>
    /// For a board-wide ability, pulses every attackable unit and drops the taunt effect. Otherwise
    /// it pulses the single aggroed unit, or null, which also clears currentAggroed. The taunt
    /// effect is shown only while taunted with the target line enabled.
    /// </summary>
    public void declareIntent()
    {
        bool instanceCheck = unit != null && unit._attackAIAction != null && unit._attackAIAction.selectedAbility != null;
        if (instanceCheck && unit._attackAIAction.selectedAbility.boardAOE)
        {
            targetIntent.pulseTargets(gm.cellGridManager.GetEnemyAttackableUnits());
            ReferenceManager.instance.effectsManager.RemoveEffect(unit, UnitEffectsManager.Taunt);
            return;
        }
        List <Unit> pulseUnits = getAggroedUnit();
        Unit pulseUnit = pulseUnits.Count==0?null:pulseUnits[0];

        if (pulseUnit == null)
        {
            targetIntent.pulseTarget(null);
            currentAggroed = null;
            return;
        }

        currentAggroed = pulseUnit;
        targetIntent.pulseTarget(currentAggroed);
        if (taunted && targetIntent.targetLineEnabled)
            ReferenceManager.instance.effectsManager.AddEffect(unit, UnitEffectsManager.Taunt);
        else
            ReferenceManager.instance.effectsManager.RemoveEffect(unit, UnitEffectsManager.Taunt);
    }

    /// <summary>
    /// Returns a new list each call: empty without a unit or a target, every attackable unit for a
    /// board-wide ability, and otherwise just selectedTarget.
    /// </summary>
    public virtual List<Unit> getAggroedUnit()
    {

        if (unit == null)
            return new List<Unit>();

        if (unit._attackAIAction != null && unit._attackAIAction.selectedAbility != null && unit._attackAIAction.selectedAbility.boardAOE)
            return gm.cellGridManager.GetEnemyAttackableUnits();

        if (selectedTarget == null)
            return new List<Unit>();

        return new List<Unit> { selectedTarget };
    }

    /// <summary>
    /// Previews the target line when target is projected onto projectCell, after first hiding the
    /// line. If target is the aggroed unit, the line goes to the projection while it is still
    /// hittable there, else to a pick that excludes it. If another aggroed unit is no longer
    /// hittable, target competes from projectCell. If the aggroed unit is still hittable, the line
    /// stays hidden.
    /// </summary>
    public void coldProjection(Unit target, GameObject projection, Cell projectCell)
    {
        targetIntent.hideLine();

        if (unit._attackAIAction.selectedAbility.boardAOE)
        {
            targetIntent.showLine(target, projection);
            return;
        }
        //find current aggroed unit
        if (getAggroedUnit().Count > 0)
        {
            List<Unit> aggroedUnit = getAggroedUnit();
            //if projected target is an aggroed unit
            if (aggroedUnit.Contains(target))
            {
                //if the abailty can aplly onto this aggroedUnit
                if (unit.canExecuteAbility(target, projectCell))
                {
                    targetIntent.showLine(target, projection);
                    return;
                }else
                {
                    //if not, it fall back to a all but this
                    Unit switchTarget = selectNewTarget(new List<Unit>() { target } );
                    targetIntent.showLine(switchTarget);
                    return;
                }
            }
            //if projected target is not the first aggroed unit
            else
            {
                //and the first aggroed unit is no longer shootable, show intent on the new target
                if (!unit.canExecuteAbility(getAggroedUnit()[0]))
                {
                    Unit newAggroUnit = selectNewTarget(null, target, projectCell);
                    if (newAggroUnit == target)
                    {
                        targetIntent.showLine(target, projection);
                        return;
                    }
                    else
                    {
                        targetIntent.showLine(newAggroUnit);
                        return;
                    }
                }
            }
        }
        //if there is no aggro unit
        else if (getAggroedUnit().Count == 0)
        {
            //if projected unit is valid
            if (unit.canExecuteAbility(target, projectCell))
            {
                targetIntent.showLine(target, projection);
                return;
            }
            //if not 
            else
            {
                //do nothing
                return;
            }
        }
    }

    /// <summary>
    /// Sets aggroUnit's threat to the current maximum plus tauntVal: with the default 10 and a
    /// maximum of 3 it gets 13, and it normally wins unless it is not a valid candidate.
    /// OnAggroChange fires here even when the target is unchanged.
    /// </summary>
    public virtual void taunt(Unit aggroUnit, int tauntVal = 10)
    {
        taunted = true;

        float val = 0f;
        if (enemies.Values.Count() > 0)
            val = enemies.Values.Max();
        else
            val = 0f;

        enemies[aggroUnit] = val + tauntVal;

        Unit oldAggro = selectedTarget;
        Unit newTarget = selectNewTarget();
        selectedTarget = newTarget;
        OnAggroChange?.Invoke(this, new AggroChangeArgs(selectedTarget, oldAggro, taunted));

        if (targetIntent.targetLineEnabled)
            ReferenceManager.instance.effectsManager.AddEffect(unit, UnitEffectsManager.Taunt);
    }

    private void Update()
    {
    }
}

// basic aggro, randomly select a new target only on start or on death of selected target
public class AggroRandom : Aggro
{
    public bool changeTargetOnTurnEnd = true;

    protected override void Start()
    {
        // taunted is set before the delayed init runs, so init adds the taunt effect when the
        // target line is enabled.
        base.Start();

        gm.cellGridManager.GameStarted += gameStarted;

        taunted = true;
    }

    /// <summary>
    /// Subscribes only to turn end, cell occupation and stealth changes, a smaller set than the
    /// base init.
    /// </summary>
    public override void init()
    {
        selectedTarget = selectNewTarget();

        gm.cellGridManager.TurnEnded += turnEnded;
        gm.cellGridManager.CellOccupied += cellOccupied;
        gm.UnitEnteredStealth += cellOccupied;
        gm.UnitExitedStealth += cellOccupied;

        declareIntent();
        if (taunted && targetIntent.targetLineEnabled)
            ReferenceManager.instance.effectsManager.AddEffect(unit, UnitEffectsManager.Taunt);
    }

    public void gameStarted(object sender, System.EventArgs e)
    {
    }

    public override void unitAttacked(object sender, TbsFramework.Units.AttackEventArgs e)
    {
    }

    /// <summary>
    /// Clears all threat, so that selectNewTarget, when its turn check passes, takes the random
    /// branch. taunted stays set, and OnAggroChange is not raised.
    /// </summary>
    public override void aggroCooldown()
    {
        enemies = new Dictionary<Unit, float>();
        selectedTarget = selectNewTarget();

        declareIntent();
    }
}

/// <summary>
/// Carries the new target, the previous target and the taunt state to OnAggroChange handlers.
/// </summary>
public class AggroChangeArgs : System.EventArgs
{
    public Unit oldAggroedUnit;
    public Unit aggroedUnit;

    public bool taunted;
    public AggroChangeArgs(Unit _aggroedUnit, Unit _oldAggroed, bool _taunted)
    {
        aggroedUnit = _aggroedUnit;
        oldAggroedUnit = _oldAggroed;
        taunted = _taunted;
    }
}

/// <summary>
/// Targets preselectedTarget directly instead of using the threat table.
/// </summary>
public class AggroPreSelected : Aggro
{
    public Unit preselectedTarget;

    protected override void Start()
    {
        base.Start();
        gm.cellGridManager.GameStarted += gameStarted;
    }

    /// <summary>
    /// Assigns the preset target and declares intent, without the turn and board subscriptions that
    /// the base init makes.
    /// </summary>
    public override void init()
    {
        selectedTarget = preselectedTarget;
        declareIntent();
    }
    public void gameStarted(object sender, System.EventArgs e)
    {
    }

    public override void unitAttacked(object sender, TbsFramework.Units.AttackEventArgs e)
    {
    }

    public override void aggroCooldown()
    {
        enemies = new Dictionary<Unit, float>();
        selectedTarget = preselectedTarget;

        declareIntent();
    }
}
