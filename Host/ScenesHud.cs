// The run's HUD and panels beside the Battle and WormholeChoices builders: the top bar's counters, the overview (deck, ships,
// dice, depth and difficulty mods), the draw and discard piles, a ship's battle details, the artifact hints and the ritual
// button's disclaimer; and what they show for the host's status line.
using System.Collections.Generic;
using System.Linq;
using TbsFramework.HOMMExample;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        // The run's top bar (map and battle): HudController's counters (credits, dice, deck, shards, act, depth or easy mode,
        // a key icon per key, popups as they change), the shard bar (an icon per shard, following the shards) and the
        // overview's button.
        static void Hud(SceneBuilder b) {
            b.Add<HudController>("Canvas/Hud");
            b.Add<SanityShardProgressBar>("Canvas/Hud/ShardBar");
            var overview = Overview(b);
            b.Button("Canvas/Hud/OverviewButton", () => overview.gameObject.SetActive(true));
        }

        // The overview (a closed panel): the deck with the ritual cards, the ships with the payload, the dice, the deck's
        // factions, the depth badge (an icon per depth mod, its tooltip on the enabled ones) and the run's difficulty mods
        // (DifficultyModManager's panel: a slot each, its text on hover). Its open clip fills it (init), its close clip ends
        // with closePanel.
        static OverviewController Overview(SceneBuilder b) {
            var overview = b.Add<OverviewController>("Canvas/Overview");
            b.Inactive("Canvas/Overview");
            overview.scrollViewCards = CardsView(b, "Canvas/Overview/Deck");
            overview.shipsView = ShipsView(b, "Canvas/Overview/Ships");
            overview.shipsView.showPayload = true;
            overview.dicePanel = b.Go("Canvas/Overview/Dice");
            overview.terminalPanelAnim = b.Add<Animator>("Canvas/Overview");
            var clips = b.Add<AnimationEvents>("Canvas/Overview").clips;
            clips.Add(new AnimationEvents.Clip { trigger = "", after = 0.1f, send = new[] { "init" } });
            clips.Add(new AnimationEvents.Clip { trigger = "close", send = new[] { "closePanel" } });
            b.Button("Canvas/Overview/ExitButton", overview.exitButton);
            var factions = b.Add<FactionViewController>("Canvas/Overview/Factions");
            factions.factionsPanel = b.Go("Canvas/Overview/Factions/Slots");
            var depth = b.Add<OverviewDepthController>("Canvas/Overview/Depth");
            depth.easy = b.Inactive("Canvas/Overview/Depth/Easy");
            depth.depth = b.Inactive("Canvas/Overview/Depth/Depth");
            foreach (var mod in host.Data.ListFor("DifficultyModManager.difficultyModsPrefabs").Select(p => p.GetComponent<DifficultyModifierBase>()).Where(m => !(m is EasyMode))) {
                var path = "Canvas/Overview/Depth/Depth/" + mod.GetType().Name;
                var icon = b.Add<OverviewDepthIcon>(path);
                icon.depthName = mod.getInternalID();
                icon.modBackground = b.Add<Image>(path);
                icon.tooltip = b.Inactive(path + "/Tooltip");
                b.Add<TMPro.TextMeshPro>(path + "/Tooltip").text = LocalHelper.GetLocalizedTextInTable(mod.getInternalID(), "difficultymod_local");
                var tooltip = b.Add<QuestionMark>(path);
                tooltip.messageBox = icon.tooltip;
                tooltip.enabled = false;
            }
            b.Add<DifficultyModManager>("Managers/DifficultyModManager").difficultyModPanel = b.Go("Canvas/Overview/DifficultyMods");
            return overview;
        }

        // The battle's HUD and panels: the top bar (InfoPanelController's action infoPanelAction opens the overview), the draw
        // and discard piles (DeckViewController's actions deckViewAction and discardViewAction open them; a close button each),
        // the selected ship's details (each ship's CreateShipBattleDetails builds its panel there), the hint of the reward
        // screens' artifact and the ritual button's disclaimer.
        static void BattleHud(SceneBuilder b, GameManager gm) {
            Hud(b);
            b.Add<InfoPanelController>("Canvas/Hud").infoPanel = b.Go("Canvas/Overview");
            var piles = b.Add<DeckViewController>("Managers/DeckViewController");
            piles.deckView = b.Add<DeckView>("Canvas/DeckView");
            piles.discardView = b.Add<DiscardView>("Canvas/DiscardView");
            foreach (var view in new[] { "Canvas/DeckView", "Canvas/DiscardView" }) {
                var panel = b.Inactive(view);
                b.Button(view + "/CloseButton", () => panel.SetActive(false));
            }
            gm.shipDetailsPanel = b.Go("Canvas/ShipDetails");
            foreach (var panel in new[] { "Canvas/ArtifactWinUI", "Canvas/ExtraArtifactWinUI" }) ArtifactHint(b, panel);
            b.Add<RitualButtonTutorialDisclaimer>("Canvas/RitualSeal/Disclaimer").disclaimer = b.Inactive("Canvas/RitualSeal/Disclaimer/Panel");
        }

        // The artifact of an artifact panel: pointing at it shows its keywords (the panel that its KeywordsUIManager fills).
        static void ArtifactHint(SceneBuilder b, string panel) {
            b.Add<KeywordArtifactUI>(panel + "/Artifact/Slot").keywordPanel = b.Go(panel + "/Artifact/keywordsPanel");
            b.Add<KeywordsUIManager>(panel + "/Artifact").keywordsPanel = b.Go(panel + "/Artifact/keywordsPanel");
        }

        // The status line with what the HUD and its panels show, in the scenes that hold them (the in-game menu, over them, last).
        public static string Status() {
            var status = SceneStatus();
            var scene = SceneManager.GetActiveScene().name;
            if (scene == "CardStore" || scene == "ResearchCenter") return UpgradePreview();
            if (status == null || (scene != "Battle" && scene != "WormholeChoices")) return status;
            return status + HudStatus() + ArtifactHintStatus() + IngameMenuStatus();
        }

        // The top bar's counters, then what the overview, the piles, a ship's details, an enemy's range and the disclaimer show.
        static string HudStatus() {
            var hud = Object.FindObjectOfType<HudController>();
            if (hud == null) return "";
            var bar = Object.FindObjectOfType<SanityShardProgressBar>();
            var popups = hud.ultimateTextDamageManager == null ? new string[0] : hud.ultimateTextDamageManager.shown.Select(p => p.text).ToArray();
            var line = $"; hud: credits {hud.creditText.text}, dice {hud.diceText.text}, deck {hud.deckText.text}, shards {hud.shardText.text}"
                + (bar != null ? $" [{new string('*', bar.transform.childCount)}]" : "") + $", {hud.actText.text}"
                + (string.IsNullOrEmpty(hud.depthText.text) ? "" : ", " + hud.depthText.text) + $", keys {hud.keyPanel.childCount}"
                + (popups.Length > 0 ? $" (popups {string.Join(" ", popups)})" : "");
            return line + OverviewStatus() + PilesStatus() + ShipDetailsStatus() + EnemyRangeStatus() + DisclaimerStatus();
        }

        // The open overview: its cards, ships, dice, the deck's factions, the depth badge and the difficulty mods (a hovered
        // one's name and text, an enabled depth icon's tooltip).
        static string OverviewStatus() {
            var o = Object.FindObjectOfType<OverviewController>();
            if (o == null) return "";
            var depth = o.GetComponentInChildren<OverviewDepthController>();
            var badge = depth.easy.activeSelf ? "easy" : depth.depth.activeSelf ? "depth " + string.Join(" ", depth.depth.GetComponentsInChildren<OverviewDepthIcon>()
                .Where(i => i.GetComponent<QuestionMark>().enabled).Select(i => i.depthName)) : "none";
            var mods = ReferenceManager.instance.difficultyModManager.difficultyModPanel.GetComponentsInChildren<DifficultyModSlot>().ToList();
            var hovered = mods.Where(m => m.detailsPanel != null && m.detailsPanel.activeSelf).Select(m => $"; {m.nameText.text}: {m.descriptionText.text}");
            var tooltips = o.GetComponentsInChildren<QuestionMark>().Where(q => q.messageBox.activeSelf).Select(q => $"; {q.name}: {q.messageBox.GetComponent<TMPro.TextMeshPro>().text}");
            return $"; overview: deck [{string.Join(", ", o.scrollViewCards.cardsInView.Where(c => c != null).Select(c => c.name.Replace("(Clone)", "")))}]"
                + $", ships [{string.Join(", ", o.shipsView.shipsInView.Select(s => $"{s.shipData.internalName} {s.shipData.currentArmor}/{s.shipData.maxArmor}"))}]"
                + $", dice [{string.Join(", ", o.dicePanel.GetComponentsInChildren<Dice>().Select(d => d.value))}]"
                + $", factions [{string.Join(", ", o.GetComponentInChildren<FactionViewController>().factionsPanel.GetComponentsInChildren<FactionSlot>().Select(f => f.factionName.text))}]"
                + $", {badge}, difficulty mods [{string.Join(", ", mods.Select(m => m.difficultyModifierBase.getInternalID()))}]" + string.Concat(hovered) + string.Concat(tooltips);
        }

        // The draw or discard pile shown (DeckView, DiscardView).
        static string PilesStatus() {
            var deck = Object.FindObjectOfType<DeckView>();
            var discard = Object.FindObjectOfType<DiscardView>();
            string Cards(List<Card> cards) => string.Join(", ", cards.Select(c => c.name.Replace("(Clone)", "")));
            return (deck != null ? $"; draw pile: [{Cards(deck.shownCards)}]" : "") + (discard != null ? $"; discard pile: [{Cards(discard.shownCards)}]" : "");
        }

        // The selected ship's details panel (its CreateShipBattleDetails' panel, under GameManager.shipDetailsPanel).
        static string ShipDetailsStatus() {
            var ship = Object.FindObjectsOfType<CreateShipBattleDetails>().FirstOrDefault(d => d.shipPanel != null && d.shipPanel.activeInHierarchy);
            var shown = ship == null ? null : ship.shipPanel.GetComponent<ShipDetails>();
            return shown == null ? "" : $"; details of {ship.name.Replace("(Clone)", "")}: armour {shown.armor.text}, shield {shown.shield.text}, moves {shown.movePoints.text}, heat {shown.maxHeat.text}";
        }

        // The enemy pointed at: the cells it can move to (marked with a dot: a dot left by an earlier enemy's range is not
        // counted) and those it can hit besides, its stat panel's range and moves, and the ships in its reach.
        static string EnemyRangeStatus() {
            var range = Object.FindObjectsOfType<HighlightEnemyRange>().FirstOrDefault(h => h.abilityDescription != null && h.abilityDescription.activeSelf);
            if (range == null) return "";
            var grid = ReferenceManager.instance.cellGrid;
            var marked = grid.Cells.OfType<HOMMHex>().Where(c => c.highlighter != null && c.highlighter.color == new Color(0.8f, 0.8f, 0.8f, 0.5f)).ToList();
            var moves = range.baseUnit.GetAvailableDestinations(grid.Cells).Append(range.baseUnit.Cell).ToList();
            bool Dot(HOMMHex c) => moves.Contains(c) && c.GetComponent<SpriteRenderer>().material.IsKeywordEnabled("_ADDDOT");
            var stats = range.abilityDescription;
            var reach = grid.GetPlayerShipUnitsWithPayload().Where(u => range.baseUnit.IsUnitAttackable(u, range.baseUnit.Cell)).Select(u => u.name.Replace("(Clone)", ""));
            return $"; range of {range.name.Replace("(Clone)", "")}: moves to [{string.Join(", ", marked.Where(Dot).Select(c => c.name))}], hits [{string.Join(", ", marked.Where(c => !Dot(c)).Select(c => c.name))}]"
                + $", stats: range {stats.GetComponentInChildren<SetRangeText>().text.text}, moves {stats.GetComponentInChildren<SetMoveRangeText>().text.text}"
                + $", ships in reach [{string.Join(", ", reach)}]";
        }

        static string DisclaimerStatus() {
            var d = Object.FindObjectOfType<RitualButtonTutorialDisclaimer>();
            return d != null && d.disclaimer.activeInHierarchy ? "; ritual button: no ritual cards yet" : "";
        }

        // The keywords of an artifact pointed at (an artifact panel's KeywordArtifactUI).
        static string ArtifactHintStatus() => string.Concat(Object.FindObjectsOfType<KeywordArtifactUI>().Where(k => k.keywordPanel.activeInHierarchy)
            .Select(k => $"; artifact {k.GetComponentInParent<ArtifactScreen>().artifactDetails.internalName}: " + string.Join(", ", k.keywordPanel.GetComponentsInChildren<KeywordUI>()
                .Select(u => u.nameText.text + " (" + u.descriptionText.text + ")"))));
    }
}
