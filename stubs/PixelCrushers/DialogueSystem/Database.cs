// Stand-in for Pixel Crushers Dialogue System's database model: DialogueDatabase, Actor, Variable, Conversation, DialogueEntry, Link,
// Field.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PixelCrushers.DialogueSystem {
    public enum FieldType { Text, Number, Boolean, Files, Localization, Actor, Item, Location }

    [Serializable]
    public class Field {
        public string title;
        public string value;
        public FieldType type;

        public Field() { }
        public Field(string title, string value, FieldType type = FieldType.Text) { this.title = title; this.value = value; this.type = type; }

        public static Field Lookup(List<Field> fields, string title) =>
            fields == null ? null : fields.Find(f => string.Equals(f.title, title));

        public static string LookupValue(List<Field> fields, string title) => Lookup(fields, title)?.value;

        public static int LookupInt(List<Field> fields, string title) =>
            int.TryParse(LookupValue(fields, title), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : 0;

        public static float LookupFloat(List<Field> fields, string title) =>
            float.TryParse(LookupValue(fields, title), NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0;

        public static bool LookupBool(List<Field> fields, string title) =>
            string.Equals(LookupValue(fields, title), "true", StringComparison.OrdinalIgnoreCase);

        public static void SetValue(List<Field> fields, string title, string value, FieldType type = FieldType.Text) {
            var f = Lookup(fields, title);
            if (f == null) fields.Add(new Field(title, value, type)); else f.value = value;
        }
    }

    public class Asset {
        public int id;
        public List<Field> fields = new List<Field>();
        public string Name { get => Field.LookupValue(fields, "Name"); set => Field.SetValue(fields, "Name", value); }
    }

    public class Actor : Asset {
        public bool IsPlayer { get => Field.LookupBool(fields, "IsPlayer"); set => Field.SetValue(fields, "IsPlayer", value ? "True" : "False", FieldType.Boolean); }
    }

    // A Lua variable of the database and its initial value (a number).
    public class Variable : Asset {
        public float InitialFloatValue { get => Field.LookupFloat(fields, "Initial Value"); set => Field.SetValue(fields, "Initial Value", value.ToString(CultureInfo.InvariantCulture), FieldType.Number); }
    }

    [Serializable]
    public class Link {
        public int originConversationID, originDialogueID, destinationConversationID, destinationDialogueID;
        public Link() { }
        public Link(int originConversationID, int originDialogueID, int destinationConversationID, int destinationDialogueID) {
            this.originConversationID = originConversationID; this.originDialogueID = originDialogueID;
            this.destinationConversationID = destinationConversationID; this.destinationDialogueID = destinationDialogueID;
        }
    }

    /// <summary>
    /// In Pixel Crushers, conditionsString and userScript are plain string fields of the entry.
    /// This stub keeps them as Conditions and Script entries of the fields list, so Field lookups
    /// by those titles see them.
    /// </summary>
    public class DialogueEntry {
        public int id;
        public int conversationID;
        public List<Field> fields = new List<Field>();
        public List<Link> outgoingLinks = new List<Link>();
        public string conditionsString { get => Field.LookupValue(fields, "Conditions") ?? string.Empty; set => Field.SetValue(fields, "Conditions", value); }
        public string userScript { get => Field.LookupValue(fields, "Script") ?? string.Empty; set => Field.SetValue(fields, "Script", value); }
        public string Title { get => Field.LookupValue(fields, "Title"); set => Field.SetValue(fields, "Title", value); }
        public string DialogueText { get => Field.LookupValue(fields, "Dialogue Text") ?? string.Empty; set => Field.SetValue(fields, "Dialogue Text", value); }
        public string MenuText { get => Field.LookupValue(fields, "Menu Text") ?? string.Empty; set => Field.SetValue(fields, "Menu Text", value); }
        public string Sequence { get => Field.LookupValue(fields, "Sequence") ?? string.Empty; set => Field.SetValue(fields, "Sequence", value); }
        public int ActorID { get => Field.LookupInt(fields, "Actor"); set => Field.SetValue(fields, "Actor", value.ToString(CultureInfo.InvariantCulture), FieldType.Actor); }
    }

    public class Conversation : Asset {
        public List<DialogueEntry> dialogueEntries = new List<DialogueEntry>();
        public string Title { get => Field.LookupValue(fields, "Title"); set => Field.SetValue(fields, "Title", value); }
        public DialogueEntry GetDialogueEntry(int dialogueEntryID) => dialogueEntries.Find(e => e.id == dialogueEntryID);
        public DialogueEntry GetFirstDialogueEntry() => GetDialogueEntry(0) ?? (dialogueEntries.Count > 0 ? dialogueEntries[0] : null);
    }

    /// <summary>
    /// In Pixel Crushers, DialogueDatabase is a ScriptableObject. Here it is a plain class, made
    /// with new and not stored as an asset.
    /// </summary>
    public class DialogueDatabase {
        public List<Actor> actors = new List<Actor>();
        public List<Variable> variables = new List<Variable>();
        public List<Conversation> conversations = new List<Conversation>();

        public Actor GetActor(int id) => actors.Find(a => a.id == id);
        public Conversation GetConversation(int conversationID) => conversations.Find(c => c.id == conversationID);
        public Conversation GetConversation(string conversationTitle) => conversations.Find(c => string.Equals(c.Title, conversationTitle));

        public DialogueEntry GetDialogueEntry(Link link) =>
            link == null ? null : GetConversation(link.destinationConversationID)?.GetDialogueEntry(link.destinationDialogueID);

        public bool IsPlayerID(int actorID) => GetActor(actorID)?.IsPlayer ?? false;
    }
}
