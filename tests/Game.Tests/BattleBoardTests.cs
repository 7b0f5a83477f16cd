using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests {
    // The battle board through the host: selecting a ship, a slowed enemy, the undo button, keyword and info panels.
    public class BattleBoardTests : GameTests {
        public BattleBoardTests() {
            host.Start();
        }

        [Fact]
        public void OneClickOnAnotherShipSelectsItForTheMove() {
            ToBattle();
            Play("click Units/lancer(Clone)", "click CellGrid/Cells/Hex_2_2");
            Assert.Equal("Hex_2_2", Unit("lancer").Cell.name);
            Assert.Same(Unit("lancer"), Refs.shipSelectionManager.currentShip);
        }

        [Fact]
        public void ASlowedEnemyMovesOneCellLess() {
            ContinueIn(NavigationManager.SceneEnums.Battle, s => s["cardData"] = new JArray(Enumerable.Range(0, 5).Select(_ => new JObject { ["name"] = "disruptorlaser" })));
            Play("click Units/sarge(Clone)", "click CellGrid/Cells/Hex_2_2");
            PlayCard("DisruptorLaser", "starfish");
            var starfish = Unit("starfish");
            var from = starfish.Cell;
            EndTurn();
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
            Assert.Equal(sarge.TotalMovementPoints, sarge.MovementPoints);
            Assert.False(Refs.gameManager.undoButton.interactable);
            // a card played after a move takes the undo away
            MoveSarge();
            PlayCard("LaserFire", "starfish");
            Play("click Canvas/UndoButton");
            Assert.Equal("Hex_2_2", sarge.Cell.name);
        }

        [Fact]
        public void PointingAtACardOrAUnitShowsItsPanelWithText() {
            ToBattle();
            Play("enter Hand/LaserFire(Clone)");
            Assert.Contains("; panel LaserFire: Heat (The ship that plays the card takes on its heat", output.ToString());
            Play("exit Hand/LaserFire(Clone)", "enter Units/starfish(Clone)");
            Assert.Contains("; panel starfish: Starfish (Moves toward your ships and fires at one in range.)", output.ToString());
            Play("exit Units/starfish(Clone)");
            Assert.DoesNotContain("; panel", Host.Scenes.Status());
            // not while a card aims
            Play("down Hand/LaserFire(Clone)", "enter Units/starfish(Clone)", "wait 1");
            Assert.DoesNotContain("; panel", Host.Scenes.Status());
        }
    }
}
