using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using PixelCrushers.DialogueSystem;
using TbsFramework.Units;
using Xunit;

namespace Game.Tests {
    // The ships' stasis field with its battle mod, the Ionic Storm arena's mod and storm, the civilian ship arena's die lost,
    // the Severed's act 4 boss battle's end, the mists' triggers and ChronoLock, through the host from a saved run continued
    // from the menu.
    public class StasisTests : GameTests {
        /// <summary>
        /// Each test starts its own host before continuing a save, so no scene or input is left
        /// over from the test before.
        /// </summary>
        public StasisTests() {
            host.Start();
        }

        public override void Dispose() {
            // DialogueManager is static, so a conversation left open here, such as a tutorial step
            // not clicked through, would still be running in the next test.
            if (DialogueManager.isConversationActive) DialogueManager.StopConversation();
            // the Dialogue System's variables outlive the test: the stasis tutorial and the Severed's act 4 conversations come up
            // again, the Silo and the Severed are not left unlocked
            DialogueLua.SetVariable("stasis_tut", null);
            DialogueLua.SetVariable("silo_unlocked", null);
            DialogueLua.SetVariable("severed_act4_first_encounter", null);
            DialogueLua.SetVariable("severed_act4_defeated", null);
            DialogueLua.SetVariable("severed_unlocked", null);
            base.Dispose();
        }

        /// <summary>
        /// This matches the mod's internal ID ("stasisfield", "ionicstorm"), not its display name.
        /// </summary>
        static bool HasMod(string name) => Refs.battleModManager.battleMods.Any(m => m.getInternalID() == name);
        /// <summary>
        /// This is all the host has written since the test began, so Contains also matches lines
        /// printed several turns earlier.
        /// </summary>
        string Log => output.ToString();

        [Fact]
        public void AShipDestroyedWhileOthersRemainIsHeldInStasisOnceABattle() {
            // the sarge and the lancer with one armour, both brought in reach of the starfish
            ContinueIn(NavigationManager.SceneEnums.WormholeChoices, save => {
                // The first two saved ships are the sarge and the lancer that the clicks below
                // move.
                save["shipData"][0]["currentArmor"] = 1;
                save["shipData"][1]["currentArmor"] = 1;
            });
            Play("wait 2");
            PickSector(WarmholeManager.MapPointType.Normal);
            Play("wait 7", "click Units/sarge(Clone)", "click CellGrid/Cells/Hex_2_2", "click Units/lancer(Clone)", "click CellGrid/Cells/Hex_2_3");
            // The field is in place before any ship falls.
            Assert.True(HasMod("stasisfield"));
            Unit exited = null;
            // The handler is hooked before the turn ends; exited stays null until the event fires.
            Refs.gameManager.OnShipExitStasis += (s, e) => exited = (Unit)s;
            Play("click Canvas/EndTurnButton", "wait 3");
            var sarge = Unit("sarge");
            Assert.True(sarge.statisFieldEnabled);
            // A ship enters stasis with its counter at 3, and the counter falls by one each turn.
            Assert.Contains("sarge at Hex_2_2 armour 1 shield 0 heat 0 [----], in stasis (counter 3)", Log);
            // The mod goes once it has held a ship, which makes the field once a battle.
            Assert.False(HasMod("stasisfield"));
            // the stasis tutorial's step, the first time
            Assert.Equal("Tutorial/Stasis", DialogueManager.lastConversationEnded);
            Play("click Canvas/Tutorial/Stasis/Panel/NextButton");
            Assert.True(DialogueLua.GetVariable("stasis_tut").asBool);
            // the field is used: the lancer destroyed next dies, the enemies do not aim at the sarge while its counter counts down
            EndTurn();
            Assert.Null(Unit("lancer"));
            Assert.Contains("in stasis (counter 2)", Log);
            Play("click Canvas/EndTurnButton", "wait 3");
            Assert.Contains("in stasis (counter 1)", Log);
            // At counter 1 the ship has still not come out.
            Assert.Null(exited);
            // shielded, it comes back as the turn ends and holds against the starfish
            PlayCard("ShieldsUp", "warden");
            Play("click Canvas/EndTurnButton", "wait 2");
            // Assert.Same checks that the unit that comes back is the same object that went into
            // stasis.
            Assert.Same(sarge, exited);
            Assert.False(sarge.statisFieldEnabled);
            // Status() shows the state now, while Log also holds earlier lines.
            Assert.Contains("sarge at Hex_2_2 armour 1 shield", Host.Scenes.Status());
        }

