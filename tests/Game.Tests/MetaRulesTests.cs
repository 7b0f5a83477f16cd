/*
 * Tests the meta game's rules directly on components and helpers rather than through input lines,
 * except for the last test, which plays through the host and starts it again. Connectivity of the
 * sector map's links and of a Kruskal tree over a Voronoi diagram is checked with Reached, a
 * breadth-first count of reachable nodes. Unlocks, scoring and account levels are read and written
 * through Dialogue System variables, and undo is exercised on a small TestBattle grid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using csDelaunay;
using Host;
using PixelCrushers.DialogueSystem;
using TbsFramework.Units.Abilities;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    // The rules of the meta game: the sector map's paths, unlocks by level, the run's score, undo, a saved run loaded back.
    public class MetaRulesTests : GameTests {
        public MetaRulesTests() {
            // Sets unlock_all to false before each test so that a value left by another test
            // cannot open the level checks.
            DialogueLua.SetVariable("unlock_all", false);
        }

        /// <summary>
        /// Builds a bare object whose SpriteRenderer reports bounds of the given width and height
        /// centred at the origin, for use as the map's backgrounds.
        /// </summary>
        static GameObject Sprite(string name, float width, float height) {
            var go = new GameObject(name);
            go.AddComponent<SpriteRenderer>().bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0));
            return go;
        }

        /// <summary>
        /// Counts the nodes reached from start, start included, following next breadth first.
        /// seen.Add returns false for a node already found, so cycles and two-way links end the
        /// search; for a connected graph of n nodes the result is n.
        /// </summary>
        static int Reached<T>(T start, Func<T, IEnumerable<T>> next) {
            var seen = new HashSet<T> { start };
            var queue = new Queue<T>(seen);
            while (queue.Count > 0) foreach (var n in next(queue.Dequeue())) if (seen.Add(n)) queue.Enqueue(n);
            return seen.Count;
        }

        [Fact]
        public void EveryPointOfTheSectorMapIsConnectedToEveryOther() {
            var map = new GameObject("Map").AddComponent<VoronoiDiagram>();
            map.background = Sprite("Background", 20, 12);
            map.mapbackground = Sprite("MapBackground", 18, 10);
            // Five maps are built on the same component, and each one must pass every check by
            // itself.
            for (int run = 0; run < 5; run++) {
                var nodes = map.CreateMap(40);
                Assert.True(nodes.Count > 20);
                var byId = nodes.ToDictionary(n => n.id);
                // Every link names an existing point other than the node itself and is listed on
                // both ends; Reached equal to the node count then means the map is one connected
                // whole.
                Assert.All(nodes, n => Assert.All(n.connectedPoints, id => Assert.True(byId.ContainsKey(id) && id != n.id)));
                Assert.All(nodes, n => Assert.All(n.connectedPoints, id => Assert.Contains(n.id, byId[id].connectedPoints)));
                Assert.Equal(nodes.Count, Reached(nodes[0], n => n.connectedPoints.Select(id => byId[id])));
            }
        }

        [Fact]
        public void KruskalSpansEveryVertexOfTheDiagramWithoutACycle() {
            var points = Enumerable.Range(0, 30).Select(i => new Vector2f(UnityEngine.Random.Range(0f, 10f), UnityEngine.Random.Range(0f, 10f))).ToList();
            var edges = new Voronoi(points, new Rectf(0, 0, 10, 10), 2).Edges;
            var tree = Kruskal.MinimumSpanningTree(edges);
            // Vertices are keyed by their coordinates to four decimals, so one vertex met through
            // two edges counts once.
            string Key(Vector2f v) => v.x.ToString("F4") + "," + v.y.ToString("F4");
            var vertices = edges.SelectMany(e => new[] { Key(e.ClippedEnds[LR.LEFT]), Key(e.ClippedEnds[LR.RIGHT]) }).Distinct().ToList();
            var adjacent = vertices.ToDictionary(v => v, v => new List<string>());
            foreach (var e in tree) {
                adjacent[Key(e.ClippedEnds[LR.LEFT])].Add(Key(e.ClippedEnds[LR.RIGHT]));
                adjacent[Key(e.ClippedEnds[LR.RIGHT])].Add(Key(e.ClippedEnds[LR.LEFT]));
            }
            // A tree on V vertices has V-1 edges: with exactly V-1 edges and every vertex reached,
            // the tree is connected and so has no cycle.
            Assert.Equal(vertices.Count - 1, tree.Count);
            Assert.Equal(vertices.Count, Reached(vertices[0], v => adjacent[v]));
        }

        [Fact]
        public void AnUnlockOpensAtItsAccountLevelOnceAndUnlockAllOpensEverything() {
            // Creates three unlocks, at account levels 0, 2 and 5.
            var prefabs = new[] { 0, 2, 5 }.Select(level => {
                var go = new GameObject("unlockable" + level);
                go.AddComponent<Unlock>().accountLevel = level;
                return go;
            }).ToList();
            var seen = new List<GameObject>();

            DialogueLua.SetVariable("account_level", 2);
            Assert.Equal(new[] { true, true, false }, prefabs.Select(p => p.GetComponent<Unlock>().IsUnlocked()));
            // At level 2 the helper returns the level-0 and level-2 unlocks. At level 4 those do
            // not come again and nothing new qualifies. At level 5 only the level-5 unlock comes.
            Assert.Equal(prefabs.Take(2), UnlockHelper.GetUnlockedForAccountLevel(2, prefabs, seen));
            Assert.Empty(UnlockHelper.GetUnlockedForAccountLevel(4, prefabs, seen));
            Assert.Equal(new[] { prefabs[2] }, UnlockHelper.GetUnlockedForAccountLevel(5, prefabs, seen));

            // A BoolUnlock follows its named variable instead of the account level.
            var flagged = new GameObject("silo").AddComponent<BoolUnlock>();
            flagged.variableName = "silo_unlocked";
            Assert.False(flagged.IsUnlocked());
            DialogueLua.SetVariable("silo_unlocked", true);
            Assert.True(flagged.IsUnlocked());

            DialogueLua.SetVariable("account_level", 0);
            // unlock_all opens every unlock even at account level 0.
            DialogueLua.SetVariable("unlock_all", true);
            Assert.All(prefabs, p => Assert.True(p.GetComponent<Unlock>().IsUnlocked()));
        }

        [Fact]
        public void TheRunScoreAddsUpItsCombatsByActAndItsLevelsAreKeptForTheNextRun() {
            var scorer = new GameObject("RunScorer").AddComponent<RunScorerManager>();
            // Sets a flat curve of 10 from 0 to 40.
            scorer.levelingCurve = new AnimationCurve(new Keyframe(0, 10), new Keyframe(40, 10));
            scorer.ModifierPerActs = new List<ModifierPerAct> { new ModifierPerAct(1, 0.5f, 0, 0) };
            // Builds a cleared Level with one single-drone Combat per id, and each id becomes that
            // combat's CombatID.
            Level Cleared(EncounterManager.EncounterLevel level, params int[] ids) =>
                new Level(ids.Select(id => new Combat(new List<string> { "drone" }, id)).ToList(), level);
            scorer.RunInfoData = new RunInfoData {
                ActsEncountersList = new List<ActEncounters> {
                    new ActEncounters(1) { level_1 = Cleared(EncounterManager.EncounterLevel.Level1, 1, 2), boss = Cleared(EncounterManager.EncounterLevel.Boss, 3) },
                    new ActEncounters(2) { level_2 = Cleared(EncounterManager.EncounterLevel.Level2, 4) },
                }
            };

            // act 1: (50 + 50 * 0.5) * 1.5 per level-1 combat, (400 + 200) * 1.5 for the boss; act 2: 80 * 1.5
            Assert.Equal(2 * 112 + 900 + 120, scorer.CalculateInsightGained());
            // Act 1's total is 224 plus the boss's 900, with no rift combat; the 112.5 per level-1
            // combat from the formula above comes out as 112.
            var act1 = scorer.actScores[0];
            Assert.Equal((224, 0, 900, 1124), (act1.RegularCombatScoreLevel1, act1.RiftCombatScore, act1.BossCombatScore, act1.TotalScore));
            // Combat scores carry the ids given to Cleared, in the order 1, 2, 3.
            Assert.Equal(new[] { 1, 2, 3 }, act1.CombatScores.Select(c => c.CombatID));
            Assert.Equal(120, scorer.actScores[1].RegularCombatScoreLevel2);

            // each level takes 396 insight (3960 * 10%): 1244 insight from level 0 reaches level 3 with 56 left over
            scorer.accountLevelGained = scorer.NewLevelsUnlocked();
            scorer.SetNewValues();
            Assert.Equal(3, scorer.accountLevelGained);
            // One level unlock is listed for each of levels 1 to 3, and the progress steps add up
            // to the run's whole 1244.
            Assert.Equal(new[] { 1, 2, 3 }, scorer.levelUnlocks.Select(u => u.Level));
            Assert.Equal(56, scorer.remainingInsightAfterRun);
            Assert.Equal(1244, scorer.progressSteps.Sum(s => s.Score));

            // PersistData writes the new level and the accumulated insight into Dialogue System
            // variables.
            scorer.PersistData();
            Assert.Equal(3, DialogueLua.GetVariable("account_level").asInt);
            Assert.Equal(1244, DialogueLua.GetVariable("insight_accumulated").asInt);
        }

        [Fact]
        public void UndoPutsTheMovedShipBackUnlessSomethingHappenedSinceTheCheckpoint() {
            var battle = new TestBattle(host, 4, ("ship", 0, 0, 0), ("enemy", 1, 3, 3));
            host.Step();
            var ship = battle.Unit("ship");
            ship.OnTurnStart();
            // The movement points after OnTurnStart and the start position are kept so they can be
            // compared after the undo.
            float points = ship.MovementPoints;
            var start = ship.transform.position;

            // the player's move through the ship's move ability saves the checkpoint
            var move = ship.GetComponent<MoveAbility>();
            // The move goes through MoveAbility's clicks, the path that saves the checkpoint;
            // host.Wait(1) lets the move run before the cell is checked.
            move.OnUnitClicked(ship, battle.Grid);
            move.OnCellClicked(battle[1, 1], battle.Grid);
            host.Wait(1);
            Assert.Same(battle[1, 1], ship.Cell);
            // Undo puts back the ship's cell, both cells' taken flags, the movement points,
            // movedThisTurn and the transform's position.
            battle.Undo.ControllerButtonClicked();
            Assert.Same(battle[0, 0], ship.Cell);
            Assert.True(battle[0, 0].IsTaken);
            Assert.False(battle[1, 1].IsTaken);
            Assert.Equal(points, ship.MovementPoints);
            Assert.False(ship.movedThisTurn);
            Assert.Equal(start, ship.transform.position);

            // This time the checkpoint is saved by hand and the ship is moved directly. A hit from
            // the enemy clears undoPossible, so the undo click leaves the ship where it went.
            battle.Undo.saveCheckPoint();
            ship.Move(battle[1, 1], ship.FindPath(battle.Grid.Cells, battle[1, 1]));
            ship.DefendHandler(battle.Unit("enemy"), 1);
            Assert.False(battle.Undo.undoPossible);
            battle.Undo.ControllerButtonClicked();
            Assert.Same(battle[1, 1], ship.Cell);
        }

        [Fact]
        public void ASavedRunIsContinuedFromTheMenuAfterTheGameRestarts() {
            host.Start();
            Play("click Canvas/StartButton", "click Canvas/MenuPanel/NewGameButton",
                 "down Canvas/CharacterSelect/Lucid", "click Canvas/CharacterSelect/StartRunButton");
            Assert.Equal("ActScreen", Scene);
            // Deck names are sorted so that the comparison after the restart does not depend on
            // order.
            var deck = ReferenceManager.instance.cardManager.deck.Select(c => c.name).OrderBy(n => n).ToList();

            // Engine.Reset and a new GameHost on the same output start the program again, while
            // the save in dir stays.
            Engine.Reset();
            host = new GameHost(output);
            host.Start();
            Play("click Canvas/StartButton");
            var menu = UnityEngine.Object.FindObjectOfType<MenuManager>();
            // With a saved run, the menu shows Continue and hides New Game; continuing brings back
            // the character and the same cards.
            Assert.False(menu.newGameButton.gameObject.activeSelf);
            Assert.True(menu.continueButton.gameObject.activeSelf);
            Play("click Canvas/MenuPanel/ContinueButton");
            Assert.Equal("ActScreen", Scene);
            Assert.Equal(PlayerManager.CharacterType.Lucid, ReferenceManager.instance.playerManager.characterType);
            Assert.Equal(deck, ReferenceManager.instance.cardManager.deck.Select(c => c.name).OrderBy(n => n));
        }
    }
}
