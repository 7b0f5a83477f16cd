/*
 * Plays the game from its start screen through a run by sending the host input lines ("click" or
 * "down" with an object path, "wait" with a count) and checks scenes, the saved run, managers and
 * units. A test first reaches its starting point through helpers such as ToBattle or Win, then
 * checks only what its own step changed. Parallel tests are turned off for the whole assembly
 * because these tests share static state such as manager singletons, Time.timeScale and Dialogue
 * System variables.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using TbsFramework.Units;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
    // The main loop driven through the host as the program runs it: its builders, the game's classes, input lines.
    public class MainLoopTests : GameTests {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test begins with a started host on
        /// the start screen.
        /// </summary>
        public MainLoopTests() {
            host.Start();
        }

        /// <summary>
        /// Returns the first status effect of type T on the unit or its children, or null when it
        /// has none.
        /// </summary>
        static T Tick<T>(Unit u) where T : BaseStatusEffect => u.GetComponentInChildren<T>();

        [Fact]
        public void TheFirstSceneKeepsThePersistentManagersAndLeadsToTheMainMenu() {
            Assert.Equal("StartScreen", Scene);
            Assert.NotNull(NavigationManager.instance);
            Assert.NotNull(DataPersistenceManager.instance);
            Play("click Canvas/StartButton");
            Assert.Equal("MenuScreen", Scene);
            // The NavigationManager found in the menu scene is the same object as the static
            // instance from the start screen, so the scene change kept the start screen's manager.
            Assert.Same(NavigationManager.instance, UnityEngine.Object.FindObjectOfType<NavigationManager>());
            Assert.NotNull(GameHost.Find("Canvas/MenuPanel/NewGameButton"));
        }

        [Fact]
        public void NewGameOpensTheCharacterSelection() {
            Play("click Canvas/StartButton", "click Canvas/MenuPanel/NewGameButton");
            Assert.NotNull(GameHost.Find("Canvas/CharacterSelect/Lucid"));
            Play("down Canvas/CharacterSelect/Lucid");
            Assert.Equal(PlayerManager.CharacterType.Lucid, UnityEngine.Object.FindObjectOfType<CharacterSelectManager>().selectedButton.characterType);
        }

        [Fact]
        public void StartingTheRunSavesTheDeckAndShipsAndShowsTheAct() {
            StartRun();
            Assert.Equal("ActScreen", Scene);
            // Slot "0" holds the run's save. The checks read it as raw text, and the quotes around
            // sarge make the check match the whole JSON string.
            var save = File.ReadAllText(Path.Combine(dir, "0", "data.game"));
            Assert.Contains("laserfire", save);
            Assert.Contains("shieldsup", save);
            Assert.Contains("\"sarge\"", save);
            Assert.Equal(5, Refs.cardManager.deck.Count);
        }

        [Fact]
        public void TheSectorMapShowsItsChoices() {
            ToMap();
            Assert.Equal("WormholeChoices", Scene);
            var views = UnityEngine.Object.FindObjectsOfType<SectorParametersView>();
            Assert.Equal(2, views.Length);
            Assert.All(views, v => Assert.NotEmpty(v.sectorData.factions));
            Assert.Contains("host: sectors: Anchor0 ", output.ToString());
        }

        [Fact]
        public void ChoosingAnEncounterStartsABattleAndDealsTheHand() {
            ToBattle();
            Assert.Equal(5, Refs.cardManager.cardsInHand.Count);
            Assert.Equal(3, Refs.cellGrid.GetPlayerShipUnits().Count);
            // The starfish starts with 6 armor, the value the card test below counts down from.
            Assert.Equal(6, Unit("starfish").currentArmor);
            Assert.Equal(Refs.playerManager.getEnergyLevel(), Refs.gameManager.playerCurrentEnergy);
            Assert.True(Refs.gameManager.battleStarted);
        }

        [Fact]
        public void AShipMovesOnTheGrid() {
            ToBattle();
            var sarge = Unit("sarge");
            var from = sarge.Cell;
            MoveSarge();
            Assert.Equal("Hex_2_2", sarge.Cell.name);
            Assert.True(sarge.Cell.IsTaken);
            Assert.False(from.IsTaken);
        }

        [Fact]
        public void ACardPlayedOnAnEnemyPaysItsEnergyAndHeatAndDealsItsDamage() {
            ToBattle();
            MoveSarge();
            var gm = Refs.gameManager;
            int energy = gm.playerCurrentEnergy, heat = Unit("sarge").currentHeat;
            PlayCard("LaserFire", "starfish");
            // LaserFire costs 1 energy and adds 1 heat to sarge, and its 4 damage takes the
            // starfish from 6 to 2 armor.
            Assert.Equal(energy - 1, gm.playerCurrentEnergy);
            Assert.Equal(heat + 1, Unit("sarge").currentHeat);
            Assert.Equal(6 - 4, Unit("starfish").currentArmor);
            // The played card leaves the hand (5 to 4) and becomes the only card in the discard
            // pile.
            Assert.Equal(4, Refs.cardManager.cardsInHand.Count);
            Assert.Single(Refs.cardManager.discardPile);
        }

        [Fact]
        public void EndOfTurnLetsTheEnemiesActAndDealsANewHand() {
            ToBattle();
            MoveSarge();
            // Sums armor plus shield over all player ships; a strictly smaller sum after the turn
            // shows that the enemy's attack landed.
            int hull = Refs.cellGrid.GetPlayerShipUnits().Sum(s => s.currentArmor + s.currentShield);
            EndTurn();
            // Turn 2 with player 0 current again means the enemies' turn ran and control came back
            // to the player.
            Assert.Equal(2, Refs.gameManager.turnCounter);
            Assert.Equal(0, Refs.cellGrid.CurrentPlayerNumber);
            Assert.True(Refs.cellGrid.GetPlayerShipUnits().Sum(s => s.currentArmor + s.currentShield) < hull);  // the starfish fired
            Assert.Equal(5, Refs.cardManager.cardsInHand.Count);
            Assert.Equal(Refs.playerManager.getEnergyLevel(), Refs.gameManager.playerCurrentEnergy);
        }

        [Fact]
        public void AShieldCardShieldsTheShipsAndItsStatusTickCountsDownAtTheEndOfTurn() {
            ToBattle();
            PlayCard("ShieldsUp", "sarge");
            // ShieldsUp is aimed at sarge, but every player ship gets 3 shield and a regenerate
            // tick with stack 2; ending the turn lowers each stack to 1.
            foreach (var ship in Refs.cellGrid.GetPlayerShipUnits()) {
                Assert.Equal(3, ship.currentShield);
                Assert.Equal(2, Tick<RegenerateShieldTick>(ship).stack);
            }
            EndTurn();
            foreach (var ship in Refs.cellGrid.GetPlayerShipUnits())
                Assert.Equal(1, Tick<RegenerateShieldTick>(ship).stack);
        }

        [Fact]
        public void DestroyingTheLastEnemyWinsTheBattle() {
            Win();
            // Unit returns null for the starfish once it has been destroyed.
            Assert.Null(Unit("starfish"));
            Assert.True(Refs.cellGrid.GameFinished);
            Assert.True(Refs.gameManager.battleIsOver);
            Assert.True(Refs.gameManager.winUI.activeSelf);
            Assert.Contains("host: rewards: credits", output.ToString());
        }

        [Fact]
        public void TheRewardsGiveCreditsAndACardIntoTheDeck() {
            Win();
            int credits = Refs.playerManager.getCredit();
            Play("click Canvas/WinUI/Rewards/Buttons/rewardScreenButtonPrefab(Clone)", "wait 2");  // the coins fly to the counter
            // Only a rise in credits is checked, not the amount.
            Assert.True(Refs.playerManager.getCredit() > credits);
            Play("click Canvas/WinUI/Rewards/Buttons/rewardScreenButtonCenteredPrefab(Clone)");
            // The card reward offers 3 cards. The clicked card is found under Canvas/CardSelect by
            // its object name and joins initialDeck, which grows from 5 to 6.
            var choices = Refs.gameManager.cardSelectUI.GetComponent<CardScreen>().cards;
            Assert.Equal(3, choices.Count);
            Play("click Canvas/CardSelect/" + choices[0].name);
            Assert.Equal(6, Refs.cardManager.initialDeck.Count);
            Assert.Contains(choices[0], Refs.cardManager.initialDeck);
        }

        [Fact]
        public void AfterTheRewardsTheRunGoesBackToTheSectorMap() {
            Win();
            Play("click Canvas/WinUI/Rewards/Buttons/rewardScreenButtonCenteredPrefab(Clone)");
            var chosen = Refs.gameManager.cardSelectUI.GetComponent<CardScreen>().cards[0];
            // The internal ID is read before the clicks so that the save can be searched for it,
            // in quotes, once the run is back on the map.
            string id = chosen.getInternalID();
            Play("click Canvas/CardSelect/" + chosen.name, "click Canvas/WinUI/Rewards/SkipButton", "wait 4");
            Assert.Equal("WormholeChoices", Scene);
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<SectorParametersView>().Length);
            // The deck now holds 6 cards where the run started with 5.
            Assert.Equal(6, Refs.cardManager.deck.Count);
            Assert.Contains("\"" + id + "\"", File.ReadAllText(Path.Combine(dir, "0", "data.game")));
        }

        [Fact]
        public void UnreadableLinesAreReportedAndSkipped() {
            // Execute returns true, so reading goes on, both for an unknown verb and for a path
            // that finds no object; of these lines only quit returns false.
            Assert.True(host.Execute("fly away"));
            Assert.True(host.Execute("click No/Such/Object"));
            Assert.Contains("skipped 'fly away'", output.ToString());
            Assert.False(host.Execute("quit"));
        }
    }
}
