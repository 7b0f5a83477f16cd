using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using Newtonsoft.Json.Linq;
using PixelCrushers.DialogueSystem;
using TbsFramework.Units.Abilities;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    // The battles' enemies, their enrage, the arenas and the bosses, driven through the host from a run continued from the menu.
    public class EncountersTests : GameTests {
        public EncountersTests() {
            // xUnit makes a new instance for each test, so every test starts the host afresh.
            host.Start();
        }

        static BaseUnit[] Enemies => Refs.cellGrid.GetPlayerEnemyUnits().Cast<BaseUnit>().ToArray();
        /// <summary>
        /// Armour and shield of all the human's ships together, so any damage to a ship lowers it.
        /// </summary>
        static int Hull => Refs.cellGrid.GetPlayerShipUnits().Sum(s => s.currentArmor + s.currentShield);

        // The run's saved data changed, the program started again, the run continued on the sector map, then its first plain battle.
        void BattleOf(Action<JObject> change) {
            var save = Save;
            // The continued run opens on the sector map, where PickSector can choose the battle.
            save["lastScene"] = (int)NavigationManager.SceneEnums.WormholeChoices;
            change(save);
            // Written before Restart, so the restarted program reads the changed save.
            File.WriteAllText(SavePath, save.ToString());
            Restart();
            Play("click Canvas/StartButton", "click Canvas/MenuPanel/ContinueButton", "wait 4");
            PickSector(WarmholeManager.MapPointType.Normal);
            Play("wait 7");
        }

        // The data file with one level 1 encounter, whose first wave brings the given enemies ("@Class") and its later waves
        // the later ones (or the same).
        string DataWith(string[] enemies, string[] later = null) => DataFile(data => {
            JObject Wave(string[] units) => new JObject { ["$with"] = new JArray("EnemyWave"), ["EnemyWave"] = new JObject {
                ["mustSpawnUnitPrefabs"] = new JArray(units), ["numberOfSpawnsProb"] = new JArray(0), ["numberOfEnragedProb"] = new JArray(0) } };
            // The only level 1 encounter, so the first plain battle is always this one.
            data["types"]["EncounterManager"]["encounterLevel1Prefabs"] = new JArray("#encounter_level1");
            data["prefabs"]["wave_level1"] = Wave(enemies);
            data["prefabs"]["wave_later"] = Wave(later ?? enemies);
            // Its later waves come only from wave_later.
            data["prefabs"]["encounter_level1"]["EncounterScript"]["wavePrefabsProb"] = new JArray("#wave_later");
        });

        // The run saved on the map (its deck of the given cards, its data changed), continued from the menu on the data file
        // with that encounter; its battle from the map.
        void BattleAgainst(string[] enemies, string[] deck, Action<JObject> change = null, string[] later = null) {
            ContinueIn(NavigationManager.SceneEnums.WormholeChoices, save => {
                // The deck is replaced with these cards, none upgraded.
                save["cardData"] = new JArray(deck.Select(n => new JObject { ["name"] = n, ["upgraded"] = false, ["value"] = 0 }));
                change?.Invoke(save);
            }, dataFile: DataWith(enemies, later));
            Play("wait 2");
            PickSector(WarmholeManager.MapPointType.Normal);
            Play("wait 7");
        }

        static readonly string[] Lasers = Enumerable.Repeat("laserfire", 5).ToArray();

        // A ship (the first that can, or the given one) selected, moved if it must, within reach (3 cells) of the target, and
        // the card (a laser shot) played on it.
        void Fire(BaseUnit target, string card = "LaserFire", string from = null) {
            // Instantiate names a copy with "(Clone)" after the prefab's name, so that is how the
            // given ship is matched.
            foreach (var ship in Refs.cellGrid.GetPlayerShipUnits().Where(s => from == null || s.name == from + "(Clone)").ToList()) {
                Play($"click Units/{ship.name}");
                // A ship already within 3 cells stays put. Otherwise it takes the first
                // destination within 3 cells, or none.
                var cell = ship.Cell.GetDistance(target.Cell) <= 3 ? null : ship.GetComponent<MoveAbility>().availableDestinations.FirstOrDefault(c => c.GetDistance(target.Cell) <= 3);
                if (cell != null) Play("click CellGrid/Cells/" + cell.name);
                // A ship that still cannot reach hands the shot to the next ship.
                if (ship.Cell.GetDistance(target.Cell) > 3) continue;
                var same = target.transform.parent.Cast<Transform>().Where(t => t.name == target.name).ToList();
                // Paths count same-named siblings from 1, so the second of two "starfish(Clone)"
                // is [2].
                var path = $"Units/{target.name}[{same.IndexOf(target.transform) + 1}]";
                // A card is played as a drag: pressed in the hand, entered on the target, the
                // action, then the pointer leaves.
                Play($"down Hand/{card}(Clone)", "enter " + path, "action playCardAction", "exit " + path);
                return;
            }
            // Reached only when no ship could get within 3 cells.
            Assert.Fail("no ship reaches " + target.name);
        }

        // What the game logs through Debug.Log while the lines run.
        string Logged(params string[] lines) {
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            // The console is put back in finally, so a failing line does not leave later output in
            // this writer.
            try { Play(lines); } finally { Console.SetOut(console); }
            return log.ToString();
        }

        [Fact]
        public void TheHermitClosesItsShellOnceHitAndTheSnakeArrivesWithItsTailThatSplitsWhereASegmentDies() {
            BattleAgainst(new[] { "@HermitAbility", "@SnackeAttack" }, Lasers);
            // the snake's head laid its tail, each segment beside the one ahead, led by the head
            var head = (Snacke)Unit("snacke");
            var segments = new List<Snacke>();
            for (var s = head.next; s != null; s = s.next) segments.Add(s);
            // The head lays three segments.
            Assert.Equal(3, segments.Count);
            // Each segment is one cell from the one ahead of it.
            Assert.All(segments, s => Assert.Equal(1, s.Cell.GetDistance(s.prev.Cell)));
            Assert.All(segments, s => Assert.Same(head, s.head));

            // hit once, the hermit closes its shell: the second hit does nothing
            var hermit = Unit("hermit");
            Fire(hermit);
            // The hermit's 8 armour less a laser's 4. The second shot leaves it at 4 because the
            // shell is closed.
            Assert.Equal(8 - 4, hermit.currentArmor);
            Fire(hermit);
            Assert.Equal(8 - 4, hermit.currentArmor);

            // the middle segment shot down: the last one becomes the head of a second snake, with a third of the head's armour
            // and shield, beside the first snake's head and its first segment
            var last = segments[2];
            var cell = last.Cell;
            Fire(segments[1]);
            Play("wait 2");
            // The new head is a new unit, the only one on the last segment's old cell.
            var second = (Snacke)Assert.Single(cell.GetCurrentUnits());
            Assert.NotSame(last, second);
            Assert.True(second.isHead);
            // A third of the head's 30 armour and 6 shield is 10 and 2.
            Assert.Equal((10, 2), (second.currentArmor, second.currentShield));
            // The first snake keeps its first segment. The split is only behind the dead one.
            Assert.Same(segments[0], head.next);
            Assert.Contains($"snacke at {head.Cell.name} armour 30 shield 6", output.ToString());
            Assert.Contains($"snacke at {cell.name} armour 10 shield 2", output.ToString());

            // the enemies' turn: the hermit opens its shell again
            Play("click Canvas/EndTurnButton");
            // The enemies' turn has passed, and the shell is open again.
            Assert.False(hermit.isImmune);
        }

        [Fact]
        public void TheChargeMonsterShowsItsDashLineAndTheSpidersAttackEndsForThePlayersNextTurn() {
            BattleAgainst(new[] { "@SpiderAbility", "@DashAttackAbility" }, Lasers);
            var spider = Unit("spider");
            var monster = Unit("chargemonster");
            // the sarge flies as near to the spider as it can, in the charge monster's reach
            Play("click Units/sarge(Clone)");
            // The sarge moves to the destination nearest the spider.
            Play("click CellGrid/Cells/" + Unit("sarge").GetComponent<MoveAbility>().availableDestinations.OrderBy(c => c.GetDistance(spider.Cell)).First().name);
            // pointed at, the charge monster shows the line it dashes along to its target, no radius
            var target = Assert.Single(monster.GetComponent<Aggro>().getAggroedUnit());
            Play("enter Units/chargemonster(Clone)");
            // Reads the hit cells from the last range line the game wrote for the charge monster.
            var hits = Regex.Matches(output.ToString(), @"; range of chargemonster: moves to \[\], hits \[([^\]]*)\]").Last().Groups[1].Value.Split(", ");
            // A straight line covers the distance plus one cell, counting both ends: 3 cells apart
            // gives 4 hits.
            Assert.Equal(monster.Cell.GetDistance(target.Cell) + 1, hits.Length);
            Assert.Contains(monster.Cell.name, hits);
            Assert.Contains(target.Cell.name, hits);
            Play("exit Units/chargemonster(Clone)");

            // the spider's attack locks a ship's engine and ends: the player's next turn comes
            EndTurn();
            Assert.Contains(Refs.cellGrid.GetPlayerShipUnits(), s => s.GetComponentInChildren<EngineLockTick>() != null);
            // The second turn, back with the human. The spider's attack did not hold the turn.
            Assert.Equal((2, 0), (Refs.gameManager.turnCounter, Refs.cellGrid.CurrentPlayerNumber));
        }

        [Fact]
        public void AfterAct3IsBeatenAKeyBearerComesWhoseKeyIsWonAndAShipLostShrinksTheNextWave() {
            // a run after one that beat act 3, its sarge at one armour; the battle's later waves of five starfish
            BattleAgainst(new[] { "@StarfishAbility" }, Lasers, save => {
                SavedVariables("\"act3_beaten\":true");
                // At 1 armour the sarge is taken by the starfish's first hit, and the lost ship is
                // what triggers mercy.
                save["shipData"][0]["currentArmor"] = 1;
            }, Enumerable.Repeat("@StarfishAbility", 5).ToArray());
            // the key bearer came at the first turn, with its conversation the first time
            var bearer = Unit("keyegg");
            Assert.NotNull(bearer);
            Assert.Equal("key_bearer_seen", DialogueManager.lastConversationStarted);
            Assert.True(DialogueLua.GetVariable("key_bearer_seen").asBool);

            // the sarge flown beside the starfish; the bearer shot down gives a key
            var starfish = Unit("starfish");
            Play("click Units/sarge(Clone)");
            Play("click CellGrid/Cells/" + Unit("sarge").GetComponent<MoveAbility>().availableDestinations.OrderBy(c => c.GetDistance(starfish.Cell)).First().name);
            // Two laser shots destroy the bearer.
            Fire(bearer);
            Fire(bearer);
            Play("wait 2");
            Assert.Equal(1, Refs.playerManager.getKeysHeld());

            // the starfish takes the sarge; at the next wave the combat director shows mercy: four of the five come (a portal each)
            EndTurn();
            var log = Logged("click Canvas/EndTurnButton", "wait 10");
            Assert.Contains("----MERCY CONDITION MET POWER REDUCTION", log);
            // Mercy cuts the wave of five to four, one portal each.
            Assert.Equal(4, Refs.cellGrid.GetSpawnEnemyPortals().Count);
        }

        [Fact]
        public void TheBoundsThirdKillLeavesACorpseThatAShipBesideConsumesAndTheDronesAreSpentByTheirCards() {
            // the Bound with its upgraded boss mod, against four cookies
            BattleAgainst(Enumerable.Repeat("@CookieAbility", 4).ToArray(), new[] { "uavattk", "offloadprotocol", "reclaim", "laserfire", "laserfire" }, save => {
                // The Bound is what makes corpses. The run's first mod becomes its upgraded boss
                // mod.
                save["characterType"] = (int)PlayerManager.CharacterType.Bound;
                save["battleMods"][0]["name"] = "necromancerupgradedbm";
            });
            var cookies = Refs.cellGrid.GetPlayerEnemyUnits().Cast<BaseUnit>().ToList();
            var lancer = Unit("lancer");
            // two attack drones for the lancer; OffloadProtocol fires them (4 damage each) at a cookie
            Play("click Units/sarge(Clone)");
            PlayCard("UAVATTK", "lancer");
            // Copied before the drones are fired, because their tick goes with them.
            var drones = lancer.GetComponentInChildren<AttackDroneTick>().droneInsts.ToList();
            Assert.Equal(2, drones.Count);
            Play("click Units/lancer(Clone)", "click CellGrid/Cells/Hex_2_2");
            cookies = cookies.OrderBy(c => c.Cell.GetDistance(lancer.Cell)).ToList();
            Fire(cookies[0], "OffloadProtocol", "lancer");
            Assert.Null(lancer.GetComponentInChildren<AttackDroneTick>());
            Play("wait 2");
            // Destroyed drones compare equal to null only through Unity's ==.
            Assert.All(drones, d => Assert.True(d == null));
            Assert.True(cookies[0] == null);

            // the third kill leaves a corpse near a ship
            Fire(cookies[1], "LaserFire", "lancer");
            Fire(cookies[2], "LaserFire", "lancer");
            // Two lasers on top of the drones' kill make the third kill, which leaves the only
            // corpse.
            var corpse = Assert.Single(Refs.cellGrid.Corpses);
            // A new corpse lasts 3 turns.
            Assert.Contains($"; corpses: corpse at {corpse.Cell.name} (3 turns)", output.ToString());
            // a ship beside it consumes it at the next turn: cooled and shielded
            var ship = Refs.cellGrid.GetPlayerShipUnits().Cast<BaseUnit>().FirstOrDefault(s => s.Cell.GetDistance(corpse.Cell) == 1);
            // If no ship is beside the corpse, the warden moves next to it.
            if (ship == null) {
                ship = Unit("warden");
                Play("click Units/warden(Clone)", "click CellGrid/Cells/" + ship.GetComponent<MoveAbility>().availableDestinations.First(c => c.GetDistance(corpse.Cell) == 1).name);
            }
            EndTurn();
            Assert.True(corpse == null);
            // Consuming the corpse gives 1 shield and takes the heat below 0.
            Assert.Equal(1, ship.currentShield);
            Assert.True(ship.currentHeat < 0);

            // two new drones; Reclaim turns the lancer's drones into 2 shield each
            Play("click Units/sarge(Clone)");
            PlayCard("UAVATTK", "lancer");
            drones = lancer.GetComponentInChildren<AttackDroneTick>().droneInsts.ToList();
            int shield = lancer.currentShield;
            Play("click Units/lancer(Clone)");
            PlayCard("Reclaim", "sarge");
            // Two drones at 2 shield each is 4 more shield.
            Assert.Equal(shield + 2 * 2, lancer.currentShield);
            Assert.Null(lancer.GetComponentInChildren<AttackDroneTick>());
            Play("wait 2");
            Assert.All(drones, d => Assert.True(d == null));
        }

        [Fact]
        public void BattlesAtTwoLevelsMeetDifferentEnemiesThatMoveAndUseTheirAbilities() {
            ToBattle();
            Assert.Equal(EncounterManager.EncounterLevel.Level1, Refs.encounterManager.currentEncounterLevel);
            var level1 = Enemies.Select(u => u.UnitName).ToList();
            // fewer shards left: a level 2 battle
            BattleOf(save => save["shards"] = 2);
            Assert.Equal(EncounterManager.EncounterLevel.Level2, Refs.encounterManager.currentEncounterLevel);
            var enemies = Enemies;
            // Level 2 brings none of the level 1 enemies' kinds.
            Assert.Empty(enemies.Select(u => u.UnitName).Intersect(level1));
            Assert.All(enemies, u => Assert.Contains($"{u.UnitName} at {u.Cell.name} armour", output.ToString()));
            var cells = enemies.ToDictionary(u => u, u => u.Cell);
            // the sarge flies as near to the enemies as it can
            Play("click Units/sarge(Clone)");
            var near = Unit("sarge").GetComponent<TbsFramework.Units.Abilities.MoveAbility>().availableDestinations.OrderBy(c => enemies.Min(u => c.GetDistance(u.Cell))).First();
            Play("click CellGrid/Cells/" + near.name);
            int hull = Hull;
            EndTurn();
            Assert.Contains(enemies, u => u.Cell != cells[u]);
            // An enemy's ability either damaged a ship or left a status on one.
            Assert.True(Hull < hull || Refs.cellGrid.GetPlayerShipUnits().Any(s => s.GetComponentInChildren<BaseStatusEffect>() != null));
        }

        [Fact]
        public void AnEnragedEnemyComesInALaterWave() {
            // A later act and combat, with enough turns for a wave that carries an enraged enemy.
            ContinueIn(NavigationManager.SceneEnums.WormholeChoices, save => { save["act"] = 2; save["numOfCombat"] = 4; save["shards"] = 2; });
            Play("wait 2");
            PickSector(WarmholeManager.MapPointType.Normal);
            Play("wait 7");
            Assert.DoesNotContain(Enemies, u => u.GetComponent<EnrageBase>().enraged);
            // Three enemy turns give the later waves time to come.
            for (int turn = 0; turn < 3; turn++) EndTurn();

            var enraged = Assert.Single(Enemies, u => u.GetComponent<EnrageBase>().enraged);
            Assert.Contains(enraged.unitEffects, e => e.internalName == UnitEffectsManager.Enrage);
            // it came through its portal tougher than its kind
            Assert.True(enraged.maxArmor > host.Data.ClassPrefab(enraged.GetComponent<AttackAbility>().GetType()).GetComponent<BaseUnit>().maxArmor);
            Assert.Contains(enraged.UnitName + " at " + enraged.Cell.name + " armour " + enraged.currentArmor + " shield " + enraged.currentShield + ", enraged", output.ToString());
        }

        [Fact]
        public void AnActTwoBattleStartsInAnArena() {
            ContinueIn(NavigationManager.SceneEnums.WormholeChoices, NextBattleInAnArena);
            Play("wait 2");
            PickSector(WarmholeManager.MapPointType.Normal);
            Play("wait 7");
            Assert.True(Refs.actManager.act2.activeSelf);
            var arena = Assert.IsType<StaticClouds>(Refs.encounterManager.currentArena);
            Assert.True(arena.gameObject.activeInHierarchy);
            Assert.Equal("staticclouds", Refs.encounterManager.lastArena);
            Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<StaticCloud>());
        }

        // The run saved on the map before its boss shop (its data changed as given), continued; the boss sector picked.
        void BossBattle(Action<JObject> change = null) {
            // With no shards left and the boss shop passed, the map offers the boss sector.
            ContinueIn(NavigationManager.SceneEnums.WormholeChoices, save => { save["shards"] = 0; save["preBossShop"] = true; change?.Invoke(save); });
            Play("wait 2");
            PickSector(WarmholeManager.MapPointType.Boss);
            Play("wait 3", "wait 3");
        }

        [Fact]
        public void ABossBattleFightsTheActsBoss() {
            BossBattle();
            Assert.Equal("Battle", Scene);
            // ArmoredStarfish is the boss when the save does not set bossForAct.
            Assert.Equal(BossSelectionManager.Boss.ArmoredStarfish, Refs.bossSelectionManager.selectedBoss);
            Assert.IsType<EliteEncounterScript>(Refs.encounterManager.currentEncounter);
            var boss = Unit("armoredstarfish");
            Assert.True(boss.isBoss);
            var cell = boss.Cell;
            int hull = Hull;
            EndTurn();
            Assert.NotEqual(cell, boss.Cell);
            Assert.True(Hull < hull);
        }

        [Fact]
        public void TheToadBossPullsAShipWithItsTongue() {
            BossBattle(save => save["bossForAct"] = (int)BossSelectionManager.Boss.Toad);
            // The sarge is first placed on Hex_3_1, within the toad's reach.
            Play("click Units/sarge(Clone)", "click CellGrid/Cells/Hex_3_1", "wait 2");
            var toad = Unit("toad");
            bool pulled = false;
            // the boss jumps at a ship, then pulls one to it: a ship moves while the toad stays
            for (int turn = 0; turn < 3 && !pulled; turn++) {
                var cells = Refs.cellGrid.GetPlayerShipUnits().ToDictionary(s => s, s => s.Cell);
                var toadCell = toad.Cell;
                EndTurn();
                // A ship destroyed in the turn compares equal to null and is skipped.
                pulled = toad.Cell == toadCell && cells.Any(s => s.Key != null && s.Key.Cell != s.Value);
            }
            Assert.True(pulled);
        }

        [Fact]
        public void AfterABossBattleABossBattleModIsChosen() {
            // the run was left on the rewards screen of its boss battle
            ContinueIn(NavigationManager.SceneEnums.Battle, save => { save["goToRewards"] = true; save["sectorData"] = new JObject { ["mapPointType"] = (int)WarmholeManager.MapPointType.Boss }; });
            // The second of the same-named reward buttons, counted from 1.
            Play("wait 3", "click Canvas/WinUI/Rewards/Buttons/rewardScreenButtonCenteredPrefab(Clone)[2]", "wait 1");

            var screen = Refs.gameManager.bossWinUI.GetComponent<BossBattleModsScreen>();
            Assert.True(screen.gameObject.activeSelf);
            Assert.Equal(3, screen.containers.Count);
            var chosen = screen.containers[0].battleMod;
            Assert.True(chosen.GetType().Name.EndsWith("BMBoss") || chosen.GetType().Name.EndsWith("UpgradedBM"));
            // The pointer enters the controller before the click, as a player's would.
            Play("enter Canvas/BossWinUI/Grid/battleModContainerPrefab(Clone)/selectController",
                 "click Canvas/BossWinUI/Grid/battleModContainerPrefab(Clone)/selectController", "wait 3");
            Assert.True(screen.alreadySelected);
            Assert.False(screen.gameObject.activeSelf);
            // Matched by internal ID rather than by reference.
            Assert.Contains(Refs.battleModManager.battleMods, m => m.getInternalID() == chosen.getInternalID());
        }
    }

    // The rules under the battles' enemies: an ability's two forms of canAttack, the enemies' targets.
    public class EncounterRulesTests : GameTests {
        // the enemies' info panels ask the navigation which scene this is (not a battle scene: they stay closed)
        public EncounterRulesTests() {
            // A NavigationManager left on its default scene, so info panels do not open.
            new GameObject("NavigationManager").AddComponent<NavigationManager>();
        }

        [Fact]
        public void TheChargeMonsterWhoseTwoFormsOfCanAttackCallEachOtherChargesTheShipInItsLine() {
            var battle = new EnemyBattle(host, 5, ("ship", 1, 2));
            // The monster is at (4,2) and the ship at (1,2), in its line, 3 cells apart.
            var monster = battle.Spawn(host.Data.ClassPrefab(typeof(DashAttackAbility)), 4, 2);
            var ship = battle.Ship("ship");
            host.Step();
            battle.Grid.StartGame();
            host.Wait(1.5f);
            Assert.True(monster.GetComponent<DashAttackAbility>().canAttack(ship, monster.Cell));
            EnemyRulesTests.EnemyTurn(host, battle);
            Assert.True(ship.currentArmor < 10);
            // The charge ends in the cell beside the ship.
            Assert.Equal(1, monster.Cell.GetDistance(ship.Cell));
        }

        [Fact]
        public void TheEnemiesTakeNoAimAtTheAsteroidsAndGoForTheShips() {
            var battle = new EnemyBattle(host, 6, ("ship", 0, 2));
            var starfish = battle.Spawn(host.Data.ClassPrefab(typeof(StarfishAbility)), 5, 2);
            // The asteroid at (4,2) lies between the starfish at (5,2) and the ship at (0,2).
            var asteroid = battle.Spawn(host.Data.NamedPrefab("asteroid"), 4, 2);
            host.Step();
            battle.Grid.StartGame();
            host.Wait(1.5f);
            Assert.DoesNotContain(asteroid, battle.Grid.GetEnemyAttackableUnits());
            EnemyRulesTests.EnemyTurn(host, battle);
            // The asteroid's armour is still 4, so it was not hit.
            Assert.Equal(4, asteroid.currentArmor);
            // The starfish started 5 cells from the ship and moved toward it.
            Assert.True(starfish.Cell.GetDistance(battle.Ship("ship").Cell) < 5);
        }
    }
}
