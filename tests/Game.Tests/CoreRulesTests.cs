/*
 * Builds small battles and checks the core rules on them. `TestBattle` adds the managers, a square
 * block of hex cells laid out odd-q, a human and an AI player, and named ships, then finishes the
 * scene and calls `Grid.Initialize`. Its indexer and `Unit` let tests reach cells by (column, row)
 * and units by name. `CoreRulesTests` uses it for damage, destruction, heat, energy, turn order,
 * hex distances and paths. The save, pile-view and depth-badge tests build their own scenes with
 * `SceneBuilder`.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.HOMMExample;
using TbsFramework.Players;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    // A battle put together by the host's scene builder: the managers, a hex grid of HOMMHex cells (odd_q), a human
    // and an AI player, and ships/enemies on given cells (wired and woken as a loaded scene, before its first frame).
    sealed class TestBattle {
        public readonly CellGrid Grid;
        public readonly GameManager Gm;
        public readonly UndoManager Undo;
        /// <summary>
        /// Cells keyed by their offset (column, row); the indexer throws for any coordinate outside
        /// the `size` × `size` block.
        /// </summary>
        readonly Dictionary<(int, int), HOMMHex> hexes = new Dictionary<(int, int), HOMMHex>();
        readonly Dictionary<string, BaseUnit> units = new Dictionary<string, BaseUnit>();

        /// <summary>
        /// The default extra step adds only the `ShipSelectionManager`.
        /// </summary>
        public TestBattle(GameHost host, int size, params (string name, int player, int col, int row)[] placed)
            : this(host, size, b => b.Add<ShipSelectionManager>("Managers/ShipSelectionManager"), placed) { }

        // more: the other managers that the tested rules reach
        public TestBattle(GameHost host, int size, Action<SceneBuilder> more, params (string name, int player, int col, int row)[] placed) {
            var b = new SceneBuilder(host.Data);
            b.Add<ReferenceManager>("ReferenceManager");
            Gm = b.Add<GameManager>("Managers/GameManager");
            // Its `battleMode` is set to true on this card manager.
            b.Add<CardManager>("Managers/CardManager").battleMode = true;
            b.Add<PlayerManager>("Managers/PlayerManager");
            b.Add<PopupTextManager>("Managers/PopupTextManager");
            b.Add<TickManager>("Managers/TickManager");
            b.Add<GamepadCursor>("Managers/GamepadCursor");
            Undo = b.Add<UndoManager>("Managers/UndoManager");
            // The extra managers are added after the fixed ones and before the grid and the cells.
            more(b);
            Grid = b.Add<CellGrid>("CellGrid");
            for (int c = 0; c < size; c++)
                for (int r = 0; r < size; r++) {
                    var h = b.Add<HOMMHex>($"CellGrid/Hex{c}_{r}");
                    h.OffsetCoord = new Vector2(c, r);
                    // Odd-q layout: x = 0.75 per column, y = −0.866 per row, and odd columns sit
                    // 0.433 lower. For example (1,0) lands at (0.75, −0.433).
                    h.transform.position = new Vector3(c * 0.75f, -r * 0.866f - (c & 1) * 0.433f, 0);
                    hexes[(c, r)] = h;
                }
            // Player 0 is the human and player 1 the AI; each unit's `PlayerNumber` picks one of
            // them.
            b.Add<HumanPlayer>("CellGrid/Players/Human").PlayerNumber = 0;
            b.Add<AIPlayer>("CellGrid/Players/Enemies").PlayerNumber = 1;
            Grid.PlayersParent = b.Go("CellGrid/Players").transform;
            Grid.unitRoot = b.Go("Units");
            foreach (var (name, player, col, row) in placed) {
                var u = b.Add<BaseShip>("Units/" + name);
                b.Add<MoveAbility>("Units/" + name);
                // Each unit gets a heat progress bar child under `CanvasSmall`.
                b.Go($"Units/{name}/CanvasSmall/heatProgressBar", typeof(HeatProgressBar));
                u.PlayerNumber = player;
                u.UnitName = name;
                u.MovementAnimationSpeed = 0;
                // Units are placed only by world position; a later test shows the cell counts as
                // taken once the grid is initialized.
                u.transform.position = hexes[(col, row)].transform.position;
                units[name] = u;
            }
            // The grid is initialized only after `Finish` has wired and woken every object, so it
            // sees the cells, players and units.
            b.Finish();
            Grid.Initialize();
        }

        public HOMMHex this[int col, int row] => hexes[(col, row)];
        public BaseUnit Unit(string name) => units[name];
    }

    // The rules of the core: damage through shield then armour, heat and energy limits, turn order, the hex grid's
    // distances and paths, save data written and read back.
    public class CoreRulesTests : GameTests {
        [Fact]
        public void DamageTakesTheShieldFirstThenTheArmourAndTheDryRunForetellsItWithoutApplyingIt() {
            var battle = new TestBattle(host, 3, ("ship", 0, 0, 0), ("enemy", 1, 2, 2));
            var ship = battle.Unit("ship");
            ship.maxShield = ship.currentShield = 3;
            ship.maxArmor = ship.currentArmor = 10;
            int shieldBroken = 0, armourHit = 0;
            ship.ShieldDestroyed += (s, e) => shieldBroken++;
            ship.ArmorAttacked += (s, e) => armourHit++;

            // 5 damage: the shield of 3 takes 3 and the armour 2. The dry run leaves both values
            // as they were.
            var dry = ship.DefendHandlerDryRun(null, 5);
            Assert.Equal((3, 2, 5), (dry.ShieldDamage, dry.ArmorDamage, dry.TotalDamage));
            Assert.Equal((3, 10), (ship.currentShield, ship.currentArmor));

            ship.DefendHandler(null, 5);
            Assert.Equal((0, 8), (ship.currentShield, ship.currentArmor));
            // Each event fires once for the single hit.
            Assert.Equal((1, 1), (shieldBroken, armourHit));

            ship.replenishShield(4);
            // Replenishing gives a shield of 4 even though `maxShield` is 3. The bypassing hit of
            // 3 goes straight to armour: 8 − 3 = 5.
            ship.DefendHandler(null, 3, AttackType.OTHER, bypassShield: true);
            Assert.Equal((4, 5), (ship.currentShield, ship.currentArmor));

            // An immune unit takes nothing, even 50 damage.
            ship.isImmune = true;
            ship.DefendHandler(null, 50);
            Assert.Equal((4, 5), (ship.currentShield, ship.currentArmor));
        }

        [Fact]
        public void AUnitAtZeroArmourIsDestroyedFreesItsCellAndTheLastEnemyEndsTheBattle() {
            var battle = new TestBattle(host, 3, ("ship", 0, 0, 0), ("enemy", 1, 2, 2));
            var enemy = battle.Unit("enemy");
            enemy.currentShield = 2;
            enemy.currentArmor = 4;
            GameResult result = null;
            battle.Grid.GameEnded += (s, e) => result = ((GameEndedArgs)e).gameResult;
            Assert.True(battle[2, 2].IsTaken);

            // 5 damage: 2 on the shield and 3 on the armour, 4 − 3 = 1, so the enemy survives.
            enemy.DefendHandler(battle.Unit("ship"), 5);
            Assert.Equal(1, enemy.currentArmor);
            Assert.False(enemy.destroyed);
            Assert.Null(result);

            // The armour stops at 0, and the unit is destroyed, frees its cell and leaves the
            // grid. As the last enemy, it ends the game with player 0 as the winner.
            enemy.DefendHandler(battle.Unit("ship"), 100);
            Assert.Equal(0, enemy.currentArmor);
            Assert.True(enemy.destroyed);
            Assert.False(battle[2, 2].IsTaken);
            Assert.DoesNotContain(enemy, battle.Grid.GetAllUnits());
            Assert.True(battle.Grid.GameFinished);
            Assert.Equal(new[] { 0 }, result.WinningPlayers);
        }

        [Fact]
        public void HeatStopsAtTheShipsCapacityAndCoolsByItsRateAtTheStartOfItsTurn() {
            var battle = new TestBattle(host, 3, ("ship", 0, 0, 0), ("enemy", 1, 2, 2));
            var ship = battle.Unit("ship");
            ship.maxHeat = 4;
            ship.heatCooldownRate = 2;
            int overheated = 0, exited = 0;
            ship.OnShipOverheat += (s, e) => overheated++;
            ship.OnShipExitOverheat += (s, e) => exited++;

            // Heat can be afforded up to the capacity: 0 + 4 fits within 4, 0 + 5 does not.
            Assert.True(ship.canAffordHeat(4));
            Assert.False(ship.canAffordHeat(5));
            ship.addHeat(3);
            // 3 + 3 stops at the capacity of 4.
            ship.addHeat(3);
            Assert.Equal(4, ship.currentHeat);
            Assert.False(ship.canAffordHeat(1));

            // `addOverHeat` goes past the capacity (4 + 2 = 6) and raises the overheat event.
            ship.addOverHeat(2);
            Assert.Equal(6, ship.currentHeat);
            Assert.Equal(1, overheated);
            // Dropping to 3, under the capacity, raises the exit event.
            ship.removeHeat(3);
            Assert.Equal(3, ship.currentHeat);
            Assert.Equal(1, exited);

            // Cooling by 2 takes 3 to 1, then 1 to 0 rather than below.
            ship.OnTurnStart();
            Assert.Equal(1, ship.currentHeat);
            ship.OnTurnStart();
            Assert.Equal(0, ship.currentHeat);
        }

        [Fact]
        public void TheEnergyOfATurnIsTheBaseEnergyWithItsModifiersAndCardsBeyondItCannotBePlayed() {
            var battle = new TestBattle(host, 3, ("ship", 0, 0, 0), ("enemy", 1, 2, 2));
            // A base of 3 plus the energy stone's modifier gives 4 once a frame has run.
            ReferenceManager.instance.playerManager.setBaseEnergy(3);
            var stone = new GameObject("EnergyStone").AddComponent<EnergyStoneBM>();
            ReferenceManager.instance.subscribeInterface(stone.gameObject);
            host.Step();
            Assert.Equal(4, battle.Gm.playerCurrentEnergy);

            battle.Gm.deductEnergy(4);
            Assert.Equal(0, battle.Gm.playerCurrentEnergy);
            // The first card prefab in the data cannot be afforded with 0 energy.
            var card = host.Data.ListFor("CardManager.cardPrefabs").First().GetComponent<Card>();
            Assert.False(card.canAffordEnergy(battle.Gm.playerCurrentEnergy));

            // the human's turn ends, the AI plays and hands the turn back: the energy is refilled to its level
            battle.Grid.EndTurn();
            host.Wait(2);
            Assert.Equal(0, battle.Grid.CurrentPlayerNumber);
            // The refill restores the full 4, the stone's bonus included.
            Assert.Equal(4, battle.Gm.playerCurrentEnergy);
        }

        [Fact]
        public void EndingATurnEndsItsUnitsTurnAndStartsTheNextPlayersUnitsThenTheAIHandsTheTurnBack() {
            var battle = new TestBattle(host, 4, ("ship", 0, 0, 0), ("enemy", 1, 3, 3));
            var ship = battle.Unit("ship");
            var enemy = battle.Unit("enemy");
            var events = new List<string>();
            battle.Grid.PlayerTurnStarted += (s, e) => events.Add("player start");
            battle.Grid.PlayerTurnEnded += (s, e) => events.Add("player end");
            battle.Grid.EnemyTurnStarted += (s, e) => events.Add("enemy start");
            battle.Grid.EnemyTurnEnded += (s, e) => events.Add("enemy end");

            battle.Grid.StartGame();
            Assert.Equal(0, battle.Grid.CurrentPlayerNumber);
            // A move of one cell costs one movement point and marks the ship as moved.
            ship.Move(battle[1, 0], ship.FindPath(battle.Grid.Cells, battle[1, 0]));
            Assert.True(ship.movedThisTurn);
            Assert.Equal(ship.TotalMovementPoints - 1, ship.MovementPoints);
            // The enemy's points are zeroed so that the refill at the start of its turn can be
            // seen.
            enemy.MovementPoints = 0;

            battle.Grid.EndTurn();
            // `EndTurn` hands over to the AI at once; the ship stays marked as moved until its own
            // next turn.
            Assert.Equal(1, battle.Grid.CurrentPlayerNumber);
            Assert.IsType<AIPlayer>(battle.Grid.CurrentPlayer);
            Assert.Equal(enemy.TotalMovementPoints, enemy.MovementPoints);
            Assert.True(ship.movedThisTurn);

            // The AI plays in the following frames and hands the turn back, which resets the
            // ship's flag and points.
            host.Wait(2);
            Assert.Equal(0, battle.Grid.CurrentPlayerNumber);
            Assert.False(ship.movedThisTurn);
            Assert.Equal(ship.TotalMovementPoints, ship.MovementPoints);
            Assert.Equal(new[] { "player start", "player end", "enemy start", "enemy end", "player start" }, events);
        }

        [Fact]
        public void HexDistancesAndNeighboursFollowTheOddColumnOffsetLayout() {
            var battle = new TestBattle(host, 5);
            // (1,0) and (0,1) are neighbours because odd column 1 sits half a row lower. The
            // distance is symmetric, and the corners (0,0) and (4,4) are 6 apart.
            Assert.Equal(1, battle[0, 0].GetDistance(battle[1, 0]));
            Assert.Equal(1, battle[1, 0].GetDistance(battle[0, 1]));
            Assert.Equal(2, battle[0, 1].GetDistance(battle[2, 0]));
            Assert.Equal(6, battle[0, 0].GetDistance(battle[4, 4]));
            Assert.Equal(battle[4, 4].GetDistance(battle[0, 0]), battle[0, 0].GetDistance(battle[4, 4]));

            var inner = battle[2, 2].GetNeighbours(battle.Grid.Cells);
            Assert.Equal(6, inner.Count);
            Assert.All(inner, c => Assert.Equal(1, c.GetDistance(battle[2, 2])));
            // The corner has only two neighbours inside the grid: (1,0) and (0,1).
            Assert.Equal(2, battle[0, 0].GetNeighbours(battle.Grid.Cells).Count);
        }

        [Fact]
        public void TheShortestPathGoesAroundTakenCellsAndOnlyCellsWithinTheMovementPointsAreReachable() {
            // The ship is at (0,2), with `rock1` (player 1) blocking (1,2) beside it.
            var battle = new TestBattle(host, 5, ("ship", 0, 0, 2), ("rock1", 1, 1, 2), ("enemy", 1, 4, 4));
            var ship = battle.Unit("ship");
            ship.OnTurnStart();
            ship.MovementPoints = 2;

            var path = ship.FindPath(battle.Grid.Cells, battle[2, 2]);
            // The path is listed from the destination back and leaves out the start cell: (2,2),
            // then (1,1).
            Assert.Equal(new Cell[] { battle[2, 2], battle[1, 1] }, path);

            // Once (1,1) is taken as well, the path needs 4 cells around both blocked ones, each a
            // step from the next and the last next to the start.
            battle[1, 1].IsTaken = true;
            var around = ship.FindPath(battle.Grid.Cells, battle[2, 2]);
            Assert.Equal(4, around.Count);
            Assert.Same(battle[2, 2], around[0]);
            Assert.DoesNotContain(battle[1, 1], around);
            Assert.DoesNotContain(battle[1, 2], around);
            for (int i = 0; i < around.Count - 1; i++) Assert.Equal(1, around[i].GetDistance(around[i + 1]));
            Assert.Equal(1, around.Last().GetDistance(battle[0, 2]));

            // With 2 points, (2,2) (4 steps) and the taken (1,2) are out of reach, while (0,4), 2
            // steps down the column, is reachable.
            var reachable = ship.GetAvailableDestinations(battle.Grid.Cells);
            Assert.DoesNotContain(battle[2, 2], reachable);
            Assert.DoesNotContain(battle[1, 2], reachable);
            Assert.Contains(battle[0, 4], reachable);
            Assert.All(reachable, c => Assert.True(ship.FindPath(battle.Grid.Cells, c).Count <= 2));
        }

        [Fact]
        public void SavedDataIsWrittenToTheProfileFileAndReadBackIntoTheManagers() {
            var dpm = new GameObject("DataPersistenceManager").AddComponent<DataPersistenceManager>();
            var player = new GameObject("PlayerManager").AddComponent<PlayerManager>();
            // The save file sits under profile "0" in the test's directory.
            string file = Path.Combine(dir, "0", "data.game");
            dpm.SaveGame();
            // Saving before anything is loaded writes no file.
            Assert.False(File.Exists(file));

            dpm.LoadGame();
            // Loading with no file gives the default base energy of 6.
            Assert.Equal(6, player.getBaseEnergy());
            player.setBaseEnergy(7);
            player.deductCredit(30);
            int credit = player.getCredit();
            dpm.SaveGame();
            Assert.True(File.Exists(file));

            player.setBaseEnergy(1);
            // The credit is taken down to 0 before loading, so the later check shows that the
            // saved value came back.
            player.deductCredit(credit);
            dpm.LoadGame();
            Assert.Equal(7, player.getBaseEnergy());
            Assert.Equal(credit, player.getCredit());
        }

        // The draw and discard piles open by their input actions with the piles' cards as they are, not while the in-game menu shows.
        [Fact]
        public void ThePilesOpenByTheirActionsWithTheirCardsButNotUnderTheInGameMenu() {
            var b = new SceneBuilder(host.Data);
            b.Add<ReferenceManager>("ReferenceManager");
            var cards = b.Add<CardManager>("Managers/CardManager");
            var menu = b.Add<MenuIngameManager>("Managers/MenuIngameManager");
            var piles = b.Add<DeckViewController>("Managers/DeckViewController");
            piles.deckView = b.Add<DeckView>("Canvas/DeckView");
            piles.discardView = b.Add<DiscardView>("Canvas/DiscardView");
            // Both views start inactive, so an opened view can be told apart from one that was
            // never opened.
            b.Inactive("Canvas/DeckView");
            b.Inactive("Canvas/DiscardView");
            b.Finish();
            host.Step();
            var prefabs = host.Data.ListFor("CardManager.cardPrefabs").Select(p => p.GetComponent<Card>()).ToList();
            cards.deck.AddRange(prefabs.Take(2));
            cards.discardPile.Add(prefabs[2]);

            // While the in-game menu shows, the deck action leaves the view closed.
            menu.isShowing = true;
            UnityEngine.InputSystem.InputSystem.Trigger("deckViewAction");
            Assert.False(piles.deckView.gameObject.activeSelf);
            menu.isShowing = false;
            UnityEngine.InputSystem.InputSystem.Trigger("deckViewAction");
            UnityEngine.InputSystem.InputSystem.Trigger("discardViewAction");
            // Each view shows its pile's cards, in the pile's order.
            Assert.Equal(prefabs.Take(2), piles.deckView.shownCards);
            Assert.Equal(new[] { prefabs[2] }, piles.discardView.shownCards);
            cards.deck.Clear();
            UnityEngine.InputSystem.InputSystem.Trigger("deckViewAction");  // already shown: as it was opened
            Assert.Equal(2, piles.deckView.shownCards.Count);
        }

        // The overview's depth badge: none without difficulty mods, the easy one in easy mode, else the depth one, where only
        // the run's depth mods get their tooltip (as the top bar's depth text: easy mode's name, or the number of depth mods).
        [Theory]
        [InlineData("", false, false)]
        [InlineData("easy_mode", true, false)]
        [InlineData("enrageddifficultymodifier", false, true)]
        public void TheDepthBadgeShowsEasyModeOrTheRunsDepthMods(string depths, bool easy, bool depth) {
            var b = new SceneBuilder(host.Data);
            b.Add<ReferenceManager>("ReferenceManager");
            b.Add<PlayerManager>("Managers/PlayerManager");
            b.Add<CardManager>("Managers/CardManager");
            b.Add<DiceManager>("Managers/DiceManager");
            var hud = b.Add<HudController>("Canvas/Hud");
            var badge = b.Add<OverviewDepthController>("Canvas/Overview/Depth");
            badge.easy = b.Inactive("Canvas/Overview/Depth/Easy");
            badge.depth = b.Inactive("Canvas/Overview/Depth/Depth");
            var icons = new[] { "enrageddifficultymodifier", "repairdifficultymodifier" }.Select(n => {
                var icon = b.Add<OverviewDepthIcon>("Canvas/Overview/Depth/Depth/" + n);
                icon.depthName = n;
                b.Add<QuestionMark>("Canvas/Overview/Depth/Depth/" + n).enabled = false;
                return icon;
            }).ToList();
            b.Inactive("Canvas/Overview");
            b.Finish();
            // The comma-separated list becomes the run's depth mods; the empty case gives an empty
            // list.
            Refs.playerManager.depthsCurrentlyOn = depths.Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
            host.Step();
            // Activating the overview after the frame makes the badge read the current mods.
            badge.transform.parent.gameObject.SetActive(true);
            Assert.Equal(easy, badge.easy.activeSelf);
            Assert.Equal(depth, badge.depth.activeSelf);
            // Only the first icon can match a run mod here, so the second's tooltip stays off in
            // every case.
            Assert.Equal(new[] { depth, false }, icons.Select(i => i.GetComponent<QuestionMark>().enabled));
            // The top bar shows easy mode's localized name, the depth text for one mod, or
            // nothing.
            Assert.Equal(easy ? LocalHelper.GetLocalizedTextInTable("easy_difficulty_mod", "difficultymod_name_local") : depth ? LocalHelper.GetDepthLocalizedText(1) : "",
                hud.depthText.text);
        }
    }
}
