// Stand-in for Pixel Crushers Dialogue System's runtime: DialogueManager, conversation state, barks, alerts, Sequencer, DialogueSystemTrigger.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

namespace PixelCrushers.DialogueSystem {
    public class FormattedText {
        public string text;
        public FormattedText(string text = "") { this.text = text ?? string.Empty; }
        public override string ToString() => text;
    }

    public class Subtitle {
        public FormattedText formattedText;
        public DialogueEntry dialogueEntry;
        public Transform speaker;
        public Subtitle(DialogueEntry entry, Transform speaker) {
            dialogueEntry = entry; this.speaker = speaker;
            formattedText = new FormattedText(entry?.DialogueText);
        }
    }

    public class Response {
        public FormattedText formattedText;
        public DialogueEntry destinationEntry;
        public bool enabled = true;
        public Response(FormattedText formattedText, DialogueEntry destinationEntry, bool enabled = true) {
            this.formattedText = formattedText; this.destinationEntry = destinationEntry; this.enabled = enabled;
        }
    }

    public class ConversationState {
        public Subtitle subtitle;
        public Response[] npcResponses;
        public Response[] pcResponses;
        public ConversationState(Subtitle subtitle, Response[] npcResponses, Response[] pcResponses) {
            this.subtitle = subtitle;
            this.npcResponses = npcResponses ?? new Response[0];
            this.pcResponses = pcResponses ?? new Response[0];
        }
        public bool hasNPCResponse => npcResponses.Length > 0;
        public bool hasPCResponses => pcResponses.Length > 0;
    }

    public enum BarkOrder { Random, Sequential, FirstValid }

    public class BarkHistory {
        public BarkOrder order;
        public int index;
        public BarkHistory(BarkOrder order) { this.order = order; }
        public int GetNextIndex(int count) {
            if (count <= 0) return -1;
            switch (order) {
                case BarkOrder.Sequential: { int i = index % count; index = (index + 1) % count; return i; }
                case BarkOrder.FirstValid: return 0;
                default: return UnityEngine.Random.Range(0, count);
            }
        }
    }

    // No dialogue UI: a conversation is active from StartConversation until StopConversation (or until its
    // database entries run out). Player responses wait for ChooseResponse; NPC lines advance at once unless
    // their Sequence holds WaitForMessage(x), which Sequencer.Message(x) releases.
    public static class DialogueManager {
        // a database loaded gives Lua its variables that are not set yet, at their initial values
        public static DialogueDatabase masterDatabase { get => m_masterDatabase; set { m_masterDatabase = value; DialogueLua.InitialValues(value, false); } }
        static DialogueDatabase m_masterDatabase = new DialogueDatabase();
        public static bool isConversationActive { get; private set; }
        public static ConversationState currentConversationState { get; private set; }
        public static string lastConversationStarted { get; private set; }
        public static string lastConversationEnded { get; private set; }
        public static int lastConversationID { get; private set; } = -1;
        public static Transform currentActor { get; private set; }
        public static Transform currentConversant { get; private set; }
        public static bool allowSimultaneousConversations { get; set; }
        public static string lastAlert { get; private set; }

        public static event Action<string> alertShown;
        public static event Action<Transform, string> barked;

        static Conversation currentConversation;
        static string waitingForMessage;

        public static void StartConversation(string title, Transform actor = null, Transform conversant = null, int initialDialogueEntryID = -1) {
            if (isConversationActive && !allowSimultaneousConversations) {
                Debug.LogWarning("Dialogue System: Another conversation is already active. Not starting '" + title + "'.");
                return;
            }
            if (conversant == null) conversant = actor;
            if (actor == null) actor = conversant;
            var conversation = masterDatabase?.GetConversation(title);
            // A title that is not in the database still opens a conversation here, and it stays
            // active until StopConversation. The Dialogue System instead logs a warning and does
            // not start it.
            if (conversation == null) Debug.Log("Dialogue System: Conversation '" + title + "' has no entries in the database; it stays open until StopConversation.");
            isConversationActive = true;
            currentConversation = conversation;
            currentActor = actor;
            currentConversant = conversant;
            lastConversationStarted = title;
            lastConversationID = conversation?.id ?? -1;
            currentConversationState = new ConversationState(null, null, null);
            Debug.Log("Dialogue System: Starting conversation '" + title + "'" + (actor != null ? " with " + actor.name : ""));
            SendToParticipants("OnConversationStart", actor, conversant);
            if (conversation != null) {
                var entry = initialDialogueEntryID >= 0 ? conversation.GetDialogueEntry(initialDialogueEntryID) : conversation.GetFirstDialogueEntry();
                if (entry == null) StopConversation(); else GotoEntry(entry);
            }
        }

