using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
    // The main loop driven through the host as the program runs it: its builders, the game's classes, input lines.
    public class MainLoopTests : IDisposable {
        readonly string dir = Path.Combine(Path.GetTempPath(), "hexdeck-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter output = new StringWriter();
        readonly GameHost host;

        public MainLoopTests() {
            Engine.Reset();
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
            host = new GameHost(output);
            host.Start();
        }

        public void Dispose() {
            Engine.Reset();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        void Play(params string[] lines) { foreach (var l in lines) Assert.True(host.Execute(l)); }

        void StartRun() => Play("click Canvas/StartButton", "click Canvas/MenuPanel/NewGameButton",
                                "down Canvas/CharacterSelect/Lucid", "click Canvas/CharacterSelect/StartRunButton");

        [Fact]
        public void TheFirstSceneKeepsThePersistentManagersAndLeadsToTheMainMenu() {
            Assert.Equal("StartScreen", Scene);
            Assert.NotNull(NavigationManager.instance);
            Assert.NotNull(DataPersistenceManager.instance);
            Play("click Canvas/StartButton");
            Assert.Equal("MenuScreen", Scene);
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
            var save = File.ReadAllText(Path.Combine(dir, "0", "data.game"));
            Assert.Contains("laserfire", save);
            Assert.Contains("shieldsup", save);
            Assert.Contains("\"sarge\"", save);
            Assert.Equal(5, ReferenceManager.instance.cardManager.deck.Count);
        }

        [Fact]
        public void TheActScreenFliesOnToTheSectorMap() {
            StartRun();
            Play("wait 12");
            Assert.Equal("WormholeChoices", Scene);
            Assert.NotNull(ReferenceManager.instance.wormholeManager);
        }

        [Fact]
        public void UnreadableLinesAreReportedAndSkipped() {
            Assert.True(host.Execute("fly away"));
            Assert.True(host.Execute("click No/Such/Object"));
            Assert.Contains("skipped 'fly away'", output.ToString());
            Assert.False(host.Execute("quit"));
        }
    }
}
