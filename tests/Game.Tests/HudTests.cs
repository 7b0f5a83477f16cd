/*
 * Drives the started game through the host's input lines and checks what the screen shows by
 * reading the host's last status line, or the whole output where the line sought may not be the
 * last. Each test runs in its own data folder set up by the shared base class, so the counters it
 * reads start from a player who has finished the tutorial. The input lines depend on their order:
 * each assumes the scene, selection and open panels that the lines before it left.
 */
using System.Linq;
using Xunit;

namespace Game.Tests {
    // The run's HUD and panels driven through the host by input lines: the top bar's counters on the map and in battle, the
    // overview with the run's difficulty mod and the deck's factions, the discard pile, the selected ship's details, an enemy's
    // range and the ritual button's disclaimer; the texts of an enemy's and a ship's panels, with their cells' effects.
    public class HudTests : GameTests {
        /// <summary>
        /// Both tests begin at the program's start, so the host is started here, after the base
        /// class has made the data folder and the host.
        /// </summary>
        public HudTests() {
            host.Start();
        }

        [Fact]
        public void TheHudCountsTheRunAndItsPanelsShowTheDeckTheShipsAndTheBoard() {
            // Easy Mode is picked before the run starts so that its difficulty mod shows in the
            // top bar and the overview; the wait lets the act screen give way to the sector map.
            Play("click Canvas/StartButton", "click Canvas/MenuPanel/NewGameButton", "down Canvas/CharacterSelect/Lucid",
                 "click Canvas/CharacterSelect/DifficultyMods/EasyMode", "click Canvas/CharacterSelect/StartRunButton", "wait 12");
            Assert.Contains("; hud: credits 75, dice 3, deck 5, shards 5 [*****], Act 1, Easy Mode, keys 0", Status);
            Play("click Canvas/Hud/OverviewButton", "enter Canvas/Overview/DifficultyMods/difficultyModSlotPrefab(Clone)");
            Assert.Contains("; overview: deck [LaserFire, LaserFire, LaserFire, ShieldsUp, ShieldsUp], ships [sarge 15/15, lancer 15/15, warden 15/15], "
                + "dice [1, 2, 2], factions [Counter Horror], easy, difficulty mods [easy_difficulty_mod]; Easy Mode: Ships may be repaired fully", Status);
            Pick("Canvas/Sectors/Anchor1/sectorParametersViewPrefab(Clone)/containerSelect");  // the map waits while the overview is open
            Play("action cancelAction");
            // Cancelling closes the overview; shards still at 5 show that the sector picked while
            // it was open was not entered.
            Assert.DoesNotContain("overview", Status);
            Assert.Contains("shards 5 [*****]", Status);
            Pick("Canvas/Sectors/Anchor1/sectorParametersViewPrefab(Clone)/containerSelect");
            Play("wait 7");
            // Entering the sector costs one shard, so the count goes from 5 to 4.
            Assert.Contains("; hud: credits 75, dice 3, deck 5, shards 4 [****], Act 1, Easy Mode, keys 0; details of sarge: armour 15/15, shield 0/6, moves 3, heat 0/4; "
                + "ritual button: no ritual cards yet", Status);
            MoveSarge();
            // Moving the sarge to Hex_2_2 used two of its three moves, leaving 1.
            Assert.Contains("; details of sarge: armour 15/15, shield 0/6, moves 1, heat 0/4", Status);
            Play("action infoPanelAction");
            Assert.Contains("; overview: deck [LaserFire, LaserFire, LaserFire, ShieldsUp, ShieldsUp]", Status);
            PlayCard("LaserFire", "starfish");  // the cards wait while the overview is open
            Assert.Contains("energy 5", Status);
            Play("action cancelAction");
            // With the overview closed the card is played, so the discard pile then lists a single
            // LaserFire.
            PlayCard("LaserFire", "starfish");
            Play("action discardViewAction");
            Assert.Contains("; discard pile: [LaserFire]", Status);
            Play("click Canvas/DiscardView/CloseButton");
            EndTurn();
            Play("enter Units/starfish(Clone)");
            // Hovering the starfish after the enemies' turn shows its range; only the start of its
            // list of hit cells is matched.
            Assert.Contains("; range of starfish: moves to [Hex_4_3, Hex_4_4, Hex_5_2, Hex_5_3], hits [Hex_2_2, ", Status);
            Assert.Contains("stats: range 2, moves 2, ships in reach [sarge]", Status);
            Play("exit Units/starfish(Clone)");
            PlayCard("LaserFire", "starfish");
            Play("wait 10", "click Canvas/WinUI/Rewards/Buttons/rewardScreenButtonPrefab(Clone)", "wait 1", "wait 1", "wait 1");
            // The reward's credits show as popups on a status line that need not be the last, so
            // the whole output is matched, with any credit count allowed.
            Assert.Matches(@"; hud: credits \d+, dice 3, deck 5, shards 4 \[\*\*\*\*\], Act 1, Easy Mode, keys 0 \(popups \+52\)", output.ToString());
            Play("click Canvas/WinUI/Rewards/SkipButton", "wait 4");
            // Skipping the rest of the rewards leaves the screen: 75 credits plus the 52 from the
            // popups gives 127.
            Assert.Contains("; hud: credits 127, dice 3, deck 5", Status);
        }