        public static void StopConversation() {
            if (!isConversationActive) return;
            var title = lastConversationStarted;
            Transform actor = currentActor, conversant = currentConversant;
            isConversationActive = false;
            currentConversationState = null;
            currentConversation = null;
            waitingForMessage = null;
            lastConversationEnded = title;
            Debug.Log("Dialogue System: Ended conversation '" + title + "'");
            SendToParticipants("OnConversationEnd", actor, conversant);
        }

        // For the host: the player picks a response of the current state's pcResponses.
        public static void ChooseResponse(int index) {
            var state = currentConversationState;
            if (!isConversationActive || state == null || index < 0 || index >= state.pcResponses.Length) {
                Debug.LogWarning("Dialogue System: No response #" + index + " to choose.");
                return;
            }
            ChooseResponse(state.pcResponses[index]);
        }

        public static void ChooseResponse(Response response) {
            if (!isConversationActive || response?.destinationEntry == null) return;
            GotoEntry(response.destinationEntry);
        }

        internal static void OnSequencerMessage(string message) {
            if (waitingForMessage == null || !string.Equals(waitingForMessage, message)) return;
            waitingForMessage = null;
            Continue();
        }

        static void GotoEntry(DialogueEntry entry) {
            var db = masterDatabase;
            PixelCrushers.Lua.Run(entry.userScript);
            if (!isConversationActive) return;
            bool isPlayer = db.IsPlayerID(entry.ActorID);
            var subtitle = new Subtitle(entry, isPlayer ? currentActor : currentConversant);
            if (!string.IsNullOrEmpty(subtitle.formattedText.text))
                Debug.Log("Dialogue System: " + (db.GetActor(entry.ActorID)?.Name ?? "?") + ": " + subtitle.formattedText.text);
            var npc = new List<Response>(); var pc = new List<Response>();
            foreach (var link in entry.outgoingLinks) {
                var dest = db.GetDialogueEntry(link);
                if (dest == null || !PixelCrushers.Lua.IsTrue(dest.conditionsString)) continue;
                if (db.IsPlayerID(dest.ActorID))
                    pc.Add(new Response(new FormattedText(dest.MenuText.Length > 0 ? dest.MenuText : dest.DialogueText), dest));
                else npc.Add(new Response(new FormattedText(dest.DialogueText), dest));
            }
            currentConversationState = new ConversationState(subtitle, npc.ToArray(), pc.ToArray());
            // Only a WaitForMessage command in the entry's Sequence is read. All other sequencer
            // commands, and the default end-of-line delay, are ignored. The Dialogue System plays
            // the whole sequence before it moves on to the next entry.
            var m = Regex.Match(entry.Sequence, @"WaitForMessage\(\s*([^)]*?)\s*\)");
            if (m.Success) { waitingForMessage = m.Groups[1].Value; return; }
            Continue();
        }

        static void Continue() {
            var state = currentConversationState;
            if (state == null || state.hasPCResponses) return;
            if (state.hasNPCResponse) GotoEntry(state.npcResponses[0].destinationEntry);
            else StopConversation();
        }

        static void SendToParticipants(string message, Transform actor, Transform conversant) {
            if (actor != null) Broadcast(actor, message, conversant != null ? conversant : actor);
            if (conversant != null && conversant != actor) Broadcast(conversant, message, actor);
        }

