// The scene builders: one per scene that the code loads by name (NavigationManager.SceneEnums), in build order.
using System;
using System.Collections.Generic;
using System.Linq;
using PixelCrushers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host {
    public static class Scenes {
        static GameHost host;

        public static void Register(GameHost h) {
            host = h;
            var builders = new Dictionary<NavigationManager.SceneEnums, Action<SceneBuilder>> {
                [NavigationManager.SceneEnums.StartScreen] = StartScreen,
                [NavigationManager.SceneEnums.MenuScreen] = MenuScreen,
                [NavigationManager.SceneEnums.ActScreen] = ActScreen,
                [NavigationManager.SceneEnums.WormholeChoices] = WormholeChoices,
                [NavigationManager.SceneEnums.Battle] = Battle,
            };
            foreach (NavigationManager.SceneEnums s in Enum.GetValues(typeof(NavigationManager.SceneEnums))) {
                builders.TryGetValue(s, out var build);
                SceneManager.RegisterScene(s.ToString(), () => {
                    var b = new SceneBuilder(host.Data);
                    Common(b);
                    build?.Invoke(b);
                    b.Finish();
                    Console.Out.WriteLine($"host: scene {s} built");
                });
            }
        }

        // What every scene holds: its ReferenceManager, an EventSystem, and the managers kept across scenes (made once).
        static void Common(SceneBuilder b) {
            b.Add<ReferenceManager>("ReferenceManager");
            b.Add<EventSystem>("EventSystem");
            b.Add<KeywordsManager>("Managers/KeywordsManager");
            if (DataPersistenceManager.instance != null) return;
            foreach (var t in new[] { "DataPersistenceManager", "NavigationManager", "RandomManager", "TimeElapsedManager", "SettingsManager",
                                      "MusicManager", "JukeBox", "SoundEffectManager", "AnalyticsManager", "EnemiesSpawnedTracker", "GameInputManager" })
                b.Add(t, t);
            b.Add<SaveSystem>("Save System");
            b.Add<JsonDataSerializer>("Save System");
            b.Add<CustomDiskStorage>("Save System");
        }

        static void StartScreen(SceneBuilder b) {
            b.Button("Canvas/StartButton", () => NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.MenuScreen, false));
        }

        static void MenuScreen(SceneBuilder b) {
            var menu = b.Add<MenuManager>("Managers/MenuManager");
            var run = b.Add<RunInitManager>("Managers/RunInitManager");
            b.Add<CardManager>("Managers/CardManager");
            b.Add<PlayerManager>("Managers/PlayerManager");
            b.Add<ShipManager>("Managers/ShipManager").battleMode = false;
            b.Add<DiceManager>("Managers/DiceManager");
            b.Add<BattleModManager>("Managers/BattleModManager");
            b.Add<BossSelectionManager>("Managers/BossSelectionManager");
            b.Add<DifficultyModManager>("Managers/DifficultyModManager");
            b.Add<AchievementManager>("Managers/AchievementManager");
            b.Add<VersionManager>("Managers/VersionManager");
            b.Go("Canvas/MenuPanel");
            b.Button("Canvas/MenuPanel/NewGameButton", menu.NewGame);
            b.Button("Canvas/MenuPanel/ContinueButton", menu.ContinueGame);
            b.Button("Canvas/MenuPanel/AbandonButton", menu.AbandonButtonClick);
            b.Button("Canvas/MenuPanel/SettingsButton", menu.OpenSettings);
            b.Button("Canvas/MenuPanel/ExitButton", menu.ExitGame);
            var cs = b.Add<CharacterSelectManager>("Canvas/CharacterSelect");
            b.Inactive("Canvas/CharacterSelect");
            var lucid = b.Add<CharacterSelectButton>("Canvas/CharacterSelect/Lucid");
            b.Go("Canvas/CharacterSelect/Lucid", typeof(UnityEngine.UI.Button));
            lucid.characterType = PlayerManager.CharacterType.Lucid;
            cs.characterButtons = new List<CharacterSelectButton> { lucid };
            cs.selectedButton = lucid;
            b.Add<DifficultyModSelectionManager>("Canvas/CharacterSelect/DifficultyMods");
            b.Button("Canvas/CharacterSelect/StartRunButton", cs.startRun);
            b.Button("Canvas/CharacterSelect/BackButton", cs.exit);
            menu.menuPanel = b.Go("Canvas/MenuPanel");
            menu.charSelect = b.Go("Canvas/CharacterSelect");
            menu.newGameButton = b.Go("Canvas/MenuPanel/NewGameButton").GetComponent<UnityEngine.UI.Button>();
            menu.continueButton = b.Go("Canvas/MenuPanel/ContinueButton").GetComponent<UnityEngine.UI.Button>();
            menu.abandonGameButton = b.Go("Canvas/MenuPanel/AbandonButton").GetComponent<UnityEngine.UI.Button>();
            cs.menuButtons = b.Go("Canvas/MenuPanel");
            cs.runInitManager = run;
            cs.menuManager = menu;
            b.AfterWake(menu.initMenu);
        }

        // The run's managers that each scene of a run holds (they load the run from the save on the scene's load).
        static void RunManagers(SceneBuilder b, bool battle) {
            b.Add<CardManager>("Managers/CardManager").battleMode = battle;
            b.Add<PlayerManager>("Managers/PlayerManager");
            b.Add<ShipManager>("Managers/ShipManager").battleMode = battle;
            b.Add<DiceManager>("Managers/DiceManager");
            b.Add<BattleModManager>("Managers/BattleModManager");
            b.Add<BossSelectionManager>("Managers/BossSelectionManager");
            b.Add<DifficultyModManager>("Managers/DifficultyModManager");
            b.Add<AchievementManager>("Managers/AchievementManager");
            b.Add<TickManager>("Managers/TickManager");
            b.Add<UnitEffectsManager>("Managers/UnitEffectsManager");
        }

        static void ActScreen(SceneBuilder b) {
            RunManagers(b, false);
            var act = b.Add<ActScreenManager>("ActScreenManager");
            act.actNum = 1;
            act.actText = b.Go("ActText", typeof(TMPro.TextMeshPro), typeof(Animator)).GetComponent<TMPro.TextMeshPro>();
            act.shipAnchors = Enumerable.Range(0, 4).Select(i => b.Go("Ships/Anchor" + i)).ToList();
            act.mainCamera = b.Go("Main Camera", typeof(Camera), typeof(Cinemachine.CinemachineVirtualCamera));
        }

        static void WormholeChoices(SceneBuilder b) {
            RunManagers(b, false);
            var w = b.Add<WarmholeManager>("WarmholeManager");
            w.anchors = Enumerable.Range(0, 3).Select(i => b.Go("Canvas/Sectors/Anchor" + i)).ToList();
        }

        static void Battle(SceneBuilder b) {
        }
    }
}
