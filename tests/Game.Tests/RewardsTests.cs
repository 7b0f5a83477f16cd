/*
 * Drives a won battle's rewards screen by input lines and checks that each reward reaches the run.
 * BattleIn builds a Normal sector whose reward flags the test sets, writes it into the saved run's
 * sectorData together with any other change the test makes, continues into the battle and waits.
 * Each test then wins the battle and clicks the centered reward buttons by their 1-based place
 * among buttons of the same name. Results are read live through Refs' managers and screens, from
 * the saved run through Save, and from the host's output lines.
 */
using System;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    // The rewards after a battle (artifact, ship, Silo upgrade, ritual card, dice), battle mods added by name, the map's
    // sector tags: driven through the host by input lines, the battle reached from a saved run continued from the menu.
    public class RewardsTests : GameTests {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so host.Start() runs before
        /// every test.
        /// </summary>
        public RewardsTests() {
            host.Start();
        }

        // the reward buttons after the credits' (the dice's first, then the card's and the sector's rewards in the game's order)
        const string Button = "Canvas/WinUI/Rewards/Buttons/rewardScreenButtonCenteredPrefab(Clone)";
        /// <summary>
        /// Expression-bodied, so each use reads the ship manager's current first entry, even after
        /// a reward has added or replaced ships.
        /// </summary>
        static ShipData Ship0 => Refs.shipManager.shipData[0];

        // A battle of a saved run continued from the menu, in a sector with the given rewards; the run's data changed.
        void BattleIn(Action<SectorData> sector, Action<JObject> change = null) {
            // The faction initializer adds CANNON_WARRIORS to the list SectorData already holds.
            // The test's action then sets the reward flags, or for the rift test overrides the
            // Normal point type.
            var data = new SectorData { mapPointType = WarmholeManager.MapPointType.Normal, factions = { Card.CardFaction.CANNON_WARRIORS } };
            sector(data);
            // The sector is written into the save before the caller's change runs, so a change can
            // still edit it. The change may be null, hence ?.Invoke.
            ContinueIn(NavigationManager.SceneEnums.Battle, s => { s["sectorData"] = JObject.FromObject(data); change?.Invoke(s); });
            Play("wait 5");
        }

        [Fact]
        public void AnArtifactWonSitsOnTheChosenShipAndTriggersInTheNextBattle() {
            BattleIn(s => s.artifactGuaranteed = true, s => DrawsOn(s, "artifactsRandom", 20));  // the radiant shield drawn
            WinBattle();
            // With no die won, the card's centered button comes first, so [2] is the artifact's.
            Play($"click {Button}[2]", "wait 2");
            Assert.Equal("radiantshield", Refs.gameManager.artifactWinUI.GetComponent<ArtifactScreen>().artifactDetails.internalName);
            // Path indices are 1-based: [1] is the first ship container, and the assert below
            // finds the artifact on shipData[0].
            const string slot = "Canvas/ArtifactWinUI/Fleet/Ships/shipContainerPrefab(Clone)[1]/artifactPanel/artifactSlotPrefab(Clone)";
            Play("down " + slot, "up " + slot, "wait 2");  // held while its fill fills
            Assert.Equal("radiantshield", Ship0.artifacts.Single().artifcatName);
            Play("click Canvas/WinUI/Rewards/SkipButton", "wait 4");
            PickSector(WarmholeManager.MapPointType.Normal);
            Play("wait 7");
            // The artifact saved on the ship is instantiated on the sarge's unit when the next
            // battle is built.
            Assert.IsType<RadiantShield>(((BaseShip)Unit("sarge")).artifactsInst.Single());
            Play("click Units/sarge(Clone)", "click CellGrid/Cells/Hex_2_3");  // the starfish out of range: the sarge closes in first
            EndTurn();
            PlayCard("LaserFire", "starfish");
            EndTurn();
            Assert.Equal(0, Unit("sarge").currentHeat);
            Assert.Equal(1, Unit("sarge").currentShield);  // a shield for the heat cooled
            // The lancer, with no artifact, gains no shield, so the sarge's shield comes from the
            // radiant shield and not from the turn's end.
            Assert.Equal(0, Unit("lancer").currentShield);
        }

        [Fact]
        public void AShipRewardJoinsTheFleetAndOnceEveryRewardIsTakenProceedLeadsOn() {
            BattleIn(s => s.shipReward = true);
            WinBattle();
            Play($"click {Button}[2]", "wait 2");
            // Read before picking, because the pick appends this ship as the fleet's fourth entry.
            var offered = Refs.gameManager.shipWinUI.GetComponent<ShiprewardScreen>().rewardedShip.internalName;
            Pick("Canvas/ShipWinUI/shipRewardedAnchor/shipContainerPrefab(Clone)/shipContainerSelect");
            // The run's three ships keep their order and the won ship is added after them.
            Assert.Equal(new[] { "sarge", "lancer", "warden", offered }, Refs.shipManager.shipData.Select(d => d.shipName));
            // the credits and the card left: only Skip leaves
            Play("click Canvas/WinUI/Rewards/Buttons/rewardScreenButtonPrefab(Clone)", $"click {Button}[1]");
            // The card select is open but no card is taken yet, so no Proceed button exists and
            // Find returns null.
            Assert.Null(GameHost.Find("Canvas/WinUI/Rewards/ProceedButton"));
            var warning = Refs.gameManager.rewardsUI.GetComponent<RewardsScreen>().warningText;
            Assert.False(warning.activeSelf);
            Play("hold proceedAction 2");  // held with a reward left, Proceed's hold does not fill: its warning shows while held
            Assert.Equal("Battle", Scene);
            Assert.Contains("; warning: rewards left to take", output.ToString());
            Assert.False(warning.activeSelf);
            // Taking the card leaves no reward, so Skip gives way to Proceed.
            Play("click Canvas/CardSelect/" + Refs.gameManager.cardSelectUI.GetComponent<CardScreen>().cards[0].name);
            Assert.Null(GameHost.Find("Canvas/WinUI/Rewards/SkipButton"));
            Assert.NotNull(GameHost.Find("Canvas/WinUI/Rewards/ProceedButton"));
            // With every reward taken, the same hold now completes and loads the sector map.
            Play("hold proceedAction 2", "wait 2");
            Assert.Equal("WormholeChoices", Scene);
        }

        [Fact]
        public void AfterTheTutorialTheFirstShipAndArtifactRewardsAreTheTutorialsOwn() {
            // The lambda ignores the save and sets the two saved variables that mark the
            // tutorial's first ship and artifact rewards as met.
            BattleIn(s => { s.shipReward = true; s.artifactGuaranteed = true; },
                     s => SavedVariables("\"first_ship_reward\":true,\"first_artifact_reward\":true"));
            WinBattle();
            // With both a ship and an artifact reward, the ship's button is [2] and the artifact's
            // [3]. The artifact is taken first.
            Play($"click {Button}[3]", "wait 2");
            Assert.Equal("anticorruptionshield", Refs.gameManager.artifactWinUI.GetComponent<ArtifactScreen>().artifactDetails.internalName);
            const string slot = "Canvas/ArtifactWinUI/Fleet/Ships/shipContainerPrefab(Clone)[1]/artifactPanel/artifactSlotPrefab(Clone)";
            Play("down " + slot, "up " + slot, "wait 2");
            Play($"click {Button}[2]", "wait 2");
            Assert.Equal("payload", Refs.gameManager.shipWinUI.GetComponent<ShiprewardScreen>().rewardedShip.internalName);
        }

        [Fact]
        public void TheSilosShipRewardUpgradesItsShip() {
            // The save holds the character type as a number, hence the int cast.
            BattleIn(s => s.shipReward = true, s => s["characterType"] = (int)PlayerManager.CharacterType.Silo);
            WinBattle();
            Play($"click {Button}[2]", "wait 2");
            // FindIndex is 0-based and path indices are 1-based, hence the +1. A Move upgrade at
            // index 2, for example, is clicked as [3].
            int move = Refs.siloUpgradesManager.listOfUpgrades.FindIndex(u => u.upgradeType == SiloUpgradesManager.SiloUpgrade.Move) + 1;
            Pick($"Canvas/SiloWinUI/Upgrades/siloUpgradePrefab(Clone)[{move}]/shipContainerSelect");
            // The base movement of 3 plus the upgrade's 1, checked both on the ship data and on
            // the battle grid's unit, so the upgrade reaches the unit in play.
            Assert.Equal(3 + 1, Ship0.movementRange);
            Assert.Equal(3 + 1, Refs.cellGrid.GetPlayerShipUnits()[0].TotalMovementPoints);
        }

        [Fact]
        public void EachRewardButtonOfTheSameNameIsReachedByItsPlace() {
            BattleIn(s => { s.ritualCardReward = true; s.artifactGuaranteed = true; });
            WinBattle();
            Play($"click {Button}[2]", "wait 2");  // the ritual card's
            var ritual = Refs.gameManager.ritualWinUI.GetComponent<CardScreen>().cards.Single();
            Play($"click Canvas/RitualWinUI/{ritual.name}", "wait 2");
            Assert.Contains(ritual, Refs.cardManager.ritualDeck);
            Play($"click {Button}[3]", "wait 2");  // the artifact's
            Assert.True(Refs.gameManager.artifactWinUI.activeSelf);
            // No ninth button exists. The host skips the line and reports it rather than failing.
            Play($"click {Button}[9]");
            Assert.Contains($"host: skipped 'click {Button}[9]': no active object", output.ToString());
        }

        [Fact]
        public void ADieWonIsAddedAndADieDroppedIntoTheSlotRerollsTheCards() {
            // One saved die, of value 6, so the count after the reward shows the win.
            BattleIn(s => s.diceReward = true, s => s["diceData"] = JArray.Parse("[{ \"value\": 6 }]"));
            WinBattle();
            Play($"click {Button}[1]", "wait 3");  // the die flies to the counter
            // The saved die plus the one won.
            Assert.Equal(2, Refs.diceManager.getDiceCount());
            Play($"click {Button}[2]", "wait 2");
            var screen = Refs.gameManager.cardSelectUI.GetComponent<CardScreen>();
            var before = screen.cards.ToList();
            Play("drag Canvas/CardSelect/RerollPanel/Dice/dicePrefab(Clone) Canvas/CardSelect/DiceSlot");  // the 6: a sure reroll
            Assert.Equal(6, screen.getSlottedDiceVal());
            Play("click Canvas/CardSelect/RerollPanel/RerollButton", "wait 2");
            // The reroll still offers three cards, none of them an object offered before.
            Assert.Equal(3, screen.cards.Count);
            Assert.Empty(screen.cards.Intersect(before));
            // The slotted die is spent, so only one of the two remains.
            Assert.Equal(1, Refs.diceManager.getDiceCount());
        }

        [Fact]
        public void ACardAddsItsBattleModByName() {
            // Five copies of one anonymous object make a deck of only stealth assaults, so
            // whatever is drawn is that card.
            BattleIn(s => { }, s => s["cardData"] = JArray.FromObject(Enumerable.Repeat(new { name = "stealthassault", upgraded = false, value = 0 }, 5)));
            MoveSarge();
            PlayCard("StealthAssault", "starfish");
            // Matched both by type and by internal ID, so the mod the card added by name is the
            // one expected.
            Assert.Contains(Refs.battleModManager.battleMods, m => m is StealthAssaultBM && m.getInternalID() == "stealthassault");
        }

        [Fact]
        public void TheMapShowsEachSectorsRewards() {
            ToMap();
            // The sector list the host prints for the map of this seed: the first sector has a
            // random encounter first and a Credits reward.
            Assert.Contains("host: sectors: Anchor0 Normal DOMINION, random encounter first, Credits; Anchor1 Normal CANNON_WARRIORS, rare", output.ToString());
            // the lists the rewards and stores draw from hold no base class itself (a plain card, artifact or battle mod)
            var ids = Refs.cardManager.cardPrefabs.Select(p => p.GetComponent<Card>().getInternalID())
                .Concat(Refs.shipManager.artifactsPrefabs.Select(p => p.GetComponent<ArtifactBase>().getInternalID()))
                .Concat(Refs.battleModManager.battleModsPrefabs.Select(p => p.GetComponent<BattleModifierBase>().getInternalID()));
            // Any prefab whose component reports one of these IDs would appear in the intersection
            // and fail the test.
            Assert.Empty(ids.Intersect(new[] { "card", "artifactbase", "battlemodifierbase" }));
        }

        [Fact]
        public void ARiftBattlesCreditsAreRaised() {
            // Only the rift point type changes; the battle is not won, since the modifier is set
            // on entering.
            BattleIn(s => s.mapPointType = WarmholeManager.MapPointType.Rift);
            // Compared to three decimal places, so the float's inexact 1.3 still matches.
            Assert.Equal(1.3f, Refs.gameManager.creditRewardModifier, 3);
        }
    }
}
