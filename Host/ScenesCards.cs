// The battle's parts for the cards: the ritual seal and its button; what the hand's cards and the ships' heat bars show.
using System.Linq;
using UnityEngine;

namespace Host {
    public static partial class Scenes {
        // The ritual seal over the hand and its button, which sacrifices two cards of the hand (they malfunction) for a
        // card of the ritual deck summoned into the hand.
        static void BattleCards(SceneBuilder b, GameManager gm) {
            gm.ritualSealButton = b.Add<RitualSeal>("Canvas/RitualSeal");
            gm.ritualSealButton.ritualButton = b.Add<RitualButton>("Canvas/RitualSeal/RitualButton");
        }

        // A card of the hand, marked when it malfunctions (its malfunction sprite shown).
        static string HandCard(Card c) => c.name.Replace("(Clone)", "") + (c.isMalfunction ? " (malfunction)" : "");

        // What the human deploys on the board besides its ships (no units of the grid's lists of ships): its turrets, with the
        // turns they have left, and its mines.
        static string Deployed(TbsFramework.Grid.CellGrid grid) {
            var turrets = grid.GetTurrets().Where(t => t.Cell != null).Select(t => $"{t.name.Replace("(Clone)", "")} at {t.Cell.name} ({t.stacks} turns)").ToList();
            var mines = grid.GetMineUnits().Where(m => m.unit.Cell != null).Select(m => m.unit.Cell.name).ToList();
            return (turrets.Count > 0 ? "; turrets: " + string.Join(", ", turrets) : "") + (mines.Count > 0 ? "; mines at " + string.Join(", ", mines) : "");
        }

        // A ship's heat bar as drawn, point by point: # heat, ~ heat cooling, - empty slot, * supercooled slot.
        static string HeatBar(BaseUnit u) {
            if (u.heatProgressBar == null) return "";
            var marks = u.heatProgressBar.transform.Cast<Transform>().Select(t => t.GetComponent<HeatPointInfo>())
                .Where(p => p != null && p.gameObject.activeSelf).Select(p => "#~-*"[(int)p.type]);
            return " [" + string.Concat(marks) + "]";
        }
    }
}