        // BroadcastMessage-like: every script on the participant and its children that defines the method,
        // with a Transform parameter (the other participant) or none.
        internal static void Broadcast(Transform target, string method, Transform arg) {
            foreach (var mb in target.GetComponentsInChildren<MonoBehaviour>()) {
                if (mb == null) continue;
                for (var t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                    MethodInfo found = null;
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (mi.Name != method) continue;
                        var ps = mi.GetParameters();
                        if (ps.Length == 0 || (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(Transform)))) { found = mi; break; }
                    }
                    if (found == null) continue;
                    try {
                        found.Invoke(mb, found.GetParameters().Length == 0 ? null : new object[] { arg });
                    } catch (TargetInvocationException e) {
                        Debug.LogException(e.InnerException ?? e);
                    }
                    break;
                }
            }
        }

        public static void Bark(string conversationTitle, Transform speaker, BarkHistory barkHistory = null) =>
            Bark(conversationTitle, speaker, null, barkHistory);

        public static void Bark(string conversationTitle, Transform speaker, Transform listener, BarkHistory barkHistory = null) {
            string text = null;
            var conversation = masterDatabase?.GetConversation(conversationTitle);
            var start = conversation?.GetFirstDialogueEntry();
            if (start != null) {
                var candidates = new List<DialogueEntry>();
                foreach (var link in start.outgoingLinks) {
                    var dest = masterDatabase.GetDialogueEntry(link);
                    if (dest != null && PixelCrushers.Lua.IsTrue(dest.conditionsString)) candidates.Add(dest);
                }
                int i = (barkHistory ?? new BarkHistory(BarkOrder.Random)).GetNextIndex(candidates.Count);
                if (i >= 0) { PixelCrushers.Lua.Run(candidates[i].userScript); text = candidates[i].DialogueText; }
            }
            // With no conversation, or no line whose conditions pass, this stub still barks the
            // bracketed title. The line is only logged and raised through the barked event. The
            // Dialogue System shows valid barks through the speaker's bark UI instead.
            text = text ?? "[" + conversationTitle + "]";
            Debug.Log("Dialogue System: Bark " + (speaker != null ? speaker.name : "?") + ": " + text);
            barked?.Invoke(speaker, text);
        }


        public static void ShowAlert(string message) => ShowAlert(message, 0);

        /// <summary>
        /// The duration argument is ignored, and nothing is shown on screen. The Dialogue System
        /// displays the alert through its dialogue UI for that many seconds.
        /// </summary>
        public static void ShowAlert(string message, float duration) {
            lastAlert = message;
            Debug.Log("Dialogue System: Alert: " + message);
            alertShown?.Invoke(message);
        }
    }

    public static class Sequencer {
        public static event Action<string> messageReceived;

        public static void Message(string message) {
            messageReceived?.Invoke(message);
            DialogueManager.OnSequencerMessage(message);
        }
    }

    /// <summary>
    /// OnDestroy is listed, but no handler here ever fires it. The Dialogue System's trigger does
    /// run its actions when the object is destroyed.
    /// </summary>
    public enum DialogueSystemTriggerEvent { OnUse, OnStart, OnEnable, OnDisable, OnDestroy, None }

    public class DialogueSystemTrigger : MonoBehaviour {
        public DialogueSystemTriggerEvent trigger = DialogueSystemTriggerEvent.OnUse;
        public string conversation = string.Empty;
        public Transform conversationActor;
        public Transform conversationConversant;
        public int startConversationEntryID = -1;
        public bool exclusive;

        protected virtual void Start() { if (trigger == DialogueSystemTriggerEvent.OnStart) Fire(null); }
        protected virtual void OnEnable() { if (trigger == DialogueSystemTriggerEvent.OnEnable) Fire(null); }
        protected virtual void OnDisable() { if (trigger == DialogueSystemTriggerEvent.OnDisable) Fire(null); }

        public void OnUse() => OnUse(null);
        public void OnUse(Transform actor) { if (trigger == DialogueSystemTriggerEvent.OnUse) Fire(actor); }

        public virtual void Fire(Transform actor) {
            if (string.IsNullOrEmpty(conversation)) return;
            if (exclusive && DialogueManager.isConversationActive) return;
            var a = conversationActor != null ? conversationActor : actor;
            var c = conversationConversant != null ? conversationConversant : transform;
            DialogueManager.StartConversation(conversation, a != null ? a : transform, c, startConversationEntryID);
        }
    }
}
