/*
 * Tests of the main menu and the screens it opens. Each test drives the host with input lines
 * through Play: clicks and presses by hierarchy path, gamepad or console actions, and waits. It
 * then checks the objects found by path, the Dialogue System's Lua variables, the host's output
 * text and the saved JSON. ToMenu and ToSelection start the host and chain the clicks that reach
 * the menu and then the character selection. Dispose clears the static dialogue state that a test
 * may leave behind.
 */
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
    // The main menu's own screens, driven through the host by input lines from the program's start.
    public class MenuTests : GameTests {
        /// <summary>
        /// DialogueManager and DialogueLua are static, so an active conversation or an unlock_all
        /// value would otherwise carry into the next test; both are cleared before the base class
        /// tears down.
        /// </summary>
        public override void Dispose() {
            if (DialogueManager.isConversationActive) DialogueManager.StopConversation();
            DialogueLua.SetVariable("unlock_all", null);
            base.Dispose();
        }

        /// <summary>
        /// The null-conditional returns null when no object sits at the path, so a caller that
        /// reads a member of the result (such as isOn) throws there instead.
        /// </summary>
        static T Find<T>(string path) where T : Component => GameHost.Find(path)?.GetComponent<T>();
        static bool Shown(string path) => GameHost.Find(path) != null;

        /// <summary>
        /// Both helpers call host.Start, so they must be the first thing a test does; tests that
        /// need a saved run first start the host themselves.
        /// </summary>
        void ToMenu() { host.Start(); Play("click Canvas/StartButton"); }
        void ToSelection() { ToMenu(); Play("click Canvas/MenuPanel/NewGameButton"); }

        [Fact]
        public void ARunInProgressIsAbandonedAndTheMenuOffersNewGameAgain() {
            host.Start();
            // The run reached on the map leaves a save with a game in progress, which after
            // Restart makes the menu offer Abandon and Continue.
            ToMap();
            Restart();
            // Cancel on the abandon panel must leave the run intact, shown by Continue still being
            // offered.
            Play("click Canvas/StartButton", "click Canvas/MenuPanel/AbandonButton", "click Canvas/AbandonPanel/CancelButton");
            Assert.True(Shown("Canvas/MenuPanel/ContinueButton"));
            // Confirm closes the panel, drops Continue and writes gameInProgress false into the
            // save.
            Play("click Canvas/MenuPanel/AbandonButton", "click Canvas/AbandonPanel/ConfirmButton");
            Assert.False(Shown("Canvas/AbandonPanel"));
            Assert.False(Shown("Canvas/MenuPanel/ContinueButton"));
            Assert.False((bool)Save["gameInProgress"]);
            // the new run has its own ships only
            Play("click Canvas/MenuPanel/NewGameButton", "click Canvas/CharacterSelect/StartRunButton");
            // With no character chosen, the run starts with exactly these three ships in this
            // order, so no ship from the abandoned run survives.
            Assert.Equal(new[] { "sarge", "lancer", "warden" }, Save["shipData"].Select(s => (string)s["shipName"]));
        }

        [Fact]
        public void UnlockAllSwitchedWithARunInProgressAsksCancelKeepsTheRunConfirmAbandonsIt() {
            // no run in progress: it switches without asking
            ToMenu();
            // With no run in progress, one click sets unlock_all at once and no abandon panel
            // opens.
            Play("click Canvas/MenuPanel/SettingsButton", "click Canvas/Settings/UnlockAll");
            Assert.True(DialogueLua.GetVariable("unlock_all").asBool);
            Assert.False(Shown("Canvas/Settings/UnlockAllAbandon/Panel"));
            // Switching it back off before starting a run sets up the case where switching it on
            // must ask.
            Play("click Canvas/Settings/UnlockAll", "click Canvas/Settings/ExitButton");
            StartRun();
            Restart();
            Play("click Canvas/StartButton", "click Canvas/MenuPanel/SettingsButton", "click Canvas/Settings/UnlockAll");
            // The host writes the prompt and its two choices to its output, which is read as text
            // here.
            Assert.Contains("host: settings: unlock all on; asks: abandon the run in progress? (Confirm, Cancel)", output.ToString());
            // Cancel must undo both the Lua variable and the toggle's visual state, and the save
            // keeps its run.
            Play("click Canvas/Settings/UnlockAllAbandon/Panel/CancelButton");
            Assert.False(DialogueLua.GetVariable("unlock_all").asBool);
            Assert.False(Find<Toggle>("Canvas/Settings/UnlockAll").isOn);
            Assert.True((bool)Save["gameInProgress"]);
            // Confirm applies unlock_all, clears gameInProgress, and leaving the settings returns
            // to a menu offering New Game.
            Play("click Canvas/Settings/UnlockAll", "click Canvas/Settings/UnlockAllAbandon/Panel/ConfirmButton", "click Canvas/Settings/ExitButton");
            Assert.True(DialogueLua.GetVariable("unlock_all").asBool);
            Assert.False((bool)Save["gameInProgress"]);
            Assert.True(Shown("Canvas/MenuPanel/NewGameButton"));
        }

        [Fact]
        public void ASettingIsChangedTakesEffectAndIsKeptAfterARestart() {
            ToMenu();
            var title = Find<TMPro.TextMeshProUGUI>("Canvas/MenuPanel/Title");
            // The fallback font is captured before the switch so that Assert.Same can check that
            // the title's font is that very object afterwards.
            var fallback = title.font.fallbackFontAssetTable[0];
            Play("click Canvas/MenuPanel/SettingsButton", "click Canvas/Settings/Language",
                 "click Canvas/Settings/Language/Dropdown List/Item 1: Chinese (Simplified) (zh-Hans)");
            Assert.Equal("zh-Hans", LocalizationSettings.SelectedLocale.Identifier.Code);
            // the title takes its font's fallback, and the pixel font is no longer offered
            Assert.Same(fallback, title.font);
            Assert.False(Find<Toggle>("Canvas/Settings/ReadableFont").interactable);
            // Switching the CRT setting off disables the Volume component on the Global Volume
            // object.
            Play("click Canvas/Settings/Crt");
            Assert.False(Find<Volume>("Global Volume").enabled);
            // fast animations run the settings' animator a fifth faster, and at its own speed again once off
            var animator = Find<Animator>("Canvas/Settings");
            Play("click Canvas/Settings/FastAnimations");
            Assert.Equal(1.2f, animator.speed);
            Play("click Canvas/Settings/FastAnimations");
            Assert.Equal(1f, animator.speed);
            // This unlock-all switch happens with no run in progress, so it applies without the
            // abandon prompt.
            Play("click Canvas/Settings/UnlockAll", "click Canvas/Settings/ExitButton");
            Assert.True(Shown("Canvas/MenuPanel/NewGameButton"));
            // unlock-all outlasts the next scene's load of the Save System's slot: the codex shows every faction open
            Play("click Canvas/MenuPanel/CodexButton", "wait 1", "click Canvas/BackButton");
            Assert.Contains("VANGUARD 00; EXPEDITIONARIES 00", output.ToString());
            // After Restart, the locale, the CRT setting and unlock-all must all come back from
            // storage, and the CRT choice must be written to playerprefs.json in the test's
            // directory as 0.
            Restart();
            Assert.Equal("zh-Hans", LocalizationSettings.SelectedLocale.Identifier.Code);
            Play("click Canvas/StartButton", "click Canvas/MenuPanel/SettingsButton");
            Assert.False(Find<Volume>("Global Volume").enabled);
            Assert.True(Find<Toggle>("Canvas/Settings/UnlockAll").isOn);
            Assert.Contains("\"CrtEffect\": 0", File.ReadAllText(Path.Combine(dir, "playerprefs.json")));
        }

        [Theory]
        [InlineData(PlayerManager.CharacterType.Silo, "silo")]
        [InlineData(PlayerManager.CharacterType.Bound, "sarge lancer")]
        [InlineData(PlayerManager.CharacterType.Echo, "sarge lancer warden")]
        [InlineData(PlayerManager.CharacterType.Severed, "sarge lancer warden payload")]
        public void ARunStartsWithACharacterOnceItIsUnlockedALockedOneIsRefused(PlayerManager.CharacterType character, string ships) {
            // A character that stays locked in every case: Silo, or Bound when Silo is the one
            // being unlocked.
            var locked = character == PlayerManager.CharacterType.Silo ? "Bound" : "Silo";
            // For example, Echo gives "echo_unlocked":true as the only saved variable, so only
            // Lucid and Echo can be chosen.
            SavedVariables($"\"{character.ToString().ToLower()}_unlocked\":true");
            ToSelection();
            var cs = Object.FindObjectOfType<CharacterSelectManager>();
            // Pressing a locked button must leave the default Lucid selected.
            Play("down Canvas/CharacterSelect/" + locked);
            Assert.Equal(PlayerManager.CharacterType.Lucid, cs.selectedButton.characterType);
            Play("action selectRightAction");  // the gamepad's cycling through the unlocked ones
            // With just two characters selectable, right goes from Lucid to the unlocked one and
            // left goes back.
            Assert.Equal(character, cs.selectedButton.characterType);
            Play("action selectLeftAction");
            Assert.Equal(PlayerManager.CharacterType.Lucid, cs.selectedButton.characterType);
            Play("down Canvas/CharacterSelect/" + character, "click Canvas/CharacterSelect/StartRunButton");
            Assert.Equal("ActScreen", Scene);
            // The enum's numeric value is what the save stores under characterType.
            Assert.Equal((int)character, (int)Save["characterType"]);
            // The expected names are space-separated; Bound, for example, gives ["sarge",
            // "lancer"], compared in order.
            Assert.Equal(ships.Split(' '), Save["shipData"].Select(s => (string)s["shipName"]));
            Assert.Equal(5, ((JArray)Save["cardData"]).Count);
        }

        [Fact]
        public void ACharactersUnlockedConversationIsReplayedFromTheSelection() {
            // Only the first of Lucid's conversations is unlocked, so Conv2 must be disabled.
            SavedVariables("\"lucid_dialogue_unlock\":1");
            DialogueManager.masterDatabase = new DialogueDatabase();  // none kept from an earlier test's scenes: the menu loads it
            ToSelection();
            Play("click Canvas/CharacterSelect/EchoesButton");
            Assert.False(Shown("Canvas/CharacterSelect"));
            Assert.False(Find<Button>("Canvas/Echoes/Lucid/Conv2").interactable);
            // The Echoes screen stays open after this exit click, because the conversation started
            // by Conv1 is still running.
            Play("click Canvas/Echoes/Lucid/Conv1", "click Canvas/Echoes/ExitButton");
            Assert.Equal("Lucid/1", DialogueManager.lastConversationStarted);
            Assert.Equal("Lucid's log, entry 1.", DialogueManager.currentConversationState.subtitle.formattedText.text);
            Assert.True(Shown("Canvas/Echoes"));
            // Continue ends the one-line conversation, and only then does the exit click return to
            // the character selection.
            Play("click Canvas/DialogueUI/ContinueButton", "click Canvas/Echoes/ExitButton");
            Assert.False(DialogueManager.isConversationActive);
            Assert.True(Shown("Canvas/CharacterSelect"));
        }

        [Fact]
        public void TheInGameMenuPausesTheBattleOpensItsSettingsResumesAndQuitsToTheMenu() {
            host.Start();
            ToBattle();
            Play("action escMenuAction");
            // Opening the in-game menu pauses by setting the time scale to 0.
            Assert.Equal(0, Time.timeScale);
            // Only the last non-empty line of the output is checked, after trailing whitespace is
            // trimmed.
            Assert.EndsWith("; in-game menu: Continue, Settings, Feedback, Quit, game paused", output.ToString().TrimEnd().Split('\n').Last());
            // the settings, closed by their button or by the Esc action
            Play("click Canvas/IngameMenu/SettingsButton");
            Assert.False(Shown("Canvas/IngameMenu"));
            // The settings are closed once by their Exit button and once by Esc, and each time
            // control must return to the in-game menu, not to the battle.
            Play("click Canvas/Settings/ExitButton", "click Canvas/IngameMenu/SettingsButton", "action escMenuAction");
            Assert.False(Shown("Canvas/Settings"));
            Assert.True(Shown("Canvas/IngameMenu"));
            Play("click Canvas/IngameMenu/ContinueButton");
            Assert.Equal(1, Time.timeScale);
            Assert.False(Shown("Canvas/IngameMenu"));
            // Two Esc presses open and then close the menu, so it ends hidden.
            Play("action escMenuAction", "action escMenuAction");
            Assert.False(Shown("Canvas/IngameMenu"));
            // Quitting from a paused game must restore the time scale to 1 on the way back to the
            // menu.
            Play("action escMenuAction", "click Canvas/IngameMenu/QuitButton");
            Assert.Equal("MenuScreen", Scene);
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void ADifficultyModChosenTakesEffectInTheRun() {
            ToSelection();
            // The wait lets the run's first scene load before the difficulty manager and the save
            // are read.
            Play("click Canvas/CharacterSelect/DifficultyMods/EasyMode", "click Canvas/CharacterSelect/StartRunButton", "wait 12");
            Assert.True(Refs.difficultyModManager.isEasyModeEnabled());
            Assert.Equal("easy_difficulty_mod", (string)Save["difficultyMods"][0]["name"]);
            // easy mode's ships have half as much hull again
            Assert.All(Save["shipData"], s => Assert.Equal(15, (int)s["maxArmor"]));
        }

        [Fact]
        public void TheConsolesSaveGameWritesTheSave() {
            host.Start();
            ToMap();
            // The save is deleted first, so gameInProgress can only be true if the console command
            // wrote a new one.
            File.Delete(SavePath);
            Play("console SaveGame");
            Assert.True((bool)Save["gameInProgress"]);
        }

        [Fact]
        public void HoveringTheMenuKeepsTheAbyssAway() {
            ToMenu();
            // The hover restarts the idle count: 50 more waits after it still leave the menu up,
            // while 65 reach the abyss scene.
            Play("wait 50", "enter Canvas/MenuPanel/NewGameButton", "wait 50");
            Assert.Equal("MenuScreen", Scene);
            Play("wait 15");
            Assert.Equal("AbyssChilling", Scene);
        }

        [Fact]
        public void TheCreditsEndByThemselves() {
            ToMenu();
            // The credits are still running after 59 waits and back at the menu after 62.
            Play("click Canvas/MenuPanel/CreditsButton", "wait 59");
            Assert.Equal("Credits", Scene);
            Play("wait 3");
            Assert.Equal("MenuScreen", Scene);
        }
    }
}
