/*
 * Each fact starts the host, then drives a battle with scripted input steps passed to the
 * inherited Play, PlayCard, EndTurn and MoveSarge helpers (click, enter, exit, down, action,
 * wait). It asserts on units' cells, the selected ship, the undo button's state and the host's
 * text: Status holds the current scene, and output holds everything written so far.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests {
    // The battle board through the host: selecting a ship, a slowed enemy, the undo button, keyword and info panels (their
    // texts from the data file's string tables).
    public class BattleBoardTests : GameTests {
        /// <summary>
        /// xUnit makes a new instance for each fact, so Start runs once before each test's body.
        /// </summary>
        public BattleBoardTests() {
            host.Start();
        }

        [Fact]
        public void OneClickOnAnotherShipSelectsItForTheMove() {
            ToBattle();
            // The first click selects the lancer and the second moves it onto the cell, so both
            // the cell and the selection are checked.
            Play("click Units/lancer(Clone)", "click CellGrid/Cells/Hex_2_2");
            Assert.Equal("Hex_2_2", Unit("lancer").Cell.name);
            Assert.Same(Unit("lancer"), Refs.shipSelectionManager.currentShip);
        }

        [Fact]
        public void ASlowedEnemyMovesOneCellLess() {
            // The saved run's deck becomes five disruptor lasers before the battle is continued,
            // so the dealt hand surely holds one.
            ContinueIn(NavigationManager.SceneEnums.Battle, s => s["cardData"] = new JArray(Enumerable.Range(0, 5).Select(_ => new JObject { ["name"] = "disruptorlaser" })));
            Play("click Units/sarge(Clone)", "click CellGrid/Cells/Hex_2_2");
            PlayCard("DisruptorLaser", "starfish");
            var starfish = Unit("starfish");
            var from = starfish.Cell;
            EndTurn();
            // For example, with 3 total movement points, the slowed starfish must end 2 cells from
            // where it started.
            Assert.Equal(starfish.TotalMovementPoints - 1, from.GetDistance(starfish.Cell));
        }

        [Fact]
        public void TheUndoButtonPutsAMovedShipBackUntilACardIsPlayed() {
            ToBattle();
            var sarge = Unit("sarge");
            var from = sarge.Cell;
            MoveSarge();
            Assert.True(Refs.gameManager.undoButton.interactable);
            Play("click Canvas/UndoButton");
            Assert.Same(from, sarge.Cell);
            // Undo must give back the spent movement points as well as the cell.
            Assert.Equal(sarge.TotalMovementPoints, sarge.MovementPoints);
            Assert.False(Refs.gameManager.undoButton.interactable);
            // a card played after a move takes the undo away
            MoveSarge();
            PlayCard("LaserFire", "starfish");
            Play("click Canvas/UndoButton");
            // The undo click does nothing now, so the sarge stays where MoveSarge put it.
            Assert.Equal("Hex_2_2", sarge.Cell.name);
        }

        [Fact]
        public void PointingAtACardOrAUnitShowsItsPanelWithText() {
            // the first wave a skelly and a boom ball, the deck with a card that gives the evasion tick
            FirstWaveBattle(new[] { "@SkellyAttack", "@BoomAttackAbility" }, "laserfire", "shieldsup", "evasivemaneuvers", "laserfire", "laserfire");
            Play("wait 3", "enter Hand/LaserFire(Clone)");
            Assert.Contains("; panel LaserFire: Heat (The ship that plays the card takes on its heat", Host.Scenes.Status());
            // Status shows only the current panel, so no other card's shield text may appear while
            // LaserFire is pointed at.
            Assert.DoesNotContain("Shield (", Host.Scenes.Status());
            Play("exit Hand/LaserFire(Clone)", "enter Hand/ShieldsUp(Clone)");
            Assert.Contains("Shield (Takes damage before armour.)", Host.Scenes.Status());
            Play("exit Hand/ShieldsUp(Clone)", "enter Units/skelly(Clone)");
            // Checked in the accumulated output rather than the current status.
            Assert.Contains("; panel skelly: Skelly (Fires its cannons at a ship in range; the ship hit takes 1 heat.)", output.ToString());
            Play("exit Units/skelly(Clone)", "enter Units/boomball(Clone)");
            Assert.Contains("; panel boomball: Boom Ball (Moves up to your ships and blows itself up", output.ToString());
            // Playing EvasiveManeuvers on the warden gives it the evasion tick, and pointing at
            // the warden again shows that tick's text after the ship's own.
            Play("exit Units/boomball(Clone)", "down Hand/EvasiveManeuvers(Clone)", "enter Units/warden(Clone)", "action playCardAction", "exit Units/warden(Clone)",
                 "enter Units/warden(Clone)");
            Assert.Contains("; panel warden: Warden (A starter ship with a larger shield (6): plays your cards and takes on their heat.), Evasion 2 (Takes 2 less damage", output.ToString());
            Play("exit Units/warden(Clone)");
            // With nothing pointed at, no panel is left in the status.
            Assert.DoesNotContain("; panel", Host.Scenes.Status());
            // not while a card aims
            Play("down Hand/LaserFire(Clone)", "enter Units/skelly(Clone)", "wait 1");
            // While LaserFire is held down and aiming, pointing at the skelly for a second still
            // shows no panel.
            Assert.DoesNotContain("; panel", Host.Scenes.Status());
        }
    }
}
