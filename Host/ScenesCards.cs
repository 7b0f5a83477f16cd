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

        // A ship's heat bar as drawn, point by point: # heat, ~ heat cooling, - empty slot, * supercooled slot.
        static string HeatBar(BaseUnit u) {
            if (u.heatProgressBar == null) return "";
            var marks = u.heatProgressBar.transform.Cast<Transform>().Select(t => t.GetComponent<HeatPointInfo>())
                .Where(p => p != null && p.gameObject.activeSelf).Select(p => "#~-*"[(int)p.type]);
            return " [" + string.Concat(marks) + "]";
        }
    }
}
