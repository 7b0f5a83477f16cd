using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using TbsFramework.Grid;
using TbsFramework.HOMMExample;
using TbsFramework.Players;
using TbsFramework.Players.AI.Actions;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    // A battle for enemies (TestBattle's scene with the managers that enemies, enrage and waves reach: unit effects, end of
    // turn, difficulty, the act, the random streams, sound, the spawn tracker); the human's ships are placed in it, enemies
    // come in as copies of their prefabs added to the grid, as a portal brings them.
    sealed class EnemyBattle {
        readonly TestBattle battle;
        readonly GameHost host;
        public CellGrid Grid => battle.Grid;
        public GameManager Gm => battle.Gm;

        public EnemyBattle(GameHost host, int size, params (string name, int col, int row)[] placed) {
            this.host = host;
            battle = new TestBattle(host, size, b => {
                foreach (var t in new[] { "EndTurnManager", "DifficultyModManager", "ActManager" })
                    b.Add("Managers/" + t, t);
                foreach (var t in new[] { "RandomManager", "SoundEffectManager", "EnemiesSpawnedTracker" }) b.Add(t, t);
                // the unit effects (taunt, enrage) that the battle shows on a unit, as its effect prefabs name them
                b.Add<UnitEffectsManager>("Managers/UnitEffectsManager").unitEffectsPrefabs = new[] { "taunt", "enrage", "immune" }.Select(n => {
                    var fx = Engine.NewPrefab("effect_" + n);
                    fx.AddComponent<UnitEffect>().internalName = n;
                    return fx;
                }).ToList();
            }, placed.Select(p => (p.name, 0, p.col, p.row)).ToArray());
        }

        public HOMMHex this[int col, int row] => battle[col, row];
        public BaseUnit Ship(string name) => battle.Unit(name);

        // An enemy prefab as the game's are made: the unit, its parts, its ability and AI components.
        public GameObject EnemyPrefab(string name, params Type[] components) {
            var go = Engine.NewPrefab(name);
            var unit = go.AddComponent<BaseUnit>();
            foreach (var t in components) go.AddComponent(t);
            Engine.NewPrefab("EnrageEffect", Engine.NewPrefab("unitOrientation", go.transform).transform);
            var sprite = Engine.NewPrefab("unitSprite", go.transform);
            sprite.AddComponent<SpriteRenderer>();
            sprite.AddComponent<Animator>();
            Engine.NewPrefab("heatProgressBar", Engine.NewPrefab("CanvasSmall", go.transform).transform).AddComponent<HeatProgressBar>();
            Wiring.Wire(new[] { go }, true, host.Data);
            foreach (var c in go.GetComponentsInChildren<Component>(true)) host.Data.ApplyValues(c);
            unit.PlayerNumber = 1;
            unit.UnitName = name;
            return go;
        }

        // An enemy comes into the battle as a portal makes it: a copy of its prefab added to the grid on a cell.
        public BaseUnit Spawn(GameObject prefab, int col, int row) {
            var copy = UnityEngine.Object.Instantiate(prefab, this[col, row].transform.position, Quaternion.identity);
            copy.transform.parent = Grid.unitRoot.transform;
            var unit = copy.GetComponent<BaseUnit>();
            unit.Cell = this[col, row];
            Grid.AddUnit(copy.transform, this[col, row], null);
            return unit;
        }
    }

    // The rules of the enemies: an enemy's turn (its target, its range, its hit), enrage at its condition, waves of enemies; and
    // the hermit's shell, the snake's segments, the combat director's mercy, a corpse's turns.
    public class EnemyRulesTests : GameTests {
        static readonly Type[] Starfish = { typeof(StarfishAbility), typeof(EnemyAttackAnimation), typeof(AttackAIAction), typeof(Aggro),
                                            typeof(DeclareTargetIntent), typeof(UnitCombatPower) };

        static GameObject StarfishPrefab(EnemyBattle battle, Type enrage, int damage = 3) {
            var prefab = battle.EnemyPrefab("Starfish", Starfish.Append(enrage).ToArray());
            prefab.GetComponent<BaseUnit>().AttackRange = 2;
            prefab.GetComponent<StarfishAbility>().AttackRange = 2;
            prefab.GetComponent<StarfishAbility>().AttackDamage = damage;
            return prefab;
        }

        // the human ends the turn; the enemies play theirs and hand it back
        internal static void EnemyTurn(GameHost host, EnemyBattle battle) {
            battle.Grid.EndTurn();
            host.Wait(3);
            Assert.Equal(0, battle.Grid.CurrentPlayerNumber);
        }

        [Fact]
        public void OnItsTurnAnEnemyHitsTheShipItsAggroChoseWhenInRangeAndNoShipOutOfRange() {
            var battle = new EnemyBattle(host, 5, ("a", 2, 2), ("b", 2, 3), ("c", 0, 0));
            Assert.Equal((2, 2, 4), (battle[4, 2].GetDistance(battle[2, 2]), battle[4, 2].GetDistance(battle[2, 3]), battle[4, 2].GetDistance(battle[0, 0])));
            var enemy = battle.Spawn(StarfishPrefab(battle, typeof(EnrageBase)), 4, 2);
            var (a, b, c) = (battle.Ship("a"), battle.Ship("b"), battle.Ship("c"));
            host.Step();
            battle.Grid.StartGame();
            host.Wait(1.5f);

            // b, one of the two ships in range, hurts the enemy: the enemy's aggro turns on b
            enemy.DefendHandler(b, 2);
            Assert.Same(b, enemy.GetComponent<Aggro>().selectedTarget);
            EnemyTurn(host, battle);
            Assert.Equal((10, 7, 10), (a.currentArmor, b.currentArmor, c.currentArmor));

            // both ships leave its range: the enemy (which cannot move) hits nobody, not even the nearest ship
            a.Cell = battle[0, 2];
            b.Cell = battle[0, 4];
            Assert.All(new[] { a, b, c }, s => Assert.True(battle[4, 2].GetDistance(s.Cell) > 2));
            EnemyTurn(host, battle);
            Assert.Equal((10, 7, 10), (a.currentArmor, b.currentArmor, c.currentArmor));
        }

        [Fact]
        public void AnEnemyEnragesWhenItIsTheLastOneLeftHitsHarderThenCalmsWhenAnotherComes() {
            var battle = new EnemyBattle(host, 5, ("ship", 2, 2));
            var prefab = StarfishPrefab(battle, typeof(NumOfEnemiesEnrage));
            var first = battle.Spawn(prefab, 4, 2);
            var second = battle.Spawn(prefab, 4, 4);
            var enrage = first.GetComponent<NumOfEnemiesEnrage>();
            int activated = 0;
            host.Step();
            enrage.onEnrageActivated += (s, e) => activated++;
            battle.Grid.StartGame();
            host.Wait(1.5f);
            Assert.False(enrage.enraged);
            var material = first.unitSprite.GetComponent<SpriteRenderer>().material;
            (float, float, float) Look() => (material.GetFloat("_Glow"), material.GetFloat("_HsvSaturation"), material.GetFloat("_HsvShift"));
            var calm = Look();

            second.DefendHandler(battle.Ship("ship"), 100);
            Assert.False(enrage.enraged);
            host.Wait(0.6f);
            Assert.True(enrage.enraged);
            Assert.Equal(1, activated);
            Assert.Contains(first.unitEffects, fx => fx.internalName == UnitEffectsManager.Enrage);
            EnemyTurn(host, battle);
            Assert.Equal(10 - 3 - StarfishAbility.DAMAGE_INCREASE_ENRAGE, battle.Ship("ship").currentArmor);

            battle.Spawn(prefab, 0, 4);
            Assert.False(enrage.enraged);
            // calm, it no longer looks enraged: no enrage effect, its sprite's glow, saturation and hue as before (no hue
            // tween left to change them)
            Assert.DoesNotContain(first.unitEffects, fx => fx.internalName == UnitEffectsManager.Enrage);
            Assert.Equal(calm, Look());
            host.Wait(1.5f);
            Assert.Equal(calm, Look());
            EnemyTurn(host, battle);
            Assert.Equal(10 - 3 - StarfishAbility.DAMAGE_INCREASE_ENRAGE - 3, battle.Ship("ship").currentArmor);
        }

        // Three enemies on the board enrage the pyramids: each ship in range gets the enraged stacks (6 to 9 rather than 2 to 5).
        [Fact]
        public void EnragedPyramidsGiveEachShipInRangeTheirEnragedStacks() {
            var battle = new EnemyBattle(host, 5, ("a", 1, 1), ("b", 1, 3));
            var hex = battle.Spawn(host.Data.ClassPrefab(typeof(PyramidHexCaster)), 3, 1).GetComponent<PyramidHexCaster>();
            var corruption = battle.Spawn(host.Data.ClassPrefab(typeof(PyramidCorruptionCaster)), 3, 3).GetComponent<PyramidCorruptionCaster>();
            battle.Spawn(host.Data.ClassPrefab(typeof(StarfishAbility)), 4, 4);
            host.Step();
            battle.Grid.StartGame();
            host.Wait(1.5f);
            Assert.True(hex.enrage.enraged && corruption.enrage.enraged);
            hex.fire();
            corruption.fire();
            foreach (var ship in new[] { battle.Ship("a"), battle.Ship("b") }) {
                Assert.InRange(ship.GetComponentInChildren<MadnessTick>().stack, 6, 9);
                Assert.InRange(ship.GetComponentInChildren<CorruptionTick>().stack, 6, 9);
            }
        }

        [Fact]
        public void TheNextWaveOpensItsPortalsWhenTheLastEnemyFallsAndTheBattleEndsAfterTheLastWave() {
            var battle = new EnemyBattle(host, 4, ("ship", 0, 0));
            var starfish = StarfishPrefab(battle, typeof(EnrageBase));
            var portal = Engine.NewPrefab("portal");
            portal.AddComponent<SpawnEnemy>();
            portal.AddComponent<Animator>();
            Wiring.Wire(new[] { portal }, true, host.Data);
            GameObject Wave(params GameObject[] units) {
                var w = Engine.NewPrefab("wave");
                w.AddComponent<EnemyWave>().mustSpawnUnitPrefabs = units.ToList();
                Wiring.Wire(new[] { w }, true, host.Data);
                return w;
            }
            var prefab = Engine.NewPrefab("encounter");
            var es = prefab.AddComponent<EncounterScript>();
            es.spawnPortalPrefab = es.spawnPortalEnragedPrefab = portal;
            es.bonusSpawnProbability = 0;
            Wiring.Wire(new[] { prefab }, true, host.Data);
            es.startWavePrefabsProb.AddItem(Wave());
            es.wavePrefabsProb.AddItem(Wave(starfish));
            es.numberOfWavesProb.AddItem(1);
            es.coolDownProb.AddItem(3);
            var first = battle.Spawn(starfish, 3, 3);
            var second = battle.Spawn(starfish, 3, 1);
            // the act's encounter manager (its scene object stays inactive) holds the encounter that it made
            var act = new GameObject("Act1");
            act.SetActive(false);
            var encounters = act.AddComponent<EncounterManager>();
            var encounter = encounters.currentEncounter = UnityEngine.Object.Instantiate(prefab).GetComponent<EncounterScript>();
            ReferenceManager.instance.actManager.encounterManager = encounters;
            GameResult result = null;
            battle.Grid.GameEnded += (s, e) => result = ((GameEndedArgs)e).gameResult;
            host.Wait(2);
            Assert.Equal((1, 1), (encounter.totalNumberOfWaves, encounter.numberOfWavesRemaining));

            // an enemy is left: no wave yet
            first.DefendHandler(battle.Ship("ship"), 100);
            Assert.Empty(battle.Grid.GetSpawnEnemyPortals());
            Assert.Equal(1, encounter.numberOfWavesRemaining);

            // the last one falls: the wave's portal opens on a free cell and the battle goes on
            second.DefendHandler(battle.Ship("ship"), 100);
            var opened = Assert.Single(battle.Grid.GetSpawnEnemyPortals());
            Assert.Equal(0, encounter.numberOfWavesRemaining);
            Assert.NotSame(battle.Ship("ship").Cell, opened.cell);
            Assert.False(battle.Grid.GameFinished);
            Assert.Null(result);

            // at the end of the human's turn the portal lets its enemy through, on its cell
            ReferenceManager.instance.endturnManager.playerEndTurn();
            host.Wait(6);
            var spawned = Assert.Single(battle.Grid.GetPlayerEnemyUnits());
            Assert.Same(opened.cell, spawned.Cell);
            Assert.Equal("Starfish", ((BaseUnit)spawned).UnitName);
            Assert.Equal(0, battle.Grid.CurrentPlayerNumber);

            // the portal's clip ends (it closes and goes); the last enemy of the last wave falls: the human wins
            opened.Close();
            UnityEngine.Object.Destroy(opened.gameObject);
            host.Step();
            Assert.False(battle.Grid.GameFinished);
            battle.Grid.GameEnded -= battle.Gm.onGameEnded;   // (the win screen is not part of this scene)
            spawned.DefendHandler(battle.Ship("ship"), 100);
            Assert.Empty(battle.Grid.GetSpawnEnemyPortals());
            Assert.True(battle.Grid.GameFinished);
            Assert.Equal(new[] { 0 }, result.WinningPlayers);
        }

        [Fact]
        public void TheHermitHitInTheEnemiesTurnStaysOpenAndTakesTheDamage() {
            var battle = new EnemyBattle(host, 5, ("ship", 0, 2));
            var hermit = battle.Spawn(host.Data.ClassPrefab(typeof(HermitAbility)), 4, 2);
            host.Step();
            battle.Grid.StartGame();
            host.Wait(1.5f);
            battle.Grid.EndTurn();
            Assert.Equal(1, battle.Grid.CurrentPlayerNumber);
            hermit.DefendHandler(battle.Ship("ship"), 3);
            hermit.DefendHandler(battle.Ship("ship"), 3);
            Assert.False(hermit.isImmune);
            Assert.Equal(8 - 3 - 3, hermit.currentArmor);
        }

        [Fact]
        public void ASnakeSegmentKnockedMoreThanACellFromTheOneAheadDestroysItself() {
            var battle = new EnemyBattle(host, 6, ("ship", 0, 0));
            var tail = host.Data.ClassPrefab(typeof(TailGrowAbility));
            var ahead = (Snacke)battle.Spawn(tail, 3, 2);
            var segment = (Snacke)battle.Spawn(tail, 3, 3);
            segment.prev = ahead;
            ahead.next = segment;
            host.Step();
            battle.Grid.StartGame();
            host.Wait(1.5f);
            // knocked to a cell still beside it: it stays
            Assert.True(segment.pushToCell(battle[4, 3]));
            Assert.Equal(1, ahead.Cell.GetDistance(segment.Cell));
            host.Step();
            Assert.True(segment != null);
            // knocked two cells away: it goes
            Assert.True(segment.pushToCell(battle[5, 3]));
            host.Step();
            Assert.True(segment == null);
            Assert.DoesNotContain(segment, battle.Grid.GetPlayerEnemyUnits());
        }

        [Fact]
        public void TheCombatDirectorHoldsAWaveWhileTheBoardIsFullAndCutsTheWavesAfterHeavyDamageOrALostShip() {
            var battle = new EnemyBattle(host, 5, ("a", 0, 0), ("b", 0, 4));
            var director = new GameObject("encounter").AddComponent<CombatDirector>();
            var starfish = host.Data.ClassPrefab(typeof(StarfishAbility));
            for (int row = 0; row < 4; row++) battle.Spawn(starfish, 4, row);
            host.Step();
            // four enemies of power 1 on the board: the wave comes, up to 5 power; a fifth holds it back
            Assert.False(director.mercyCooldown());
            Assert.Equal(5, director.getMaxPowerPerWave());
            battle.Spawn(starfish, 4, 4);
            Assert.True(director.mercyCooldown());
            // 10 damage taken (shield and armour) is not yet mercy, 11 is
            var b = battle.Ship("b");
            b.currentShield = 4;
            b.DefendHandler(battle.Grid.GetPlayerEnemyUnits()[0], 10);
            Assert.Equal(5, director.getMaxPowerPerWave());
            b.DefendHandler(battle.Grid.GetPlayerEnemyUnits()[0], 1);
            Assert.Equal(4, director.getMaxPowerPerWave());
        }

        [Fact]
        public void ACorpseCountsDownItsThreeTurnsAndExpiresUnconsumedBesideAShipThatIsNotTheBounds() {
            var battle = new EnemyBattle(host, 5, ("ship", 2, 2));
            battle.Spawn(host.Data.ClassPrefab(typeof(CookieAbility)), 4, 0);  // an enemy out of reach: the battle goes on
            host.Step();
            battle.Grid.StartGame();
            host.Wait(1.5f);
            var corpse = UnityEngine.Object.Instantiate(host.Data.NamedPrefab("corpse")).GetComponent<BaseUnit>();
            corpse.transform.parent = battle.Grid.unitRoot.transform;
            corpse.Cell = battle[2, 3];
            battle.Grid.AddCorpse(corpse);
            host.Step();
            var ship = battle.Ship("ship");
            for (int turns = 2; turns > 0; turns--) {
                EnemyTurn(host, battle);
                Assert.Equal(turns, corpse.GetComponent<Corpse>().stacks);
            }
            EnemyTurn(host, battle);
            Assert.True(corpse == null);
            Assert.False(battle[2, 3].IsTaken);
            Assert.Equal(0, ship.currentShield);
        }

        // A space rupture cast on the ship's cells crushes them as the human's turn ends, unless its caster has fallen.
        [Fact]
        public void ASpaceRuptureWhoseCasterIsDestroyedDoesNotCrushTheShipAtTheTurnsEnd() {
            var battle = new EnemyBattle(host, 5, ("ship", 1, 2));
            var rupture = host.Data.ClassPrefab(typeof(SpaceRuptureAbility));
            var caster = battle.Spawn(rupture, 4, 1);
            battle.Spawn(rupture, 4, 4);   // another enemy: the battle goes on
            host.Step();
            battle.Grid.StartGame();
            host.Wait(1.5f);
            var ship = battle.Ship("ship");
            var ability = caster.GetComponent<SpaceRuptureAbility>();
            ability.UnitToAttack = ship;
            ability.fire();
            Assert.Contains(ship.Cell, ability.targetCells);
            // the caster falls before the human's turn ends: its rupture goes with it (no crush, no explosion)
            UnityEngine.Object.Destroy(caster.gameObject);
            host.Step();
            battle.Grid.EndTurn();
            Assert.Equal((10, 0), (ship.currentArmor, ship.currentShield));
        }

        // Through the host: a portal's missile on each ship, its damage less each ship's own defence (the sarge's
        // evasion takes 2 off the portal's 2 on the sarge only).
        [Fact]
        public void APortalsMissileDamagesEachShipLessThatShipsOwnDefence() {
            host.Start();
            FirstWaveBattle(new[] { "@Portal_AOE_Ability" }, "laserfire", "laserfire", "laserfire", "laserfire", "laserfire");
            Play("wait 3");
            Refs.tickManager.addStatus(Unit("sarge"), "evasiontick").addStack(1);
            EndTurn();
            Assert.Equal((10, 8, 8), (Unit("sarge").currentArmor, Unit("lancer").currentArmor, Unit("warden").currentArmor));
        }

        // Through the host: with ForesightBMBoss in the run's mods (a level 2 battle, HOST_SEED=2), a wave's portal
        // shows the enemy it brings (its preview) and lets it through.
        [Fact]
        public void WithForesightAPortalShowsTheEnemyItBringsThenLetsItThrough() {
            host.Start();
            Environment.SetEnvironmentVariable("HOST_SEED", "2");
            ContinueIn(NavigationManager.SceneEnums.Battle, save => {
                save["shards"] = 2;
                var mod = (JObject)save["battleMods"][0].DeepClone();
                mod["name"] = "foresightbmboss";
                ((JArray)save["battleMods"]).Add(mod);
            });
            Play("wait 2");
            for (int turns = 0; turns < 3 && Refs.cellGrid.GetSpawnEnemyPortals().Count == 0; turns++) EndTurn();
            var portals = Refs.cellGrid.GetSpawnEnemyPortals().ToList();
            Assert.NotEmpty(portals);
            foreach (var portal in portals) {
                var sprite = portal.unitPrefab.GetComponent<Unit>().unitSprite;
                Assert.True(portal.preview.activeSelf);
                Assert.Same(sprite.GetComponent<SpriteRenderer>().sprite, portal.preview.GetComponent<SpriteRenderer>().sprite);
                Assert.Same(sprite.GetComponent<Animator>().runtimeAnimatorController, portal.preview.GetComponent<Animator>().runtimeAnimatorController);
            }
            // as the turn ends, each portal's enemy comes on its cell
            var added = new List<(string, TbsFramework.Cells.Cell)>();
            Refs.cellGrid.UnitAdded += (s, e) => added.Add((e.unit.name, e.unit.GetComponent<Unit>().Cell));
            EndTurn();
            Assert.All(portals.Select(p => (p.unitPrefab.name + "(Clone)", p.cell)).ToList(), p => Assert.Contains(p, added));
        }
    }
}
