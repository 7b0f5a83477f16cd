/*
 * Event-argument and stat types, plus the Unit component that tracks one combatant on a hex grid.
 * The Cell setter keeps each cell's occupant list and IsTaken flag in step and announces every new
 * cell; Move, knock back and undo either go through it or clear the backing field deliberately.
 * Damage runs through Defend, which shares ComputeDamage with the dry runs: the shield absorbs
 * first, armour takes the rest, and CanDie lets keeper components veto death at zero armour.
 * Reachable cells come from A* over a graph of traversable cells and stay cached until a turn
 * boundary, a move or a change to movement points clears them. Start subscribes to the undo
 * manager's save and undo events, which snapshot and restore points, hit points and position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Febucci.UI.Core;
using TbsFramework.Cells;
using TbsFramework.Cells.Pathfinding;
using TbsFramework.Grid;
using TbsFramework.Players.AI.Actions;
using TbsFramework.Units.Abilities;
using TbsFramework.Units.UnitStates;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = System.Random;

namespace TbsFramework.Units
{
    /// <summary>
    /// Carried by UnitMoved, UnitMoveFinished and UnitKnockedBack. For a walk, Path is the list
    /// handed to Move; for a knock back it is the two-cell list of destination then start.
    /// </summary>
    public class MovementEventArgs : EventArgs
    {
        public Cell OriginCell;
        public Cell DestinationCell;
        public List<Cell> Path;
        public Unit Unit;

        public MovementEventArgs(Cell sourceCell, Cell destinationCell, List<Cell> path, Unit unit)
        {
            OriginCell = sourceCell;
            DestinationCell = destinationCell;
            Path = path;
            Unit = unit;
        }
    }

    /// <summary>
    /// Defend raises this with Damage set to the total of shield and armour loss; the destruction
    /// paths that have no attacker build it with a null Attacker and zero damage.
    /// </summary>
    public class AttackEventArgs : EventArgs
    {
        public Unit Attacker;
        public Unit Defender;
        public AttackType AttackType;
        public int Damage;
        public Transform DefenderUnitTransform;

        public AttackEventArgs(Unit attacker, Unit defender, int damage, AttackType attackType = AttackType.OTHER, Transform defenderUnitTransform = null)
        {
            Attacker = attacker;
            Defender = defender;
            AttackType = attackType;
            Damage = damage;
            DefenderUnitTransform = defenderUnitTransform;
        }
    }

    /// <summary>
    /// Defender is null when the shot is reported through the overload of unitFiredThisTurn that
    /// takes no target.
    /// </summary>
    public class FiredEventArgs : EventArgs
    {
        public Unit Attacker;
        public Unit Defender;
        public AttackType AttackType;
        public Card Card;

        public FiredEventArgs(Unit attacker, Unit defender, AttackType attackType, Card card = null)
        {
            Attacker = attacker;
            Defender = defender;
            AttackType = attackType;
            Card = card;
        }
    }

    public class UnitCreatedEventArgs : EventArgs
    {
        public Transform unit;

        public UnitCreatedEventArgs(Transform unit)
        {
            this.unit = unit;
        }
    }

    public class UnitDestroyedEventArgs : EventArgs
    {
        public string unitName;
        public Unit unit;

        /// <summary>
        /// unit.name is read here, so a null unit makes the constructor throw.
        /// </summary>
        public UnitDestroyedEventArgs(Unit unit)
        {
            this.unit = unit;
            this.unitName = unit.name;
        }
    }

    public class AttackStats
    {
        public readonly int ShieldDamage;
        public readonly int ArmorDamage;
        public readonly int TotalDamage;

        /// <summary>
        /// TotalDamage is the sum of both parts: 3 shield plus 2 armour gives 5.
        /// </summary>
        public AttackStats(int shieldDamage, int armorDamage)
        {
            ShieldDamage = shieldDamage;
            ArmorDamage = armorDamage;
            TotalDamage = shieldDamage + armorDamage;
        }
    }

    public class DefenseStats
    {
        public readonly int ShieldGain;
        public readonly int ArmorGain;

        public DefenseStats(int shieldGain, int armorGain)
        {
            ShieldGain = shieldGain;
            ArmorGain = armorGain;
        }
    }

    public class ShieldReplenishedArgs : EventArgs
    {
        public int PreviousShieldVal;
        public int ShieldVal;

        /// <summary>
        /// The new value comes first and the previous one second, the reverse of the field order
        /// above.
        /// </summary>
        public ShieldReplenishedArgs(int shieldVal, int previousShieldVal)
        {
            ShieldVal = shieldVal;
            PreviousShieldVal = previousShieldVal;
        }
    }

    // what a unit keeps when the undo manager saves, and gets back on undo
    public class UnitUndoSaveData
    {
        public int currentArmor;
        public int maxArmor;
        public int currentShield;
        public int maxShield;
        public float MovementPoints;
        public float ActionPoints;
        /// <summary>
        /// Unit's own save and undo handlers neither fill nor read currentHeat and maxHeat.
        /// </summary>
        public int currentHeat;
        public int maxHeat;
        public bool movedThisTurn;
        public bool attackedThisTurn;
        public Cell cell;
        public Vector3 position;
    }

    /// <summary>
    /// A unit on the grid: hit points held as shield and armour, movement and action points, its abilities.
    /// </summary>
    public class Unit : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        public event EventHandler UnitClicked;
        public event EventHandler UnitSelected;
        public event EventHandler UnitDeselected;
        public event EventHandler UnitHighlighted;
        public event EventHandler UnitDehighlighted;
        /// <summary>
        /// UnitAttacked fires on every hit that gets past Defend's early exits, even for zero
        /// damage; ShieldAttacked and ArmorAttacked fire only when that layer actually lost points.
        /// </summary>
        public event EventHandler<AttackEventArgs> UnitAttacked;
        public event EventHandler<AttackEventArgs> UnitDestroyed;
        public event EventHandler<AttackEventArgs> ArmorAttacked;
        public event EventHandler<AttackEventArgs> ShieldAttacked;
        public event EventHandler<AttackEventArgs> ShieldDestroyed;
        /// <summary>
        /// Raised on every replenishShield call, including an amount of zero.
        /// </summary>
        public event EventHandler<ShieldReplenishedArgs> ShieldReplinished;
        public event EventHandler ArmorReplinished;
        public event EventHandler<MovementEventArgs> UnitMoved;
        public event EventHandler<MovementEventArgs> UnitMoveFinished;
        public event EventHandler<MovementEventArgs> UnitKnockedBack;
        public event EventHandler<FiredEventArgs> UnitFired;
        public event EventHandler UnitExitStealth;
        public event EventHandler OnUnitFinishedExecution;
        /// <summary>
        /// Raised by the Cell setter each time a non-null cell is assigned, before the grid manager
        /// is told.
        /// </summary>
        public event EventHandler<CellOccupiedArgs> OnUnitCellOccupied;

        [Header("Grid")]
        public int PlayerNumber;
        /// <summary>
        /// Backing field of Cell. Code that writes it directly (Move, resetCellVal,
        /// setCellDoNotChangeTaken, knockbackComplete) skips the occupant list, the IsTaken update
        /// and the occupied events.
        /// </summary>
        protected Cell cell;
        /// <summary>
        /// Holds the cell vacated when cell was cleared, so the next Cell assignment can still
        /// report it as the origin; the setter empties it again.
        /// </summary>
        private Cell leftCell;
        /// <summary>
        /// The path of the current or last walk, set by the movement animation; explosion abilities
        /// read it to place a unit that dies while Cell is null mid-walk.
        /// </summary>
        public List<Cell> movementPath = new List<Cell>();
        public bool IsMoving;
        /// <summary>
        /// World units per second fed to Vector3.MoveTowards; zero or less makes Move place the
        /// unit at once without animation.
        /// </summary>
        public float MovementAnimationSpeed = 4f;

        [Header("Hit points")]
        public int maxArmor = 10;
        public int currentArmor = 10;
        public int maxShield = 0;
        public int currentShield = 0;
        /// <summary>
        /// When set, Defend never lets armour drop below 1, so the unit never reaches the death
        /// check.
        /// </summary>
        public bool minimumArmorOverride;
        public bool isImmune;
        public bool statisFieldEnabled;

        [Header("Points")]
        public float TotalMovementPoints = 3;
        public float movementPoints;
        public float TotalActionPoints = 1;
        /// <summary>
        /// IsUnitAttackable needs at least 1 here.
        /// </summary>
        public float ActionPoints = 1;
        public int AttackRange = 1;
        public int AttackFactor;
        /// <summary>
        /// Effective attack reach is AttackRange + rangeBonus + the target's targetedRangeBonus:
        /// with 1, 1 and 1, a target 3 cells away is in range.
        /// </summary>
        public int rangeBonus;
        public int targetedRangeBonus;
        public int collisionDamage = 1;
        public int numberOfTurns;

        [Header("Turn state")]
        public bool movedThisTurn;
        public bool fullyMovedThisTurn;
        public bool attackedThisTurn;
        public bool knockedBackThisTurn;
        public bool disabledThisTurn;
        public bool disabledThisCombat;
        /// <summary>
        /// Makes the next OnTurnStart keep the current movement points; OnTurnEnd clears it, so it
        /// covers one turn only.
        /// </summary>
        public bool doNotRefillMovePoints;
        public bool skipMoveAction;
        public bool cantAttack;
        public bool cantAct;
        public bool stealthMode;
        public bool inAbyss;
        public bool engineDisabled;
        public bool selfDestructed;
        public bool justSpawned;
        public bool isImmuneToKnockBack;
        public bool isCorpse;
        public bool tookArmorDamage;
        /// <summary>
        /// Stops OnDestroyed from recomputing the cell's IsTaken after removing the unit from it.
        /// </summary>
        public bool doNotResetCellTakenOnDestroy;
        public bool fovTargeting;
        public bool dimmed;

        [Header("Visuals")]
        public GameObject unitSprite;
        public GameObject unitOrientation;
        public GameObject popUpText;
        public SpriteRenderer unitExecutionOutline;
        public ArtifactActive activeArtifactPanel;

        public List<UnitEffect> unitEffects = new List<UnitEffect>();
        public List<BaseStatusEffect> statusEffects = new List<BaseStatusEffect>();

        public GameManager gm;
        public PopupTextManager popupTextManager;
        public CellGrid cellGridManager;
        public AttackAIAction _attackAIAction;
        /// <summary>
        /// Null until the first save event, and each save replaces it, so undo restores only the
        /// latest snapshot.
        /// </summary>
        protected UnitUndoSaveData undoSaveData;

        /// <summary>
        /// Set through SetState, which also applies the new state.
        /// </summary>
        public UnitState UnitState { get; set; }

        // BaseUnit's stats, read by the game through a Unit reference: every unit of the game is a BaseUnit, whose
        // fields (hiding these) hold the values
        private BaseUnit AsBaseUnit => this as BaseUnit;
        /// <summary>
        /// Each of these forwards to the BaseUnit field when the unit is one and otherwise falls
        /// back to a neutral value; the setters do nothing on a plain Unit.
        /// </summary>
        public string UnitName => AsBaseUnit != null ? AsBaseUnit.UnitName : name;
        public List<GameObject> muzzles => AsBaseUnit != null ? AsBaseUnit.muzzles : new List<GameObject>();
        public bool isBoss => AsBaseUnit != null && AsBaseUnit.isBoss;
        public GameObject canvas_s => AsBaseUnit != null ? AsBaseUnit.canvas_s : null;
        public int maxArtifactSlots
        {
            get { return AsBaseUnit != null ? AsBaseUnit.maxArtifactSlots : 0; }
            set { if (AsBaseUnit != null) AsBaseUnit.maxArtifactSlots = value; }
        }
        public int heatCooldownRate
        {
            get { return AsBaseUnit != null ? AsBaseUnit.heatCooldownRate : 0; }
            set { if (AsBaseUnit != null) AsBaseUnit.heatCooldownRate = value; }
        }
        /// <summary>
        /// The fallback strips Unity's clone suffix and lowercases: an object named Drone(Clone)
        /// yields drone.
        /// </summary>
        public string getInternalID() => AsBaseUnit != null ? AsBaseUnit.getInternalID() : transform.name.Replace("(Clone)", "").ToLower();

        private IPathfinding _pathfinder = new AStarPathfinding();
        /// <summary>
        /// Maps each reachable destination to its path, filtered by the movement points at build
        /// time. Null means stale: turn start and end, Move and addMovementPoints clear it, and
        /// GetAvailableDestinations rebuilds it.
        /// </summary>
        private Dictionary<Cell, List<Cell>> cachedPaths;

        public virtual Cell Cell
        {
            get
            {
                return cell;
            }
            set
            {
                // Assigning the current cell again changes nothing and raises no event.
                if (cell == value)
                {
                    return;
                }
                // The origin reported in the event is the current cell, or the one remembered in
                // leftCell when the unit was first lifted off the grid during a walk or a knock
                // back.
                Cell origin = cell ?? leftCell;
                if (cell != null)
                {
                    cell.RemoveFromCurrentUnits(this);
                    // A cell can hold several units, so it stays taken while anyone else remains
                    // on it.
                    cell.IsTaken = cell.GetCurrentUnits().Count > 0;
                }
                cell = value;
                leftCell = null;
                if (cell != null)
                {
                    cell.IsTaken = true;
                    cell.AddToCurrentUnits(this);
                    // The unit's own listeners hear about the new cell before the grid manager
                    // does.
                    var args = new CellOccupiedArgs(origin, cell, this);
                    OnUnitCellOccupied?.Invoke(this, args);
                    if (cellGridManager != null)
                    {
                        cellGridManager.OnCellOccupied(this, args);
                    }
                }
            }
        }

        public virtual float MovementPoints
        {
            get
            {
                return movementPoints;
            }
            set
            {
                movementPoints = value;
            }
        }

        /// <summary>
        /// Fills only the references not set in the inspector, and only when ReferenceManager
        /// exists; the undo subscriptions made here are removed in OnDestroy.
        /// </summary>
        public virtual void Start()
        {
            if (gm == null && ReferenceManager.instance != null)
            {
                gm = ReferenceManager.instance.gameManager;
            }
            if (popupTextManager == null && ReferenceManager.instance != null)
            {
                popupTextManager = ReferenceManager.instance.popupTextManager;
            }
            if (cellGridManager == null && ReferenceManager.instance != null)
            {
                cellGridManager = ReferenceManager.instance.cellGrid;
            }
            if (_attackAIAction == null)
            {
                _attackAIAction = GetComponent<AttackAIAction>();
            }
            if (ReferenceManager.instance != null && ReferenceManager.instance.undoManager != null)
            {
                ReferenceManager.instance.undoManager.OnSaveUndoState += OnSaveUndoState;
                ReferenceManager.instance.undoManager.OnUndoTrigered += OnUndoTrigered;
            }
        }

        public virtual void OnDestroy()
        {
            if (ReferenceManager.instance != null && ReferenceManager.instance.undoManager != null)
            {
                ReferenceManager.instance.undoManager.OnSaveUndoState -= OnSaveUndoState;
                ReferenceManager.instance.undoManager.OnUndoTrigered -= OnUndoTrigered;
            }
        }

        /// <summary>
        /// Called by the cell grid when the unit is added to the battle.
        /// </summary>
        public virtual void Initialize()
        {
            // Unlike Start, this reads ReferenceManager.instance without a null check, so it must
            // exist when the unit is added to the battle.
            if (gm == null)
            {
                gm = ReferenceManager.instance.gameManager;
            }
            if (popupTextManager == null)
            {
                popupTextManager = ReferenceManager.instance.popupTextManager;
            }
            if (cellGridManager == null)
            {
                cellGridManager = ReferenceManager.instance.cellGrid;
            }
            if (_attackAIAction == null)
            {
                _attackAIAction = GetComponent<AttackAIAction>();
            }
            // Points start at their plain totals here; the movement modifiers in getMovementPoints
            // are first applied by OnTurnStart.
            UnitState = new UnitStateNormal(this);
            MovementPoints = TotalMovementPoints;
            ActionPoints = TotalActionPoints;
        }

        /// <summary>
        /// Records hit points, points, turn flags, cell and position.
        /// </summary>
        protected virtual void OnSaveUndoState(object sender, EventArgs e)
        {
            undoSaveData = new UnitUndoSaveData
            {
                currentArmor = currentArmor,
                maxArmor = maxArmor,
                currentShield = currentShield,
                maxShield = maxShield,
                MovementPoints = MovementPoints,
                ActionPoints = ActionPoints,
                movedThisTurn = movedThisTurn,
                attackedThisTurn = attackedThisTurn,
                cell = Cell,
                position = transform.position
            };
        }

        protected virtual void OnUndoTrigered(object sender, EventArgs e)
        {
            if (undoSaveData == null)
            {
                return;
            }
            currentArmor = undoSaveData.currentArmor;
            maxArmor = undoSaveData.maxArmor;
            currentShield = undoSaveData.currentShield;
            maxShield = undoSaveData.maxShield;
            MovementPoints = undoSaveData.MovementPoints;
            ActionPoints = undoSaveData.ActionPoints;
            movedThisTurn = undoSaveData.movedThisTurn;
            attackedThisTurn = undoSaveData.attackedThisTurn;
            // Goes through the Cell setter so the old and restored cells get their occupant lists
            // and IsTaken fixed and the occupied events fire; a null saved cell leaves the current
            // one in place.
            if (undoSaveData.cell != null && undoSaveData.cell != Cell)
            {
                Cell = undoSaveData.cell;
            }
            // Position is restored after the cell, whichever way the cell branch went.
            transform.position = undoSaveData.position;
        }

        /// <summary>
        /// The state is stored before Apply runs, so Apply sees itself as current; a null state is
        /// stored without applying anything.
        /// </summary>
        public virtual void SetState(UnitState state)
        {
            UnitState = state;
            if (state != null)
            {
                state.Apply();
            }
        }

        #region turns

        public virtual void OnTurnStart()
        {
            // Paths depend on movement points and occupancy, and both change at turn start.
            cachedPaths = null;
            if (!doNotRefillMovePoints)
            {
                // Includes every movement modifier, so the refilled value can differ from
                // TotalMovementPoints.
                MovementPoints = getMovementPoints();
            }
            // Action points are always refilled, unlike movement.
            ActionPoints = TotalActionPoints;
            movedThisTurn = false;
            fullyMovedThisTurn = false;
            attackedThisTurn = false;
            knockedBackThisTurn = false;
            disabledThisTurn = false;
            SetState(new UnitStateMarkedAsFriendly(this));
        }

        public virtual void OnTurnEnd()
        {
            cachedPaths = null;
            // Clears the one-turn hold on movement points.
            doNotRefillMovePoints = false;
            SetState(new UnitStateNormal(this));
        }

        #endregion

        #region damage

        /// <summary>
        /// Damage goes through the shield first, then the armour. Raises the attack events and destroys the unit at 0 armour.
        /// </summary>
        public virtual void DefendHandler(Unit aggressor, int damage, AttackType attackType = AttackType.OTHER, bool bypassShield = false)
        {
            Defend(aggressor, damage, null, attackType, bypassShield);
        }

        /// <summary>
        /// Same as the plain overload, plus a damageInterface whose hooks can change the armour
        /// damage and see the overflow.
        /// </summary>
        public virtual void DefendHandler(Unit aggressor, int damage, DamageInterface damageInterface, AttackType attackType = AttackType.OTHER, bool bypassShield = false)
        {
            Defend(aggressor, damage, damageInterface, attackType, bypassShield);
        }

        /// <summary>
        /// Example: shield 3, armour 10, 5 damage. ComputeDamage gives 3 shield and 2 armour,
        /// leaving shield 0 and armour 8; ShieldAttacked fires, then ShieldDestroyed because the
        /// shield went from 3 to 0, then ArmorAttacked, a -5 popup and UnitAttacked.
        /// </summary>
        private void Defend(Unit aggressor, int damage, DamageInterface damageInterface, AttackType attackType, bool bypassShield)
        {
            // this == null uses Unity's overloaded comparison, which is true for a destroyed
            // object; a unit already at 0 armour takes no further hits and raises no events.
            if (this == null || currentArmor <= 0)
            {
                return;
            }
            // Immunity zeroes the damage but the rest still runs, so UnitAttacked fires with 0
            // damage.
            if (isImmune)
            {
                damage = 0;
            }
            AttackStats stats = ComputeDamage(aggressor, damage, damageInterface, bypassShield);
            int previousShield = currentShield;
            currentShield -= stats.ShieldDamage;
            currentArmor -= stats.ArmorDamage;
            // Applied after subtraction, so an overkill hit still leaves exactly 1 armour.
            if (minimumArmorOverride && currentArmor < 1)
            {
                currentArmor = 1;
            }

            // Empty in Unit; a virtual hook for derived units.
            MarkAsDefending(aggressor);
            var args = new AttackEventArgs(aggressor, this, stats.TotalDamage, attackType, transform);
            if (stats.ShieldDamage > 0)
            {
                ShieldAttacked?.Invoke(this, args);
                if (gm != null)
                {
                    gm.OnShieldAttacked(this, args);
                }
                if (previousShield > 0 && currentShield <= 0)
                {
                    ShieldDestroyed?.Invoke(this, args);
                }
            }
            if (stats.ArmorDamage > 0)
            {
                // Stays set; nothing in this class clears it.
                tookArmorDamage = true;
                ArmorAttacked?.Invoke(this, args);
                if (gm != null)
                {
                    gm.OnArmorAttacked(this, args);
                }
            }
            // The popup shows the total of both layers, and only when it is positive.
            if (popupTextManager != null && stats.TotalDamage > 0)
            {
                popupTextManager.spawnText("-" + stats.TotalDamage, transform, "string");
            }
            UnitAttacked?.Invoke(this, args);

            // Armour is clamped to 0 first; if CanDie vetoes, the unit stays at 0 and the early
            // exit above ignores later hits.
            if (currentArmor <= 0)
            {
                currentArmor = 0;
                if (CanDie())
                {
                    OnDestroyed(args);
                }
            }
        }

        /// <summary>
        /// Example: shield 2, armour 4, 9 damage, no interface. The shield takes 2, leaving 7;
        /// armour takes min(4, 7) = 4; the remaining 3 is overflow that only the interface sees.
        /// Negative damage counts as 0, and armour damage never exceeds the current armour.
        /// </summary>
        private AttackStats ComputeDamage(Unit aggressor, int damage, DamageInterface damageInterface, bool bypassShield)
        {
            damage = Mathf.Max(damage, 0);
            int shieldDamage = 0;
            int remaining = damage;
            if (!bypassShield && currentShield > 0)
            {
                shieldDamage = Mathf.Min(currentShield, remaining);
                remaining -= shieldDamage;
            }
            if (damageInterface != null)
            {
                // The hook gets the shield loss, the raw damage and what is left, and returns the
                // amount meant for armour; a negative return becomes 0.
                remaining = Mathf.Max(damageInterface.postShieldDamage(this, shieldDamage, damage, remaining), 0);
            }
            int armorDamage = Mathf.Min(Mathf.Max(currentArmor, 0), remaining);
            if (damageInterface != null)
            {
                // Called even when both numbers are 0, and also from the dry run.
                damageInterface.postArmorDamage(this, armorDamage, damage, remaining - armorDamage);
            }
            return new AttackStats(shieldDamage, armorDamage);
        }

        // a destroyable component (stasis field, artifacts) may keep the unit alive
        private bool CanDie()
        {
            var keepers = new List<Destroyable>(GetComponentsInChildren<Destroyable>());
            if (ReferenceManager.instance != null)
            {
                keepers.AddRange(ReferenceManager.instance.sparePartsStases);
            }
            // Every keeper is asked, with no early exit, so each NoTimeToDie call runs; any false
            // keeps the unit alive.
            bool dies = true;
            foreach (var keeper in keepers)
            {
                if (keeper != null && !keeper.NoTimeToDie(this))
                {
                    dies = false;
                }
            }
            // Armour is read again after the keepers have run.
            return dies && currentArmor <= 0;
        }

        /// <summary>
        /// The shield and armour damage the unit would take, nothing applied.
        /// </summary>
        public virtual AttackStats DefendHandlerDryRun(Unit aggressor, int damage, DamageInterface damageInterface = null, bool trueDamage = false)
        {
            // trueDamage is passed as the shield-bypass flag. The damage interface hooks are still
            // called, so the dry run is free of side effects only if they are.
            if (isImmune)
            {
                damage = 0;
            }
            return ComputeDamage(aggressor, damage, damageInterface, trueDamage);
        }

        public virtual DefenseStats DefenseProjectionDryRun(int shieldGain, int armorGain = 0)
        {
            // Armour gain is capped at the missing armour: max 10, current 8 and gain 5 give 2.
            // Shield gain is passed through uncapped.
            int armor = Mathf.Min(armorGain, Mathf.Max(maxArmor - currentArmor, 0));
            return new DefenseStats(shieldGain, armor);
        }

        public virtual void replenishShield(int amount)
        {
            int previous = currentShield;
            // There is no upper cap at maxShield; a negative amount lowers the shield but not
            // below 0.
            currentShield = Mathf.Max(currentShield + amount, 0);
            if (popupTextManager != null && amount != 0)
            {
                popupTextManager.spawnText("+" + amount, transform, "string");
            }
            ShieldReplinished?.Invoke(this, new ShieldReplenishedArgs(currentShield, previous));
        }

        public virtual void replenishArmor(int amount)
        {
            // Capped at maxArmor; a negative amount has no floor here.
            currentArmor = Mathf.Min(currentArmor + amount, maxArmor);
            ArmorReplinished?.Invoke(this, EventArgs.Empty);
            if (popupTextManager != null && amount != 0)
            {
                popupTextManager.spawnText("+" + amount, transform, "string");
            }
        }

        // set once the unit is destroyed (read by the enrage scripts)
        public bool destroyed;

        /// <summary>
        /// The cell is freed and the events raised before Destroy, and Unity defers Destroy to the
        /// end of the frame, so handlers still see a live object whose Cell field points at its
        /// last cell.
        /// </summary>
        public virtual void OnDestroyed(AttackEventArgs args = null)
        {
            destroyed = true;
            if (args == null)
            {
                // Without args, the event carries no attacker and zero damage.
                args = new AttackEventArgs(null, this, 0);
            }
            if (Cell != null)
            {
                Cell.RemoveFromCurrentUnits(this);
                if (!doNotResetCellTakenOnDestroy)
                {
                    Cell.IsTaken = Cell.GetCurrentUnits().Count > 0;
                }
            }
            MarkAsDestroyed();
            UnitDestroyed?.Invoke(this, args);
            if (gm != null)
            {
                gm.unitDestroyed(this, args);
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// Like OnDestroyed but without the destroyed flag, MarkAsDestroyed, the IsTaken opt-out or
        /// Destroy; the caller removes the object.
        /// </summary>
        public void invokeUnitSelfDestroyed()
        {
            selfDestructed = true;
            var args = new AttackEventArgs(null, this, 0);
            if (Cell != null)
            {
                Cell.RemoveFromCurrentUnits(this);
                Cell.IsTaken = Cell.GetCurrentUnits().Count > 0;
            }
            UnitDestroyed?.Invoke(this, args);
            if (gm != null)
            {
                gm.unitDestroyed(this, args);
            }
        }

        /// <summary>
        /// Armour is zeroed first, so UnitDestroyed listeners see a dead unit.
        /// </summary>
        public virtual void selfDestruct()
        {
            currentArmor = 0;
            invokeUnitSelfDestroyed();
            Destroy(gameObject);
        }

        #endregion

        #region attack

        public virtual bool IsUnitAttackable(Unit other, Cell sourceCell)
        {
            // The target's own cell is used; a null target gives a null cell, which the overload
            // rejects.
            return IsUnitAttackable(other, other == null ? null : other.Cell, sourceCell);
        }

        /// <summary>
        /// Example: AttackRange 1, rangeBonus 1, target's targetedRangeBonus 0 and distance 2 puts
        /// the target in range. The attack is then allowed if the target belongs to another player,
        /// this unit has at least 1 action point and cantAttack is clear.
        /// </summary>
        public virtual bool IsUnitAttackable(Unit other, Cell otherCell, Cell sourceCell)
        {
            if (other == null || otherCell == null || sourceCell == null || other.disabledThisCombat)
            {
                return false;
            }
            return sourceCell.GetDistance(otherCell) <= AttackRange + rangeBonus + other.targetedRangeBonus
                && other.PlayerNumber != PlayerNumber
                && ActionPoints >= 1
                && !cantAttack;
        }

        /// <summary>
        /// Disabled units never execute. When the AI action has an ability selected, that ability's
        /// rule decides; otherwise the plain range test is used, from sourceCell or the current
        /// cell.
        /// </summary>
        public virtual bool canExecuteAbility(Unit other, Cell sourceCell = null)
        {
            if (other == null || getIsDisabled())
            {
                return false;
            }
            if (_attackAIAction != null && _attackAIAction.selectedAbility != null)
            {
                return _attackAIAction.selectedAbility.canAttack(other, sourceCell ?? Cell);
            }
            return IsUnitAttackable(other, sourceCell ?? Cell);
        }

        /// <summary>
        /// The unit fired: leaves stealth (unless told not to) and reports the shot.
        /// </summary>
        public virtual void unitFiredThisTurn(Unit target, AttackType attackType, bool doNotExitStealth, Card card = null)
        {
            // Set even when the unit stays in stealth.
            attackedThisTurn = true;
            if (stealthMode && !doNotExitStealth)
            {
                exitStealth();
            }
            var args = new FiredEventArgs(this, target, attackType, card);
            UnitFired?.Invoke(this, args);
            if (gm != null)
            {
                gm.unitFired(this, args);
            }
        }

        public virtual void unitFiredThisTurn(AttackType attackType, Card card, bool doNotExitStealth = false)
        {
            unitFiredThisTurn(null, attackType, doNotExitStealth, card);
        }

        // the damage the unit deals with a plain attack
        public virtual int getAttackDamage(Unit target)
        {
            // The base value ignores the target.
            return AttackFactor;
        }

        public virtual void OnUnitFinished()
        {
            OnUnitFinishedExecution?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region movement

        public virtual bool isEngineDisabled()
        {
            return engineDisabled;
        }

        public virtual bool getIsDisabled()
        {
            return disabledThisCombat || disabledThisTurn || cantAct;
        }

        /// <summary>
        /// Each modifier receives the running total and returns a delta: TotalMovementPoints 3 with
        /// modifiers of +1 and then -0.5 gives 3.5. ToArray iterates over a copy, so the list can
        /// change during the loop.
        /// </summary>
        public virtual float getMovementPoints()
        {
            float points = TotalMovementPoints;
            if (ReferenceManager.instance != null)
            {
                foreach (var mod in ReferenceManager.instance.UnitMovementModifierInterfaces.ToArray())
                {
                    points += mod.movementPointsModifier(points, this);
                }
            }
            return points;
        }

        /// <summary>
        /// Clears the cache because reachable cells depend on the points.
        /// </summary>
        public virtual void addMovementPoints(float points)
        {
            MovementPoints += points;
            cachedPaths = null;
        }

        /// <summary>
        /// With the engine disabled the unit only shows a popup: no points are spent and no events
        /// are raised.
        /// </summary>
        public virtual void Move(Cell destinationCell, List<Cell> path)
        {
            if (isEngineDisabled())
            {
                if (popupTextManager != null)
                {
                    popupTextManager.spawnText(LocalHelper.GetValueForKeyInKeyword("EngineLocked"), transform);
                }
                return;
            }
            // Cost is the sum of each path cell's MovementCost: with 3 points and two cells of
            // cost 1, the unit keeps 1. Points can go negative if the path costs more than is
            // left; fullyMovedThisTurn is set at 0 or below.
            float totalMovementCost = path.Sum(h => h.MovementCost);
            MovementPoints -= totalMovementCost;
            movedThisTurn = true;
            if (MovementPoints <= 0)
            {
                fullyMovedThisTurn = true;
            }
            cachedPaths = null;

            Cell originCell = Cell;
            // UnitMoved is raised while the unit is still listed on its origin cell.
            invokeUnitMoved(new MovementEventArgs(originCell, destinationCell, path, this));
            if (originCell != null)
            {
                originCell.RemoveFromCurrentUnits(this);
                originCell.IsTaken = originCell.GetCurrentUnits().Count > 0;
            }
            // The origin is vacated at once and cell stays null for the whole animation, so Cell
            // reads null mid-walk; leftCell keeps the origin for the occupied event on arrival.
            leftCell = originCell;
            cell = null;

            if (MovementAnimationSpeed > 0f)
            {
                StartCoroutine(MovementAnimation(path, destinationCell, originCell));
            }
            else
            {
                Cell = destinationCell;
                transform.position = new Vector3(destinationCell.transform.position.x, destinationCell.transform.position.y, transform.position.z);
                OnMoveFinished(new MovementEventArgs(originCell, destinationCell, path, this));
            }
        }

        /// <summary>
        /// Uses the current Cell as origin, which is null once Move has lifted the unit.
        /// </summary>
        protected virtual IEnumerator MovementAnimation(List<Cell> path, Cell destinationCell)
        {
            return MovementAnimation(path, destinationCell, Cell);
        }

        private IEnumerator MovementAnimation(List<Cell> path, Cell destinationCell, Cell originCell)
        {
            IsMoving = true;
            movementPath = path;
            // Walks from the last index down to 0, so the path list runs destination first. Each
            // step turns the orientation object toward the next cell and moves one frame at a
            // time, keeping z.
            for (int i = path.Count - 1; i >= 0; i--)
            {
                Vector3 target = new Vector3(path[i].transform.position.x, path[i].transform.position.y, transform.position.z);
                if (unitOrientation != null && target != transform.position)
                {
                    unitOrientation.transform.right = target - transform.position;
                }
                while (transform.position != target)
                {
                    transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * MovementAnimationSpeed);
                    yield return null;
                }
            }
            // Cell is assigned only on arrival, which fires the occupied events, followed by
            // UnitMoveFinished.
            Cell = destinationCell;
            IsMoving = false;
            OnMoveFinished(new MovementEventArgs(originCell, destinationCell, path, this));
        }

        protected virtual void OnMoveFinished(MovementEventArgs args)
        {
            UnitMoveFinished?.Invoke(this, args);
        }

        protected virtual void invokeUnitMoved(MovementEventArgs args)
        {
            UnitMoved?.Invoke(this, args);
        }

        /// <summary>
        /// Sets the field without touching occupant lists, IsTaken or events.
        /// </summary>
        public void setCellDoNotChangeTaken(Cell newCell)
        {
            cell = newCell;
        }

        /// <summary>
        /// Lifts the unit off its cell without updating the cell, remembering it in leftCell as the
        /// origin for the next Cell assignment.
        /// </summary>
        public void resetCellVal()
        {
            leftCell = cell;
            cell = null;
        }

        /// <summary>
        /// Places the unit instantly through the setter, keeping its z; null is ignored.
        /// </summary>
        public virtual void moveToCell(Cell destination)
        {
            if (destination == null)
            {
                return;
            }
            Cell = destination;
            transform.position = new Vector3(destination.transform.position.x, destination.transform.position.y, transform.position.z);
        }

        /// <summary>
        /// Pushes the unit up to distance cells along a cube direction; a blocked push stops the unit and deals collision damage.
        /// Returns true when the unit moved.
        /// </summary>
        public virtual bool pushToCell(Vector3 direction, Vector3 offset, int distance, int collisionDmg = 0)
        {
            // Only units on a Hexagon can be pushed by direction.
            if (isImmuneToKnockBack || Cell == null || !(Cell is Hexagon))
            {
                return false;
            }
            Cell start = Cell;
            Cell current = Cell;
            Unit blocker = null;
            // Steps one cell at a time. The grid edge or an obstacle simply stops the push; an
            // occupied cell stops it and records the first other unit there as blocker.
            for (int i = 0; i < distance; i++)
            {
                Cell next = ((Hexagon)current).getCellInDirection(direction);
                if (next == null || next.IsObsticle)
                {
                    break;
                }
                if (next.IsTaken)
                {
                    blocker = next.GetCurrentUnits().FirstOrDefault(u => u != null && u != this);
                    break;
                }
                current = next;
            }
            bool moved = current != start;
            if (moved)
            {
                knockedBackThisTurn = true;
                // The unit is placed on the final cell immediately, while the 0.3 s tween only
                // moves the transform.
                Cell = current;
                transform.DOMove(new Vector3(current.transform.position.x, current.transform.position.y, transform.position.z), 0.3f);
                UnitKnockedBack?.Invoke(this, new MovementEventArgs(start, current, new List<Cell> { current, start }, this));
            }
            // Collision damage applies in two cases. If the unit could not move at all, it hits
            // itself, plus the blocker if there was one. If it moved and then ran into a unit, it
            // hits both. Stopping at an edge or obstacle after moving deals none, and a distance
            // of 0 counts as not moving.
            if (moved == false || current != start && blocker != null)
            {
                if (collisionDmg > 0 && (blocker != null || !moved))
                {
                    // The pushed unit is passed as its own aggressor and is hit before the
                    // blocker.
                    DefendHandler(this, collisionDmg, AttackType.COLLISION, false);
                    if (blocker != null)
                    {
                        blocker.DefendHandler(this, collisionDmg, AttackType.COLLISION, false);
                    }
                }
            }
            return moved;
        }

        /// <summary>
        /// No adjacency or distance check: any free, non-obstacle destination is accepted. A taken
        /// or obstacle destination only damages this unit.
        /// </summary>
        public virtual bool pushToCell(Cell destination, int collisionDmg = 0)
        {
            if (isImmuneToKnockBack || destination == null || Cell == null)
            {
                return false;
            }
            if (destination.IsTaken || destination.IsObsticle)
            {
                if (collisionDmg > 0)
                {
                    DefendHandler(this, collisionDmg, AttackType.COLLISION, false);
                }
                return false;
            }
            Cell start = Cell;
            knockedBackThisTurn = true;
            Cell = destination;
            transform.DOMove(new Vector3(destination.transform.position.x, destination.transform.position.y, transform.position.z), 0.3f);
            UnitKnockedBack?.Invoke(this, new MovementEventArgs(start, destination, new List<Cell> { destination, start }, this));
            return true;
        }

        /// <summary>
        /// End of a knock back animation: the unit stands on the destination cell.
        /// </summary>
        public virtual void knockbackComplete(Cell startCell, Cell destination)
        {
            // Vacates the start by hand and then assigns through the setter, so the occupied event
            // names startCell as origin via leftCell.
            if (startCell != null)
            {
                startCell.RemoveFromCurrentUnits(this);
                startCell.IsTaken = startCell.GetCurrentUnits().Count > 0;
            }
            leftCell = startCell;
            cell = null;
            Cell = destination;
            knockedBackThisTurn = true;
            UnitKnockedBack?.Invoke(this, new MovementEventArgs(startCell, destination, new List<Cell> { destination, startCell }, this));
        }

        /// <summary>
        /// Both checks are virtual and use the same rule in Unit: the cell is free and not an
        /// obstacle.
        /// </summary>
        public virtual bool IsCellMovableTo(Cell cell)
        {
            return !cell.IsTaken && !cell.IsObsticle;
        }

        public virtual bool IsCellTraversable(Cell cell)
        {
            return !cell.IsTaken && !cell.IsObsticle;
        }

        public void CachePaths(List<Cell> cells)
        {
            // A fresh empty dictionary is set even when the unit has no cell, so
            // GetAvailableDestinations then returns nothing instead of rebuilding.
            cachedPaths = new Dictionary<Cell, List<Cell>>();
            if (Cell == null)
            {
                return;
            }
            var edges = GetGraphEdges(cells);
            var paths = _pathfinder.findAllPaths(edges, Cell);
            foreach (var key in paths.Keys)
            {
                // Drops destinations the unit can't end on, and paths that cost more than the
                // current movement points.
                if (!IsCellMovableTo(key))
                {
                    continue;
                }
                var path = paths[key];
                if (path.Sum(c => c.MovementCost) <= MovementPoints)
                {
                    cachedPaths.Add(key, path);
                }
            }
        }

        /// <summary>
        /// Builds the cache only when it is null, so the result reflects the points and occupancy
        /// of the last build.
        /// </summary>
        public HashSet<Cell> GetAvailableDestinations(List<Cell> cells)
        {
            if (cachedPaths == null)
            {
                CachePaths(cells);
            }
            return new HashSet<Cell>(cachedPaths.Keys);
        }

        /// <summary>
        /// A cached path is returned as is; otherwise A* runs fresh, with no movement point limit.
        /// </summary>
        public List<Cell> FindPath(List<Cell> cells, Cell destination)
        {
            if (cachedPaths != null && cachedPaths.ContainsKey(destination))
            {
                return cachedPaths[destination];
            }
            return _pathfinder.FindPath(GetGraphEdges(cells), Cell, destination);
        }

        protected virtual Dictionary<Cell, Dictionary<Cell, float>> GetGraphEdges(List<Cell> cells)
        {
            var ret = new Dictionary<Cell, Dictionary<Cell, float>>();
            foreach (var c in cells)
            {
                // The unit's own cell is included even though it is taken, so the search can start
                // from it. Edges lead only to traversable neighbours and carry each neighbour's
                // MovementCost, the cost of entering it.
                if (IsCellTraversable(c) || c.Equals(Cell))
                {
                    ret[c] = new Dictionary<Cell, float>();
                    foreach (var neighbour in c.GetNeighbours(cells).FindAll(IsCellTraversable))
                    {
                        ret[c][neighbour] = neighbour.MovementCost;
                    }
                }
            }
            return ret;
        }

        #endregion

        #region status

        /// <summary>
        /// Both stealth calls do nothing when already in the target state, so the game manager and
        /// UnitExitStealth hear about each change once.
        /// </summary>
        public virtual void enterStealth()
        {
            if (stealthMode)
            {
                return;
            }
            stealthMode = true;
            if (gm != null)
            {
                gm.unitEnteredStealth(this);
            }
        }

        public virtual void exitStealth()
        {
            if (!stealthMode)
            {
                return;
            }
            stealthMode = false;
            UnitExitStealth?.Invoke(this, EventArgs.Empty);
            if (gm != null)
            {
                gm.unitExitedStealth(this);
            }
        }

        /// <summary>
        /// Sets disabledThisCombat, which makes the unit unattackable and disabled for abilities;
        /// exitAbyss clears that flag outright.
        /// </summary>
        public virtual void enterAbyss()
        {
            inAbyss = true;
            disabledThisCombat = true;
            if (gm != null)
            {
                gm.shipEnteredAbyss(this);
            }
        }

        public virtual void exitAbyss()
        {
            inAbyss = false;
            disabledThisCombat = false;
            if (gm != null)
            {
                gm.shipExitedAbyss(this);
            }
        }

        /// <summary>
        /// Zeroes both kinds of points; OnTurnStart refills action points, and movement unless
        /// held, while disabledThisCombat stays set.
        /// </summary>
        public virtual void disableShip()
        {
            disabledThisCombat = true;
            MovementPoints = 0;
            ActionPoints = 0;
        }

        /// <summary>
        /// Player number 0 is the player's side.
        /// </summary>
        public bool IsPlayerShip()
        {
            return PlayerNumber == 0;
        }

        #endregion

        #region marking

        /// <summary>
        /// Points the orientation object's right axis at the target; a target at the same position
        /// leaves it unchanged.
        /// </summary>
        public virtual void MarkAsAttacking(Unit target)
        {
            if (target == null || unitOrientation == null)
            {
                return;
            }
            Vector3 direction = target.transform.position - transform.position;
            if (direction != Vector3.zero)
            {
                unitOrientation.transform.right = direction;
            }
        }

        /// <summary>
        /// These markers are empty in Unit and serve as virtual hooks for derived units.
        /// </summary>
        public virtual void MarkAsDefending(Unit aggressor)
        {
        }

        public virtual void MarkAsDestroyed()
        {
        }

        public virtual void MarkAsFriendly()
        {
        }

        public virtual void MarkAsReachableEnemy()
        {
        }

        public virtual void UnMarkAsReachableEnemyFn()
        {
        }

        public virtual void MarkAsSelected()
        {
        }

        public virtual void MarkAsFinished()
        {
        }

        public virtual void MarkAsActionPossible()
        {
        }

        public virtual void MarkAsNotOverheated()
        {
        }

        public virtual void MarkAsOverheated()
        {
        }

        public virtual void UnMark()
        {
        }

        #endregion

        #region pointer

        // the game manager's selection (which puts the grid back to waiting) first, then the grid selects the clicked unit
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (gm != null)
            {
                gm.unitClicked(this);
            }
            UnitClicked?.Invoke(this, EventArgs.Empty);
        }

        // the unit under the pointer is the game manager's selected unit (what a targeting card aims at)
        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            UnitHighlighted?.Invoke(this, EventArgs.Empty);
            if (gm != null && this is BaseUnit baseUnit)
            {
                gm.setSelectedUnit(baseUnit);
            }
        }

        /// <summary>
        /// Clears the manager's selection only if it still points at this unit.
        /// </summary>
        public virtual void OnPointerExit(PointerEventData eventData)
        {
            UnitDehighlighted?.Invoke(this, EventArgs.Empty);
            if (gm != null && gm.unitSelected == this)
            {
                gm.setSelectedUnit(null);
            }
        }

        /// <summary>
        /// Both switch the visual state before raising the event.
        /// </summary>
        public virtual void OnUnitSelected()
        {
            SetState(new UnitStateMarkedAsSelected(this));
            UnitSelected?.Invoke(this, EventArgs.Empty);
        }

        public virtual void OnUnitDeselected()
        {
            SetState(new UnitStateMarkedAsFriendly(this));
            UnitDeselected?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
