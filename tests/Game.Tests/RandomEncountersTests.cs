using System;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using PixelCrushers.DialogueSystem;
using Xunit;

namespace Game.Tests {
    // The random encounters of the dialogue data met from a saved run continued into one (the data file's list of encounters
    // narrowed to the one met, or whole), their responses and the panels they open; the ship store of the second act; the
    // card store's services with the Complimentary Service mod.
    public class RandomEncountersTests : GameTests {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts the host afresh.
        /// </summary>
        public RandomEncountersTests() {
            host.Start();
        }

        /// <summary>
        /// This is the live credit of the running game. The saved credit is read from Save instead.
        /// </summary>
        static int Credit => Refs.playerManager.getCredit();

        // The saved run (a new one on the map, or the test's run so far) continued into a random encounter whose manager draws
        // the given encounter (the only one listed).
        void Meet(string encounter, Action<JObject> change = null) {
            // The manager's named list is narrowed to this one encounter, so it is the only one
            // that can be drawn.
            var file = DataFile(data => data["lists"]["RandomEncounterManager.encounterProb"]["named"] = new JArray(encounter));
            // The third argument is null only while no save file exists. So a test's first Meet
            // starts a new run, and each later Meet carries on the run saved by the one before it.
            ContinueIn(NavigationManager.SceneEnums.RandomEncounter, change, File.Exists(SavePath) ? () => { } : null, file);
            Play("wait 4");
        }

        // the chosen response, what is done in the panel it opens, then the encounter's "Jump on."
        void Choose(int response, params string[] inPanel) {
            Play("click DialogueUI/Response" + response);
            Play(inPanel);
            // Every choice ends with "Jump on." so that the asserts on Save that follow read the
            // run after the encounter.
            JumpOn();
        }

        /// <summary>
        /// After a choice, Response0 is the encounter's "Jump on."
        /// </summary>
        void JumpOn() => Play("wait 2", "click DialogueUI/Response0", "wait 2");

        // a reward panel's first card taken
        void TakeFirstCard(string panel) {
            // Reward cards are made at run time, so the click path needs the first card's object
            // name.
            var card = GameHost.Find("Canvas/" + panel).GetComponentsInChildren<Card>().First().name;
            Play($"click Canvas/{panel}/{card}");
        }

        [Fact]
        public void TheMapsRandomEncounterDrawsFromTheDialogueDatasEncounters() {
            // Marking the derelict freighter as seen keeps it out of the draw.
            ContinueIn(NavigationManager.SceneEnums.RandomEncounter, s => s["randomEncountersEncountered"] = new JArray("derelict_freighter"));
            Play("wait 4");
            var drawn = DialogueManager.lastConversationStarted;
            Assert.NotEqual("derelict_freighter", drawn);  // one of the last encounters seen is not drawn again
            Assert.Equal(drawn, UnityEngine.Object.FindObjectOfType<RandomEncounterManager>().activeEncounter.getEncounterName());
            // The last response is counted from whatever encounter was drawn, so this works for
            // any of them.
            Choose(DialogueManager.currentConversationState.pcResponses.Length - 1);
            Assert.Contains(drawn, Save["randomEncountersEncountered"].Values<string>());
        }

        [Fact]
        public void EncountersGiveABattleModAndAJumpToAStore() {
            Meet("encounter_beacon");
            // Pointing at the response logs its hint line.
            Play("enter DialogueUI/Response0");
            Assert.Contains("; hint Response0: For the one card store it lasts, the first service of the visit is free", output.ToString());
            Choose(0);
            Assert.Contains("complimentaryservicebm", Save["battleMods"].Select(m => (string)m["name"]));
            // This carries on the run saved after the beacon. Which of the two stores the gate
            // leads to is not fixed here.
            Meet("encounter_gate");
            Play("click DialogueUI/Response0", "wait 2");
            // Leaving for the store also ends the conversation.
            Assert.Contains(Scene, new[] { "CardStore", "ShipStore" });
            Assert.False(DialogueManager.isConversationActive);
        }

        [Fact]
        public void ACreditCostIsOfferedOnlyToWhoCanPayIt() {
            // With 30 credits the 40-credit cost cannot be paid. The armor is lowered so that a
            // repair would show.
            Meet("encounter_salvage", s => { s["credit"] = 30; s["shipData"][0]["currentArmor"] = 4; });
            Assert.DoesNotContain(DialogueManager.currentConversationState.pcResponses, r => r.formattedText.text.StartsWith("Pay 40 credits"));
            Choose(1);  // leave
            Meet("encounter_salvage", s => { s["credit"] = 40; s["shipData"][0]["currentArmor"] = 4; });
            // Paid with exactly 40 credits, leaving 0. The armor goes from 4 to 9.
            Choose(1);
            Assert.Equal(0, Save.Value<int>("credit"));
            Assert.Equal(9, Save["shipData"][0].Value<int>("currentArmor"));
            Meet("encounter_salvage", s => {
                s["credit"] = 40;
                s["shipData"][0]["currentArmor"] = 4;
                // This assumes the saved run holds at least one battle mod to copy. Only the
                // copy's name is changed.
                var mod = (JObject)s["battleMods"][0].DeepClone();  // the Cheapskate mod: no credit can be added
                mod["name"] = "cheapskatebm";
                ((JArray)s["battleMods"]).Add(mod);
            });
            Choose(1);
            Assert.Equal(0, Save.Value<int>("credit"));  // the cost is paid all the same
        }