        [Fact]
        public void AShipInStasisIsNotShotByAnEnemyThatAimedAtItBefore() {
            // a level 2 battle of two squids; the sarge at one armour brought in reach of both: one's shot holds it in stasis
            Environment.SetEnvironmentVariable("HOST_SEED", "3");
            ContinueIn(NavigationManager.SceneEnums.Battle, save => { save["shards"] = 2; save["shipData"][0]["currentArmor"] = 1; });
            Unit sarge = Unit("sarge"), exited = null;
            Refs.gameManager.OnShipExitStasis += (s, e) => exited = (Unit)s;
            Play("wait 2", "click Units/sarge(Clone)", "click CellGrid/Cells/Hex_3_2");
            // The first turn end puts the sarge in stasis at counter 3, and the tutorial step must
            // be clicked through before play goes on.
            EndTurn();
            Play("click Canvas/Tutorial/Stasis/Panel/NextButton");
            EndTurn();
            // Two more turn ends bring the counter to 1.
            EndTurn();
            Assert.Contains("sarge at Hex_3_2 armour 1 shield 0 heat 0 [----], in stasis (counter 1)", Log);
            Play("wait 3");  // the hand dealt
            EndTurn();
            // The sarge comes out of stasis and is not shot, though an enemy had aimed at it
            // before it went in.
            Assert.Same(sarge, exited);
        }

        [Fact]
        public void TheIonicStormArenaAddsItsModAndStrikesTheShieldsEachTurn() {
            Environment.SetEnvironmentVariable("HOST_SEED", "6");  // the arena that the battle picks
            ContinueIn(NavigationManager.SceneEnums.WormholeChoices, NextBattleInAnArena);
            Play("wait 2");
            PickSector(WarmholeManager.MapPointType.Normal);
            Play("wait 7");
            Assert.IsType<IonicStormArena>(Refs.encounterManager.currentArena);
            Assert.Equal("Ionic Storm detected in this sector.", DialogueManager.lastAlert);
            // This is the whole mod list in order: the Ionic Storm mod is added after the stasis
            // field.
            Assert.Contains("mods [perseverance_sarge, stasisfield, ionicstorm]", Log);
            // the storm strikes the shields as each turn ends: the warden's 3 shield, 2 regenerated, 1 struck
            PlayCard("ShieldsUp", "sarge");
            EndTurn();
            Assert.Equal(3 + 2 - 1, Unit("warden").currentShield);
        }

        [Fact]
        public void TheCivilianShipDestroyedWhileDiceAreHeldTakesADie() {
            // the civilian ship arena of an act 2 battle after the fourth, its ship at one armour: the enemies' first turn destroys it
            Environment.SetEnvironmentVariable("HOST_SEED", "9");
            // DataFile edits the game data the host loads, so every civilian ship starts with one
            // armour.
            var file = DataFile(data => data["prefabs"]["civilianship"]["BaseUnit"]["currentArmor"] = 1);
            ContinueIn(NavigationManager.SceneEnums.WormholeChoices, NextBattleInAnArena, dataFile: file);
            Play("wait 2");
            PickSector(WarmholeManager.MapPointType.Normal);
            Play("wait 7");
            Assert.IsType<CivilianShipArena>(Refs.encounterManager.currentArena);
            var civilian = UnityEngine.Object.FindObjectOfType<CivilianShip>();
            // The battle starts with three dice.
            Assert.Equal(3, Refs.diceManager.dices.Count);
            EndTurn();
            // A destroyed Unity object compares equal to null through Unity's == overload while
            // the reference itself is still set, so Assert.Null would not see it.
            Assert.True(civilian == null);
            Assert.Equal(2, Refs.diceManager.dices.Count);
            Assert.Contains("hud: credits 75, dice 2,", Host.Scenes.Status());
            // The die is lost during the enemies' first turn, before the player's second turn.
            Assert.Equal(2, Refs.gameManager.turnCounter);
        }

