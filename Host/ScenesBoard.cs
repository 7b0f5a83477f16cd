// The battle board's parts beside the Battle builder: the undo button's click call, the ships' names on their info panels,
// the string tables that the keyword and info panels read, and for the host's status line a ship in stasis, the battle mods
// and the text of an open panel.
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Localization.Settings;

namespace Host {
    public static partial class Scenes {
        // The undo button takes back the last move (UndoManager's checkpoint, saved by the move). A ship's info panel holds
        // its name, as the ship prefab's text did (the game sets only an enemy's name, from the string table).
        static void Board(SceneBuilder b) {
            b.Button("Canvas/UndoButton", b.Add<UndoManager>("Managers/UndoManager").ControllerButtonClicked);
            foreach (var ship in host.Data.ListFor("ShipManager.shipPrefabs").Select(s => s.GetComponent<BaseUnit>()))
                ship.unitDescription.GetComponent<KeywordUI>().nameText.text = LocalHelper.GetLocalizedTextInTable(ship.UnitName, "enemy_name_local");
        }

        // The string tables of the host data ("strings": table, key, text), as the Localization package holds them.
        static void StringTables() {
            foreach (var table in ((JObject)host.Data.Section("strings"))?.Properties() ?? Enumerable.Empty<JProperty>())
                foreach (var entry in ((JObject)table.Value).Properties())
                    LocalizationSettings.StringDatabase.SetEntry(table.Name, entry.Name, (string)entry.Value);
        }

        // A ship held in its stasis field, with the turns left that its counter shows.
        static string InStasis(TbsFramework.Units.Unit u) {
            var field = u.GetComponent<ShipDestroyedStasisField>();
            return field != null && field.counter.gameObject.activeSelf ? $", in stasis (counter {field.counter.text})" : "";
        }

        // The run's battle mods, as the mods bar shows them (the stasis field's while it is available, an arena's).
        static string BattleMods() {
            var mods = ReferenceManager.instance.battleModManager?.battleMods.Where(m => m != null).Select(m => m.getInternalID()).ToList();
            return mods == null || mods.Count == 0 ? "" : "; mods [" + string.Join(", ", mods) + "]";
        }

        // The open keyword panel of a card or info panel of a unit: its keywords' names, stacks and descriptions.
        static string OpenPanel() {
            var panels = Object.FindObjectsOfType<KeywordCardUI>().Select(k => (k.name, k.keywordPanel))
                .Concat(Object.FindObjectsOfType<ShowStatusBigPanel>().Select(s => (s.name, s.keywordPanel)))
                .Where(p => p.keywordPanel != null && p.keywordPanel.activeInHierarchy);
            return string.Concat(panels.Select(p => $"; panel {p.name.Replace("(Clone)", "")}: " + string.Join(", ", p.keywordPanel.GetComponentsInChildren<KeywordUI>()
                .Select(k => k.nameText.text + (string.IsNullOrEmpty(k.stacksText?.text) ? "" : " " + k.stacksText.text) + " (" + k.descriptionText.text + ")"))));
        }
    }
}