        [Fact]
        public void TheRewardPanelsPutTheChosenArtifactCardAndRitualCardIntoTheRun() {
            Meet("encounter_relic", save => DrawsOn(save, "artifactsRandom", 20));  // the radiant shield drawn
            const string slot = "Canvas/ArtifactPanel/Fleet/Ships/shipContainerPrefab(Clone)/artifactPanel/artifactSlotPrefab(Clone)";
            Choose(0, "enter Canvas/ArtifactPanel/Artifact/Slot", "down " + slot, "up " + slot);  // held while its fill fills
            Assert.Contains("; artifact radiantshield: Heat (", output.ToString());  // pointing at the artifact shows its keywords
            Assert.Single(Save["shipData"][0]["artifacts"]);
            Meet("encounter_trader");
            Play("click DialogueUI/Response0");
            TakeFirstCard("CardReward");
            JumpOn();
            // The new run's deck of five plus the card taken.
            Assert.Equal(6, Save["cardData"].Count());
            Meet("encounter_shrine");
            Play("click DialogueUI/Response0");
            TakeFirstCard("RitualReward");
            JumpOn();
            // The ritual deck starts empty, so the one card taken is all it holds.
            Assert.Single(Save["ritualCardData"]);
        }

        [Fact]
        public void TheCardPanelsSellUpgradeAndRemoveACard() {
            Meet("encounter_trader");
            int credit = Credit;
            // One laser fire is sold for 50 credits.
            Choose(2, "enter Canvas/CardSale/Cards/LaserFire(Clone)", "click Canvas/CardSale/Cards/LaserFire(Clone)", "wait 3");
            Assert.Equal(2, Save["cardData"].Count(c => (string)c["name"] == "laserfire"));
            Assert.Equal(credit + 50, Save.Value<int>("credit"));
            Meet("encounter_lab");
            // The preview is pointed at, then left, so its text is logged before the card is
            // picked.
            Choose(0, "enter Canvas/ResearchPanel/Research/Cards/ShieldsUp(Clone)/cardUpgradePreview", "exit Canvas/ResearchPanel/Research/Cards/ShieldsUp(Clone)/cardUpgradePreview",
                   "enter Canvas/ResearchPanel/Research/Cards/ShieldsUp(Clone)", "click Canvas/ResearchPanel/Research/Cards/ShieldsUp(Clone)",
                   "click Canvas/ResearchPanel/Confirm/ConfirmButton", "wait 4");
            Assert.Contains("; upgrade preview: <upgraded>Shields Up+</upgraded>, energy 1, heat 1: Each of your ships gains <b><color=#76C1D6>3</color></b> Shield "
                + "and <pulseyellow><style=times>4</style></pulseyellow> shield regeneration.", output.ToString());
            Assert.Single(Save["cardData"], c => (string)c["name"] == "shieldsup" && (bool)c["upgraded"]);
            Meet("encounter_mirror");
            // The mirror's second response removes a card. The two Shields Up of the deck become
            // one.
            Choose(1, "wait 2", "enter Canvas/CardSelectPanel/Cards/ShieldsUp(Clone)", "click Canvas/CardSelectPanel/Cards/ShieldsUp(Clone)", "wait 3");
            Assert.Single(Save["cardData"], c => (string)c["name"] == "shieldsup");
        }

        [Fact]
        public void TheFrozenShipJoinsOnlyAFleetWithAFreeSlotAndTheShipStoreSellsToTheFleetOfThree() {
            Meet("encounter_frozen");  // a new run's three ships: a full fleet
            Assert.DoesNotContain(DialogueManager.currentConversationState.pcResponses, r => r.formattedText.text.StartsWith("Cut it free"));
            Choose(0);  // leave
            // Cutting the fleet to its first two ships leaves a free slot.
            Meet("encounter_frozen", s => s["shipData"] = new JArray(s["shipData"][0], s["shipData"][1]));
            Choose(0);  // cut it free
            // The frozen ship takes the third slot.
            Assert.Equal(new[] { "sarge", "lancer", "endurance" }, Save["shipData"].Select(s => (string)s["shipName"]));
            // the ship store: a ship bought into the fleet of three's first slot
            ContinueIn(NavigationManager.SceneEnums.ShipStore, s => s["credit"] = 300, () => { });
            // The first offer is read before buying so it can be compared after.
            var offer = Refs.shipStoreManager.listOfShipsToBuy[0];
            Play("enter Canvas/Buy/Ships/shipContainerPrefab(Clone)/shipContainerSelect", "click Canvas/Buy/Ships/shipContainerPrefab(Clone)/shipContainerSelect",
                 "enter Canvas/SelectSlot/Ships/shipContainerPrefab(Clone)/shipContainerSelect", "click Canvas/SelectSlot/Ships/shipContainerPrefab(Clone)/shipContainerSelect");
            // The bought ship replaces the sarge in the first slot.
            Assert.Equal(offer.shipData.internalName, Refs.shipManager.shipData[0].shipName);
        }