        [Fact]
        public void TheSeveredsAct4BossBattleEndsWithThePayloadsCriticalChargeAndTheWin() {
            // the Severed's run (its payload ship in the fleet) in its act 4 boss battle, one turn left to survive
            var file = DataFile(data => data["prefabs"]["boss_bigboss2"]["Act4EncounterScript2"]["numOfTurnsToEnd"] = 1);
            ContinueIn(NavigationManager.SceneEnums.Battle, save => {
                save["act"] = 4;
                save["characterType"] = (int)PlayerManager.CharacterType.Severed;
                save["character"] = "severed";
                save["bossForAct"] = (int)BossSelectionManager.Boss.BigBoss2;
                save["sectorData"] = new JObject { ["mapPointType"] = (int)WarmholeManager.MapPointType.Boss };
                // DeepClone is needed because renaming the entry without it would also rename the
                // first ship's entry.
                var payload = (JObject)save["shipData"][0].DeepClone();
                payload["shipName"] = "payload";
                ((JArray)save["shipData"]).Add(payload);
            }, dataFile: file);
            Play("wait 6", "wait 6");
            Assert.IsType<Act4EncounterScript2>(Refs.encounterManager.currentEncounter);
            Assert.Equal("final_boss_severed_defeated", DialogueManager.lastConversationEnded);
            Assert.True(Refs.gameManager.proceedButton.activeSelf);
        }

        // A battle of a saved run continued from the menu, with the given deck (the whole of it in the hand).
        void BattleWith(params string[] deck) {
            // Every card is unupgraded with value 0.
            ContinueIn(NavigationManager.SceneEnums.Battle, save => save["cardData"] = new JArray(deck.Select(n => new JObject { ["name"] = n, ["upgraded"] = false, ["value"] = 0 })));
            Play("wait 2");
        }

        [Fact]
        public void AUnitInAMistGetsItsTickAsTheTurnEndsUntilItLeavesAndChronoLockHoldsItsShipInStasis() {
            BattleWith("dirtymissile", "chronolock", "laserfire", "laserfire", "laserfire");
            // fired from the sarge: a radioactive mist on the cell and each of its neighbours, where the three ships stand
            Play("down Hand/DirtyMissile(Clone)", "enter CellGrid/Cells/Hex_1_1", "action playCardAction", "exit CellGrid/Cells/Hex_1_1");
            Assert.All(new[] { "sarge", "lancer", "warden" }, s => Assert.Equal(2, Unit(s).GetComponentInChildren<RadioactiveTick>().stack));
            Play("click Units/lancer(Clone)", "click CellGrid/Cells/Hex_1_3");  // out of the mist
            // ChronoLock, played from a ship (not from an enemy): the ship held in stasis, each enemy struck
            Play("down Hand/ChronoLock(Clone)", "enter Units/starfish(Clone)", "action playCardAction");
            // ChronoLock aimed at the starfish is refused and stays in the hand, so four cards
            // remain after the missile.
            Assert.Equal(4, Refs.cardManager.cardsInHand.Count);
            Play("exit Units/starfish(Clone)", "enter Units/warden(Clone)", "action playCardAction", "exit Units/warden(Clone)");
            Assert.Contains("warden at Hex_0_1 armour 10 shield 0 heat 1 [#---], in stasis (counter 3)", Log);
            Assert.Equal(6 - 4, Unit("starfish").currentArmor);
            Assert.True(HasMod("stasisfield"));  // still there for a ship destroyed
            EndTurn();
            // The sarge stays in the mist and gains 2 more as the turn ends (2 + 2).
            Assert.Equal(4, Unit("sarge").GetComponentInChildren<RadioactiveTick>().stack);
            // The lancer left the mist before the turn ended, so its stack stays at 2.
            Assert.Equal(2, Unit("lancer").GetComponentInChildren<RadioactiveTick>().stack);
            // the mists end as the next turn ends and go: the lancer moved back onto its cell gets no stack
            EndTurn();
            Assert.Empty(Refs.cellGrid.GetPoisonMist());
            Play("click Units/lancer(Clone)", "click CellGrid/Cells/Hex_1_2");
            // The lancer's stack falls from 2 to 1, and no mist adds to it.
            Assert.Equal(1, Unit("lancer").GetComponentInChildren<RadioactiveTick>().stack);
        }
    }
}
