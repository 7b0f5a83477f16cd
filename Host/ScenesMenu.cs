// The scene builders' steps of the main menu's own screens: abandon, settings (and unlock-all), the characters and their
// echoes, the difficulty mods; the in-game menu; and the credits' roll.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UniversalSettings;

namespace Host {
    public static partial class Scenes {
        static void MenuScreens(SceneBuilder b, MenuManager menu, CharacterSelectManager cs) {
            // the menu's run managers are there to start a new run: they do not load the one in progress (so abandoning it
            // saves none of its ships, cards and mods into the new game's data)
            b.Add<CardManager>("Managers/CardManager").loadDataOnStart = false;
            b.Add<PlayerManager>("Managers/PlayerManager").loadDataOnStart = false;
            b.Add<ShipManager>("Managers/ShipManager").loadDataOnStart = false;
            b.Add<BattleModManager>("Managers/BattleModManager").loadDataOnStart = false;
            b.Add<DifficultyModManager>("Managers/DifficultyModManager").loadDataOnStart = false;
            // the abandon panel: its confirm abandons the run in progress, its cancel goes back
            var abandon = b.Add<AbandonPanelController>("Canvas/AbandonPanel");
            abandon.panelUI = menu.abandonPanel = b.Inactive("Canvas/AbandonPanel");
            abandon.menuButtons = menu.menuPanel;
            abandon.MenuManager = menu;
            b.Button("Canvas/AbandonPanel/ConfirmButton", abandon.confirmAbandon);
            b.Button("Canvas/AbandonPanel/CancelButton", abandon.cancelAbandon);
            // the analytics opt-in asked once over the menu
            var panel = b.Add<MenuPanel>("Canvas");
            panel.menuButtons = menu.menuPanel;
            panel.menuManager = menu;
            panel.newGameButton = menu.newGameButton;
            panel.contineGameButton = menu.continueButton;
            panel.analyticsOptIn = b.Inactive("Canvas/AnalyticsOptIn");
            b.Button("Canvas/AnalyticsOptIn/AcceptButton", panel.acceptedAnalytics);
            b.Button("Canvas/AnalyticsOptIn/RejectButton", panel.rejectedAnalytics);
            MenuSettings(b, menu);
            // each character's button, locked behind its unlock variable (Lucid's has none)
            foreach (PlayerManager.CharacterType type in Enum.GetValues(typeof(PlayerManager.CharacterType))) {
                var path = "Canvas/CharacterSelect/" + type;
                var button = b.Add<CharacterSelectButton>(path);
                b.Go(path, typeof(Button));
                button.characterType = type;
                button.boolUnlock = b.Add<BoolUnlock>(path);
                button.boolUnlock.variableName = type == PlayerManager.CharacterType.Lucid ? "" : type.ToString().ToLower() + "_unlocked";
                if (!cs.characterButtons.Contains(button)) cs.characterButtons.Add(button);
            }
            // the echoes: each character's conversations replayed, from the selection (the dialogue database holds them)
            LoadDialogueDatabase();
            var echoes = b.Add<EchoManager>("Canvas/Echoes");
            menu.echoesScreen = b.Inactive("Canvas/Echoes");
            echoes.menuButtons = b.Go("Canvas/CharacterSelect");
            b.Button("Canvas/CharacterSelect/EchoesButton", () => menu.echoesScreen.SetActive(true));
            b.Button("Canvas/Echoes/ExitButton", echoes.exit);
            foreach (var character in cs.characterButtons)
                for (int i = 1; i <= 10; i++) {
                    var conv = b.Add<ConvButtonController>($"Canvas/Echoes/{character.characterType}/Conv{i}");
                    conv.characterBtn = character;
                    conv.dialogueNum = i;
                    b.Button($"Canvas/Echoes/{character.characterType}/Conv{i}", conv.playConv);
                }
            DialogueContinue(b);
            // the difficulty mods: easy mode, then one toggle per other mod, named by its internal name
            var mods = b.Add<DifficultyModSelectionManager>("Canvas/CharacterSelect/DifficultyMods");
            mods.toggles = new List<DifficultyToggle>();
            foreach (var mod in host.Data.ListFor("DifficultyModManager.difficultyModsPrefabs").Select(p => p.GetComponent<DifficultyModifierBase>())) {
                var path = "Canvas/CharacterSelect/DifficultyMods/" + mod.GetType().Name;
                var toggle = b.Add<DifficultyToggle>(path);
                toggle.toggle = b.Add<Toggle>(path);
                toggle.toggle.onValueChanged.AddListener(_ => toggle.toggleChanged());
                toggle.dManager = mods;
                toggle.modName = toggle.variableName = mod.getInternalID();
                toggle.easymode = mod is EasyMode;
                if (toggle.easymode) mods.easyMode = toggle; else mods.toggles.Add(toggle);
            }
        }