        [Fact]
        public void TheWormsPanelTheHermitsClosedShellAShipInStasisOnDebrisAShipInAMistAndAStealthyShipShowTheirTexts() {
            // The first wave is set to a worm and a hermit, and the deck to the five cards the
            // test plays below.
            FirstWaveBattle(new[] { "@WormAbility", "@HermitAbility" }, "laserfire", "chronolock", "fadingstrike", "dirtymissile", "laserfire");
            Play("wait 3", "enter Units/worm(Clone)", "wait 1");
            Assert.Contains("; panel worm: Worm (Strikes a ship in range three times;", Status);
            Play("exit Units/worm(Clone)", "click Units/lancer(Clone)", "click CellGrid/Cells/Hex_3_3");
            PlayCard("LaserFire", "hermit");
            Play("enter Units/hermit(Clone)", "wait 1");
            // The hermit, hit on the human's turn, shows its closed shell as Immune on its panel.
            Assert.Contains("Immune (Its shell is closed: it takes no damage until your turn ends.)", Status);
            // ChronoLock played from the warden, moved onto the asteroid field's debris, holds it in stasis there
            Play("exit Units/hermit(Clone)", "click Units/warden(Clone)", "click CellGrid/Cells/Hex_0_0",
                 "down Hand/ChronoLock(Clone)", "enter Units/worm(Clone)", "action playCardAction", "exit Units/worm(Clone)",
                 "enter Units/warden(Clone)", "action playCardAction", "exit Units/warden(Clone)", "enter Units/warden(Clone)", "wait 1");
            // Hovering the warden again after ChronoLock refreshes its panel, which now shows the
            // stasis counter.
            Assert.Contains("in stasis (counter 3)", Status);
            Assert.Contains("; panel warden: Warden (A starter ship with a larger shield (6): plays your cards and takes on their heat.), Stasis (Held with 1 armour: it cannot act", Status);
            Assert.Contains("Debris Cover 1 (Takes 1 less damage from each attack (not from radiation, collisions, eldritch, environmental or madness damage).), "
                + "Debris (A unit on it has Debris Cover; moving off takes the cover away.)", Status);
            // DirtyMissile fired from the lancer: the sarge in its radioactive mist
            Play("exit Units/warden(Clone)", "click Units/lancer(Clone)", "down Hand/DirtyMissile(Clone)", "enter CellGrid/Cells/Hex_1_2", "action playCardAction",
                 "exit CellGrid/Cells/Hex_1_2", "wait 2", "enter Units/sarge(Clone)", "wait 1");
            Assert.Contains("; panel sarge: Sarge (A starter ship: plays your cards and takes on their heat.), Radioactive 2 (Takes as much damage as the stacks each turn. "
                + "One stack goes each turn.), Radioactive Mist (A unit that enters it, and each unit in it as your turn ends, gets 2 Radioactive stacks.", Status);
            // The output so far is checked for any exception text, before FadingStrike is played.
            Assert.DoesNotContain("Exception", output.ToString());
            // FadingStrike fired from the lancer takes it into stealth
            Play("exit Units/sarge(Clone)");
            PlayCard("FadingStrike", "worm");
            Play("wait 2", "enter Units/lancer(Clone)", "wait 1");
            Assert.Contains("Stealth (The enemies cannot aim at or hit it", Status);
        }
    }
}
