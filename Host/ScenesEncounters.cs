// The random encounter's panels that its responses open (artifact, card and ritual rewards, the card sale, research,
// removal and selection), and the dice panel with a die slot on each response.
using System.Linq;
using UnityEngine;

namespace Host {
    public static partial class Scenes {
        static void EncounterPanels(SceneBuilder b, RandomEncounterManager re) {
            // the player's dice, and on each response button a slot for a die (its ChoiceComponent, options[i] of the Lua calls)
            re.dicePanel = b.Go("Canvas/DicePanel");
            b.Add<DiceManager>("Managers/DiceManager").dicePanel = re.dicePanel;
            re.options = Enumerable.Range(0, 4).Select(i => {
                var choice = b.Add<ChoiceComponent>("DialogueUI/Response" + i);
                choice.diceSlot = b.Go($"DialogueUI/Response{i}/DiceSlot", typeof(DiceSlot));
                b.Add<DiceDrop>($"DialogueUI/Response{i}/DiceSlot").diceSlot = choice.diceSlot.GetComponent<DiceSlot>();
                return choice;
            }).ToList();

            re.artifactPanel = ArtifactPanel(b, "Canvas/ArtifactPanel");
            re.artifactPanel.GetComponent<ArtifactScreen>().reMode = true;
            ArtifactHint(b, "Canvas/ArtifactPanel");
            re.cardRewardPanel = CardRewardPanel(b, "Canvas/CardReward", false);
            re.ritualRewardPanel = CardRewardPanel(b, "Canvas/RitualReward", true);
            re.cardStorePanel = CardRemovalPanel(b, "Canvas/CardSale");
            re.cardRemovalPanel = CardRemovalPanel(b, "Canvas/CardRemoval");

            // research: an upgrade for free, the panel closing after it (no store, no way back to the map from it)
            var research = b.Add<ResearchManager>("Canvas/ResearchPanel");
            research.panelDrop = b.Add<PanelDrop>("Canvas/ResearchPanel");
            research.panelUpAfterUpgrade = true;
            research.researchCardsPanel = b.Go("Canvas/ResearchPanel/Research");
            research.researchCardsScrollView = CardsView(b, "Canvas/ResearchPanel/Research");
            var confirm = b.Add<UpgradeConfirm>("Canvas/ResearchPanel/Confirm");
            research.confirmPanel = b.Inactive("Canvas/ResearchPanel/Confirm");
            confirm.researchManager = research;
            confirm.wormholeAfterUpgrade = false;
            b.Button("Canvas/ResearchPanel/Confirm/ConfirmButton", confirm.upgradeCardConfirmed);
            b.Button("Canvas/ResearchPanel/Confirm/CancelButton", research.cancelConfirmPanel);
            re.researchPanel = b.Inactive("Canvas/ResearchPanel");

            var select = b.Add<CardSelectionManager>("Canvas/CardSelectPanel");
            select.panelDrop = b.Add<PanelDrop>("Canvas/CardSelectPanel");
            select.cardsScrollView = CardsView(b, "Canvas/CardSelectPanel");
            re.cardSelectPanel = b.Inactive("Canvas/CardSelectPanel");
        }

        // A reward of cards to choose one from (CardScreen; no die slot for a reroll, which is the battle's).
        static GameObject CardRewardPanel(SceneBuilder b, string path, bool ritual) {
            var screen = b.Add<CardScreen>(path);
            screen.ritualCardMode = ritual;
            screen.reMode = true;
            screen.cardPositions = Enumerable.Range(0, 3).Select(i => b.Go(path + "/Pos" + i).transform).ToList();
            return b.Inactive(path);
        }

        // The deck's cards, one clicked away (CardRemovalManager, as the card store's removal).
        static GameObject CardRemovalPanel(SceneBuilder b, string path) {
            var removal = b.Add<CardRemovalManager>(path);
            removal.removeCardsPanel = b.Add<PanelDrop>(path);
            removal.removeCardsScrollView = CardsView(b, path);
            return b.Inactive(path);
        }

        // The run's resources as the encounter's HUD shows them, the open panel's cards (or artifact) and the card shown; the
        // hints pointed at (an artifact's keywords, a response's battle mod, a card's upgrade).
        static string EncounterStatus() {
            var re = UnityEngine.Object.FindObjectOfType<RandomEncounterManager>();
            var pm = ReferenceManager.instance.playerManager;
            var cm = ReferenceManager.instance.cardManager;
            if (re == null || pm == null || cm == null || re.diceManager == null) return null;
            var panel = new[] { re.cardRewardPanel, re.ritualRewardPanel, re.cardStorePanel, re.cardRemovalPanel, re.researchPanel, re.cardSelectPanel }
                .FirstOrDefault(p => p != null && p.activeInHierarchy);
            var cards = panel == null ? "" : $"; {panel.name}: " + string.Join(", ", panel.GetComponentsInChildren<Card>().Select(c => c.name.Replace("(Clone)", "")));
            if (re.artifactPanel.activeInHierarchy) cards = "; ArtifactPanel: " + re.artifactPanel.GetComponent<ArtifactScreen>().artifactDetails.internalName;
            return $"encounter: credits {pm.getCredit()}, shards {pm.getShardsNum()}, dice [{string.Join(", ", re.diceManager.dices.Select(d => d.value))}], deck {cm.initialDeck.Count} cards, "
                + $"ritual cards {cm.ritualDeck.Count}, battle mods [{string.Join(", ", re.battleModManager.battleMods.Select(m => m.getInternalID()))}]; ships: "
                + string.Join("; ", re.shipManager.shipData.Select(s => $"{s.shipName} armour {s.currentArmor}/{s.maxArmor} shield {s.maxShield}"
                    + string.Concat(s.artifacts.Select(a => ", " + a.artifcatName)))) + cards
                + (re.anchoredCard != null ? "; shown: " + re.anchoredCard.name.Replace("(Clone)", "") : "")
                + ArtifactHintStatus() + ResponseHintStatus() + (UpgradePreview() is string preview ? "; " + preview : "");
        }

        static ScrollViewShowCards CardsView(SceneBuilder b, string path) {
            var v = b.Add<ScrollViewShowCards>(path);
            v.contentContainer = b.Go(path + "/Cards");
            return v;
        }
    }
}
