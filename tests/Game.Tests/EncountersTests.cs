using System;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using TbsFramework.Units.Abilities;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    // The battles' enemies, their enrage, the arenas and the bosses, driven through the host from a run continued from the menu.
    public class EncountersTests : GameTests {
        public EncountersTests() {
            host.Start();
        }

        static BaseUnit[] Enemies => Refs.cellGrid.GetPlayerEnemyUnits().Cast<BaseUnit>().ToArray();
        static int Hull => Refs.cellGrid.GetPlayerShipUnits().Sum(s => s.currentArmor + s.currentShield);

        // The run's saved data changed, the program started again, the run continued on the sector map, then its first plain battle.
        void BattleOf(Action<JObject> change) {
            var save = Save;
            save["lastScene"] = (int)NavigationManager.SceneEnums.WormholeChoices;
            change(save);
            File.WriteAllText(SavePath, save.ToString());
            Restart();
            Play("click Canvas/StartButton", "click Canvas/MenuPanel/ContinueButton", "wait 4");
            PickSector(WarmholeManager.MapPointType.Normal);
            Play("wait 7");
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
            Assert.True(Hull < hull || Refs.cellGrid.GetPlayerShipUnits().Any(s => s.GetComponentInChildren<BaseStatusEffect>() != null));
        }

        [Fact]
        public void AnEnragedEnemyComesInALaterWave() {
            ContinueIn(NavigationManager.SceneEnums.WormholeChoices, save => { save["act"] = 2; save["numOfCombat"] = 4; save["shards"] = 2; });
            Play("wait 2");
            PickSector(WarmholeManager.MapPointType.Normal);
            Play("wait 7");
            Assert.DoesNotContain(Enemies, u => u.GetComponent<EnrageBase>().enraged);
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

        [Fact]
        public void ABossBattleFightsTheActsBoss() {
            ContinueIn(NavigationManager.SceneEnums.WormholeChoices, save => { save["shards"] = 0; save["preBossShop"] = true; });
            Play("wait 2");
            PickSector(WarmholeManager.MapPointType.Boss);
            Play("wait 3", "wait 3");
            Assert.Equal("Battle", Scene);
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
        public void AfterABossBattleABossBattleModIsChosen() {
            // the run was left on the rewards screen of its boss battle
            ContinueIn(NavigationManager.SceneEnums.Battle, save => { save["goToRewards"] = true; save["sectorData"] = new JObject { ["mapPointType"] = (int)WarmholeManager.MapPointType.Boss }; });
            Play("wait 3", "click Canvas/WinUI/Rewards/Buttons/rewardScreenButtonCenteredPrefab(Clone)[2]", "wait 1");

            var screen = Refs.gameManager.bossWinUI.GetComponent<BossBattleModsScreen>();
            Assert.True(screen.gameObject.activeSelf);
            Assert.Equal(3, screen.containers.Count);
            var chosen = screen.containers[0].battleMod;
            Assert.True(chosen.GetType().Name.EndsWith("BMBoss") || chosen.GetType().Name.EndsWith("UpgradedBM"));
            Play("enter Canvas/BossWinUI/Grid/battleModContainerPrefab(Clone)/selectController",
                 "click Canvas/BossWinUI/Grid/battleModContainerPrefab(Clone)/selectController", "wait 3");
            Assert.True(screen.alreadySelected);
            Assert.False(screen.gameObject.activeSelf);
            Assert.Contains(Refs.battleModManager.battleMods, m => m.getInternalID() == chosen.getInternalID());
        }
    }

    // The rules under the battles' enemies: an ability's two forms of canAttack, the enemies' targets.
    public class EncounterRulesTests : GameTests {
        // the enemies' info panels ask the navigation which scene this is (not a battle scene: they stay closed)
        public EncounterRulesTests() {
            new GameObject("NavigationManager").AddComponent<NavigationManager>();
        }

        [Fact]
        public void TheChargeMonsterWhoseTwoFormsOfCanAttackCallEachOtherChargesTheShipInItsLine() {
            var battle = new EnemyBattle(host, 5, ("ship", 1, 2));
            var monster = battle.Spawn(host.Data.ClassPrefab(typeof(DashAttackAbility)), 4, 2);
            var ship = battle.Ship("ship");
            host.Step();
            battle.Grid.StartGame();
            host.Wait(1.5f);
            Assert.True(monster.GetComponent<DashAttackAbility>().canAttack(ship, monster.Cell));
            EnemyRulesTests.EnemyTurn(host, battle);
            Assert.True(ship.currentArmor < 10);
            Assert.Equal(1, monster.Cell.GetDistance(ship.Cell));
        }

        [Fact]
        public void TheEnemiesTakeNoAimAtTheAsteroidsAndGoForTheShips() {
            var battle = new EnemyBattle(host, 6, ("ship", 0, 2));
            var starfish = battle.Spawn(host.Data.ClassPrefab(typeof(StarfishAbility)), 5, 2);
            var asteroid = battle.Spawn(host.Data.NamedPrefab("asteroid"), 4, 2);
            host.Step();
            battle.Grid.StartGame();
            host.Wait(1.5f);
            Assert.DoesNotContain(asteroid, battle.Grid.GetEnemyAttackableUnits());
            EnemyRulesTests.EnemyTurn(host, battle);
            Assert.Equal(4, asteroid.currentArmor);
            Assert.True(starfish.Cell.GetDistance(battle.Ship("ship").Cell) < 5);
        }
    }
}
