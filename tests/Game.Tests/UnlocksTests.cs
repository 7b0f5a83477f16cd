using System;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using PixelCrushers.DialogueSystem;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    // Between runs and over a run, through the host by input lines: achievements, the unlocks gained by levels and in
    // battle, the characters' conversations, the jukebox going on by itself.
    public class UnlocksTests : GameTests {
        public UnlocksTests() {
            host.Start();
        }

        /// <summary>
        /// A conversation still open would carry into the next test.
        /// </summary>
        public override void Dispose() {
            if (DialogueManager.isConversationActive) DialogueManager.StopConversation();
            // the Dialogue System's variables outlive the test: the Silo and the Severed are not left unlocked, nor the act 4 boss
            // met and beaten, for the tests that follow
            DialogueLua.SetVariable("silo_unlocked", null);
            DialogueLua.SetVariable("severed_unlocked", null);
            DialogueLua.SetVariable("act4_boss_beaten", null);
            DialogueLua.SetVariable("act4_boss_encounterd", null);
            base.Dispose();
        }

        // A saved run continued on the sector map, its boss sector picked: the boss reveal, then its battle.
        void ToBossBattle() {
            ContinueIn(NavigationManager.SceneEnums.WormholeChoices, save => { save["shards"] = 0; save["preBossShop"] = true; });
            Play("wait 2");
            PickSector(WarmholeManager.MapPointType.Boss);
            Play("wait 6");
            Assert.Equal("Battle", Scene);
            Assert.Equal(WarmholeManager.MapPointType.Boss, Refs.gameManager.sectorData.mapPointType);
        }

        // The act's boss (the armoured starfish) fires once on the ships' shields, then falls to three shots.
        void WinWithShieldsUp() {
            MoveSarge();
            PlayCard("ShieldsUp", "sarge");
            EndTurn();
            for (int shot = 0; shot < 3; shot++) PlayCard("LaserFire", "armoredstarfish");
            Play("wait 10");
        }

        [Fact]
        public void ABossBattleWonWithoutArmourLostSetsItsAchievement() {
            // The achievement is cleared first, so one set by an earlier test cannot make this one
            // pass.
            SteamUserStats.ClearAchievement(AchievementManager.WhoIsTheHorrorNow);
            ToBossBattle();
            // the act's battle has its background (BackgroundManager.LoadData makes one for all but the act 4 boss)
            Assert.NotNull(Refs.backgroundManager.backgroundInst.GetComponent<SpriteRenderer>());
            WinWithShieldsUp();
            Assert.True(Refs.gameManager.winUI.activeSelf);
            SteamUserStats.GetAchievement(AchievementManager.WhoIsTheHorrorNow, out bool achieved);
            Assert.True(achieved);
        }

        [Fact]
        public void TheAct4BossWinAndARunContinuedOnItsRewardsReachTheirNextScreen() {
            // never met nor beaten before (its first-time conversations play); the boss's health down to one portal
            var file = DataFile(data => data["prefabs"]["boss_bigboss"]["Act4EncounterScript"]["currentHP"] = 7);
            // This builds the act 4 save edit, and rewards sets whether the run is continued on
            // the boss's rewards or in its battle.
            Action<JObject> act4Boss(bool rewards) => save => {
                save["act"] = 4;
                save["bossForAct"] = (int)BossSelectionManager.Boss.BigBoss;
                save["sectorData"] = new JObject { ["mapPointType"] = (int)WarmholeManager.MapPointType.Boss };
                save["goToRewards"] = rewards;
            };
            // the run left on the boss's rewards, continued: the battlefield hides (no background made for this boss)
            ContinueIn(NavigationManager.SceneEnums.Battle, act4Boss(true), dataFile: file);
            Play("wait 3");
            Assert.True(Refs.gameManager.winUI.activeSelf);
            Assert.Null(Refs.backgroundManager.backgroundInst);
            // the boss's battle: its last portal destroyed, the run ends and Proceed leads to the run's unlocks
            ContinueIn(NavigationManager.SceneEnums.Battle, act4Boss(false), () => { }, file);
            // Two LaserFires on the same portal destroy it.
            Play("wait 6", "down Hand/LaserFire(Clone)", "enter Units/portal(Clone)[2]", "action playCardAction", "exit Units/portal(Clone)[2]",
                 "down Hand/LaserFire(Clone)", "enter Units/portal(Clone)[2]", "action playCardAction", "wait 6");
            Assert.True(Refs.gameManager.proceedButton.activeSelf);
            Assert.Equal("final_boss_first_beaten", DialogueManager.lastConversationEnded);
            Assert.True(DialogueLua.GetVariable("severed_unlocked").asBool);
            Play("click Canvas/RunEndProceedButton", "wait 2");
            Assert.Equal("RunUnlocks", Scene);
        }

        // The run's battle won, a Cannon Warriors card (TurretOvercharge, of the sector's rare cards) taken into the deck; the run
        // lost in its next battle, drawn one encounter further on (the seeded one's asteroids bar the sarge's way).
        void LoseARunWithACannonWarriorsCard() => LoseTheRun(() => {
            Win();
            Play("click Canvas/WinUI/Rewards/Buttons/rewardScreenButtonCenteredPrefab(Clone)", "click Canvas/CardSelect/TurretOvercharge(Clone)",
                 "click Canvas/WinUI/Rewards/SkipButton", "wait 4");
            var save = Save;
            // The encounter draw is moved one step on and written back to the save, so the next
            // battle is drawn from there.
            DrawsOn(save, "encRandom", 1);
            File.WriteAllText(SavePath, save.ToString());
        });

        [Fact]
        public void AfterARunTheUnlocksScreenShowsTheItemsOfTheLevelsGained() {
            // earlier runs' insight, of the account and of the Cannon Warriors, a little short of their next levels
            SavedVariables("\"insight_accumulated\":350,\"cannon_warriors_insight\":290");
            LoseARunWithACannonWarriorsCard();
            Play("click Canvas/RewardsDefeat/NextButton", "wait 4");
            // The combat's score is 75, which lifts the account to level 1 and the Cannon Warriors
            // to level 1.
            Assert.Contains("host: run unlocks: score 75, level 01, unlocked [TemporalDraw (Card), BoosterEngine (Artifact), faction_expeditionaries (Faction), GatlingGun (Card)]", output.ToString());
            Assert.NotNull(GameHost.Find("Canvas/UnlockPanel/cardAnchor/TemporalDraw(Clone)"));
            // the faction that account level 1 unlocks shows its card
            Play("click Canvas/UnlockPanel/NextButton", "wait 1", "click Canvas/UnlockPanel/NextButton", "wait 1");
            Assert.Equal("Expeditionaries", GameHost.Find("Canvas/UnlockPanel/bossAnchor/factionContainerPrefab(Clone)").GetComponent<FactionUnlockContainer>().title.text);
            Play("click Canvas/UnlockPanel/NextButton", "wait 2");
            Assert.NotNull(GameHost.Find("Canvas/UnlockPanel/cardAnchor/GatlingGun(Clone)"));
            Play("click Canvas/UnlockPanel/NextButton", "wait 2", "click Canvas/ReturnToMenu/NextButton", "wait 2");
            // After the run the account and the Cannon Warriors are at level 1, while the
            // Expeditionaries, only unlocked, are at 0.
            Assert.Equal(1, DialogueLua.GetVariable("account_level").asInt);
            Assert.Equal(1, DialogueLua.GetVariable("CANNON_WARRIORS").asInt);
            Assert.Equal(0, DialogueLua.GetVariable("EXPEDITIONARIES").asInt);
        }

        [Fact]
        public void AFactionGainsTheWholeScoreOfACombatThatCrossesAnAccountLevel() {
            // the account 46 short of level 1 (at 396): the combat's 75 fills it and 29 go on into level 1; the Cannon Warriors
            // far from their level 1 (at 297)
            SavedVariables("\"insight_accumulated\":350,\"cannon_warriors_insight\":200");
            LoseARunWithACannonWarriorsCard();
            // The faction gains the whole 75 (200 to 275, still short of 297), not only the 46 or
            // the 29 on either side of the account's level.
            Assert.Equal(200 + 75, DialogueLua.GetVariable("cannon_warriors_insight").asInt);
        }

        [Fact]
        public void AShipLostThatLeavesOneUnlocksTheSiloWhoseShipJoinsTheBattle() {
            // two ships left, the first with one armour; the difficulty mod StasisDisabled: no stasis field holds it
            ContinueIn(NavigationManager.SceneEnums.WormholeChoices, save => {
                // Only the first two ships are kept, so losing the sarge leaves one.
                save["shipData"] = new JArray(save["shipData"][0], save["shipData"][1]);
                save["shipData"][0]["currentArmor"] = 1;
                DisableStasis(save);
            });
            Play("wait 2");
            PickSector(WarmholeManager.MapPointType.Normal);
            Play("wait 7", "click Units/sarge(Clone)", "click CellGrid/Cells/Hex_2_2");
            // The wait covers the enemies' turn, the Silo conversation and its ship's arrival.
            Play("click Canvas/EndTurnButton", "wait 10");
            Assert.Null(Unit("sarge"));
            Assert.True(DialogueLua.GetVariable("silo_unlocked").asBool);
            Assert.Equal("silo_unlock", DialogueManager.lastConversationEnded);
            Assert.NotNull(Unit("silo_unlock"));
        }

        [Fact]
        public void TheJukeboxGoesOnToTheNextTrackWhenOneEnds() {
            Play("click Canvas/StartButton", "click Canvas/MenuPanel/AbyssButton");
            var first = JukeBox.instance.currentSong();
            // Stopping two short of the song's length keeps the first song playing.
            Play("wait " + (first.Length - 2));
            Assert.Same(first, JukeBox.instance.currentSong());
            // The 3 more carry one past the song's end, so the next track has begun and its title
            // shows.
            Play("wait 3");
            Assert.NotSame(first, JukeBox.instance.currentSong());
            Assert.Equal(JukeBox.instance.currentSong().Name, UnityEngine.Object.FindObjectOfType<AbyssChillingManager>().songTitle.text);
        }
    }
}
