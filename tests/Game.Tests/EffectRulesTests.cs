/*
 * Tests the rules by which artifacts, ticks and battle modifiers act, mostly inside a small
 * TestBattle that Battle builds with the managers these effects reach. Artifacts are attached with
 * Artifact, which instantiates the data's prefab under a ship and records it in the ship's
 * artifactsInst. host.Step then runs the new objects' startup before any event is raised. Events
 * are raised directly: DefendHandler for hits, unitDestroyed for kills, and Grid.EndTurn followed
 * by host.Wait(3) for a whole enemy turn that hands play back to player 0. The last test instead
 * starts the host and continues a saved run from the menu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using TbsFramework.Units;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    // The rules of the effects: an artifact acts on its event only while active and in battle, a tick made by name counts
    // down once per turn of its unit and goes at zero, a battle modifier of the saved run acts at the battle's start.
    public class EffectRulesTests : GameTests {
        // The test battle with the battle scene's managers that effects reach: keywords, end of turn, navigation, mods.
        TestBattle Battle() {
            // A 4-wide grid with the ship at one corner and the enemy at the opposite corner,
            // (3,3).
            var battle = new TestBattle(host, 4, ("ship", 0, 0, 0), ("enemy", 1, 3, 3));
            var b = new SceneBuilder(host.Data);
            b.Add<KeywordsManager>("Effects/KeywordsManager");
            b.Add<EndTurnManager>("Effects/EndTurnManager");
            b.Add<NavigationManager>("Effects/NavigationManager");
            b.Add<EnemiesSpawnedTracker>("Effects/EnemiesSpawnedTracker");
            b.Add<SoundEffectManager>("Effects/SoundEffectManager");
            // Set before Finish, so the flag is already in place when the scene's objects start.
            b.Add<BattleModManager>("Effects/BattleModManager").loadDataOnStart = true;
            b.Finish();
            // Set after the scene is built; the first test shows that an artifact added while the
            // scene is not Battle never acts.
            NavigationManager.instance.currentScene = NavigationManager.SceneEnums.Battle;
            return battle;
        }

        static EndTurnManager EndTurn => ReferenceManager.instance.endturnManager;

        // As ShipManager.addArtifactToShip: the artifact's prefab instantiated under the ship.
        T Artifact<T>(BaseUnit ship) where T : ArtifactBase {
            // The first artifact prefab in the data's list that carries T. If none carries it,
            // First throws.
            var prefab = host.Data.ListFor("ShipManager.artifactsPrefabs").First(p => p.GetComponent<T>() != null);
            var go = UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
            // Parenting under the ship lets GetComponentInChildren on the ship find ticks and
            // artifacts added this way.
            go.transform.parent = ship.transform;
            ((BaseShip)ship).artifactsInst.Add(go.GetComponent<ArtifactBase>());
            return go.GetComponent<T>();
        }

        [Fact]
        public void AnArtifactActsOnItsEventOnlyWhileActiveAndOnlyWhenAddedInBattle() {
            var battle = Battle();
            var ship = battle.Unit("ship");
            var enemy = battle.Unit("enemy");
            ship.maxHeat = enemy.maxHeat = 10;
            // With max heat 10 and heat 5 on both units, a vent's cooling by 1 can be seen on
            // either unit.
            ship.addHeat(5);
            enemy.addHeat(5);

            NavigationManager.instance.currentScene = NavigationManager.SceneEnums.ActScreen;
            Artifact<EmergencyVent>(enemy);
            // Lets the enemy's vent start while the scene is still ActScreen, before the scene is
            // switched back.
            host.Step();
            NavigationManager.instance.currentScene = NavigationManager.SceneEnums.Battle;
            var vent = Artifact<EmergencyVent>(ship);
            host.Step();

            // The ship's vent cools it on a hit: 5 to 4. The enemy's vent, added outside battle,
            // leaves it at 5.
            ship.DefendHandler(enemy, 1);
            Assert.Equal(4, ship.currentHeat);
            enemy.DefendHandler(ship, 1);
            Assert.Equal(5, enemy.currentHeat);

            // A consumed vent does nothing, and neither does an active stasis field. Only with
            // both cleared does the next hit cool the ship, 4 to 3.
            vent.setConsumed(true);
            ship.DefendHandler(enemy, 1);
            Assert.Equal(4, ship.currentHeat);
            vent.setConsumed(false);
            ship.statisFieldEnabled = true;
            ship.DefendHandler(enemy, 1);
            Assert.Equal(4, ship.currentHeat);
            ship.statisFieldEnabled = false;
            ship.DefendHandler(enemy, 1);
            Assert.Equal(3, ship.currentHeat);

            // Unity destroys the object only at the end of the frame, so the Step is needed before
            // the hit proves the vent is gone.
            UnityEngine.Object.Destroy(vent.gameObject);
            host.Step();
            ship.DefendHandler(enemy, 1);
            Assert.Equal(3, ship.currentHeat);

            // the fuel siphon grants its ship its movement (3) again for an enemy it destroys (the event as a unit destroyed
            // raises it), none once the siphon is destroyed
            var siphon = Artifact<FuelSiphon>(ship);
            host.Step();
            float moves = ship.MovementPoints;
            // The ship is the attacker of the destroyed enemy, so its siphon grants 3 movement.
            // After setDestroyed the same event adds nothing.
            battle.Gm.unitDestroyed(enemy, new AttackEventArgs(ship, enemy, 1));
            Assert.Equal(moves + 3, ship.MovementPoints);
            siphon.setDestroyed(true);
            battle.Gm.unitDestroyed(enemy, new AttackEventArgs(ship, enemy, 1));
            Assert.Equal(moves + 3, ship.MovementPoints);
        }

        [Fact]
        public void AnEnemyEndOfTurnArtifactRepairsTheShipAfterAnEnemyTurnInWhichItsArmourWasNotHit() {
            var battle = Battle();
            var ship = battle.Unit("ship");
            ship.maxArmor = 10;
            ship.currentArmor = 5;
            var repair = Artifact<NanoRepair>(ship);
            // Without this flag, the manager would not list the repair among the enemy end-of-turn
            // effects.
            repair.enemyEndOfTurn = true;   // as its prefab is set
            host.Step();
            Assert.Contains(repair, EndTurn.enemyEndOfTurnArtifactEffects);

            battle.Grid.EndTurn();
            host.Wait(3);
            Assert.Equal(0, battle.Grid.CurrentPlayerNumber);
            // An enemy turn with no hit on the ship repairs 2 armour: 5 becomes 7.
            Assert.Equal(7, ship.currentArmor);

            // The hit takes armour from 7 to 6. After the next enemy turn it stays at 6, so no
            // repair was made.
            ship.DefendHandler(battle.Unit("enemy"), 1);
            battle.Grid.EndTurn();
            host.Wait(3);
            Assert.Equal(6, ship.currentArmor);
        }

        [Fact]
        public void ChargeGeneratorGivesThreeChargesOnceAtTheTurnAfterTheShieldFalls() {
            var battle = Battle();
            var ship = battle.Unit("ship");
            ship.currentShield = 2;
            ship.currentArmor = 10;
            Artifact<ChargeGenerator>(ship);
            host.Step();
            // A 3-damage hit on a shield of 2 empties the shield.
            ship.DefendHandler(battle.Unit("enemy"), 3);
            Assert.Equal(0, ship.currentShield);

            // the next turn of the human's brings 3 charges; the one after brings none
            for (int turns = 0; turns < 2; turns++) {
                battle.Grid.EndTurn();
                host.Wait(3);
                Assert.Equal(0, battle.Grid.CurrentPlayerNumber);
                // The stack is 3 after both turns, not 6, so the charges come only once and are
                // not counted down.
                Assert.Equal(3, ship.GetComponentInChildren<ChargeTick>().stack);
            }
        }

        [Fact]
        public void ATickMadeByNameCountsDownAtTheEndOfItsUnitsTurnAndIsDestroyedAtZero() {
            var battle = Battle();
            var ship = battle.Unit("ship");
            var enemy = battle.Unit("enemy");
            enemy.currentShield = ship.currentShield = 0;
            enemy.currentArmor = ship.currentArmor = 10;
            var ticks = ReferenceManager.instance.tickManager;
            // addStatus makes the tick from its name and returns it; each tick gets 2 stacks.
            var onEnemy = ticks.addStatus(enemy, "radioactivetick");
            onEnemy.addStack(2);
            var onShip = ticks.addStatus(ship, "radioactivetick");
            onShip.addStack(2);
            host.Step();
            Assert.IsType<RadioactiveTick>(onEnemy);
            Assert.Same(enemy.transform, onEnemy.transform.parent);
            Assert.Contains(onEnemy, enemy.statusEffects);
            Assert.Contains(onEnemy, EndTurn.enemyEndOfTurnStatusEffects);
            Assert.Contains(onShip, EndTurn.playerEndOfTurnStatusEffects);

            battle.Grid.EndTurn();
            host.Wait(3);
            Assert.Equal(0, battle.Grid.CurrentPlayerNumber);
            // The enemy takes damage equal to its stack before the count down: armour 10 to 8,
            // stack 2 to 1. The ship's tick is still at 2 and its armour unchanged.
            Assert.Equal((8, 1), (enemy.currentArmor, onEnemy.stack));
            Assert.Equal((10, 2), (ship.currentArmor, onShip.stack));

            battle.Grid.EndTurn();
            host.Wait(3);
            // The last stack deals 1 (8 to 7) and reaches zero. The tick is destroyed and removed
            // from the unit, the end-of-turn list and the grid's ticks.
            Assert.Equal(7, enemy.currentArmor);
            // Unity's == reports a destroyed object as null, while the C# reference itself is
            // still set.
            Assert.True(onEnemy == null);
            Assert.DoesNotContain(enemy.statusEffects, s => s is RadioactiveTick);
            Assert.Empty(EndTurn.enemyEndOfTurnStatusEffects);
            Assert.DoesNotContain(battle.Grid.GetTicks(), t => t.unit == enemy);
        }

        [Fact]
        public void ABattleModifierOfTheSavedRunCountsTheBattleAndActsWhenTheBattleIsReady() {
            var battle = Battle();
            var mods = ReferenceManager.instance.battleModManager;
            // One mod lasting 1 battle, with -1 in every other count.
            mods.LoadData(new GameData {
                battleMods = new List<BattleModData> {
                    new BattleModData { name = "regenerateshieldbattlemod", numberOfBattles = 1, numberOfRandomEncounters = -1, numberOfWarpChoices = -1,
                                        numberOfStores = -1, numberOfCardStores = -1, numberOfShipStores = -1, numberOfUsages = -1, customValue = -1 },
                }
            });
            Assert.Single(mods.battleMods);
            // The mod already loaded by name is not added a second time; addMod returns null.
            Assert.Null(mods.addMod("regenerateshieldbattlemod"));
            host.Step();
            // The battle is counted when the manager starts: 1 to 0. A mod with no battles left is
            // not saved.
            Assert.Equal(0, mods.battleMods[0].details.numberOfBattles);
            var saved = new GameData();
            mods.SaveData(saved);
            Assert.Empty(saved.battleMods);

            var ship = battle.Unit("ship");
            Assert.Null(ship.GetComponentInChildren<RegenerateShieldTick>());
            // Raised by hand, since this scene has no GameManager wired to the grid's start.
            battle.Gm.gameStarted(battle.Grid, EventArgs.Empty);   // the grid's GameStarted, as GameManager takes it
            host.Wait(1.5f);
            // After the start, only the human's ship gets the regenerate shield tick, with 3
            // stacks.
            Assert.Equal(3, ship.GetComponentInChildren<RegenerateShieldTick>().stack);
            Assert.Null(battle.Unit("enemy").GetComponentInChildren<RegenerateShieldTick>());
        }

        // Through the host: a saved run continued into its battle, the sarge with Flanker, the lancer with
        // MissileFabricator, the warden with PlasmaSniper.
        [Fact]
        public void FlankerStartsItsShipOnAFlankAndPlasmaSniperFiresItsMissileWhenAStatusComes() {
            // Unlike the others, this test drives the whole game from the menu.
            host.Start();
            ContinueIn(NavigationManager.SceneEnums.Battle, save => {
                var artifacts = new[] { "flanker", "missilefabricator", "plasmasniper" };
                // Ships 0, 1 and 2 of the save are the sarge, the lancer and the warden. The key
                // is spelled as the save data spells it.
                for (int i = 0; i < 3; i++) save["shipData"][i]["artifacts"] = new JArray(new JObject { ["artifcatName"] = artifacts[i] });
            });
            Play("wait 2");
            // the sarge starts on a flank (the top or bottom row, off the ships' columns); the lancer's missiles still come
            var cell = Unit("sarge").Cell.OffsetCoord;
            // Off the first two columns and on the grid's top or bottom row.
            Assert.True(cell.x > 1 && (cell.y == 0 || cell.y == Scenes.GridRows - 1), "sarge at " + cell);
            Assert.Equal(2, Refs.cardManager.cardsInHand.Count(c => c is HomingMissile));
            // a shield's tick on the warden: its plasma missile hits the starfish (5 damage), and the turn ends
            PlayCard("ShieldsUp", "warden");
            Play("wait 2");
            // The plasma missile's 5 damage takes the starfish's armour from 6 to 1.
            Assert.Equal(6 - 5, Unit("starfish").currentArmor);
            EndTurn();
            // Turn 2 has begun and play is back with the human.
            Assert.Equal((2, 0), (Refs.gameManager.turnCounter, Refs.cellGrid.CurrentPlayerNumber));
        }
    }
}
