using System;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using PixelCrushers.DialogueSystem;
using Xunit;

namespace Game.Tests {
    // The tutorial driven through the host by input lines: a new player's first game (no saved variables in the Save
    // System's slot) plays it to its end (Host/tutorial-session.txt, the README's lines); a player who has finished it
    // goes without it; the battle's first-time tutorials (a ritual deck, a low hull and the reality anchor) come up.
    public class TutorialTests : GameTests {
        /// <summary>
        /// This is all the host has written since the test began.
        /// </summary>
        string Log => output.ToString();

        [Fact]
        public void ANewPlayersFirstGamePlaysTheTutorialToItsEndAndSavesThatItIsFinished() {
            // a new player: the Save System's slot holds no saved variables
            File.WriteAllText(Path.Combine(dir, "save", "save_1.dat"), "{\"version\":0,\"list\":[{\"key\":\"ds\",\"sceneIndex\":-1,\"data\":\"{}\"}]}");
            host.Start();
            // The session lines run up to "quit", which is left out so the host stays up for the
            // assertions.
            Play(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "tutorial-session.txt")).TakeWhile(l => l != "quit").ToArray());
            Assert.DoesNotContain("host: skipped", Log);  // each step's panel came up in its turn, and its button was there to click
            Assert.Contains("lancer at Hex_1_1", Log);  // step 8 brought the other ships in
            Assert.Equal("WormholeChoices", Scene);
            // The saved variables are JSON held inside a JSON string, so their quotes appear
            // escaped in the file.
            Assert.Contains("\\\"finished_tut\\\":true", File.ReadAllText(Path.Combine(dir, "save", "save_1.dat")));
            Assert.False(Save["tutorial"].Value<bool>("tutorialModeEnabled"));
        }

        [Fact]
        public void APlayerWhoFinishedTheTutorialGoesStraightIntoTheBattle() {
            host.Start();
            ToBattle();
            Play("wait 4");
            Assert.Null(GameHost.Find("Tutorial/CombatTut_1"));  // the first step saw no tutorial and put itself away
            Assert.Equal(5, Refs.cardManager.cardsInHand.Count);
        }

        [Fact]
        public void ARitualDeckAndALowHullBringTheirTutorialsAndTheAnchorRepairsTheShips() {
            host.Start();
            ContinueIn(NavigationManager.SceneEnums.Battle, s => {
                s["ritualCardData"] = new JArray(new JObject { ["name"] = "eldritchblast" });
                // Every ship starts at three armour, so one enemy shot can leave a ship at a
                // quarter of its hull or less.
                foreach (var ship in s["shipData"]) ship["currentArmor"] = 3;
            });
            Play("wait 5");
            Play("click Canvas/Tutorial/Ritual/Panel/NextButton");
            Assert.True(DialogueLua.GetVariable("ritual_tut").asBool);
            EndTurn();  // the enemy's shot leaves a ship at a quarter of its hull or less
            Play("click Canvas/Tutorial/RealityAnchor/Panel/NextButton");
            Assert.True(DialogueLua.GetVariable("reality_tut").asBool);
            Assert.DoesNotContain("host: skipped", Log);
            // Shards and armour are read after the enemy's shot, just before the click.
            int shards = Refs.playerManager.getShardsNum();
            var armour = Refs.cellGrid.GetPlayerShipUnits().Select(u => u.currentArmor).ToList();
            Play("click Canvas/SacrificeShardButton");
            Assert.Equal(shards - 1, Refs.playerManager.getShardsNum());
            // Each ship regains 6 armour, capped at 10: for example, 3 becomes 9 and 7 becomes 10.
            armour = armour.Select(a => Math.Min(10, a + 6)).ToList();
            Assert.Equal(armour, Refs.cellGrid.GetPlayerShipUnits().Select(u => u.currentArmor));
            // once a battle: a second click is refused
            Play("click Canvas/SacrificeShardButton");
            Assert.Equal(shards - 1, Refs.playerManager.getShardsNum());
            Assert.Equal(armour, Refs.cellGrid.GetPlayerShipUnits().Select(u => u.currentArmor));
        }
    }
}
