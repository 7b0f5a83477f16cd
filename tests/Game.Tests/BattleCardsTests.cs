using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests {
    // The cards' parts of a battle driven through the host: the cards' values, cards that aim at a cell, ritual cards and
    // cards that make cards, DeadlyFire's heat and the ShipRam, the ships' heat bars, turrets and mines, cards fired from a
    // ship's muzzle, the payload ship's RecallAttack, the charge tick's missile, the Recoiler's ricochet and the Pusher's
    // turret. The cards come from a saved run whose deck (and ritual deck, fleet) was changed, continued from the menu into
    // its battle.
    public class BattleCardsTests : GameTests {
        public BattleCardsTests() {
            host.Start();
        }

        static JArray Cards(string[] names) => new JArray(names.Select(n => new JObject { ["name"] = n, ["upgraded"] = false, ["value"] = 0 }));
        static string[] Times(int n, string name) => Enumerable.Repeat(name, n).ToArray();

        void BattleWith(string[] deck, params string[] ritual) => BattleWith(deck, ritual, null);

        void BattleWith(string[] deck, string[] ritual, System.Action<JObject> change, string dataFile = null) {
            ContinueIn(NavigationManager.SceneEnums.Battle, s => { s["cardData"] = Cards(deck); s["ritualCardData"] = Cards(ritual); change?.Invoke(s); }, dataFile: dataFile);
            Play("wait 2");  // the hand dealt
        }

        void AimAtCell(string card, string cell) =>
            Play($"down Hand/{card}(Clone)", $"enter CellGrid/Cells/{cell}", "action playCardAction", $"exit CellGrid/Cells/{cell}");

        static GameManager Gm => Refs.gameManager;
        static CardManager Cm => Refs.cardManager;

        [Fact]
        public void ADrawCardDrawsAndAHeatCardCoolsTheShips() {
            BattleWith(new[] { "reactordraw", "coolantdispersal", "shieldsup", "teleport", "laserfire" });  // the whole deck in the hand
            PlayCard("ShieldsUp", "sarge");
            AimAtCell("Teleport", "Hex_2_2");
            Assert.Equal(2, Unit("sarge").currentHeat);
            Assert.Equal(1, Unit("lancer").currentHeat);  // the shield card heats each ship
            PlayCard("ReactorDraw", "lancer");  // played from the selected ship, the sarge, which takes its heat
            Play("wait 2");
            Assert.Equal(5 - 3 + 2, Cm.cardsInHand.Count);  // drawn from the discard pile shuffled into the deck
            Assert.Single(Cm.deck);  // 3 shuffled in, 2 drawn
            PlayCard("CoolantDispersal", "lancer");
            Assert.Equal(3 + 1 - 2, Unit("sarge").currentHeat);
            Assert.Equal(1 - 2, Unit("lancer").currentHeat);
        }

        [Fact]
        public void TeleportMovesTheSelectedShipToThePointedEmptyCell() {
            BattleWith(Times(5, "teleport"));
            var sarge = Unit("sarge");
            var from = sarge.Cell;
            int energy = Gm.playerCurrentEnergy;
            AimAtCell("Teleport", Unit("lancer").Cell.name);  // a taken cell: refused, the card still aims
            Assert.Same(from, sarge.Cell);
            Assert.Equal(energy, Gm.playerCurrentEnergy);
            Play("enter CellGrid/Cells/Hex_2_2", "action playCardAction", "exit CellGrid/Cells/Hex_2_2");
            Assert.Equal("Hex_2_2", sarge.Cell.name);
            Assert.True(sarge.Cell.IsTaken);
            Assert.False(from.IsTaken);
            Assert.Equal(energy - 1, Gm.playerCurrentEnergy);
            Assert.Equal(4, Cm.cardsInHand.Count);
            Assert.Contains("sarge at Hex_2_2", output.ToString());
        }

        [Fact]
        public void ACellCardsAimIsCancelledOrEndsWithTheTurn() {
            BattleWith(Times(5, "teleport"));
            var from = Unit("sarge").Cell;
            Play("down Hand/Teleport(Clone)", "enter CellGrid/Cells/Hex_2_2", "action cancelSelectionAction", "exit CellGrid/Cells/Hex_2_2");
            Assert.False(Gm.cardCurrentlyTargeting);
            Play("down Hand/Teleport(Clone)", "enter CellGrid/Cells/Hex_2_2");
            EndTurn();
            Assert.Equal(2, Gm.turnCounter);
            Assert.Equal(5, Cm.cardsInHand.Count);
            Assert.Same(from, Unit("sarge").Cell);
        }

        [Fact]
        public void TheRitualButtonSummonsARitualCardForTwoCardsOfTheHand() {
            BattleWith(Times(5, "laserfire"), "eldritchblast");
            Play("click Canvas/RitualSeal/RitualButton", "wait 1", "click Canvas/RitualSeal/RitualButton", "wait 3");  // the second press does nothing
            Assert.Equal(2, Cm.cardsInHand.Count(c => c.isMalfunction));
            Assert.Single(Cm.cardsInHand, c => c.getInternalID() == "eldritchblast");
            Assert.Empty(Cm.ritualDeck);
            Assert.Contains("EldritchBlast]", output.ToString());
            PlayCard("EldritchBlast", "lancer");
            Play("wait 2");
            Assert.Null(Unit("starfish"));  // 8 damage to each enemy
            Assert.True(Gm.battleIsOver);
        }

        [Fact]
        public void CardsThatMakeCardsPutThemInTheDeckOrTheHand() {
            BattleWith(new[] { "stockpile", "rekindle", "laserfire", "shieldsup", "teleport" });
            PlayCard("Stockpile", "lancer");
            Play("wait 2");
            Assert.Equal(2, Cm.deck.Count(c => c.getInternalID() == "homingmissile"));
            PlayCard("Rekindle", "lancer");  // the last card discarded back to the hand
            Play("wait 2");
            Assert.Contains(Cm.cardsInHand, c => c.getInternalID() == "stockpile");
            Assert.Equal(4, Cm.cardsInHand.Count);
            Assert.False(Gm.cardInteractionsDisabled);
        }

        [Fact]
        public void ACardMadeForAFullHandGoesToTheDiscardPile() {
            // ten cards dealt, the hand's limit; an upgraded TacticalDefense makes three defence turrets for the one place it leaves
            BattleWith(Times(10, "tacticaldefense"), new string[0], s => {
                s["numberOfCardsDraw"] = GameManager.MAX_HAND_SIZE;
                foreach (var c in s["cardData"]) c["upgraded"] = true;
            });
            Assert.Equal(GameManager.MAX_HAND_SIZE, Cm.cardsInHand.Count);
            PlayCard("TacticalDefense", "lancer");
            Play("wait 3");
            Assert.Equal(GameManager.MAX_HAND_SIZE, Cm.cardsInHand.Count);
            Assert.Single(Cm.cardsInHand, c => c.getInternalID() == "defenseturret");
            Assert.Equal(2, Cm.discardPile.Count(c => c.getInternalID() == "defenseturret"));
        }

        [Fact]
        public void DeadlyFireHeatsItsShipOnceAndARamWithNoCellBesideTheEnemyStrikesAndReturns() {
            BattleWith(new[] { "deadlyfire", "shipram", "laserfire", "laserfire", "laserfire" });
            var sarge = Unit("sarge");
            var starfish = Unit("starfish");
            starfish.currentArmor = 30;  // enough to outlast both cards
            MoveSarge();
            PlayCard("DeadlyFire", "starfish");
            Play("wait 2");
            Assert.Equal(1, sarge.currentHeat);  // its heat cost, taken once
            Assert.Equal(30 - 4, starfish.currentArmor);
            var from = sarge.Cell;
            var cell = starfish.Cell;
            foreach (var c in cell.GetNeighbours(Refs.cellGrid.Cells)) c.IsTaken = true;  // no free cell to push the starfish into
            PlayCard("ShipRam", "starfish");
            Play("wait 3");
            Assert.Equal(30 - 4 - 4 * 3, starfish.currentArmor);  // 4 for each of the 3 cells the sarge rammed across
            Assert.Same(cell, starfish.Cell);
            Assert.Same(from, sarge.Cell);
            Assert.True(from.IsTaken);  // the sarge back on its cell
            Assert.Equal(from.transform.position.x, sarge.transform.position.x, 3);
            Assert.Equal(from.transform.position.y, sarge.transform.position.y, 3);
            Assert.DoesNotContain("Exception", output.ToString());
        }

        [Fact]
        public void TurretsAndAMineAreDeployedOnTheAimedCellsAndTheTurretsActAsTheTurnEnds() {
            BattleWith(new[] { "attackturret", "defenseturret", "proximitymine", "laserfire", "laserfire" });
            AimAtCell("AttackTurret", "Hex_2_2");
            AimAtCell("DefenseTurret", "Hex_1_1");
            int energy = Gm.playerCurrentEnergy;
            AimAtCell("ProximityMine", "Hex_3_3");
            Assert.Equal(energy - 1, Gm.playerCurrentEnergy);  // its cost paid once
            Assert.Contains("; turrets: attack_turret at Hex_2_2 (3 turns), defense_turret at Hex_1_1 (3 turns); mines at Hex_3_3", output.ToString());
            Play("click Canvas/EndTurnButton");
            Assert.Equal(6 - 2, Unit("starfish").currentArmor);  // the attack turret's missile
            Assert.All(new[] { "sarge", "lancer", "warden" }, s => Assert.Equal(2, Unit(s).currentShield));  // the defense turret's shields
            Assert.Contains("turrets: attack_turret at Hex_2_2 (2 turns)", output.ToString());
        }

        [Fact]
        public void CardsFiredFromAShipsMuzzleHitTheAreaAroundTheAimedCell() {
            BattleWith(new[] { "clustermines", "dirtymissile", "rocketthrust", "thermonuclear", "shockblast" });
            AimAtCell("ClusterMines", "Hex_3_3");  // from the sarge: a mine on the cell and each of its neighbours
            Assert.Contains("mines at Hex_3_3, Hex_2_3, Hex_2_4, Hex_3_2, Hex_3_4, Hex_4_3, Hex_4_4", output.ToString());
            AimAtCell("DirtyMissile", "Hex_2_1");  // a radioactive mist on each
            Play("wait 2");
            Assert.Equal(7, Refs.cellGrid.GetPoisonMist().Count);
            AimAtCell("RocketThrust", "Hex_2_1");
            Assert.Equal(2, Cm.cardsInHand.Count(c => c.getInternalID() == "turretsurge"));
            Play("click Units/lancer(Clone)");
            AimAtCell("ThermoNuclear", "Hex_4_3");  // the starfish beside the centre
            Assert.Equal(6 - 4, Unit("starfish").currentArmor);
            AimAtCell("ShockBlast", "Hex_4_3");
            Assert.Null(Unit("starfish"));
        }

        [Fact]
        public void RecallAttackTeleportsThePayloadShipThatStrikesTheEnemiesBesideIt() {
            BattleWith(new[] { "recallattack", "laserfire", "laserfire", "laserfire", "laserfire" }, new string[0],
                s => { var payload = (JObject)s["shipData"][0].DeepClone(); payload["shipName"] = "payload"; ((JArray)s["shipData"]).Add(payload); });
            Play("click Units/lancer(Clone)");
            AimAtCell("RecallAttack", "Hex_4_2");
            Assert.Equal("Hex_4_2", Unit("payload").Cell.name);
            Assert.Contains("payload at Hex_4_2", output.ToString());
            Assert.Equal(6 - 4, Unit("starfish").currentArmor);  // at Hex_5_2, beside it
        }

        [Fact]
        public void TheHeatBarShowsEachShipsHeat() {
            ToBattle();
            MoveSarge();
            PlayCard("LaserFire", "starfish");
            Assert.Contains("sarge at Hex_2_2 armour 10 shield 0 heat 1 [#---]", output.ToString());
            Assert.Equal(4, Unit("sarge").heatProgressBar.GetComponentsInChildren<HeatPointInfo>().Length);
            EndTurn();  // cooled by 2
            var status = output.ToString().Split('\n').Last(l => l.StartsWith("host: turn 2 (yours)"));
            Assert.Matches(@"sarge at Hex_2_2 armour \d+ shield \d+ heat 0 \[----\]", status);
        }

        [Fact]
        public void ARicochetBouncesTheShotAChargedShipFiresItsChargeMissileAndThePusherLaunchesATurret() {
            // the first wave an elite between two skellies; the sarge with the Recoiler (a ricochet tick), the lancer with the Pusher
            var file = DataFile(data => {
                data["types"]["EncounterManager"]["encounterLevel1Prefabs"] = new JArray("#encounter");
                data["prefabs"]["wave"]["EnemyWave"]["mustSpawnUnitPrefabs"] = new JArray("@EliteAttack", "@SkellyAttack", "@SkellyAttack");
            });
            BattleWith(new[] { "chargeweapons", "shellshot", "laserfire", "laserfire", "laserfire" }, new string[0], s => {
                s["shipData"][0]["artifacts"] = new JArray(new JObject { ["artifcatName"] = "recoiler" });
                s["shipData"][1]["artifacts"] = new JArray(new JObject { ["artifcatName"] = "pusher" });
            }, file);
            MoveSarge();
            PlayCard("ShellShot", "elite");  // 4 damage to its shield, bounced on to the skelly beside it
            Play("wait 3");
            Assert.Contains("elite at Hex_5_3 armour 20 shield 0; skelly at Hex_6_4 armour 2 shield 0", Host.Scenes.Status());
            PlayCard("ChargeWeapons", "lancer");  // 2 charge stacks
            Play("click Units/lancer(Clone)", "click CellGrid/Cells/Hex_2_3");
            PlayCard("LaserFire", "elite");  // the laser's 4 and a charge missile's 2 (its charge hit fires no other), a stack left
            Play("wait 3");
            Assert.Contains("elite at Hex_5_3 armour 14 shield 0;", output.ToString());
            Assert.Equal(1, Unit("lancer").GetComponentInChildren<ChargeTick>().stack);
            PlayCard("LaserFire", "elite");
            PlayCard("LaserFire", "elite");  // the lancer's third attack card
            Assert.Contains("turrets: attack_turret at ", Host.Scenes.Status());
            EndTurn();
            Assert.Equal(2, Gm.turnCounter);
        }
    }
}