        // The settings screen (the main menu's and the in-game menu's): each control calls its SettingsManager setter and the
        // settings runner applies them (the fonts switch); the exit button closes it and brings back the given panel. Every scene
        // has the CRT effect's volume.
        static GameObject Settings(SceneBuilder b, GameObject enableOnExit) {
            var settings = SettingsManager.instance;
            var canvas = b.Add<SettingsCanvasController>("Canvas/Settings");
            canvas.enableOnExit = enableOnExit;
            b.Button("Canvas/Settings/ExitButton", canvas.exitSettings);
            b.Add<AnimSpeedController>("Canvas/Settings").animator = b.Add<Animator>("Canvas/Settings");
            var locales = LocalizationSettings.AvailableLocales.Locales;
            var language = b.Add<TMP_Dropdown>("Canvas/Settings/Language");
            b.Add<SettingsLanguageDisable>("Canvas/Settings/Language").dropdown = language;
            language.options.AddRange(locales.Select(l => new TMP_Dropdown.OptionData(l.LocaleName)));
            language.SetValueWithoutNotify(locales.IndexOf(LocalizationSettings.SelectedLocale));
            language.onValueChanged.AddListener(i => Apply(() => settings.setLanguage(locales[i].Identifier.Code)));
            canvas.highlightFirstObject = language;
            b.Add<SettingsLanguageDisableFontSwitch>("Canvas/Settings/ReadableFont");
            SettingToggle(b, "ReadableFont", !settings.isPixelFontEnabled(), on => settings.setPixelFont(!on));
            SettingToggle(b, "Crt", settings.isCrtEnabled(), settings.setCrt);
            SettingToggle(b, "FastAnimations", settings.isFastAnimEnabled(), settings.setFastAnim);
            return b.Inactive("Canvas/Settings");
        }

        // The main menu's settings, with the unlock-all toggle (SettingsManager.setUnlockAll): switched with a run in progress,
        // its panel asks to abandon the run (confirm), or switches it back (cancel, the toggle shown as it is again). The
        // menu's title, in the pixel font or the plain one.
        static void MenuSettings(SceneBuilder b, MenuManager menu) {
            var settings = SettingsManager.instance;
            menu.settings = Settings(b, menu.menuPanel);
            b.Add<UnlockAllToggle>("Canvas/Settings/UnlockAll");
            var abandon = b.Add<UnlockAllAbandonPanel>("Canvas/Settings/UnlockAllAbandon");
            abandon.panel = b.Inactive("Canvas/Settings/UnlockAllAbandon/Panel");
            b.Button("Canvas/Settings/UnlockAllAbandon/Panel/ConfirmButton", abandon.confirmAbandon);
            b.Button("Canvas/Settings/UnlockAllAbandon/Panel/CancelButton", () => { abandon.cancelAbandon(); settings.updateUnlockAll(); });
            b.Add<Toggle>("Canvas/Settings/UnlockAll").onValueChanged.AddListener(settings.setUnlockAll);
            var title = b.Go("Canvas/MenuPanel/Title", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            title.font = ScriptableObject.CreateInstance<TMP_FontAsset>();
            title.font.fallbackFontAssetTable.Add(ScriptableObject.CreateInstance<TMP_FontAsset>());
            b.Add<FontController>("Canvas/MenuPanel/Title");
        }

        // The in-game menu (the Esc action): it pauses the game through the scene's PauseManager; Continue, the settings (and
        // back), the wish list and feedback addresses (the wish list's button is for the demo: the menu hides it), Quit (saved,
        // to the main menu).
        static void BattleIngameMenu(SceneBuilder b) {
            b.Add<PauseManager>("Managers/PauseManager");
            var ingame = b.Add<MenuIngameManager>("Managers/MenuIngameManager");
            ingame.menuPanel = b.Inactive("Canvas/IngameMenu");
            ingame.continueBtn = b.Button("Canvas/IngameMenu/ContinueButton", ingame.deactivate);
            ingame.firstSelect = ingame.continueBtn.gameObject;
            b.Button("Canvas/IngameMenu/SettingsButton", ingame.settings);
            ingame.wishListButton = b.Button("Canvas/IngameMenu/WishListButton", ingame.WishList).gameObject;
            b.Button("Canvas/IngameMenu/FeedbackButton", ingame.GiveFeedback);
            b.Button("Canvas/IngameMenu/QuitButton", ingame.quit);
            ingame.settingsObject = Settings(b, ingame.menuPanel);
        }

        // What the in-game menu shows over the battle.
        static string IngameMenuStatus() {
            var ingame = ReferenceManager.instance.menuIngameManager;
            if (ingame == null || !(ingame.menuPanel.activeSelf || ingame.settingsObject.activeSelf)) return "";
            return $"; in-game menu: {(ingame.settingsObject.activeSelf ? "settings" : "Continue, Settings, Feedback, Quit")}, game {(Time.timeScale == 0 ? "paused" : "running")}";
        }

        // What the main menu's settings show of unlock-all, and its panel when it asks.
        static string MenuStatus() {
            var menu = ReferenceManager.instance.menuManager;
            if (menu == null || !menu.settings.activeSelf) return null;
            var asks = ReferenceManager.instance.UnlockAllAbandonPanel;
            return $"settings: unlock all {(menu.settings.transform.Find("UnlockAll").GetComponent<Toggle>().isOn ? "on" : "off")}"
                + (asks != null && asks.GetComponent<UnlockAllAbandonPanel>().panel.activeSelf ? "; asks: abandon the run in progress? (Confirm, Cancel)" : "");
        }

        static void SettingToggle(SceneBuilder b, string name, bool on, Action<bool> set) {
            var toggle = b.Add<Toggle>("Canvas/Settings/" + name);
            toggle.SetIsOnWithoutNotify(on);
            toggle.onValueChanged.AddListener(v => Apply(() => set(v)));
        }

        static void Apply(Action set) {
            set();
            UniversalSettingsRunner.Instance.ApplySettings();
        }

        static void CrtEffect(SceneBuilder b) => b.Add<CRTEffectController>("Global Volume").volume = b.Add<Volume>("Global Volume");

        // The credits' roll: its clip's last event ends the credits (the clip's length is not in the code: a minute).
        static void CreditsRoll(SceneBuilder b) {
            var roll = b.Add<SceneIntro>("CreditScreenController");
            roll.send = new[] { "creditsEnd" };
            roll.after = 60f;
        }
    }
}
