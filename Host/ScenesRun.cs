// The scene builders of the run's other stops: random encounters, the stores, the research center, the toll.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        // A random encounter: its manager picks one encounter (a conversation of the dialogue database) once the run is
        // loaded; the scene's intro then plays it. The dialogue UI's response buttons choose the player's lines.
        static void RandomEncounter(SceneBuilder b) {
            RunManagers(b, false);
            LoadDialogueDatabase();
            var re = b.Add<RandomEncounterManager>("RandomEncounterManager");
            b.Go("RandomEncounterManager", typeof(Cinemachine.CinemachineImpulseSource));
            // the fleet's free slots (ShipManager's own count, which no game code registers) for the response that adds a ship
            PixelCrushers.Lua.RegisterFunction("getMissingShipsCount", b.Add<ShipManager>("Managers/ShipManager"), typeof(ShipManager).GetMethod("getMissingShipsCount"));
            re.keywordsPanel = b.Go("Canvas/Keywords", typeof(RectTransform));
            var intro = b.Add<SceneIntro>("RandomEncounterManager");
            intro.send = new[] { "showBackground", "showEncounter" };
            intro.after = 3f;
            DialogueUI(b);
            EncounterTutorial(b);
            EncounterPanels(b, re);
        }

        // The card store: its prices (StoreManager), the research of a card (an upgrade, paid) and the removal of a card.
        static void CardStore(SceneBuilder b) {
            RunManagers(b, false);
            b.Add<StoreManager>("Managers/StoreManager");
            Research(b);
            var removal = b.Add<CardRemovalManager>("Managers/CardRemovalManager");
            removal.removeCardsPanel = b.Add<PanelDrop>("Canvas/Removal");
            removal.removeCardsScrollView = b.Add<ScrollViewShowCards>("Canvas/Removal");
            removal.removeCardsScrollView.contentContainer = b.Go("Canvas/Removal/Cards");
        }

        // The ship store: repairs of the player's ships, two ships to buy (then the slot to put the bought one in), the
        // upgrade of a ship, and for the Silo the upgrades of its ship.
        static void ShipStore(SceneBuilder b) {
            RunManagers(b, false);
            b.Add<PopupTextManager>("Managers/PopupTextManager");
            var store = b.Add<ShipStoreManager>("Managers/ShipStoreManager");
            store.shipRepairsView = ShipsView(b, "Canvas/Repairs");
            store.shipBuyView = ShipsView(b, "Canvas/Buy");
            store.shipSelectSlotView = ShipsView(b, "Canvas/SelectSlot");
            b.Inactive("Canvas/SelectSlot");
            store.arrows = Enumerable.Range(0, 3).Select(i => b.Go("Canvas/SelectSlot/Arrow" + i, typeof(Image))).ToList();
            store.selectedShipDetails = b.Add<ShipDetails>("Canvas/SelectSlot/SelectedShip");
            store.contentUpgradeAnchor = b.Go("Canvas/Upgrade");
            store.buyShipPanel = b.Go("Canvas/Buy");
            var silo = b.Add<SiloUpgradesManager>("Canvas/SiloUpgrades");
            store.siloUpgradesPanel = b.Inactive("Canvas/SiloUpgrades");
            silo.contentRoot = b.Go("Canvas/SiloUpgrades/Upgrades");
            silo.shipStoreManager = store;
            b.Button("Canvas/LeaveButton", store.leaveSystem);
        }

        // The research center: a card of the deck researched (upgraded) for free, then back to the map.
        static void ResearchCenter(SceneBuilder b) {
            RunManagers(b, false);
            Research(b);
        }

        // The toll (the Bound's way to the boss): the tribute paid in credits, in hull, or a scam; then the boss.
        static void TollScreen(SceneBuilder b) {
            RunManagers(b, false);
            LoadDialogueDatabase();
            b.Add<PopupTextManager>("Managers/PopupTextManager");
            var toll = b.Add<TollManager>("TollManager");
            toll.shipAnchors = Enumerable.Range(0, 4).Select(i => b.Go("Ships/Anchor" + i)).ToList();
            toll.SacrificeCreditGameObject = b.Button("Canvas/PayButton", toll.SacrificeCredit).gameObject;
            toll.SacrificHPGameObject = b.Button("Canvas/SacrificeButton", toll.SacrificeBlood).gameObject;
            toll.ScamGameObject = b.Button("Canvas/ScamButton", toll.Scam).gameObject;
            foreach (var n in new[] { "greetingTrigger", "paidTrigger", "sacrificeTrigger", "scamTrigger" })
                b.Add<DialogueSystemTrigger>("TollManager/" + n).conversation = "toll_" + n.Replace("Trigger", "");
        }

        // The research panel (the deck's cards not upgraded yet) and its confirmation (old and new card side by side).
        static void Research(SceneBuilder b) {
            var research = b.Add<ResearchManager>("Managers/ResearchManager");
            research.researchCardsPanel = b.Go("Canvas/Research");
            research.researchCardsScrollView = b.Add<ScrollViewShowCards>("Canvas/Research");
            research.researchCardsScrollView.contentContainer = b.Go("Canvas/Research/Cards");
            var confirm = b.Add<UpgradeConfirm>("Canvas/Confirm");
            research.confirmPanel = b.Inactive("Canvas/Confirm");
            confirm.researchManager = research;
            b.Button("Canvas/Confirm/ConfirmButton", confirm.upgradeCardConfirmed);
            b.Button("Canvas/Confirm/CancelButton", research.cancelConfirmPanel);
            b.Button("Canvas/LeaveButton", research.leaveSystem);
        }

        static ScrollViewShowShips ShipsView(SceneBuilder b, string path) {
            var v = b.Add<ScrollViewShowShips>(path);
            v.contentContainer = b.Go(path + "/Ships");
            return v;
        }

        // The Dialogue Manager's UI: the player's responses as buttons DialogueUI/Response0, 1, ..., shown while their
        // responses are; pointing at one shows its hint (the text of the battle mod that its entry's "hint" names).
        static void DialogueUI(SceneBuilder b) {
            var ui = b.Add<DialogueResponses>("DialogueUI");
            for (int i = 0; i < 4; i++) {
                var path = "DialogueUI/Response" + i;
                b.Add<DialogueResponse>(path).index = i;
                var hint = b.Add<ResponseHint>(path);
                hint.responseNum = i;
                hint.messageBox = b.Inactive(path + "/Hint");
                hint.hintText = b.Add<TMPro.TextMeshPro>(path + "/Hint");
                ui.buttons.Add(b.Inactive(path));
            }
        }

        // The hint of the response pointed at.
        static string ResponseHintStatus() => string.Concat(UnityEngine.Object.FindObjectsOfType<ResponseHint>().Where(h => h.messageBox.activeInHierarchy)
            .Select(h => $"; hint Response{h.responseNum}: {h.hintText.text}"));

        // The upgraded card shown while a card's upgrade preview is pointed at (CardUpgradePreview): its name, energy, heat and text.
        static string UpgradePreview() {
            var preview = UnityEngine.Object.FindObjectsOfType<CardUpgradePreview>().FirstOrDefault(p => p.displayOn && p.projectedCard != null);
            var card = preview == null ? null : preview.projectedCard.GetComponent<Card>();
            return card == null ? null : $"upgrade preview: {card.cardName.text}, energy {card.energyText.text}, heat {card.heatText.text}: {card.cardText.text}";
        }

        // The Dialogue Manager's database asset: the data file's "dialogue" section (actors, conversations of entries).
        static void LoadDialogueDatabase() {
            if (!(host.Data.Section("dialogue") is JObject d)) return;
            var db = new DialogueDatabase();
            foreach (var a in d["actors"] ?? new JArray())
                db.actors.Add(new Actor { id = (int)a["id"], Name = (string)a["name"], IsPlayer = (bool?)a["player"] ?? false });
            foreach (var v in (d["variables"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                db.variables.Add(new Variable { Name = v.Name, InitialFloatValue = (float)v.Value });
            foreach (var c in d["conversations"] ?? new JArray()) {
                var conv = new Conversation { id = (int)c["id"], Title = (string)c["title"] };
                foreach (var e in c["entries"]) {
                    var entry = new DialogueEntry { id = (int)e["id"], conversationID = conv.id, ActorID = (int)e["actor"] };
                    if (e["text"] != null) entry.DialogueText = (string)e["text"];
                    if (e["script"] != null) entry.userScript = (string)e["script"];
                    if (e["conditions"] != null) entry.conditionsString = (string)e["conditions"];
                    if (e["sequence"] != null) entry.Sequence = (string)e["sequence"];
                    Field.SetValue(entry.fields, "hint", (string)e["hint"] ?? "");
                    foreach (var l in e["links"] ?? new JArray()) entry.outgoingLinks.Add(new Link(conv.id, entry.id, conv.id, (int)l));
                    conv.dialogueEntries.Add(entry);
                }
                db.conversations.Add(conv);
            }
            DialogueManager.masterDatabase = db;
        }
    }

    // A scene's intro animation whose events call methods of its object (e.g. the random encounter's showEncounter).
    public class SceneIntro : MonoBehaviour {
        public float after = 1f;
        public string[] send = new string[0];
        float played;

        void Update() {
            played += Time.deltaTime;
            if (played < after) return;
            enabled = false;
            foreach (var m in send) SendMessage(m, SendMessageOptions.DontRequireReceiver);
        }
    }

    // The dialogue UI: shows the player's responses when they change (a button each, logged as the screen would show them).
    public class DialogueResponses : MonoBehaviour {
        public List<GameObject> buttons = new List<GameObject>();
        ConversationState shown;

        void Update() {
            var state = DialogueManager.isConversationActive ? DialogueManager.currentConversationState : null;
            if (state == shown) return;
            shown = state;
            foreach (var button in buttons) button.SetActive(false);
            for (int i = 0; i < buttons.Count && state != null && i < state.pcResponses.Length; i++) buttons[i].SetActive(true);
            if (state != null && state.hasPCResponses)
                Debug.Log("host: responses: " + string.Join("; ", state.pcResponses.Select((r, i) => "Response" + i + " " + r.formattedText.text)));
        }
    }

    // A response button of the dialogue UI: a click chooses the player's response of that index.
    public class DialogueResponse : MonoBehaviour, IPointerClickHandler {
        public int index;
        public void OnPointerClick(PointerEventData eventData) => DialogueManager.ChooseResponse(index);
    }
}
