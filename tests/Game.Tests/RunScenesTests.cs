/*
 * Tests of the run's scenes other than the menu and battles. Each test gets a fresh instance whose
 * constructor starts the host. A test either reaches the sector map and picks a sector, or uses
 * ContinueIn to resume a save edited by a lambda straight into one scene. It then checks the live
 * credit and ships through Credit and Ship0 against the expected prices, and the deck and save
 * through Refs and Save.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    // The run's other stops driven through the host by input lines: a random encounter reached on the sector map, and the
    // stores, the research center and the toll entered from a saved run through the menu's Continue (as the game resumes a run).
    public class RunScenesTests : GameTests {
        /// <summary>
        /// xUnit builds a new instance for every test, so each one begins with the host started.
        /// </summary>
        public RunScenesTests() {
            host.Start();
        }

        /// <summary>
        /// Credit and Ship0 read live managers, not the save, so they reflect a purchase before any
        /// scene change writes it out.
        /// </summary>
        static int Credit => Refs.playerManager.getCredit();
        static ShipData Ship0 => Refs.shipManager.shipData[0];
        /// <summary>
        /// This path matches the first ship's repair button; the second ship's path carries a "[2]"
        /// suffix.
        /// </summary>
        const string Repair = "Canvas/Repairs/Ships/shipContainerPrefab(Clone)/shipContainerSelect";

        [Fact]
        public void ARandomEncounterAppliesTheChosenResponseAndGoesOnToTheSectorsBattle() {
            ToMap();
            // Single throws unless exactly one parameters view sits under Anchor0.
            var view = UnityEngine.Object.FindObjectsOfType<SectorParametersView>().Single(v => v.transform.parent.name == "Anchor0");
            Assert.True(view.sectorData.preRandomEncounter);  // the map of seed 1: its first sector has a random encounter first
            Pick("Canvas/Sectors/Anchor0/sectorParametersViewPrefab(Clone)/containerSelect");
            Play("wait 7");
            Assert.Equal("RandomEncounter", Scene);
            // The first response offered must be the salvage choice that Response0 clicks.
            Assert.StartsWith("Salvage its credit chips.", PixelCrushers.DialogueSystem.DialogueManager.currentConversationState.pcResponses[0].formattedText.text);
            int credit = Credit;
            Play("click DialogueUI/Response0", "wait 4");
            Assert.Equal("Battle", Scene);
            // The credit is read before the response, so with 100 before, the saved value must be
            // 140.
            Assert.Equal(credit + 40, Save.Value<int>("credit"));
            Assert.Contains("derelict_freighter", Save["randomEncountersEncountered"].Values<string>());
        }

        [Fact]
        public void TheCardStoreUpgradesACardForItsPriceThenGoesBackToTheMap() {
            // The lambda edits the save's JSON before the run resumes, here giving 200 credit.
            ContinueIn(NavigationManager.SceneEnums.CardStore, s => s["credit"] = 200);
            Pick("Canvas/Research/Cards/LaserFire(Clone)");
            Play("click Canvas/Confirm/ConfirmButton", "wait 4");
            Assert.Equal("WormholeChoices", Scene);
            // The upgrade costs 75, leaving 125.
            Assert.Equal(200 - 75, Credit);
            // Exactly one laserfire card in the deck may be upgraded.
            Assert.Single(Refs.cardManager.initialDeck, c => c.getInternalID() == "laserfire" && c.upgraded);
        }

        [Fact]
        public void TheCardStoreRemovesACardFromTheDeck() {
            ContinueIn(NavigationManager.SceneEnums.CardStore);
            Pick("Canvas/Removal/Cards/ShieldsUp(Clone)");
            Play("wait 2");
            // The deck drops to 4 cards with exactly one shieldsup card left.
            Assert.Equal(4, Refs.cardManager.initialDeck.Count);
            Assert.Single(Refs.cardManager.initialDeck, c => c.getInternalID() == "shieldsup");
            Play("click Canvas/LeaveButton", "wait 2");
            Assert.Equal("WormholeChoices", Scene);
            // The saved deck must also hold 4 cards once the store is left, so the removal was
            // written out.
            Assert.Equal(4, Save["cardData"].Count());
        }

        [Fact]
        public void TheShipStoreRepairsAShipAndSellsOneIntoASlot() {
            // the Bound's run (two slots), its fleet one ship and the payload ship
            ContinueIn(NavigationManager.SceneEnums.ShipStore, s => {
                s["credit"] = 300;
                s["characterType"] = (int)PlayerManager.CharacterType.Bound;
                // DeepClone gives a separate copy whose name can change without renaming the first
                // ship.
                var payload = (JObject)s["shipData"][0].DeepClone();
                payload["shipName"] = "payload";
                s["shipData"] = new JArray(s["shipData"][0], payload);
                // Armor 4 leaves room for a repair, which brings it back to 10 for 30 credit.
                s["shipData"][0]["currentArmor"] = 4;
            });
            Pick(Repair);
            Assert.Equal(300 - 30, Credit);
            Assert.Equal(10, Ship0.currentArmor);
            // The offer is read before buying, since the purchase replaces what the store lists.
            var offer = Refs.shipStoreManager.listOfShipsToBuy[0];
            Pick("Canvas/Buy/Ships/shipContainerPrefab(Clone)/shipContainerSelect");
            // the slots offered: the ship's, and the second one empty (the payload takes no slot)
            var slots = Refs.shipStoreManager.shipSelectSlotView.contentContainer.transform.Cast<Transform>();
            // The first slot holds the current ship and the second is empty, compared in order.
            Assert.Equal(new[] { false, true }, slots.Select(t => t.GetComponent<ShipDetails>().emptySlot));
            Pick("Canvas/SelectSlot/Ships/shipContainerPrefab(Clone)/shipContainerSelect");  // in place of the first ship
            Assert.Equal(offer.shipData.internalName, Ship0.shipName);
            // The repair already took 30, so the ship's price comes off 270.
            Assert.Equal(270 - offer.finalPrice, Credit);
            Play("click Canvas/LeaveButton", "wait 2");
            Assert.Equal("WormholeChoices", Scene);
            Assert.Equal(offer.shipData.internalName, Save["shipData"][0].Value<string>("shipName"));
        }

        [Fact]
        public void TheShipStoreRepairsAndSellsOnlyWhatTheCreditLeftPays() {
            ContinueIn(NavigationManager.SceneEnums.ShipStore, s => {
                s["credit"] = 50;  // built with every button payable: a repair 30, the first offer 30
                s["shipData"][0]["currentArmor"] = 4;
                s["shipData"][1]["currentArmor"] = 4;
            });
            Pick(Repair);
            Assert.Equal(50 - 30, Credit);
            // At 20 credit, the 30-credit repair of the second ship must do nothing.
            Pick("Canvas/Repairs/Ships/shipContainerPrefab(Clone)[2]/shipContainerSelect");  // the second ship: no longer payable
            Assert.Equal(20, Credit);
            Assert.Equal(4, Refs.shipManager.shipData[1].currentArmor);
            // The first offer is not payable either, so choosing a slot leaves the credit and the
            // first ship unchanged.
            Pick("Canvas/Buy/Ships/shipContainerPrefab(Clone)/shipContainerSelect");  // nor is the first offer
            Pick("Canvas/SelectSlot/Ships/shipContainerPrefab(Clone)/shipContainerSelect");
            Assert.Equal(20, Credit);
            Assert.Equal("sarge", Ship0.shipName);
        }

        [Fact]
        public void TheSilosShipStoreSellsAnUpgradeOfItsShip() {
            ContinueIn(NavigationManager.SceneEnums.ShipStore, s => { s["credit"] = 300; s["characterType"] = (int)PlayerManager.CharacterType.Silo; });
            var offer = Refs.siloUpgradesManager.listOfUpgrades[0];
            // Stat reads the ship field that matches the offered upgrade, with heat cooldown as
            // the default case.
            int Stat(ShipData d) => offer.upgradeType switch {
                SiloUpgradesManager.SiloUpgrade.Armor => d.maxArmor, SiloUpgradesManager.SiloUpgrade.Shield => d.maxShield,
                SiloUpgradesManager.SiloUpgrade.Move => (int)d.movementRange, SiloUpgradesManager.SiloUpgrade.Slots => d.maxArtifactSlots,
                _ => d.heatCooldownRate };
            int before = Stat(Ship0);
            Pick("Canvas/SiloUpgrades/Upgrades/siloUpgradePrefab(Clone)/shipContainerSelect");
            // The stat must rise by exactly the upgrade's value and the credit fall by its final
            // price.
            Assert.Equal(before + offer.value, Stat(Ship0));
            Assert.Equal(300 - offer.finalPrice, Credit);
        }

        [Fact]
        public void TheResearchCenterUpgradesACardForFreeThenGoesBackToTheMap() {
            ContinueIn(NavigationManager.SceneEnums.ResearchCenter, s => s["credit"] = 200);
            Pick("Canvas/Research/Cards/ShieldsUp(Clone)");
            Play("click Canvas/Confirm/ConfirmButton", "wait 4");
            Assert.Equal("WormholeChoices", Scene);
            // The credit stays at 200, so the upgrade cost nothing.
            Assert.Equal(200, Credit);
            Assert.Single(Refs.cardManager.initialDeck, c => c.getInternalID() == "shieldsup" && c.upgraded);
        }

        [Fact]
        public void TheTollTakesItsTributeThenLetsTheRunOnToTheBoss() {
            ContinueIn(NavigationManager.SceneEnums.TollScreen, s => s["credit"] = 300);
            Play("wait 2", "click Canvas/PayButton");
            // The toll takes 250, leaving 50.
            Assert.Equal(300 - 250, Credit);
            Assert.Equal("toll_paid", PixelCrushers.DialogueSystem.DialogueManager.lastConversationStarted);
            // The handler is subscribed only around the wait and removed afterwards, so it records
            // just the scenes loaded after paying and does not outlive the test.
            var loaded = new System.Collections.Generic.List<string>();
            UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> onLoad = (sc, m) => loaded.Add(sc.name);
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += onLoad;
            Play("wait 5");
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= onLoad;
            Assert.Equal("BossReveal", loaded.FirstOrDefault());
            // The saved credit must match the 50 left after paying.
            Assert.Equal(50, Save.Value<int>("credit"));
        }
    }
}