        [Fact]
        public void ADieSlottedOnTheRollsResponseDecidesIt() {
            // The run holds only this die of value 5.
            Meet("encounter_gambler", s => s["diceData"] = new JArray(new JObject { ["value"] = 5 }));
            // The die goes into the response's slot before the response is chosen.
            Play("drag Canvas/DicePanel/dicePrefab(Clone) DialogueUI/Response0/DiceSlot");
            Choose(0);
            Assert.Empty(Save["diceData"]);  // the die is used up
            Assert.Contains("coincidencebm", Save["battleMods"].Select(m => (string)m["name"]));  // the boon, not the curse
        }

        [Fact]
        public void TheStormSplitsADieOnlyWhereBothHalvesFit() {
            JArray Dice(params int[] values) => new JArray(values.Select(v => new JObject { ["value"] = v }));
            int[] Saved() => Save["diceData"].Select(d => (int)d["value"]).OrderBy(v => v).ToArray();
            // A 6 splits into 3 and 3. With six dice there is no slot for the second half.
            Meet("encounter_storm", s => s["diceData"] = Dice(6, 1, 1, 1, 1, 1));  // the panel full (six dice)
            Choose(2);  // split the biggest die in two
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 6 }, Saved());  // no room for its halves: kept whole
            // With five dice, the 6 becomes 3 and 3 and fills the sixth slot. The 4 then has no
            // room.
            Meet("encounter_storm", s => s["diceData"] = Dice(6, 4, 1, 1, 1));  // one slot left after the first split
            Choose(2);
            Assert.Equal(new[] { 1, 1, 1, 3, 3, 4 }, Saved());  // the second die kept whole
        }

        [Fact]
        public void TheShipStoreOfTheSecondActSellsShipsOfItsTier() {
            ContinueIn(NavigationManager.SceneEnums.ShipStore, s => { s["credit"] = 300; s["act"] = 2; });
            var offer = Refs.shipStoreManager.listOfShipsToBuy[0];
            Assert.Equal(2, offer.shipData.tier);
            Assert.Equal(10 + 2, (int)offer.shipData.maxArmor);
            Play("enter Canvas/Buy/Ships/shipContainerPrefab(Clone)/shipContainerSelect", "click Canvas/Buy/Ships/shipContainerPrefab(Clone)/shipContainerSelect",
                 "enter Canvas/SelectSlot/Ships/shipContainerPrefab(Clone)/shipContainerSelect", "click Canvas/SelectSlot/Ships/shipContainerPrefab(Clone)/shipContainerSelect");
            Assert.Equal(offer.shipData.internalName, Refs.shipManager.shipData[0].shipName);
            // The ship keeps the offer's 12 armor once it is in the fleet.
            Assert.Equal(12, Refs.shipManager.shipData[0].maxArmor);
        }

        [Fact]
        public void ComplimentaryServiceMakesACardStoresFirstServiceFreeAndTheSecondCheaperForTheStoresItLasts() {
            // The number of stores is read from the mod's prefab, so the test follows the data.
            int stores = host.Data.ClassPrefab(typeof(ComplimentaryServiceBM)).GetComponent<ComplimentaryServiceBM>().details.numberOfCardStores;
            ContinueIn(NavigationManager.SceneEnums.CardStore, s => {
                s["credit"] = 200;
                var mod = (JObject)s["battleMods"][0].DeepClone();  // saved as the mod's prefab gives it
                mod["name"] = "complimentaryservicebm";
                mod["numberOfCardStores"] = stores;
                ((JArray)s["battleMods"]).Add(mod);
            });
            // Entering a card store counts one store off the mod.
            Assert.Equal(stores - 1, Refs.battleModManager.battleMods.OfType<ComplimentaryServiceBM>().Single().details.numberOfCardStores);
            // The first service is free.
            Assert.Equal(0, Refs.storeManager.upgradeCost);
            Pick("Canvas/Removal/Cards/ShieldsUp(Clone)");
            Play("wait 2");
            // The removal was the first service.
            Assert.Equal(1, Refs.storeManager.serviceCount);
            Pick("Canvas/Research/Cards/LaserFire(Clone)");
            Play("click Canvas/Confirm/ConfirmButton", "wait 4");
            // An upgrade costs 75 (see RunScenesTests). As the second service it is 25 cheaper:
            // 200 - 50 = 150.
            Assert.Equal(200 - (75 - 25), Credit);
            Assert.DoesNotContain("complimentaryservicebm", Save["battleMods"].Select(m => (string)m["name"]));  // its one store is over
        }
    }
}
