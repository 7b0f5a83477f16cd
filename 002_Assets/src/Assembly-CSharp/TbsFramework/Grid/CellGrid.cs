/*
 * Runs one battle. Initialize gathers players, cells and units from the scene and routes their
 * click and highlight events to the current CellGridState; StartGame then begins the first
 * player's turn. Turns cycle through players in ascending PlayerNumber. EndTurn runs the
 * end-of-turn hooks of the current player's units and abilities, checks for game over, starts the
 * next player's turn and then calls the game manager's turn bookkeeping. Input handling belongs to
 * the state object, swapped through the CellGridState property with exit and enter hooks. The rest
 * keeps lists of units and battle objects, filters them by player and status, and prunes destroyed
 * entries when they are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Grid.GridStates;
using TbsFramework.Players;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using UnityEngine;

namespace TbsFramework.Grid
{
    /// <summary>
    /// The battle grid: its cells, units and players, and the turn flow. Player 0 is the human's ships, 1 the enemies,
    /// 2 the human's other units (turrets, drones), 3 and 4 the neutral units.
    /// </summary>
    public class CellGrid : MonoBehaviour
    {
        public event EventHandler GameStarted;
        public event EventHandler GameEnded;
        public event EventHandler TurnEnded;
        public event EventHandler PlayerTurnStarted;
        public event EventHandler PlayerTurnEnded;
        public event EventHandler EnemyTurnStarted;
        public event EventHandler EnemyTurnEnded;
        public event EventHandler UnitTurnStart;
        /// <summary>
        /// Raised at the end of every AddUnit call, including a call for a unit that is already
        /// listed.
        /// </summary>
        public event EventHandler<UnitCreatedEventArgs> UnitAdded;
        public event EventHandler<UnitDestroyedEventArgs> UnitDestroyed;
        public event EventHandler<CellOccupiedArgs> CellOccupied;
        public event EventHandler OnCellHighlightedEvent;

        // the area a targeting card shows around the highlighted cell
        public Func<Cell, List<Cell>> AOETargeting;
        /// <summary>
        /// When set, hovering a cell also makes it the game manager's selected cell. Together with
        /// isAOETargeting and a non-null AOETargeting, hovering also paints an area.
        /// </summary>
        public bool isTargeting;
        public bool isAOETargeting;

        public Transform PlayersParent;
        public GameObject unitRoot;
        public bool Is2D = true;

        public List<Player> Players = new List<Player>();
        public List<Cell> Cells = new List<Cell>();
        public List<Unit> Units = new List<Unit>();
        public List<Unit> Corpses = new List<Unit>();
        public List<SpawnEnemy> SpawnEnemiesPortals = new List<SpawnEnemy>();
        public List<global::PoisonMist> PoisonMist = new List<global::PoisonMist>();

        /// <summary>
        /// Filled only through the Add methods below. Their getters prune destroyed entries and
        /// return the stored list itself, not a copy, so a caller that changes the result changes
        /// the grid's list.
        /// </summary>
        private readonly List<Turret> turrets = new List<Turret>();
        private readonly List<ProximityMineUnit> mines = new List<ProximityMineUnit>();
        private readonly List<CorruptionMist> corruptionMists = new List<CorruptionMist>();
        private readonly List<Unit> asteroids = new List<Unit>();
        private readonly List<BaseStatusEffect> ticks = new List<BaseStatusEffect>();

        private CellGridState cellGridState;
        /// <summary>
        /// The cells painted by the last area hover, kept so they can be unmarked before the next
        /// one.
        /// </summary>
        private List<Cell> highlightedArea = new List<Cell>();

        public CellGridState CellGridState
        {
            get
            {
                return cellGridState;
            }
            // The old state's OnStateExit runs before the new state's OnStateEnter. Assigning the
            // same instance again exits and re-enters it, and null is accepted on either side.
            set
            {
                if (cellGridState != null)
                {
                    cellGridState.OnStateExit();
                }
                cellGridState = value;
                if (cellGridState != null)
                {
                    cellGridState.OnStateEnter();
                }
            }
        }

        public int CurrentPlayerNumber { get; private set; }

        /// <summary>
        /// Looked up by number on every read; null when no player has CurrentPlayerNumber.
        /// </summary>
        public Player CurrentPlayer
        {
            get
            {
                return Players.Find(p => p.PlayerNumber == CurrentPlayerNumber);
            }
        }

        public bool GameFinished { get; private set; }

        /// <summary>
        /// Collects the players, the cells (children of the grid) and the units standing under unitRoot.
        /// </summary>
        public void Initialize()
        {
            GameFinished = false;
            // Sorted by number, so turn order and the first player follow PlayerNumber rather than
            // hierarchy order. With no PlayersParent, players are searched under the grid itself.
            Players = (PlayersParent != null ? PlayersParent.GetComponentsInChildren<Player>() : GetComponentsInChildren<Player>())
                .OrderBy(p => p.PlayerNumber).ToList();
            if (Players.Count > 0)
            {
                CurrentPlayerNumber = Players[0].PlayerNumber;
            }

            Cells = new List<Cell>();
            // GetComponentsInChildren skips inactive objects by default, so cells that are
            // inactive at this point are not added.
            foreach (var cell in GetComponentsInChildren<Cell>())
            {
                if (!Cells.Contains(cell))
                {
                    Cells.Add(cell);
                    cell.CellClicked += OnCellClicked;
                    cell.CellHighlighted += OnCellHighlighted;
                    cell.CellDehighlighted += OnCellDehighlighted;
                }
            }
            // The result is discarded. The call only fills each Hexagon's cached neighbour list
            // from the full grid before any caller passes a shorter list.
            foreach (var cell in Cells)
            {
                cell.GetNeighbours(Cells);
            }

            Units = new List<Unit>();
            if (unitRoot != null)
            {
                // unit.Cell may be null; AddUnit then places the unit on the nearest free cell.
                foreach (var unit in unitRoot.GetComponentsInChildren<Unit>())
                {
                    AddUnit(unit.transform, unit.Cell);
                }
            }
            // Input starts blocked; it stays that way until another state is assigned.
            CellGridState = new CellGridStateBlockInput(this);
        }

        public void InitializeAndStart()
        {
            Initialize();
            StartGame();
        }

        public void StartGame()
        {
            GameFinished = false;
            GameStarted?.Invoke(this, EventArgs.Empty);
            StartPlayerTurn();
        }

        /// <summary>
        /// For each unit in turn: its OnTurnStart, the UnitTurnStart event, then each of its
        /// abilities' OnTurnStart. The list is a fresh copy, so units added during the loop are not
        /// visited. The turn is announced after all of this, and control then passes to the
        /// player's Play.
        /// </summary>
        private void StartPlayerTurn()
        {
            foreach (var unit in GetCurrentPlayerUnits())
            {
                unit.OnTurnStart();
                UnitTurnStart?.Invoke(unit, EventArgs.Empty);
                foreach (var ability in unit.GetComponents<Ability>())
                {
                    ability.OnTurnStart(this);
                }
            }
            if (CurrentPlayer is AIPlayer)
            {
                EnemyTurnStarted?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                PlayerTurnStarted?.Invoke(this, EventArgs.Empty);
            }
            if (CurrentPlayer != null)
            {
                CurrentPlayer.Play(this);
            }
        }

        /// <summary>
        /// Before the human's end of turn: input is blocked and targeting stops.
        /// </summary>
        public void PrepEndOfTurn()
        {
            SetTargetingToFalse();
            CellGridState = new CellGridStateBlockInput(this);
        }

        /// <summary>
        /// Ends the current player's turn and starts the next player's, by player number.
        /// </summary>
        public void EndTurn()
        {
            if (GameFinished)
            {
                return;
            }
            CellGridState = new CellGridStateBlockInput(this);
            // Read before the units' hooks run, so the ended event matches the player whose turn
            // it was.
            bool aiTurn = CurrentPlayer is AIPlayer;
            foreach (var unit in GetCurrentPlayerUnits())
            {
                unit.OnTurnEnd();
                foreach (var ability in unit.GetComponents<Ability>())
                {
                    ability.OnTurnEnd(this);
                }
            }
            if (aiTurn)
            {
                EnemyTurnEnded?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                PlayerTurnEnded?.Invoke(this, EventArgs.Empty);
            }
            TurnEnded?.Invoke(this, EventArgs.Empty);

            // When the game has ended, no next turn starts and the game manager's turnEnded is not
            // called.
            if (CheckGameFinished())
            {
                return;
            }
            if (Players.Count > 0)
            {
                // The next player is the first one in the sorted list with a larger number,
                // wrapping to the first. With players 0 to 4, player 1 is followed by 2 and player
                // 4 by 0. With no players, the same number plays again.
                var next = Players.FirstOrDefault(p => p.PlayerNumber > CurrentPlayerNumber) ?? Players[0];
                CurrentPlayerNumber = next.PlayerNumber;
            }
            StartPlayerTurn();
            // the game's turn bookkeeping, once the turn's start is announced (the tutorial's steps look for the turn
            // counts 1 and 3 at the human's turn start): at the human's turn its energy is refilled and a new hand dealt
            ReferenceManager.instance.gameManager.turnEnded();
        }

        /// <summary>
        /// The game ends when the human's ships or the enemies are all gone. Returns true when it has ended.
        /// </summary>
        public bool CheckGameFinished()
        {
            if (GameFinished)
            {
                return true;
            }
            // Counts the human's ships without the payload ship, so a battle can end with only the
            // payload ship left.
            bool shipsGone = GetPlayerShipUnits().Count == 0;
            // the encounter may hold the battle open (waves still to come, a boss that comes back)
            var encounter = ReferenceManager.instance.encounterScript;
            bool enemiesGone = GetPlayerEnemyUnits().Count == 0 && GetSpawnEnemyPortals().Count == 0
                && (encounter == null || encounter.canEndGame());
            if (shipsGone || enemiesGone)
            {
                // Set before GameEnded is raised, so a re-entrant call, such as one from
                // OnUnitDestroyed, returns true at the top and the event fires once.
                GameFinished = true;
                CellGridState = new CellGridStateGameOver(this);
                // the human is player 0, the enemies player 1
                var winners = new List<int> { shipsGone ? 1 : 0 };
                var losers = new List<int> { shipsGone ? 0 : 1 };
                GameEnded?.Invoke(this, new GameEndedArgs(new GameResult(true, winners, losers)));
            }
            return GameFinished;
        }

        #region cells

        private void OnCellClicked(object sender, EventArgs e)
        {
            if (cellGridState != null)
            {
                // The state decides what a click does; with no state the click is dropped.
                cellGridState.OnCellClicked(sender as Cell);
            }
        }

        private void OnCellHighlighted(object sender, EventArgs e)
        {
            var cell = sender as Cell;
            // the pointed cell, and while a card is targeting the cell it aims at
            var gm = ReferenceManager.instance.gameManager;
            if (gm != null)
            {
                gm.cellHighlighted = cell;
                if (isTargeting)
                {
                    gm.cellSelected = cell;
                }
            }
            if (cellGridState != null)
            {
                cellGridState.OnCellSelected(cell);
            }
            // The area is rebuilt on every hover: the previous cells are unmarked first, and a
            // null from the delegate becomes an empty area.
            if (isTargeting && isAOETargeting && AOETargeting != null && cell != null)
            {
                ClearHighlightedArea();
                highlightedArea = AOETargeting(cell) ?? new List<Cell>();
                foreach (var c in highlightedArea)
                {
                    c.MarkAsHighlighted();
                }
            }
            OnCellHighlightedEvent?.Invoke(sender, e);
        }

        private void OnCellDehighlighted(object sender, EventArgs e)
        {
            var gm = ReferenceManager.instance.gameManager;
            // Cleared only if it still points at this cell, so a highlight of another cell that
            // arrived first is not wiped.
            if (gm != null && gm.cellHighlighted == sender as Cell)
            {
                gm.cellHighlighted = null;
            }
            if (cellGridState != null)
            {
                cellGridState.OnCellDeselected(sender as Cell);
            }
            // The area is cleared on every dehighlight, whether or not targeting is on.
            ClearHighlightedArea();
        }

        private void ClearHighlightedArea()
        {
            foreach (var c in highlightedArea)
            {
                if (c != null)
                {
                    c.UnMark();
                }
            }
            highlightedArea.Clear();
        }

        /// <summary>
        /// Clears both flags and the delegate and unmarks the painted area, so the next hover
        /// paints nothing.
        /// </summary>
        public void SetTargetingToFalse()
        {
            isTargeting = false;
            isAOETargeting = false;
            AOETargeting = null;
            ClearHighlightedArea();
        }

        public void OnCellOccupied(Unit unit, CellOccupiedArgs args)
        {
            CellOccupied?.Invoke(unit, args);
        }

        public List<Cell> getEmptyCells()
        {
            // Skips null entries, taken cells, obstacles and cells whose own object is inactive;
            // activeSelf ignores the parent's state.
            return Cells.FindAll(c => c != null && !c.IsTaken && !c.IsObsticle && c.gameObject.activeSelf);
        }

        public Cell getRandomEmptyCell()
        {
            var empty = getEmptyCells();
            if (empty.Count == 0)
            {
                return null;
            }
            // Returns null when no cell is empty; otherwise draws an index from the shared battle
            // random source.
            return empty[RandomManager.instance.battleRandom.Next(0, empty.Count)];
        }

        #endregion

        #region units

        /// <summary>
        /// Adds a unit to the battle, standing on the given cell (the nearest cell when none is given).
        /// </summary>
        public void AddUnit(Transform unitTransform, Cell targetCell = null, Player ownerPlayer = null)
        {
            var unit = unitTransform.GetComponent<Unit>();
            if (unit == null)
            {
                return;
            }
            if (ownerPlayer != null)
            {
                unit.PlayerNumber = ownerPlayer.PlayerNumber;
            }
            if (targetCell == null)
            {
                // The unit's own cell is used when set. Otherwise the nearest cell by squared
                // distance that is not taken is used, or null when every cell is taken.
                targetCell = unit.Cell ?? Cells.Where(c => c != null && (!c.IsTaken || c == unit.Cell))
                    .OrderBy(c => (c.transform.position - unitTransform.position).sqrMagnitude).FirstOrDefault();
            }
            // Handlers are attached only on the first add, so adding an already-listed unit does
            // not double them, though Initialize and UnitAdded still run again.
            if (!Units.Contains(unit))
            {
                Units.Add(unit);
                unit.UnitClicked += OnUnitClicked;
                unit.UnitDestroyed += OnUnitDestroyed;
            }
            // Only an unparented unit is moved under unitRoot; an existing parent is kept.
            if (unitRoot != null && unitTransform.parent == null)
            {
                unitTransform.SetParent(unitRoot.transform);
            }
            if (targetCell != null)
            {
                unit.Cell = targetCell;
                // x and y come from the cell; z is kept so the unit's depth or layering is
                // unchanged.
                unitTransform.position = new Vector3(targetCell.transform.position.x, targetCell.transform.position.y, unitTransform.position.z);
            }
            unit.cellGridManager = this;
            unit.Initialize();
            UnitAdded?.Invoke(this, new UnitCreatedEventArgs(unitTransform));
        }

        // a unit that joins the human's side during the battle
        public void AddToPlayableUnit(Unit unit)
        {
            // The player number is set before the check, so a unit already in Units only switches
            // sides, without AddUnit or Initialize running again.
            unit.PlayerNumber = 0;
            if (!Units.Contains(unit))
            {
                AddUnit(unit.transform, unit.Cell);
            }
        }

        private void OnUnitClicked(object sender, EventArgs e)
        {
            if (cellGridState != null)
            {
                cellGridState.OnUnitClicked(sender as Unit);
            }
        }

        private void OnUnitDestroyed(object sender, AttackEventArgs e)
        {
            var unit = sender as Unit;
            // Removed here from Units, the asteroid list and the corpses; the other lists drop
            // destroyed entries when they are next read.
            Units.Remove(unit);
            asteroids.Remove(unit);
            Corpses.Remove(unit);
            UnitDestroyed?.Invoke(sender, new UnitDestroyedEventArgs(unit));
            // A destroyed unit can end the battle at once, without waiting for the end of the
            // turn.
            CheckGameFinished();
        }

        /// <summary>
        /// Prunes destroyed units and returns the live list; the public getters below hand out
        /// copies through ToList or FindAll.
        /// </summary>
        private List<Unit> Alive()
        {
            Units.RemoveAll(u => u == null);
            return Units;
        }

        public List<Unit> GetAllUnits()
        {
            return Alive().ToList();
        }

        public List<Unit> GetCurrentPlayerUnits()
        {
            return Alive().FindAll(u => u.PlayerNumber == CurrentPlayerNumber);
        }

        public List<Unit> GetCurrentPlayerUnitsWithPayload()
        {
            var ret = GetCurrentPlayerUnits();
            if (CurrentPlayerNumber == 0)
            {
                // For player 0, appends every payload unit not already listed, whatever its player
                // number.
                ret.AddRange(GetPayloadShip().Where(p => !ret.Contains(p)));
            }
            return ret;
        }

        public List<Unit> GetEnemyUnits(Player player)
        {
            // A null player means the current player. Every unit with a different number counts,
            // including players 2, 3 and 4.
            int number = player != null ? player.PlayerNumber : CurrentPlayerNumber;
            return Alive().FindAll(u => u.PlayerNumber != number);
        }

        // the human's ships (the payload ship is not one of them, nor are the turrets the human deploys)
        public List<Unit> GetPlayerShipUnits()
        {
            return Alive().FindAll(u => u.PlayerNumber == 0 && u is BaseShip && !IsPayload(u));
        }

        public List<Unit> GetPlayerShipUnitsWithPayload()
        {
            return Alive().FindAll(u => u.PlayerNumber == 0 && u is BaseShip);
        }

        public List<Unit> GetPayloadShip()
        {
            return Alive().FindAll(IsPayload);
        }

        private static bool IsPayload(Unit unit)
        {
            var ship = unit as BaseUnit;
            // The payload is recognised only by a BaseUnit whose UnitName is "payload"; other unit
            // types never match.
            return ship != null && ship.UnitName == "payload";
        }

        public List<Unit> GetPlayerEnemyUnits()
        {
            return Alive().FindAll(u => u.PlayerNumber == 1);
        }

        // the enemies less the tail segments of snakes
        public List<Unit> GetPlayerEnemyUnitsExcludeTails()
        {
            return GetPlayerEnemyUnits().FindAll(u =>
            {
                var snake = u as Snacke;
                return snake == null || snake.isHead;
            });
        }

        // the human's side: its ships and what it deploys (turrets)
        public List<Unit> GetPlayerFriendlies()
        {
            return Alive().FindAll(u => u.PlayerNumber == 0);
        }

        // what the enemies take aim at: the ships and the friendlies, not the asteroids (player 3), nor a ship held in stasis
        public List<Unit> GetEnemyAttackableUnits()
        {
            // Only players 1 and 3 are filtered out by number, so units of players 0, 2 and 4 are
            // included when they still have armor, are not in stealth and are not disabled.
            return Alive().FindAll(u => u.PlayerNumber != 1 && u.PlayerNumber != 3 && u.currentArmor > 0 && !u.stealthMode && !u.disabledThisCombat);
        }

        public List<Unit> GetAllAttackableUnits(bool includeStealth = false)
        {
            // Covers every player, including the enemies and neutrals, but never the payload ship.
            return Alive().FindAll(u => u.currentArmor > 0 && (includeStealth || !u.stealthMode) && !IsPayload(u));
        }

        public List<Unit> GetAllAttackableUnitsWithPayload(bool includeStealth = false)
        {
            return Alive().FindAll(u => u.currentArmor > 0 && (includeStealth || !u.stealthMode));
        }

        public List<Unit> GetAllUnitsWithPayload()
        {
            return Alive().ToList();
        }

        public List<Unit> GetAllActiveUnitsWithPayload()
        {
            return Alive().FindAll(u => !u.disabledThisCombat && u.currentArmor > 0);
        }

        public List<AttackAbility> GetAttackAbilities()
        {
            var ret = new List<AttackAbility>();
            foreach (var unit in Alive())
            {
                // Collects every AttackAbility component of each living unit, so a unit with
                // several appears several times.
                ret.AddRange(unit.GetComponents<AttackAbility>());
            }
            return ret;
        }

        public List<Turret> GetTurrets()
        {
            // Destroyed turrets are dropped here rather than when they are destroyed.
            turrets.RemoveAll(t => t == null);
            return turrets;
        }

        public void AddTurretUnit(Turret turret)
        {
            if (!turrets.Contains(turret))
            {
                turrets.Add(turret);
            }
        }

        public void RemoveTurretUnit(Turret turret)
        {
            turrets.Remove(turret);
        }

        public List<ProximityMineUnit> GetMineUnits()
        {
            mines.RemoveAll(m => m == null);
            return mines;
        }

        public void AddMineUnit(ProximityMineUnit mine)
        {
            if (!mines.Contains(mine))
            {
                mines.Add(mine);
            }
        }

        public void RemoveMineUnit(ProximityMineUnit mine)
        {
            mines.Remove(mine);
        }

        public List<global::PoisonMist> GetPoisonMist()
        {
            PoisonMist.RemoveAll(m => m == null);
            return PoisonMist;
        }

        public void AddPoisonMist(global::PoisonMist mist)
        {
            if (!PoisonMist.Contains(mist))
            {
                PoisonMist.Add(mist);
            }
        }

        public void RemovePoisonMist(global::PoisonMist mist)
        {
            PoisonMist.Remove(mist);
        }

        public List<CorruptionMist> GetCorruptionMist()
        {
            corruptionMists.RemoveAll(m => m == null);
            return corruptionMists;
        }

        public void AddCorruptionMist(CorruptionMist mist)
        {
            if (!corruptionMists.Contains(mist))
            {
                corruptionMists.Add(mist);
            }
        }

        public List<Unit> GetAsteroids()
        {
            // Also cleared by OnUnitDestroyed, so an asteroid leaves this list as soon as it is
            // destroyed.
            asteroids.RemoveAll(a => a == null);
            return asteroids;
        }

        public void AddAsteroid(Unit asteroid)
        {
            if (!asteroids.Contains(asteroid))
            {
                asteroids.Add(asteroid);
            }
        }

        public void AddCorpse(Unit corpse)
        {
            if (!Corpses.Contains(corpse))
            {
                Corpses.Add(corpse);
            }
        }

        public List<SpawnEnemy> GetSpawnEnemyPortals()
        {
            // Portals count toward the end-of-battle check, so a destroyed portal must be pruned
            // for the enemies to count as gone.
            SpawnEnemiesPortals.RemoveAll(p => p == null);
            return SpawnEnemiesPortals;
        }

        public void AddSpawnEnemyPortal(SpawnEnemy portal)
        {
            if (!SpawnEnemiesPortals.Contains(portal))
            {
                SpawnEnemiesPortals.Add(portal);
            }
        }

        public void RemoveSpawnEnemyPortal(SpawnEnemy portal)
        {
            SpawnEnemiesPortals.Remove(portal);
        }

        public List<BaseStatusEffect> GetTicks()
        {
            // Status effects whose objects were destroyed are dropped on read; RemoveTick takes
            // them out explicitly.
            ticks.RemoveAll(t => t == null);
            return ticks;
        }

        public void AddTick(BaseStatusEffect tick)
        {
            if (!ticks.Contains(tick))
            {
                ticks.Add(tick);
            }
        }

        public void RemoveTick(BaseStatusEffect tick)
        {
            ticks.Remove(tick);
        }

        #endregion
    }
}
