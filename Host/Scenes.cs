// The scene builders: one per scene that the code loads by name (NavigationManager.SceneEnums), in build order.
using System;
using System.Collections.Generic;
using System.Linq;
using PixelCrushers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        /// <summary>
        /// Register sets this before any scene is loaded, and each scene loader reads host.Data at
        /// load time.
        /// </summary>
        static GameHost host;

        public static void Register(GameHost h) {
            host = h;
            // The tables are filled before any scene exists, so text looked up while a scene is
            // built or woken is found.
            StringTables();
            var builders = new Dictionary<NavigationManager.SceneEnums, Action<SceneBuilder>> {
                [NavigationManager.SceneEnums.StartScreen] = StartScreen,
                [NavigationManager.SceneEnums.MenuScreen] = MenuScreen,
                [NavigationManager.SceneEnums.ActScreen] = ActScreen,
                [NavigationManager.SceneEnums.WormholeChoices] = WormholeChoices,
                [NavigationManager.SceneEnums.Battle] = Battle,
                [NavigationManager.SceneEnums.RandomEncounter] = RandomEncounter,
                [NavigationManager.SceneEnums.CardStore] = CardStore,
                [NavigationManager.SceneEnums.ShipStore] = ShipStore,
                [NavigationManager.SceneEnums.ResearchCenter] = ResearchCenter,
                [NavigationManager.SceneEnums.TollScreen] = TollScreen,
                [NavigationManager.SceneEnums.BossReveal] = BossReveal,
                [NavigationManager.SceneEnums.RunUnlocks] = RunUnlocks,
                [NavigationManager.SceneEnums.Credits] = Credits,
                [NavigationManager.SceneEnums.AbyssChilling] = AbyssChilling,
                [NavigationManager.SceneEnums.Codex] = Codex,
                [NavigationManager.SceneEnums.Intro] = Intro,
                [NavigationManager.SceneEnums.Outro] = Outro,
                [NavigationManager.SceneEnums.Dialogue] = Dialogue,
                [NavigationManager.SceneEnums.DemoCompletedScene] = DemoCompletedScene,
            };
            // The loop walks the enum rather than the dictionary, so every value gets a loader.
            // TryGetValue leaves build null for a value with no entry, and that scene then gets
            // only the common objects.
            foreach (NavigationManager.SceneEnums s in Enum.GetValues(typeof(NavigationManager.SceneEnums))) {
                builders.TryGetValue(s, out var build);
                // The lambda runs on each load of the scene with a fresh SceneBuilder: common
                // objects, the scene's own builder, then Finish, which wires and wakes the roots.
                // Since foreach gives each iteration its own s and build, every loader keeps its
                // own scene.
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
            // a ReferenceManager that the old scene's objects made while unloading (through its getter) is not this scene's
            foreach (var stray in UnityEngine.Object.FindObjectsOfType<ReferenceManager>(true)) UnityEngine.Object.DestroyImmediate(stray.gameObject);
            // It is added only after the strays are gone, so this scene's ReferenceManager is the
            // only one left.
            b.Add<ReferenceManager>("ReferenceManager");
            b.Add<EventSystem>("EventSystem");
            b.Add<KeywordsManager>("Managers/KeywordsManager");
            CrtEffect(b);
            // DataPersistenceManager's Awake sets instance and keeps its object across loads. Once
            // the first scene has woken, later scenes return here and do not make a second set of
            // managers.
            if (DataPersistenceManager.instance != null) return;
            // Each name is both the root object's path and the component's type name. Add resolves
            // the type through PrefabData.GameType and throws ArgumentException for an unknown
            // name.
            foreach (var t in new[] { "DataPersistenceManager", "NavigationManager", "RandomManager", "TimeElapsedManager", "SettingsManager",
                                      "MusicManager", "JukeBox", "SoundEffectManager", "AnalyticsManager", "EnemiesSpawnedTracker", "GameInputManager" })
                b.Add(t, t);
            // The three save components share one root object, since Add finds the existing path
            // instead of making a new one.
            b.Add<SaveSystem>("Save System");
            b.Add<JsonDataSerializer>("Save System");
            b.Add<CustomDiskStorage>("Save System");
            // As a child of DataPersistenceManager's root, the console goes wherever
            // DontDestroyOnLoad sends that root.
            b.Add<ConsoleCommandsMap>("DataPersistenceManager/Console");
            Wwise(b);
        }

        static void StartScreen(SceneBuilder b) {
            b.Add<InitLanguage>("InitLanguage");
            // NavigationManager.instance is read at click time, after Finish has woken the
            // managers that Common made.
            b.Button("Canvas/StartButton", () => NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.MenuScreen, false));
        }

        static void MenuScreen(SceneBuilder b) {
            // A repeated path returns the existing component, so the menu and run references taken
            // here are the objects the later lookups find.
            var menu = b.Add<MenuManager>("Managers/MenuManager");
            var run = b.Add<RunInitManager>("Managers/RunInitManager");
            // With battle false, CardManager and ShipManager are built outside battle mode.
            RunManagers(b, false);
            b.Add<VersionManager>("Managers/VersionManager");
            b.Go("Canvas/MenuPanel");
            b.Button("Canvas/MenuPanel/NewGameButton", menu.NewGame);
            b.Button("Canvas/MenuPanel/ContinueButton", menu.ContinueGame);
            b.Button("Canvas/MenuPanel/AbandonButton", menu.AbandonButtonClick);
            b.Button("Canvas/MenuPanel/SettingsButton", menu.OpenSettings);
            b.Button("Canvas/MenuPanel/ExitButton", menu.ExitGame);
            var cs = b.Add<CharacterSelectManager>("Canvas/CharacterSelect");
            // CharacterSelect is not a root, so Inactive deactivates it at once. Its components
            // stay unawoken until the panel is first shown.
            b.Inactive("Canvas/CharacterSelect");
            var lucid = b.Add<CharacterSelectButton>("Canvas/CharacterSelect/Lucid");
            // Go adds a UI Button only when the object lacks one, so this gives Lucid a button
            // without replacing anything.
            b.Go("Canvas/CharacterSelect/Lucid", typeof(UnityEngine.UI.Button));
            lucid.characterType = PlayerManager.CharacterType.Lucid;
            // Lucid is the only character button and starts selected.
            cs.characterButtons = new List<CharacterSelectButton> { lucid };
            cs.selectedButton = lucid;
            b.Add<DifficultyModSelectionManager>("Canvas/CharacterSelect/DifficultyMods");
            b.Button("Canvas/CharacterSelect/StartRunButton", cs.startRun);
            b.Button("Canvas/CharacterSelect/BackButton", cs.exit);
            // These fields point at the objects built above, because Go looks a path up before
            // creating it.
            menu.menuPanel = b.Go("Canvas/MenuPanel");
            menu.charSelect = b.Go("Canvas/CharacterSelect");
            menu.newGameButton = b.Go("Canvas/MenuPanel/NewGameButton").GetComponent<UnityEngine.UI.Button>();
            menu.continueButton = b.Go("Canvas/MenuPanel/ContinueButton").GetComponent<UnityEngine.UI.Button>();
            menu.abandonGameButton = b.Go("Canvas/MenuPanel/AbandonButton").GetComponent<UnityEngine.UI.Button>();
            cs.menuButtons = b.Go("Canvas/MenuPanel");
            cs.runInitManager = run;
            cs.menuManager = menu;
            // initMenu runs at the end of Finish, after every root except those marked inactive
            // has been activated.
            b.AfterWake(menu.initMenu);
            MenuMetaButtons(b, menu);
            MenuScreens(b, menu, cs);
        }

        // The run's managers that each scene of a run holds (they load the run from the save on the scene's load).
        static void RunManagers(SceneBuilder b, bool battle) {
            // battleMode is set while the root is still inactive, before Finish wakes the manager.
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
            b.Add<FactionManager>("Managers/FactionManager");
        }

        static void ActScreen(SceneBuilder b) {
            RunManagers(b, false);
            var act = b.Add<ActScreenManager>("ActScreenManager");
            // The scene is built for act 1.
            act.actNum = 1;
            // Go adds TextMeshPro and Animator only if missing, so the text component is always
            // present to fetch.
            act.actText = b.Go("ActText", typeof(TMPro.TextMeshPro), typeof(Animator)).GetComponent<TMPro.TextMeshPro>();
            // Four anchors, Ships/Anchor0 to Ships/Anchor3.
            act.shipAnchors = Enumerable.Range(0, 4).Select(i => b.Go("Ships/Anchor" + i)).ToList();
            act.mainCamera = b.Go("Main Camera", typeof(Camera), typeof(Cinemachine.CinemachineVirtualCamera));
        }

        static void WormholeChoices(SceneBuilder b) {
            RunManagers(b, false);
            var w = b.Add<WarmholeManager>("WarmholeManager");
            // Three sector anchors, Canvas/Sectors/Anchor0 to Anchor2.
            w.anchors = Enumerable.Range(0, 3).Select(i => b.Go("Canvas/Sectors/Anchor" + i)).ToList();
            Hud(b);
        }

        // The battle: the hex grid (cells, players, unit root), the battle managers, the act's encounter manager (whose
        // encounter prefab spawns the enemies), the hand's anchors and the end-turn button, the win and reward screens.
        public const int GridColumns = 7, GridRows = 5;

        static void Battle(SceneBuilder b) {
            RunManagers(b, true);
            var gm = b.Add<GameManager>("Managers/GameManager");
            // Each name is both its object under Managers and its component type, resolved through
            // PrefabData.GameType.
            foreach (var t in new[] { "EndTurnManager", "ShipSelectionManager", "UndoManager", "MenuIngameManager", "GamepadCursor", "CardCursor",
                                      "PopupTextManager", "HeatProgressBarPool", "TimeLineController", "AnnouncementManager", "CardDisplayController",
                                      "RecCardPlayed", "RecUnitMoved", "RecUnitsAttacked", "PlayerInput", "ActManager", "BackgroundManager" })
                b.Add("Managers/" + t, t);
            var grid = b.Add<TbsFramework.Grid.CellGrid>("CellGrid");
            b.Go("CellGrid", typeof(AnimateHexController));
            // the battlefield's frame that slides in and out, and the cards' rack that drops away at the end
            foreach (var side in new[] { "leftSide", "rightSide", "topSide" }) b.Go("CellGrid/" + side, typeof(RectTransform));
            b.Go("CellGrid/cardsRack", typeof(Animator));
            var cells = new List<TbsFramework.Cells.Cell>();
            // The outer loop over columns gives 35 cells in column order, named Hex_column_row.
            for (int c = 0; c < GridColumns; c++)
                for (int r = 0; r < GridRows; r++) {
                    var hex = b.Add<TbsFramework.HOMMExample.HOMMHex>($"CellGrid/Cells/Hex_{c}_{r}");
                    hex.OffsetCoord = new Vector2(c, r);
                    // Columns are 0.75 apart and rows 0.866 apart downwards, with odd columns
                    // shifted half a row lower. For example, Hex_3_2 has x = 3 × 0.75 = 2.25 and y
                    // = -(2 + 0.5) × 0.866 = -2.165.
                    hex.transform.position = new Vector3(c * 0.75f, -(r + (c & 1) * 0.5f) * 0.866f, 0);
                    b.Go($"CellGrid/Cells/Hex_{c}_{r}", typeof(SpriteRenderer));
                    cells.Add(hex);
                }
            // Player 0 is the human and player 1 the enemies; SceneStatus reads
            // CurrentPlayerNumber 0 as the player's turn.
            b.Add<TbsFramework.Players.HumanPlayer>("CellGrid/Players/Human").PlayerNumber = 0;
            b.Add<TbsFramework.Players.AIPlayer>("CellGrid/Players/Enemies").PlayerNumber = 1;
            grid.PlayersParent = b.Go("CellGrid/Players").transform;
            grid.unitRoot = b.Go("Units");
            // the player's ships come in on the left columns, the enemies on the right ones
            var ships = b.Add<ShipManager>("Managers/ShipManager");
            // Columns 0 and 1 give 10 spawn cells for the ships. The flanks are rows 0 and 4 from
            // column 2 on, 2 × 5 = 10 cells.
            ships.possibleSpwanCells = cells.Where(x => x.OffsetCoord.x <= 1).ToList();
            // the flanks: the top and bottom rows, off the ships' columns (Flanker's ship starts on one)
            ships.flankSpawnCells = cells.Where(x => (x.OffsetCoord.y == 0 || x.OffsetCoord.y == GridRows - 1) && x.OffsetCoord.x > 1).ToList();
            var act = b.Add<ActManager>("Managers/ActManager");
            // Act1 is a child of the Act root, so Inactive turns it off at once and its
            // EncounterManager is not woken by Finish.
            var em = b.Add<EncounterManager>("Act/Act1");
            b.Inactive("Act/Act1");
            act.act1 = b.Go("Act/Act1");
            // The last two columns, 5 and 6, give 10 cells for the first enemies.
            em.intialSpawnCells = cells.Where(x => x.OffsetCoord.x >= GridColumns - 2).ToList();
            em.gameManager = gm;
            BattleEnemies(b, act, em, gm, cells);
            // objects the code finds by name
            b.Add<TargetingArrow>("TargetingArrow").arrowNodes = Enumerable.Range(0, 4).Select(i => b.Go($"TargetingArrow/Node{i}/Sprite", typeof(SpriteRenderer)).transform.parent).ToList();
            gm.undoButton = b.Go("Canvas/UndoButton", typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
            foreach (var n in new[] { "UnitSelectedCursor", "TargetSelectedCursor" }) b.Go(n, typeof(Animator));
            foreach (var n in new[] { "cardPlayingLocationLeft", "cardPlayingLocationRight", "DiscardIconAnchor", "DeckIconAnchor" }) b.Go(n);
            // the hand
            gm.combatMap = new UnityEngine.InputSystem.InputActionMap("Combat");
            gm.cardsParent = b.Go("Hand");
            gm.deckSprite = b.Go("Hand/Deck", typeof(MoreMountains.Feedbacks.MMF_Player));
            gm.discardSprite = b.Go("Hand/Discard", typeof(MoreMountains.Feedbacks.MMF_Player));
            // Ten hand slots, four deck points and three card-choice positions, all made empty at
            // their paths.
            gm.cardSlots = Enumerable.Range(0, 10).Select(i => b.Go("Hand/Slot" + i).transform).ToArray();
            gm.DeckPointPositions = Enumerable.Range(0, 4).Select(i => b.Go("Hand/DeckPoint" + i).transform).ToArray();
            gm.selectNewCardPos = Enumerable.Range(0, 3).Select(i => b.Go("Canvas/CardSelect/Pos" + i).transform).ToArray();
            var end = b.Add<EndButtonAnimations>("Canvas/EndTurnButton");
            // The button runs endTurnButtonPressed, and the same Button is stored on the
            // animations component.
            b.Button("Canvas/EndTurnButton", end.endTurnButtonPressed);
            end.button = b.Go("Canvas/EndTurnButton").GetComponent<UnityEngine.UI.Button>();
            gm.endButton = end;
            // the win screen and its rewards
            gm.winUI = b.Inactive("Canvas/WinUI");
            gm.rewardsUI = b.Go("Canvas/WinUI/Rewards", typeof(RewardsScreen));
            var rewards = gm.rewardsUI.GetComponent<RewardsScreen>();
            rewards.buttonsPanel = b.Go("Canvas/WinUI/Rewards/Buttons");
            // Proceed and Skip both call proceedToNextEncounters, and the proceed button starts
            // hidden.
            rewards.buttonProceed = b.Button("Canvas/WinUI/Rewards/ProceedButton", gm.proceedToNextEncounters).gameObject;
            b.Inactive("Canvas/WinUI/Rewards/ProceedButton");
            rewards.buttonSkip = b.Button("Canvas/WinUI/Rewards/SkipButton", gm.proceedToNextEncounters).gameObject;
            gm.cardSelectUI = b.Go("Canvas/CardSelect", typeof(CardScreen));
            // The card screen reuses the three transforms already stored in selectNewCardPos.
            gm.cardSelectUI.GetComponent<CardScreen>().cardPositions = gm.selectNewCardPos.ToList();
            b.Inactive("Canvas/CardSelect");
            gm.animateParkingShips = b.Add<AnimateParkingShips>("Parking");
            // Four parking slots, Parking/Slot0 to Slot3.
            gm.animateParkingShips.slots = Enumerable.Range(0, 4).Select(i => b.Go("Parking/Slot" + i).transform).ToList();
            BattleRunEnd(b, gm);
            Board(b);
            LoadDialogueDatabase();
            BattleUnlocks(b);
            BattleTutorial(b);
            BattleCards(b, gm);
            BattleRewards(b, gm);
            BattleHud(b, gm);
            BattleIngameMenu(b);
        }

        // A short account of what the active scene shows that the game does not log (the host prints it after a command when it changed).
        static string SceneStatus() {
            var scene = SceneManager.GetActiveScene().name;
            // Sectors without data or without a parent are left out, and the rest are sorted by
            // parent name so the line keeps one order between calls.
            if (scene == "WormholeChoices") {
                var views = UnityEngine.Object.FindObjectsOfType<SectorParametersView>().Where(v => v.sectorData != null && v.transform.parent != null)
                    .OrderBy(v => v.transform.parent.name).ToList();
                // Null means nothing to print.
                if (views.Count == 0) return null;
                // Each sector shows its parent's name and map point type, then its first faction
                // if any. Random-encounter flags follow, then the title text of each child of its
                // container.
                return "sectors: " + string.Join("; ", views.Select(v => v.transform.parent.name + " " + v.sectorData.mapPointType
                    + (v.sectorData.factions.Count > 0 ? " " + v.sectorData.factions[0] : "")
                    + (v.sectorData.preRandomEncounter ? ", random encounter first" : "") + (v.sectorData.postRandomEncounter ? ", random encounter after" : "")
                    + string.Concat(v.container.transform.Cast<Transform>().Select(t => ", " + t.Find("title").GetComponent<TMPro.TextMeshPro>().text))));
            }
            if (scene == "RunUnlocks") return RunUnlocksStatus();
            if (scene == "MenuScreen") return MenuStatus();
            if (scene == "Codex") return CodexStatus();
            if (scene == "Battle") {
                var gm = ReferenceManager.instance.gameManager;
                var grid = ReferenceManager.instance.cellGrid;
                var cm = ReferenceManager.instance.cardManager;
                // Null is returned while any of the three managers is not yet known to
                // ReferenceManager.
                if (gm == null || grid == null || cm == null) return null;
                // While the win screen is open, the rewards line replaces the board. A warning is
                // added when the rewards screen shows its warning text.
                if (gm.winUI != null && gm.winUI.activeInHierarchy) {
                    var pm = ReferenceManager.instance.playerManager;
                    return $"rewards: credits {pm.getCredit()}, deck {cm.initialDeck.Count} cards, dice {ReferenceManager.instance.diceManager.getDiceCount()}"
                        + (gm.rewardsUI.GetComponent<RewardsScreen>().warningText.activeSelf ? "; warning: rewards left to take" : "");
                }
                // One unit: name without "(Clone)", cell, armour and shield, then heat for player
                // 0's BaseUnit ships. Enrage, stasis and each status effect with its stack follow.
                string Unit(TbsFramework.Units.Unit u) {
                    var ticks = u.GetComponentsInChildren<BaseStatusEffect>().Select(t => t.GetType().Name + " " + t.stack);
                    return $"{u.name.Replace("(Clone)", "")} at {u.Cell?.name} armour {u.currentArmor} shield {u.currentShield}" + (u is BaseUnit bu && u.PlayerNumber == 0 ? $" heat {bu.currentHeat}{HeatBar(bu)}" : "")
                        + (u.GetComponent<EnrageBase>()?.enraged == true ? ", enraged" : "") + InStasis(u) + string.Concat(ticks.Select(t => ", " + t));
                }
                // The battle line gives the turn and whose it is, then energy, hand, deck size,
                // ships and enemies. BattleMods and OpenPanel add nothing when there is nothing to
                // show.
                return $"turn {gm.turnCounter} ({(grid.CurrentPlayerNumber == 0 ? "yours" : "enemies'")}), energy {gm.playerCurrentEnergy}, hand [{string.Join(", ", cm.cardsInHand.Select(HandCard))}], deck {cm.deck.Count}"
                    + "; ships: " + string.Join("; ", grid.GetPlayerShipUnitsWithPayload().Select(Unit)) + "; enemies: " + string.Join("; ", grid.GetPlayerEnemyUnits().Select(Unit)) + Deployed(grid) + Corpses(grid) + BattleMods() + OpenPanel();
            }
            if (scene == "RandomEncounter") return EncounterStatus();
            // Other scenes print no status.
            return null;
        }
    }
}
