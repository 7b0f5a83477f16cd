// The battle's reward screens that the rewards screen's buttons open, the card screens' dice slot, and Proceed's hold.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        // The artifact (and extra artifact) put on a ship of the fleet by a hold on an artifact slot of its ship view, a
        // ship for the fleet, the Silo's upgrade of its ship, a ritual card for the ritual deck; each a closed panel.
        static void BattleRewards(SceneBuilder b, GameManager gm) {
            gm.artifactWinUI = ArtifactPanel(b, "Canvas/ArtifactWinUI");
            gm.extraArtifactWinUI = ArtifactPanel(b, "Canvas/ExtraArtifactWinUI");
            b.Add<ShiprewardScreen>("Canvas/ShipWinUI");
            gm.shipWinUI = b.Inactive("Canvas/ShipWinUI");
            var silo = b.Add<UpgradeSIloPanel>("Canvas/SiloWinUI");
            silo.siloUpgradeManager = b.Add<SiloUpgradesManager>("Canvas/SiloWinUI/Upgrades");
            silo.siloUpgradeManager.storeMode = false;
            silo.siloUpgradeManager.singleClickMode = true;
            silo.siloUpgradeManager.contentRoot = b.Go("Canvas/SiloWinUI/Upgrades");
            silo.shipContainer = b.Go("Canvas/SiloWinUI/Ship", typeof(ShipDetails));
            gm.siloWinUI = b.Inactive("Canvas/SiloWinUI");
            var ritual = b.Add<CardScreen>("Canvas/RitualWinUI");
            ritual.ritualCardMode = true;
            ritual.cardPositions = new List<Transform> { b.Go("Canvas/RitualWinUI/Pos0").transform };
            DiceReroll(b, "Canvas/RitualWinUI", ritual);
            gm.ritualWinUI = b.Inactive("Canvas/RitualWinUI");
            DiceReroll(b, "Canvas/CardSelect", gm.cardSelectUI.GetComponent<CardScreen>());
            ProceedHold(b, gm.rewardsUI.GetComponent<RewardsScreen>(), gm);
        }

        // The rewards screen's Proceed held down (its ControllerButton, on the action proceedAction): with a reward left it
        // shows its warning (built hidden, shown while held); once every reward is taken it fills and leads on, as the Proceed button does.
        static void ProceedHold(SceneBuilder b, RewardsScreen rewards, GameManager gm) {
            rewards.warningText = b.Inactive("Canvas/WinUI/Rewards/WarningText");
            var hold = rewards.controllerButton = b.Add<ControllerButton>("Canvas/WinUI/Rewards/ProceedHold");
            hold.image = b.Add<Image>("Canvas/WinUI/Rewards/ProceedHold");
            var action = ScriptableObject.CreateInstance<InputActionReference>();
            action.name = "proceedAction";
            typeof(ControllerButton).GetField("inputAction", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hold, action);
            (hold.buttonHeldEvent = new UnityEvent()).AddListener(rewards.proceedButtonHeld);
            (hold.buttonClickedEvent = new UnityEvent()).AddListener(rewards.proceedButtonClicked);
            hold.buttonClickedEvent.AddListener(gm.proceedToNextEncounters);
            (hold.buttonCancelledEvent = new UnityEvent()).AddListener(rewards.proceedButtonCancelled);
        }

        static GameObject ArtifactPanel(SceneBuilder b, string path) {
            var screen = b.Add<ArtifactScreen>(path);
            screen.artifactReward = b.Go(path + "/Artifact", typeof(KeywordsUIManager));
            screen.artifactSlot = b.Add<ArtifactSlot>(path + "/Artifact/Slot");
            screen.scrollViewShowShips = ShipsView(b, path + "/Fleet");
            return b.Inactive(path);
        }

        // A card screen's dice slot: a die of its panel dropped on the slot (DiceDrop), then the reroll button rolls the choices anew.
        static void DiceReroll(SceneBuilder b, string path, CardScreen screen) {
            var slot = b.Add<DiceSLotReroll>(path + "/DiceSlot");
            b.Add<DiceDrop>(path + "/DiceSlot").diceSlot = slot;
            screen.diceSlot = slot.gameObject;
            screen.rerollPanel = b.Go(path + "/RerollPanel");
            screen.dicePanel = b.Go(path + "/RerollPanel/Dice");
            slot.rerollButton = screen.rerollButton = b.Button(path + "/RerollPanel/RerollButton", screen.rerollRewards);
            slot.rerollButton.interactable = false;
        }
    }
}
