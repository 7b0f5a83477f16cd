// The tutorial's parts: in a battle, the combat tutorial's steps (CombatTut_1..8, the first four at the first turn, then
// at the human's next two turns) and the tutorials shown the first time a ritual deck, a ship in stasis or a low hull (the
// reality anchor) comes up; in a random encounter, the dice tutorial that ends the tutorial. Each starts its Tutorial/*
// conversation and shows its panels: one panel with its Next button, then the steps panel until the step is done.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host {
    public static partial class Scenes {
        // The cell that the combat tutorial's first step moves the ship to.
        const string TutorialCell = "CellGrid/Cells/Hex_3_2";
        // The cells where the other ships join the tutorial's battle.
        static readonly string[] TutorialShipCells = { "CellGrid/Cells/Hex_1_1", "CellGrid/Cells/Hex_1_3" };

        static void BattleTutorial(SceneBuilder b) {
            var c1 = b.Add<CombatTut_1>("Tutorial/CombatTut_1");
            var c2 = b.Add<CombatTut_2>("Tutorial/CombatTut_2");
            var c3 = b.Add<CombatTut_3>("Tutorial/CombatTut_3");
            var c4 = b.Add<CombatTut_4>("Tutorial/CombatTut_4");
            var c5 = b.Add<CombatTut_5>("Tutorial/CombatTut_5");
            var c6 = b.Add<CombatTut_6>("Tutorial/CombatTut_6");
            var c7 = b.Add<CombatTut_7>("Tutorial/CombatTut_7");
            var c8 = b.Add<CombatTut_8>("Tutorial/CombatTut_8");
            foreach (var c in new MonoBehaviour[] { c2, c3, c4, c6, c7 }) b.Inactive("Tutorial/" + c.name);
            c1.tutorialPanels = TutorialPanels(b, "Combat1");
            c1.destinationCell = b.Go(TutorialCell).GetComponent<TbsFramework.Cells.Cell>();
            c1.combatTut_2 = c2.gameObject;
            c2.tutorialPanels = TutorialPanels(b, "Combat2");
            c2.nextTut = c3.gameObject;
            c3.tutorialPanels = TutorialPanels(b, "Combat3");
            c3.nextTut = c4.gameObject;
            b.Button("Canvas/Tutorial/Combat3/Steps/DoneButton", c3.end);
            c4.tutorialPanels = TutorialPanels(b, "Combat4");
            b.Add<EnableEndTurnOnEnable>("Canvas/Tutorial/Combat4/Steps");
            c5.tutorialPanels = TutorialPanels(b, "Combat5");
            c5.nextTut = c6.gameObject;
            c6.tutorialPanels = TutorialPanels(b, "Combat6");
            c6.nextTut = c7.gameObject;
            c7.tutorialPanels = TutorialPanels(b, "Combat7");
            c8.tutorialPanels = TutorialPanels(b, "Combat8");
            c8.shipTeleportCells = TutorialShipCells.Select(p => b.Go(p).GetComponent<TbsFramework.Cells.Cell>()).ToList();
            b.Add<RitualTutorial>("Tutorial/RitualTutorial").tutorialPanels = TutorialPanels(b, "Ritual");
            b.Add<StasisTutorial>("Tutorial/StasisTutorial").tutorialPanels = TutorialPanels(b, "Stasis");
            // the reality anchor's button (a shard sacrificed repairs the ships) shows its tutorial when a ship's hull runs low
            var anchor = b.Add<RealityAnchorTutorial>("Tutorial/RealityAnchorTutorial");
            b.Inactive("Tutorial/RealityAnchorTutorial");
            anchor.tutorialPanels = TutorialPanels(b, "RealityAnchor");
            var sacrifice = b.Add<SacrificeShardButton>("Canvas/SacrificeShardButton");
            sacrifice.button = b.Button("Canvas/SacrificeShardButton", sacrifice.sacrifice);
            sacrifice.realityAnchorTutorial = anchor.gameObject;
            b.Add<GameManager>("Managers/GameManager").sacrificeShardButton = sacrifice.gameObject;
        }

        static void EncounterTutorial(SceneBuilder b) {
            b.Add<DiceTutorial>("Tutorial/DiceTutorial").tutorialPanels = TutorialPanels(b, "Dice");
        }

        static TutorialPanels TutorialPanels(SceneBuilder b, string name) {
            var path = "Canvas/Tutorial/" + name;
            var panels = b.Add<TutorialPanels>(path);
            panels.panels = new List<GameObject> { b.Inactive(path + "/Panel") };
            b.Button(path + "/Panel/NextButton", panels.next);
            panels.stepsPanel = b.Inactive(path + "/Steps");
            return panels;
        }
    }
}
