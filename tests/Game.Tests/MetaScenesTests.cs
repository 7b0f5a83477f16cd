/*
 * Tests the scenes around the runs (the boss reveal, the screens after a defeat, the post-run
 * conversation, the codex, credits, abyss, intro and outro) through input lines sent to the host.
 * The constructor starts the host for every test. Tests that need a saved run use
 * ContinueSavedRun, and tests that need Dialogue System variables write them before the menu
 * opens. Dispose stops any conversation left open, because DialogueManager is static and shared
 * with the next test.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    // The screens around the runs, driven through the host by input lines from the program's start (or from a saved run).
    public class MetaScenesTests : GameTests {
        public MetaScenesTests() {
            host.Start();
        }

        public override void Dispose() {
            if (DialogueManager.isConversationActive) DialogueManager.StopConversation();
            base.Dispose();
        }

        static T Find<T>(string path) where T : Component => GameHost.Find(path)?.GetComponent<T>();

        void ToMenu() => Play("click Canvas/StartButton");

        // A run started and left on the sector map; its save changed as given; the program started again and the run continued.
        void ContinueSavedRun(Action<JObject> change) {
            // The save's JSON is changed through change before the run continues on the sector
            // map.
            ContinueIn(NavigationManager.SceneEnums.WormholeChoices, change);
            Play("wait 2");
        }

        [Fact]
        public void TheBossRevealShowsTheActsBossThenItsBattle() {
            ContinueSavedRun(save => { save["shards"] = 0; save["preBossShop"] = true; });
            PickSector(WarmholeManager.MapPointType.Boss);
            // Steps at most 200 times until the scene is BossReveal, so a missing reveal fails the
            // assertion instead of hanging; two more steps follow before the reveal's objects are
            // checked.
            for (int i = 0; i < 200 && Scene != "BossReveal"; i++) host.Step();
            host.Step(); host.Step();
            Assert.Equal("BossReveal", Scene);
            Assert.True(GameHost.Find("RevealAnim").activeSelf);
            // The reveal's title shows the name from the boss selection manager. After 3 wait
            // units the battle starts as a boss encounter with an armoredstarfish unit.
            Assert.Equal(Refs.bossSelectionManager.getBossInfo().name, Find<TMPro.TextMeshPro>("BossTitle").text);
            Play("wait 3");
            Assert.Equal("Battle", Scene);
            Assert.Equal(WarmholeManager.MapPointType.Boss, Refs.gameManager.sectorData.mapPointType);
            Assert.Equal(EncounterManager.EncounterLevel.Boss, Refs.encounterManager.currentEncounterLevel);
            Assert.NotNull(GameHost.Find("Units/armoredstarfish(Clone)"));
        }

        [Fact]
        public void AfterADefeatTheRunUnlocksShowTheRunsScoreAndLevelThenGoOn() {
            LoseTheRun();
            var um = UnityEngine.Object.FindObjectOfType<UnlocksScreenManager>();
            // The defeat screen shows 0 enemies killed and the level as two digits, "00".
            Assert.True(um.SeeRewardsDefeat.activeSelf);
            Assert.Equal("0", um.enemiesKilledText.text);
            Assert.Equal("00", um.levelText.text);
            Play("click Canvas/RewardsDefeat/NextButton", "wait 2");
            Assert.True(um.ReturnToMenu.activeSelf);
            // The account level is still 0 after this defeat.
            Assert.Equal(0, DialogueLua.GetVariable("account_level").asInt);
            Play("click Canvas/ReturnToMenu/NextButton", "wait 2");
            // a character's first runs unlock its next conversation, which comes before the menu
            Assert.Equal(1, DialogueLua.GetVariable("lucid_dialogue_unlock").asInt);
            Assert.Equal("Dialogue", Scene);
        }

        [Fact]
        public void TheDialogueScreenPlaysTheCharactersConversationThenTheMenu() {
            LoseTheRun();
            Play("click Canvas/RewardsDefeat/NextButton", "wait 2", "click Canvas/ReturnToMenu/NextButton", "wait 2");
            // The conversation played is Lucid/1, the one opened by lucid_dialogue_unlock reaching
            // 1 after the defeat; Continue ends it and the menu loads.
            Assert.True(DialogueManager.isConversationActive);
            Assert.Equal("Lucid/1", DialogueManager.lastConversationStarted);
            Assert.Equal("Lucid's log, entry 1.", DialogueManager.currentConversationState.subtitle.formattedText.text);
            Play("click Canvas/DialogueUI/ContinueButton");
            Assert.False(DialogueManager.isConversationActive);
            Assert.Equal("MenuScreen", Scene);
        }

        [Fact]
        public void TheCodexShowsEachFactionItsPagesAndTheRitualCardsThenGoesBack() {
            // DOMINION's saved level 2 shows as 02 in the codex line; the other factions show 00,
            // except EXPEDITIONARIES.
            SavedVariables("\"DOMINION\":2");
            ToMenu();
            Play("click Canvas/MenuPanel/CodexButton", "wait 1");
            Assert.Equal("Codex", Scene);
            Assert.Equal("00", Find<TMPro.TextMeshProUGUI>("Canvas/Level").text);
            // Without severed_act4_defeated, the Outro button cannot be pressed; the outro test
            // below sets that variable and the button becomes pressable.
            Assert.False(Find<UnityEngine.UI.Button>("Canvas/OutroButton").interactable);
            // each faction with its level; the one that waits for an account level is locked (black)
            Assert.Contains("host: codex: COUNTER_HORROR 00; STELLARIUM_UNION 00; ASTRO_MEGACORP 00; CANNON_WARRIORS 00; DOMINION 02; INDUSTRIALS 00; "
                            + "VANGUARD 00; EXPEDITIONARIES locked", output.ToString());
            // The background of EXPEDITIONARIES, locked at account level 0, is black.
            Assert.Equal(Color.black, Find<FactionCodexContainer>("Canvas/CodexMenu/Factions/EXPEDITIONARIES").background.color);
            // a faction's page hides the menu and lists its cards and artifacts, those its level has not unlocked shown locked
            Pick("Canvas/CodexMenu/Factions/CANNON_WARRIORS/containerSelect");
            // The faction page takes the codex menu's place, so the menu's path finds nothing.
            Assert.Null(GameHost.Find("Canvas/CodexMenu"));
            // At account level 0, gatlinggun is listed as locked while its neighbours in the list
            // are not.
            Assert.Matches("host: codex: CANNON_WARRIORS: cards \\[.*engineexhaust, gatlinggun \\(locked\\), gravitationalpull, .*\\], artifacts \\[calibrator, ", output.ToString());
            Play("click Canvas/FactionPage/CloseButton");
            Pick("Canvas/CodexMenu/Factions/VANGUARD/containerSelect");
            // One VANGUARD artifact appears only as "(locked)", without its name.
            Assert.Contains("artifacts [exposedmaneuvers, fuelsiphon, (locked), jammedweapons, kineticstabilizer, shunt]", output.ToString());
            Play("click Canvas/FactionPage/CloseButton", "click Canvas/CodexMenu/RitualButton");
            // The ritual cards are listed as plain names, with no locked markers.
            Assert.Contains("host: codex: ritual cards [blacktome, cleansing, darkpact, deathlesscurse, eldritchblast, riftwhisper, thebinding, "
                            + "theblackstar, thecalling, thedualblades]", output.ToString());
            Play("click Canvas/RitualPage/CloseButton", "click Canvas/BackButton");
            Assert.Equal("MenuScreen", Scene);
        }

        [Fact]
        public void TheCreditsOpenFromTheMenuAndGoBack() {
            ToMenu();
            Play("click Canvas/MenuPanel/CreditsButton");
            Assert.Equal("Credits", Scene);
            Play("click Canvas/SkipButton");
            Assert.Equal("MenuScreen", Scene);
        }

        [Fact]
        public void TheAbyssPlaysMusicWithItsBackgroundsAndGoesBack() {
            ToMenu();
            Play("click Canvas/MenuPanel/AbyssButton");
            Assert.Equal("AbyssChilling", Scene);
            var abyss = UnityEngine.Object.FindObjectOfType<AbyssChillingManager>();
            // The abyss shows the JukeBox's current song as its title and has a background set;
            // Next changes the title.
            var first = JukeBox.instance.currentSong().Name;
            Assert.Equal(first, abyss.songTitle.text);
            Assert.NotNull(abyss.lastBackround);
            Play("click Canvas/NextButton");
            Assert.NotEqual(first, abyss.songTitle.text);
            Play("click Canvas/ExitButton");
            Assert.Equal("MenuScreen", Scene);
        }

        [Fact]
        public void TheIntroPlaysFromTheMenuAndEndsBackThere() {
            ToMenu();
            Play("click Canvas/MenuPanel/IntroButton", "wait 2");
            Assert.Equal("Intro", Scene);
            // The intro sets the IntroSeen preference to 1 while its video plays, and it returns
            // to the menu by itself within 92 more units.
            Assert.True(Find<UnityEngine.Video.VideoPlayer>("Video").isPlaying);
            Assert.Equal(1, PlayerPrefs.GetInt("IntroSeen"));
            Play("wait 92");
            Assert.Equal("MenuScreen", Scene);
        }

        [Fact]
        public void TheOutroPlaysFromTheCodexOnceTheLastBossFellAndGoesBack() {
            // the Dialogue System's saved variables: the Severed's act 4 boss was defeated in an earlier run
            File.WriteAllText(Path.Combine(dir, "save", "save_1.dat"),
                "{\"version\":0,\"sceneName\":\"MenuScreen\",\"list\":[{\"key\":\"ds\",\"sceneIndex\":-1,\"data\":\"{\\\"severed_act4_defeated\\\":1.0}\"}]}");
            ToMenu();
            Play("click Canvas/MenuPanel/CodexButton", "wait 1");
            Assert.True(Find<UnityEngine.UI.Button>("Canvas/OutroButton").interactable);
            Play("click Canvas/OutroButton", "wait 2");
            Assert.Equal("Outro", Scene);
            Assert.True(Find<UnityEngine.Video.VideoPlayer>("Video").isPlaying);
            // Skipping the outro returns to the codex, not to the menu.
            Play("click Canvas/SkipButton");
            Assert.Equal("Codex", Scene);
        }
    }
}
