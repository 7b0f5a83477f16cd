/*
 * Drives a deployable turret unit. After each completed player end turn, it either replenishes
 * shields on friendly units in range or fires one missile per enemy in range, then counts its
 * stacks down and removes itself at zero. Deployment runs moveToCell, a DOTween move,
 * onMoveComplete and then the activateTurret coroutine. That coroutine either explodes the turret
 * on a cell that refuses effects, or registers it with the grid, the turret list and the cell's
 * effects. Damage and shield values combine base fields with summed turret modifiers. Hovering
 * previews outcomes on neighbouring units through projections, which are cleared on exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.HOMMExample;
using TbsFramework.Layout;
using TbsFramework.Players;
using TbsFramework.Units;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Turret : BaseUnit, CellEffectInterface, DamageInterface
{
    public int range = 3;

    public int attackDamage = 2;

    public int shieldUpVal = 2;

    private EndTurnManager endTurnManager;

    public GameObject missilePrefab;

    public GameObject largeExplosionPrefab;

    public TextMeshProUGUI turnCount;

    public bool defenseTurret;

    public GameObject waveAnim;

    public Animator anim;

    public float movementSpeed = 1f;

    /// <summary>
    /// finalCell keeps the deployment target so activateTurret can check it after the move tween
    /// finishes.
    /// </summary>
    Cell finalCell;

    /// <summary>
    /// stacks is the number of end-turn actions left before terminate; turnCount displays it.
    /// </summary>
    public int stacks = 3;

    // Start is called before the first frame update
    public override void Start()
    {
        endTurnManager = ReferenceManager.instance.endturnManager;
        // From here on, turnEnded runs once per completed player end turn.
        endTurnManager.OnPlayerEndTurnComplete += turnEnded;
        gm = ReferenceManager.instance.gameManager;
        turnCount.text = "" + stacks;
    }

    public void upgrade()
    {
        // Upgrade sets both values to 4 rather than adding to them, so a second call changes
        // nothing further. The outline color distinguishes defense turrets from attack turrets.
        attackDamage = 4;
        shieldUpVal = 4;
        unitSprite.GetComponent<SpriteRenderer>().material.EnableKeyword("OUTBASE_ON");
        if (defenseTurret)
        {
            unitSprite.GetComponent<SpriteRenderer>().material.SetColor("_OutlineColor", new Color(0.4509804f, 0.7450981f, 0.8274511f));
            return;

        }
        unitSprite.GetComponent<SpriteRenderer>().material.SetColor("_OutlineColor", new Color(0.6470588f, 0.1882353f, 0.1882353f));
    }

    public void setStacks(int s)
    {
        stacks = s;
        turnCount.text = "" + stacks;

    }
    public void turnEnded(object sender, EventArgs e)
    {
        if (this == null)
        {
            return;
        }

        // The turret acts before the decrement, so a turret with stacks 3 acts three times, and
        // terminate follows half a second after the third action.
        act(1);
        stacks--;
        turnCount.text = "" + stacks;
        if (stacks <= 0)
        {
            Invoke("terminate", 0.5f);
        }
    }

    public void act(int mod = 1)
    {
        if (defenseTurret)
        {
            shieldUp(mod);
        }
        else
        {
            fire(mod);
        }
    }

    public void shieldUp(int mod = 1)
    {
        // The modifier is added after scaling: shieldUpVal 2, mod 2 and modifiers summing to 1
        // give 2*2+1 = 5, and range 3 becomes 6.
        int gain = shieldUpVal * mod + getModifier();

        foreach (var friendUnit in this.gm.SelectAllFriendliesInRange(Cell, range * mod))
        {
            // Card shield modifiers are applied per friendly unit, passing that unit as both actor
            // and target.
            var potentialGain = getShieldGain(gain, friendUnit, friendUnit);

            friendUnit.replenishShield(potentialGain);
        }
    }

    public void terminate()
    {
        // Guards against a destroyed component and against a turret that was never placed on a
        // cell.
        if (this == null)
        {
            return;
        }
        if (Cell == null)
        {
            return;
        }
        Instantiate(largeExplosionPrefab, transform.position, transform.rotation);
        Cell.IsTaken = false;
        if (endTurnManager != null)
        {
            endTurnManager.OnPlayerEndedTurn -= turnEnded;
        }

        if (gm.cellGridManager != null)
        {
            gm.cellGridManager.RemoveTurretUnit(GetComponent<Turret>());
        }
        // Listeners are notified before Destroy; OnDestroy then also removes the turret from its
        // cell's units and effects.
        invokeUnitSelfDestroyed();
        Destroy(gameObject);
    }

    //move to the final cell
    public void moveToCell(Cell moveCell)
    {
        finalCell = moveCell;
        // The turret is assigned to the target cell immediately, before the tween moves it there.
        // Duration is distance over movementSpeed, so 2 world units at speed 1 take 2 seconds.
        Cell = finalCell;
        Cell.AddToCurrentUnits(this);
        gameObject.transform.DOMove(finalCell.transform.position,
            Vector2.Distance(transform.position, finalCell.transform.position) / movementSpeed).OnComplete(onMoveComplete);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        Cell.RemoveFromCurrentUnits(this);
        if (gm.cellGridManager != null)
        {
            gm.cellGridManager.RemoveTurretUnit(GetComponent<Turret>());
        }
        if (cell != null)
        {
            ((HOMMHex)cell).removeEffect(this);
        }
    }

    public void onMoveComplete()
    {
        StartCoroutine(activateTurret());
    }

    /// <summary>
    /// activates turret, checks if own cell prevents adding effects
    /// destroys turret if so 
    /// otherwise adds it to the cell effects
    /// </summary>
    /// <returns></returns>
    public IEnumerator activateTurret()
    {
        // yield return 0 defers the check by one frame after the move completes.
        yield return 0;

        // A cell that refuses new effects makes the turret explode and remove itself instead of
        // deploying.
        if (((HOMMHex)finalCell).preventAddingCellEffects())
        {
            Instantiate(largeExplosionPrefab, transform.position, transform.rotation);
            endTurnManager.OnPlayerEndedTurn -= turnEnded;
            if (gm.cellGridManager != null)
            {
                gm.cellGridManager.RemoveTurretUnit(GetComponent<Turret>());
            }
            invokeUnitSelfDestroyed();
            Destroy(gameObject);
            yield break;
        }
        anim.enabled = true;
        GetComponent<CircleCollider2D>().enabled = true;
        // Activation order: animation and collider on, add to the grid, then register as a turret
        // unit and as an effect on finalCell.
        ReferenceManager.instance.cellGrid.AddUnit(gameObject.transform);
        SoundEffectManager.instance.turretDeploy();
        //add turret to turretUnits
        gm.cellGridManager.AddTurretUnit(this);
        ((HOMMHex)finalCell).addEffect(this, true);
    }

    /// <summary>
    /// gets value of shield replenish
    /// includes any other shield replenish modifiers
    /// </summary>
    /// <param name="shieldValue"> base shield replenish</param>
    /// <param name="actor"> player ship using ability</param>
    /// <param name="target"> ship recieving shields</param>
    /// <returns> shield replenish value</returns>
    public virtual int getShieldGain(int shieldValue, Unit actor, Unit target)
    {
        return shieldValue + getShieldModifiers(shieldValue, actor, target);
    }

    /// <summary>
    /// gets value of modifiers for how much shield is replenished
    /// </summary>
    /// <param name="gain"></param>
    /// <param name="actor"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public virtual int getShieldModifiers(int gain, Unit actor, Unit target)
    {
        var modifiers = ReferenceManager.instance.CardShieldModifierInterfaces.ToArray();

        var result = 0;

        for (var i = 0; i < modifiers.Length; i++)
        {
            // Each modifier receives the same base gain and null as its last argument, and the
            // increments are summed. Base 3 with increments 1 and 2 gives modifiers of 3 and a
            // final gain of 6.
            var increment = modifiers[i].shieldGainModifier(gain, actor, target, null);

            result += increment;
        }

        return result;
    }

    public void waveEffect()
    {
        SoundEffectManager.instance.turretCast();
        waveAnim.SetActive(true);
    }

    public void fire(int mod = 1)
    {
        StartCoroutine(fireMissiles(mod));
    }

    private IEnumerator fireMissiles(int mod)
    {
        // Enemies are selected once, at the start; range scales with mod as in shieldUp.
        var enemies = gm.SelectAllEnemiesInRange(Cell, range * mod);

        if (enemies.Count != 0)
        {
            SoundEffectManager.instance.missileSound();

            foreach (Unit enemy in enemies)
            {
                // One missile is spawned per enemy, one frame apart. Damage is getAttackDamage
                // scaled by mod: attackDamage 2 plus modifiers 1 at mod 2 gives (2+1)*2 = 6.
                var missile = Instantiate(missilePrefab, transform.position, transform.rotation).GetComponent<Missile>();
                missile.target = enemy.transform;
                missile.targetUnit = enemy;
                missile.actorUnit = this;
                missile.directFlatDamage = getAttackDamage(enemy) * mod;
                yield return null;
            }
        }
    }

    public override int getAttackDamage(Unit target)
    {
        // Negative modifier totals are clamped, so damage never drops below 0: attackDamage 2 with
        // modifiers of -3 gives 0. The target is not consulted.
        return Mathf.Max(attackDamage + getModifier(), 0);
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public virtual int getModifier()
    {
        var modifiers = ReferenceManager.instance.TurretModifierInterfaces.ToArray();
        var result = 0;
        for (var i = 0; i < modifiers.Length; i++)
        {
            // Sums every registered turret modifier, each given this turret; with none registered
            // the result is 0.
            result += modifiers[i].modifier(this);
        }
        return result;
    }

    public void endEffect()
    {
        // Ending the cell effect removes the turret entirely.
        terminate();
    }

    public bool destroyableEffect()
    {
        // Reports the turret as destroyable to callers of the cell effect interface, while
        // preventAddingEffects reports that it does not block other effects.
        return true;
    }

    public bool preventAddingEffects()
    {
        return false;
    }

    public virtual string getKeywordID()
    {
        return "";
    }

    /// <summary>
    /// trigger projection on mouse hover
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        // Hover projection is skipped while the grid is in targeting mode.
        if (gm.cellGridManager.isTargeting)
        {
            return;
        }
        // Projection covers only adjacent cells, not range; the highlight area is computed from
        // those neighbours.
        var neighbours = cell.GetNeighbours(gm.cellGridManager.Cells);
        StartTurretProjection(neighbours);
        cell.highlightArea(cell.GetNeighbours(neighbours));
    }

    /// <summary>
    /// starts turret projection based on cells highlighted
    /// does not use range but cells that are highlighted, since highlighted cells can differ based on what is being shown
    /// </summary>
    /// <param name="highlightCells"> cells to use projection on</param>
    public void StartTurretProjection(List<Cell> highlightCells)
    {
        foreach (var cell in highlightCells)
        {
            foreach (var unit in cell.GetCurrentUnits())
            {
                if (unit != this)
                {
                    // The direct cast requires every unit on these cells to be a BaseUnit; any
                    // other Unit type would throw here.
                    BaseUnit projection = (BaseUnit)unit;
                    if (defenseTurret)
                    {
                        var player = unit.PlayerNumber;
                        // Player numbers 0 and 2 count as friendly to a defense turret, and 1 as
                        // the enemy of an attack turret. Projections use mod 1 and are skipped
                        // when the value is 0.
                        if (player == 0 || player == 2)
                        {
                            int gain = shieldUpVal + getModifier();
                            if (gain != 0)
                            {
                                DefenseStats stats = unit.DefenseProjectionDryRun(gain, 0);
                                projection.EnableProjectionOnUnit(null, stats);
                            }
                        }
                    }
                    else
                    {
                        var dmg = getAttackDamage(unit);
                        if (dmg != 0 && unit.PlayerNumber == 1 && unit.PlayerNumber == 1)
                        {
                            AttackStats stats = unit.DefendHandlerDryRun(this, dmg, this, false);
                            projection.EnableProjectionOnUnit(stats, null);
                        }
                    }
                }
            }
        }
    }

    //get projection with value x stacks
    public List<ProjectionStats> GetProjectionWithValue(List<Cell> highlightCells, int mod)
    {
        // Uses the same unit selection as StartTurretProjection, but returns raw values instead of
        // projecting, scales them by mod and keeps zero values. Defense with shieldUpVal 2,
        // modifiers 1 and mod 3 gives 2*3+1 = 7; attack damage 3 at mod 3 gives 9.
        List<ProjectionStats> projectionList = new List<ProjectionStats>();
        foreach (var cell in highlightCells)
        {
            foreach (var unit in cell.GetCurrentUnits())
            {
                if (unit != this)
                {
                    BaseUnit projection = (BaseUnit)unit;
                    if (defenseTurret)
                    {
                        var player = unit.PlayerNumber;
                        if (player == 0 || player == 2)
                        {
                            int gain = shieldUpVal * mod + getModifier();
                            projectionList.Add(new ProjectionStats(0, projection, gain, false));

                        }
                    }
                    else
                    {
                        if (unit.PlayerNumber == 1)
                        {
                            var dmg = getAttackDamage(unit) * mod;
                            projectionList.Add(new ProjectionStats(dmg, projection, 0, false));
                        }
                    }
                }
            }
        }
        return projectionList;
    }

    public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
    }

    public void forceDestroy()
    {
        gameObject.SetActive(false);
    }

    public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        // Neighbour marks are cleared only outside targeting mode, while projections are always
        // reset.
        if (!gm.cellGridManager.isTargeting)
        {
            var neighbours = cell.GetNeighbours(gm.cellGridManager.Cells);
            foreach (Cell neighbourCells in neighbours)
            {
                neighbourCells.UnMark(true);
            }
        }
        StopProjection();
    }

    public void StopProjection()
    {
        // Resets the projection on every unit with a payload, not only those this turret touched,
        // skipping null entries.
        foreach (TbsFramework.Units.Unit unit in gm.cellGridManager.GetAllUnitsWithPayload())
        {
            if (unit == null)
            {
                continue;
            }
            BaseUnit projection = (BaseUnit)unit;
            if (projection == null)
            {
                continue;
            }

            projection.ResetProjection();
        }
    }

    public int postShieldDamage(Unit unit, int shieldDamage, int originalDamage, int remainingDamage)
    {
        // Both damage interface hooks return the remaining damage unchanged.
        return remainingDamage;
    }

    public string getSpecialText()
    {
        return "";
    }

    public int postArmorDamage(Unit unit, int armorDamage, int originalDamage, int remainingDamage)
    {
        return remainingDamage;
    }
}
