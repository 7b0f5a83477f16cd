// The scene builders of the screens around the runs: the boss reveal, the run's unlocks, credits, the abyss, the codex, intro, outro, dialogue, demo end.
using System;
using System.Collections.Generic;
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        // The main menu's buttons to the screens around the runs (the menu's persistent onClick calls).
        static void MenuMetaButtons(SceneBuilder b, MenuManager menu) {
            b.Button("Canvas/MenuPanel/CodexButton", menu.Codex);
            b.Button("Canvas/MenuPanel/CreditsButton", menu.OpenCredits);
            menu.abyssButton = b.Button("Canvas/MenuPanel/AbyssButton", menu.OpenAbyss);
            b.Button("Canvas/MenuPanel/IntroButton", menu.StartIntro);
        }

        // The battle's ways to a run's end: the tracker of what the run cleared, the defeat screen, the button after the last boss.
        static void BattleRunEnd(SceneBuilder b, GameManager gm) {
            b.Add<RunInfoTracker>("Managers/RunInfoTracker");
            gm.defeateScreen = b.Inactive("Canvas/DefeatScreen");
            b.Button("Canvas/DefeatScreen/ReturnButton", gm.returnToMenu);
            gm.proceedButton = b.Button("Canvas/RunEndProceedButton", gm.proceedToNextEncounters).gameObject;
            b.Inactive("Canvas/RunEndProceedButton");
        }

        // The act's boss shown (its reveal animation and name), then its battle (the manager loads it itself).
        static void BossReveal(SceneBuilder b) {
            var bm = b.Add<BossSelectionManager>("Managers/BossSelectionManager");
            var reveal = b.Add<BossRevealManager>("BossRevealManager");
            reveal.bm = bm;
            reveal.bossTitle = b.Go("BossTitle", typeof(TMPro.TextMeshPro)).GetComponent<TMPro.TextMeshPro>();
            reveal.revealAnim = b.Go("RevealAnim", typeof(Animator)).GetComponent<Animator>();
            b.Inactive("RevealAnim");
            reveal.dimScreen = b.Go("DimScreen", typeof(Animator)).GetComponent<Animator>();
        }

        // The run's score, the account's and factions' levels and the unlocks, panel after panel behind the shutter.
        static void RunUnlocks(SceneBuilder b) {
            RunManagers(b, false);
            var rm = b.Add<RunScorerManager>("Managers/RunScorerManager");
            RunUnlocksEnemies(b, b.Add<UnlockScreenEnemieseffectManager>("Managers/UnlockScreenEnemieseffectManager"));
            var um = b.Add<UnlocksScreenManager>("UnlocksScreen");
            um.rm = rm;
            // the shutter's open and close clips show and hide the current panel
            var shutter = b.Go("UnlocksScreen/Shutter", typeof(Animator), typeof(ShutterEvents));
            um.shutterAnimator = shutter.GetComponent<Animator>();
            shutter.GetComponent<ShutterEvents>().target = um;
            GameObject Panel(string name) {
                b.Button($"Canvas/{name}/NextButton", um.nextButtonClicked);
                return b.Inactive("Canvas/" + name);
            }
            um.SeeRewardsDefeat = Panel("RewardsDefeat");
            um.RewardsVictory = Panel("RewardsVictory");
            um.UnlockPanel = Panel("UnlockPanel");
            um.ReturnToMenu = Panel("ReturnToMenu");
            um.maxLevelIndicator = b.Inactive("Canvas/MaxLevel");
            um.factionPanelTransform = b.Go("Canvas/Factions").transform;
            foreach (var anchor in new[] { "shipAnchor", "cardAnchor", "artifactAnchor", "bossAnchor" })
                typeof(UnlocksScreenManager).GetField(anchor).SetValue(um, b.Go("Canvas/UnlockPanel/" + anchor));
        }

        static void Credits(SceneBuilder b) {
            var credits = b.Add<CreditScreenController>("CreditScreenController");
            b.Button("Canvas/SkipButton", credits.skip);
            CreditsRoll(b);
        }

        static void AbyssChilling(SceneBuilder b) {
            var abyss = b.Add<AbyssChillingManager>("AbyssChillingManager");
            abyss.camera = b.Go("Main Camera", typeof(Camera));
            abyss.overlayCamera = b.Inactive("OverlayCamera");
            b.Button("Canvas/NextButton", abyss.playNext);
            b.Button("Canvas/PrevButton", abyss.playPrev);
            b.Button("Canvas/ShuffleButton", abyss.shuffle);
            b.Button("Canvas/ExitButton", abyss.exit);
            abyss.checkbox = b.Add<Toggle>("Canvas/ModeToggle");
            abyss.checkbox.onValueChanged.AddListener(_ => abyss.toggleChanged());
            abyss.checkboxModeImage = b.Go("Canvas/ModeToggle/Image", typeof(Image)).GetComponent<Image>();
        }

        static void Codex(SceneBuilder b) {
            var codex = b.Add<MenuCodexController>("MenuCodexController");
            b.Button("Canvas/BackButton", codex.exitCodex);
            b.Button("Canvas/IntroButton", codex.playIntro);
            codex.outroButton = b.Button("Canvas/OutroButton", codex.playOutro);
            codex.levelText = b.Go("Canvas/Level", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
            codex.maxLevel = b.Inactive("Canvas/MaxLevel");
            CodexPages(b);
        }

        // The codex's pages: in its menu, a container per faction (a locked one black; a click opens the faction's page, its
        // cards and artifacts, locked ones shown locked), and the ritual cards' button; a page hides the menu while it is open,
        // its close button brings it back (the ritual page's also clears its cards, which it lists anew when it opens).
        static void CodexPages(SceneBuilder b) {
            b.Add<CardManager>("Managers/CardManager").loadDataOnStart = false;
            var ships = b.Add<ShipManager>("Managers/ShipManager");
            ships.loadDataOnStart = ships.battleMode = false;
            b.Add<FactionManager>("Managers/FactionManager");
            var menu = b.Go("Canvas/CodexMenu");
            var page = b.Add<FactionItemsController>("Canvas/FactionPage");
            page.scrollViewCards = CodexPage(b, "Canvas/FactionPage", menu, out var close);
            page.artifactPanel = b.Go("Canvas/FactionPage/Artifacts").transform;
            b.Button("Canvas/FactionPage/CloseButton", close.closePanel);
            foreach (var faction in host.Data.ListFor("FactionManager.factions").Select(f => f.GetComponent<Faction>().faction)) {
                var path = "Canvas/CodexMenu/Factions/" + faction;
                var container = b.Add<FactionCodexContainer>(path);
                container.faction = faction;
                container.selectController = b.Add<ContainerSelect>(path + "/containerSelect");
                container.selectionContainer = container.selectController.gameObject;
                container.factionController = page;
            }
            var ritual = b.Add<RitualCodexController>("Canvas/RitualPage");
            ritual.scrollViewCards = CodexPage(b, "Canvas/RitualPage", menu, out var closeRitual);
            b.Button("Canvas/CodexMenu/RitualButton", () => ritual.gameObject.SetActive(true));
            b.Button("Canvas/RitualPage/CloseButton", () => { ritual.scrollViewCards.clearView(); closeRitual.closePanel(); });
        }

        static ScrollViewShowCards CodexPage(SceneBuilder b, string path, GameObject menu, out FactionViewController1 view) {
            view = b.Add<FactionViewController1>(path);
            view.menu = menu;
            b.Inactive(path);
            var cards = b.Add<ScrollViewShowCards>(path + "/Cards");
            cards.contentContainer = b.Go(path + "/Cards/Content");
            return cards;
        }

        // The codex: each faction (its name and level, or locked), or the open page's cards and artifacts, locked ones marked.
        static string CodexStatus() {
            string Cards(ScrollViewShowCards view) => string.Join(", ", view.cardsInView.Where(c => c != null)
                .Select(c => c.GetComponent<Card>().getInternalID() + (c.cardNotUnlocked.activeSelf ? " (locked)" : "")));
            var page = UnityEngine.Object.FindObjectOfType<FactionItemsController>();
            if (page != null)
                return $"codex: {page.faction}: cards [{Cards(page.scrollViewCards)}], artifacts [" + string.Join(", ", page.artifactPanel.Cast<Transform>()
                    .Select(a => a.GetComponent<ArtifactFullDescriptionUI>()?.artifactDetails.internalName ?? "(locked)")) + "]";
            var ritual = UnityEngine.Object.FindObjectOfType<RitualCodexController>();
            if (ritual != null) return $"codex: ritual cards [{Cards(ritual.scrollViewCards)}]";
            return "codex: " + string.Join("; ", UnityEngine.Object.FindObjectsOfType<FactionCodexContainer>().OrderBy(c => c.transform.GetSiblingIndex())
                .Select(c => c.background.color == Color.black ? c.faction + " locked" : c.faction + " " + c.level.text));
        }

        static void Intro(SceneBuilder b) {
            var intro = b.Add<IntroVideo>("IntroVideo");
            intro.videoPlayer = b.Go("Video", typeof(UnityEngine.Video.VideoPlayer)).GetComponent<UnityEngine.Video.VideoPlayer>();
            b.Button("Canvas/SkipButton", intro.SkipButtonClick);
        }

        static void Outro(SceneBuilder b) {
            var outro = b.Add<OutroVideo>("OutroVideo");
            outro.videoPlayer = b.Go("Video", typeof(UnityEngine.Video.VideoPlayer)).GetComponent<UnityEngine.Video.VideoPlayer>();
            b.Button("Canvas/SkipButton", outro.SkipButtonClick);
        }

        // The character's next conversation; the Dialogue System's UI is the host's continue button (the next response, or the end).
        static void Dialogue(SceneBuilder b) {
            b.Add<PlayerManager>("Managers/PlayerManager");
            LoadDialogueDatabase();
            b.Add<DialogueScreenManager>("DialogueScreenManager");
            DialogueContinue(b);
        }

        static void DialogueContinue(SceneBuilder b) {
            b.Button("Canvas/DialogueUI/ContinueButton", () => {
                var state = DialogueManager.currentConversationState;
                if (state != null && state.hasPCResponses) DialogueManager.ChooseResponse(0);
                else DialogueManager.StopConversation();
            });
        }

        // Never reached: UnlocksScreenManager loads it only in demo mode, which nothing sets.
        static void DemoCompletedScene(SceneBuilder b) {
        }
    }

    // A shutter's open and close clips: their events show and hide the target's current panel.
    public class ShutterEvents : MonoBehaviour {
        public UnlocksScreenManager target;
        bool open;

        void Update() {
            var animator = GetComponent<Animator>();
            if (animator == null || target == null || animator.GetBool("open") == open) return;
            open = !open;
            target.SendMessage(open ? "showPanel" : "hidePanel", SendMessageOptions.DontRequireReceiver);
        }
    }
}
