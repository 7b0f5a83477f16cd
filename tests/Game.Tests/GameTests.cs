using System;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests {
    // What the tests of the game share: a fresh engine, a data folder of their own (a player who has finished the tutorial:
    // the Save System's saved variables, as the README's start), the host (not started yet) and its output.
    public abstract class GameTests : IDisposable {
        /// <summary>
        /// A folder of its own per test, under a fresh name, so tests running side by side or one
        /// after another never read each other's saves.
        /// </summary>
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "hexdeck-" + Guid.NewGuid().ToString("N"));
        protected readonly StringWriter output = new StringWriter();
        protected GameHost host;

        protected GameTests() {
            // The engine is reset before anything else so no scene or object left by an earlier
            // test reaches the new host.
            Engine.Reset();
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
            Directory.CreateDirectory(Path.Combine(dir, "save"));
            // The host is built only after the data folder holds the tutorial-finished save, so
            // the menu it reaches already knows the tutorial is done.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "tutorial-finished", "save", "save_1.dat"), Path.Combine(dir, "save", "save_1.dat"));
            // Cleared so a seed set elsewhere in the process does not carry into this test.
            Environment.SetEnvironmentVariable("HOST_SEED", null);
            host = new GameHost(output);
        }

        public virtual void Dispose() {
            Engine.Reset();
            // Only an IOException, such as a file still held open, is swallowed; the test's result
            // must not depend on the clean-up.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        protected static string Scene => SceneManager.GetActiveScene().name;
        protected static ReferenceManager Refs => ReferenceManager.instance;
        // the host's last status line (what the screen shows)
        protected string Status => output.ToString().Split('\n').Last(l => l.StartsWith("host: "));

        /// <summary>
        /// The line is the assertion's message, so a failing step is named in the report.
        /// </summary>
        protected void Play(params string[] lines) { foreach (var l in lines) Assert.True(host.Execute(l), l); }

        // The Save System's saved variables of a player who has finished the tutorial, with more (e.g. "\"silo_unlocked\":true").
        protected void SavedVariables(string more) => File.WriteAllText(Path.Combine(dir, "save", "save_1.dat"),
            "{\"version\":0,\"list\":[{\"key\":\"ds\",\"sceneIndex\":-1,\"data\":\"{\\\"finished_tut\\\":true," + more.Replace("\"", "\\\"") + "}\"}]}");

        protected string SavePath => Path.Combine(dir, "0", "data.game");
        /// <summary>
        /// Read from disk on each use: changes to the returned object reach the run only once
        /// written back to SavePath.
        /// </summary>
        protected JObject Save => JObject.Parse(File.ReadAllText(SavePath));

        // A new run with Lucid, from the program's start (the host started): the act screen, then the sector map.
        protected void StartRun() => Play("click Canvas/StartButton", "click Canvas/MenuPanel/NewGameButton",
                                          "down Canvas/CharacterSelect/Lucid", "click Canvas/CharacterSelect/StartRunButton");
        /// <summary>
        /// Twelve waits carry the run from the act screen to the sector map.
        /// </summary>
        protected void ToMap() { StartRun(); Play("wait 12"); }

        protected void Pick(string path) => Play("enter " + path, "click " + path);

        // The map's first sector of that type that leads straight to its scene (no random encounter before or after).
        protected void PickSector(WarmholeManager.MapPointType type) {
            // Ordered by the anchor's name so the same sector is picked on every run; First throws
            // if the map has no such sector.
            var view = UnityEngine.Object.FindObjectsOfType<SectorParametersView>()
                .Where(v => v.sectorData.mapPointType == type && !v.sectorData.preRandomEncounter && !v.sectorData.postRandomEncounter)
                .OrderBy(v => v.transform.parent.name).First();
            Pick("Canvas/Sectors/" + view.transform.parent.name + "/" + view.name + "/containerSelect");
        }

        // The map's first encounter that leads straight to a battle (and back to the map after it).
        protected void ToBattle() {
            ToMap();
            PickSector(WarmholeManager.MapPointType.Normal);
            // Seven waits take the sector's transition into the battle scene.
            Play("wait 7");
            Assert.Equal("Battle", Scene);
        }

        /// <summary>
        /// Null when the unit is not on the board, e.g. once it is destroyed.
        /// </summary>
        protected static BaseUnit Unit(string name) => GameHost.Find("Units/" + name + "(Clone)")?.GetComponent<BaseUnit>();
        protected void MoveSarge() => Play("click Units/sarge(Clone)", "click CellGrid/Cells/Hex_2_2");
        protected void PlayCard(string card, string target) =>
            Play($"down Hand/{card}(Clone)", $"enter Units/{target}(Clone)", "action playCardAction", $"exit Units/{target}(Clone)");
        protected void EndTurn() => Play("click Canvas/EndTurnButton", "wait 10");

        // The first battle won.
        protected void Win() {
            ToBattle();
            WinBattle();
        }

        // The battle won: the starfish fired on twice, the rewards screen shown.
        protected void WinBattle() {
            MoveSarge();
            PlayCard("LaserFire", "starfish");
            EndTurn();
            PlayCard("LaserFire", "starfish");
            Play("wait 10");
        }

        // The run (with what its start won, if given) saved on the map; continued with its last ship at one armour (no stasis
        // field to hold it), brought in reach of the enemy: the enemy's turn ends the run, the defeat screen's button leads to
        // the run's unlocks.
        protected void LoseTheRun(Action start = null) {
            ContinueIn(NavigationManager.SceneEnums.WormholeChoices, save => {
                // Only the first ship is kept, so its loss alone ends the run.
                save["shipData"] = new JArray(save["shipData"][0]);
                save["shipData"][0]["currentArmor"] = 1;
                DisableStasis(save);
            }, start);
            Play("wait 2");
            PickSector(WarmholeManager.MapPointType.Normal);
            // Hex_3_2 puts the sarge in the starfish's reach for the enemy turn.
            Play("wait 7", "click Units/sarge(Clone)", "click CellGrid/Cells/Hex_3_2");
            EndTurn();
            Assert.True(Refs.gameManager.defeateScreen.activeSelf);
            Play("click Canvas/DefeatScreen/ReturnButton", "wait 2");
            Assert.Equal("RunUnlocks", Scene);
        }

        // The program started again on the same data folder (with another data file, if given).
        protected void Restart(string dataFile = null) {
            // The old host's scenes and objects go before the new host starts on the same folder;
            // the same writer keeps Status reading across both.
            Engine.Reset();
            host = new GameHost(output, dataFile);
            host.Start();
        }

        // A new run saved on the map (or where the given start leaves it); its saved data changed (e.g. the scene it
        // stopped in); then the program started again (with another data file, if given) and the run continued from the menu.
        protected void ContinueIn(NavigationManager.SceneEnums scene, Action<JObject> change = null, Action start = null, string dataFile = null) {
            (start ?? ToMap)();
            var save = Save;
            // Saved as the enum's number, which is how the menu's Continue finds the scene to
            // load.
            save["lastScene"] = (int)scene;
            change?.Invoke(save);
            // Written back before the restart, since the new host reads the run from disk.
            File.WriteAllText(SavePath, save.ToString());
            Restart(dataFile);
            Play("click Canvas/StartButton", "click Canvas/MenuPanel/ContinueButton", "wait 2");
            Assert.Equal(scene.ToString(), Scene);
        }

        // A data file of the test's own: the host's, changed (e.g. the only random encounter drawn, the first wave's enemies).
        protected string DataFile(Action<JObject> change) {
            // The host's own file is only read; the changed copy lives in the test's folder and is
            // deleted with it.
            var data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "prefabs.json")));
            change(data);
            var file = Path.Combine(dir, "prefabs.json");
            File.WriteAllText(file, data.ToString());
            return file;
        }

        // A saved run continued into its battle, on a data file whose level 1 encounter's first wave brings the given enemies
        // ("@Class"), with a deck of the given cards.
        protected void FirstWaveBattle(string[] enemies, params string[] deck) {
            var file = DataFile(data => {
                // The single entry leaves the level 1 encounter no other draw.
                data["types"]["EncounterManager"]["encounterLevel1Prefabs"] = new JArray("#encounter");
                data["prefabs"]["wave"]["EnemyWave"]["mustSpawnUnitPrefabs"] = new JArray(enemies);
            });
            ContinueIn(NavigationManager.SceneEnums.Battle, s => s["cardData"] = new JArray(deck.Select(n => new JObject { ["name"] = n })), dataFile: file);
        }

        // A saved run's data set for an act 2 battle after the fourth that picks an arena: its encounter stream one draw
        // further on than the map left it.
        protected static void NextBattleInAnArena(JObject save) {
            save["act"] = 2;
            save["numOfCombat"] = 4;
            save["shards"] = 2;
            DrawsOn(save, "encRandom", 1);
        }

        // A saved run's random stream (e.g. "artifactsRandom") the given number of draws further on. The artifact stream 20
        // draws on: the first artifact drawn is the radiant shield.
        protected static void DrawsOn(JObject save, string stream, int draws) {
            // Zero draws write the stream back unchanged.
            var random = RandomManager.Deserialize((string)save[stream], null);
            for (int i = 0; i < draws; i++) random.Next();
            save[stream] = RandomManager.Serialize(random);
        }

        // The difficulty mod StasisDisabled in a saved run's data: a ship destroyed is not held in the stasis field, it dies.
        protected static void DisableStasis(JObject save) => save["difficultyMods"] = new JArray(new JObject { ["name"] = "stasisdisableddifficultymodifier" });
    }
}
