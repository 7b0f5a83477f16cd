/*
 * Checks the card rules inside a small battle. `Battle` builds a `TestBattle` scene and adds the
 * keyword, navigation, random and sound managers, the hand slots, the deck points and the end
 * button. `NewCard` makes a card from its prefab name and steps one frame so the card starts.
 * `InHand` also passes the card to `onCardDrawn`. Most tests set energy, heat, shield and armour
 * directly, then click or play a card and check `GameManager` and `CardManager` state, using
 * `host.Wait` to let firing and the AI's turn finish. The last test plays a first-wave battle
 * through scripted input and reads the status text instead.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using MoreMountains.Feedbacks;
using TbsFramework.Units;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    // The rules of the cards: what a card costs and whether it can be played, its damage and shield with upgrades and
    // modifiers, and its way through the deck, the hand, the discard and the depleted piles; the X Energy cards in a battle.
    public class CardRulesTests : GameTests {
        /// <summary>
        /// Set by `Battle`, so `Gm`, `Cards` and `Ship` can only be read after `Battle` has run.
        /// </summary>
        TestBattle battle;

        GameManager Gm => battle.Gm;
        CardManager Cards => battle.Gm.cardManager;
        BaseUnit Ship => battle.Unit("ship");

        // the TestBattle with what cards read besides: the keywords, sounds, random streams, the hand's places, the end button
        void Battle(params (string name, int player, int col, int row)[] placed) {
            // Without placements the 5x5 battle gets one ship of player 0 at (0,0) and one enemy
            // of player 1 at (4,4).
            battle = new TestBattle(host, 5, placed.Length > 0 ? placed : new[] { ("ship", 0, 0, 0), ("enemy", 1, 4, 4) });
            // A second builder adds what the card code reads on top of the finished `TestBattle`
            // scene, and `Finish` wires only these additions.
            var b = new SceneBuilder(host.Data);
            b.Add<KeywordsManager>("Managers/KeywordsManager");
            foreach (var t in new[] { "NavigationManager", "RandomManager", "SoundEffectManager" }) b.Add(t, t);
            b.Finish();
            Gm.deckSprite.AddComponent<MMF_Player>();
            Gm.endButton.gameObject.AddComponent<UnityEngine.UI.Button>();
            // One slot transform for each of the `MAX_HAND_SIZE` hand places, plus four deck
            // points.
            Gm.cardSlots = Enumerable.Range(0, GameManager.MAX_HAND_SIZE).Select(i => new GameObject("Slot" + i).transform).ToArray();
            Gm.DeckPointPositions = Enumerable.Range(0, 4).Select(i => new GameObject("DeckPoint" + i).transform).ToArray();
            // `onCardClicked` checks heat against this selected ship, which is why switching it in
            // the first test changes whether a card is accepted.
            Gm.shipSelectionManager.currentShip = (BaseShip)Ship;
        }

        // a card made as the game makes one (from its prefab by name), started
        Card NewCard(string name, bool upgraded = false) {
            var card = Cards.createCardFromName(name).GetComponent<Card>();
            card.upgraded = upgraded;
            // The single frame lets the card start before the test reads its costs or damage.
            host.Step();
            return card;
        }

        Card InHand(string name) {
            var card = NewCard(name);
            // `onCardDrawn` puts the card in `cardsInHand`, which the play test relies on when it
            // checks that the card has left the hand.
            Gm.onCardDrawn(card);
            return card;
        }

        [Fact]
        public void ACardCostsItsBaseWithItsModifiersTheTurnsOnesEndWithTheTurnAndWhatCannotBePaidIsNotPlayable() {
            Battle(("ship", 0, 0, 0), ("ship2", 0, 0, 2), ("enemy", 1, 4, 4));
            var card = InHand("laserfire");
            var mod = new GameObject("Modifier");
            // Laserfire's base costs are 1 energy and 1 heat.
            Assert.Equal((1, 1), (card.getEnergyCost(), card.getHeatCost()));

            card.addEnergyCostBonus(2, mod);
            card.addEnergyBonusForATurn(-1, mod);
            card.addHeatCostBonusThisTurn(2, mod);
            // Energy 1 + 2 (for the combat) − 1 (for this turn) = 2; heat 1 + 2 (for this turn) =
            // 3.
            Assert.Equal((2, 3), (card.getEnergyCost(), card.getHeatCost()));

            // energy: 2 to pay, 1 left
            Ship.maxHeat = 4;
            Ship.addHeat(2);
            Gm.playerCurrentEnergy = 1;
            // 2 energy is needed and only 1 is left, so the click is refused and
            // `setCardsPlayableState` dims the card.
            Assert.False(Gm.onCardClicked(card));
            Gm.setCardsPlayableState();
            Assert.True(card.dimCard.activeSelf);

            // heat: 3 more than the selected ship's 2 of 4, while the other ship could take it
            Gm.playerCurrentEnergy = 2;
            Assert.False(Gm.onCardClicked(card));
            Gm.setCardsPlayableState();
            // Energy now suffices, so the plain dim is off. Heat 2 + 3 = 5 is over the capacity of
            // 4, so the red dim is shown instead.
            Assert.Equal((false, true), (card.dimCard.activeSelf, card.dimRedCard.activeSelf));

            Gm.shipSelectionManager.currentShip = (BaseShip)battle.Unit("ship2");
            // Only the selected ship changes; the same card is then accepted and highlighted
            // rather than dimmed.
            Assert.True(Gm.onCardClicked(card));
            Gm.setCardsPlayableState();
            Assert.Equal((false, false, true), (card.dimCard.activeSelf, card.dimRedCard.activeSelf, card.highlightCard.activeSelf));

            // Zero energy cost for this turn lets the card be clicked with no energy left.
            card.setEnergyCostZeroForATurn(mod);
            Gm.playerCurrentEnergy = 0;
            Assert.True(Gm.onCardClicked(card));

            // the turn ends (the AI plays and hands it back): the combat's modifier stays, the turn's are gone
            battle.Grid.EndTurn();
            host.Wait(2);
            Assert.Equal(0, battle.Grid.CurrentPlayerNumber);
            // After the turn only the combat bonus is left: energy 1 + 2 = 3, heat back to its
            // base of 1.
            Assert.Equal((3, 1), (card.getEnergyCost(), card.getHeatCost()));
        }

        [Fact]
        public void PlayingACardPaysItsEnergyThenTheActorTakesItsHeatAndTheTargetItsDamageAndTheCardGoesToItsPile() {
            Battle(("ship", 0, 0, 0), ("enemy", 1, 2, 0));
            var enemy = battle.Unit("enemy");
            enemy.currentShield = 1;
            enemy.currentArmor = 10;
            Ship.maxHeat = 5;
            var laser = InHand("laserfire");
            Gm.playerCurrentEnergy = 3;
            // The cost becomes 1 + 1 = 2, so 3 energy leaves 1.
            laser.addEnergyCostBonus(1, new GameObject("Modifier"));
            laser.targeting.actorUnit = Ship;
            laser.targeting.targetedUnit = enemy;

            // `cardAction` pays and moves the card to its pile at once; the heat and the damage
            // come only after the wait.
            laser.cardAction();
            Assert.Equal(1, Gm.playerCurrentEnergy);
            Assert.True(laser.hasBeenPlayed);
            Assert.DoesNotContain(laser, Cards.cardsInHand);
            Assert.Contains(laser, Cards.discardPile);
            host.Wait(1);   // the ship turns to its target, then fires
            Assert.Equal(1, Ship.currentHeat);
            // 4 damage: the shield of 1 takes 1 and armour 10 loses 3, leaving 7. Heat goes 0 + 1
            // = 1.
            Assert.Equal((0, 7), (enemy.currentShield, enemy.currentArmor));

            var shields = InHand("shieldsup");
            // A depleted card goes to `depletedPile` in place of the discard pile.
            shields.depleteCard = true;
            shields.targeting.actorUnit = Ship;
            int shield = Ship.currentShield;
            shields.cardAction();
            // Shieldsup's energy cost of 1 takes the last energy.
            Assert.Equal(0, Gm.playerCurrentEnergy);
            Assert.Equal(shield + 3, Ship.currentShield);
            Assert.Contains(shields, Cards.depletedPile);
            Assert.DoesNotContain(shields, Cards.discardPile);
            Assert.Empty(Cards.cardsInHand);
        }

        [Fact]
        public void OverflowWithTheHeatAboveTheCapacityDealsTheDoubleDamageItShows() {
            Battle(("ship", 0, 0, 0), ("enemy", 1, 2, 0));
            var enemy = battle.Unit("enemy");
            enemy.currentShield = 0;
            enemy.currentArmor = 30;
            Ship.maxHeat = 4;
            // Heat is filled to its capacity of 4 and then pushed one past it with `addOverHeat`,
            // which is what doubles Overflow's damage.
            Ship.addHeat(4);
            Ship.addOverHeat(1);
            var overflow = InHand("overflow");
            Gm.playerCurrentEnergy = 3;
            overflow.targeting.actorUnit = Ship;
            overflow.targeting.targetedUnit = enemy;
            // The dry run computes the damage against this actor and target without applying it.
            int shown = overflow.GetAttackDamageDryRun(Ship, enemy);
            Assert.Equal(2 * overflow.attackDamage, shown);

            overflow.cardAction();
            host.Wait(2);
            // With no shield, the armour loses exactly the damage the dry run showed.
            Assert.Equal(30 - shown, enemy.currentArmor);
        }

        [Fact]
        public void DamageAndShieldAreTheCardsUpgradedValuesWithTheModifiersOfTheActorsArtifacts() {
            Battle(("ship", 0, 0, 0), ("ship2", 0, 0, 2), ("near", 1, 2, 0), ("far", 1, 4, 0));
            var plain = NewCard("laserfire");
            var upgraded = NewCard("laserfire", upgraded: true);
            var shields = NewCard("shieldsup");
            // Laserfire deals 4, upgraded 6; shieldsup gives 3 shield.
            Assert.Equal((4, 6), (plain.getAttackDamage(), upgraded.getAttackDamage()));
            Assert.Equal(3, shields.getShieldGain());

            foreach (var name in new[] { "enhancedscope", "shieldoptimizer" }) {
                // Picks each artifact prefab from the data list by its internal ID and parents an
                // instance under `Ship`, so it counts as that ship's artifact. The step that
                // follows starts them.
                var prefab = host.Data.ListFor("ShipManager.artifactsPrefabs").First(p => p.GetComponent<ArtifactBase>().getInternalID() == name);
                UnityEngine.Object.Instantiate(prefab).transform.parent = Ship.transform;
            }
            host.Step();

            // the scope: +2 from 3 hexes away, -1 within 2, for its own ship's attack cards only
            upgraded.targeting.actorUnit = Ship;
            upgraded.targeting.targetedUnit = battle.Unit("far");
            // "far" at (4,0) is 4 hexes from (0,0), giving 6 + 2 = 8. "near" at (2,0) is 2 hexes
            // away, giving 6 − 1 = 5.
            Assert.Equal(8, upgraded.getAttackDamage());
            upgraded.targeting.targetedUnit = battle.Unit("near");
            Assert.Equal(5, upgraded.getAttackDamage());
            Assert.Equal(8, upgraded.GetAttackDamageDryRun(Ship, battle.Unit("far")));
            upgraded.targeting.actorUnit = battle.Unit("ship2");
            // `ship2` carries no artifacts, so the upgraded card keeps its plain 6.
            Assert.Equal(6, upgraded.getAttackDamage());
            shields.targeting.actorUnit = Ship;
            shields.targeting.targetedUnit = battle.Unit("far");
            Assert.Equal(4, shields.getAttackDamage());
            plain.attackDamage = 0;
            plain.targeting.actorUnit = Ship;
            plain.targeting.targetedUnit = battle.Unit("near");
            // With a base of 0 the scope's −1 does not take the damage below 0.
            Assert.Equal(0, plain.getAttackDamage());

            // the optimizer doubles the shield its ship gains
            shields.targeting.targetedUnit = Ship;
            // The optimizer doubles 3 to 6 when its own ship is both the actor and the target.
            Assert.Equal(6, shields.getShieldGain());
            Assert.Equal(6, shields.getShieldGainDryRun(Ship));
            shields.targeting.actorUnit = shields.targeting.targetedUnit = battle.Unit("ship2");
            // With `ship2` as both actor and target there is no optimizer, so the gain stays at 3.
            Assert.Equal(3, shields.getShieldGain());
        }

        [Fact]
        public void TheHandIsDealtFromTheDeckAndTheDiscardPileIsShuffledBackWhenTheDeckRunsOut() {
            Battle();
            var first = NewCard("laserfire");
            var discarded = Enumerable.Range(0, 3).Select(i => NewCard("laserfire")).ToList();
            // The deck holds only `first`; the three others start in the discard pile.
            Cards.deck.Add(first);
            Cards.discardPile.AddRange(discarded);

            // `first` is drawn from the deck. The empty deck then takes the shuffled discard pile
            // and two more cards are drawn, leaving one in the deck, four distinct cards in all.
            Gm.StartCoroutine(Gm.dealHand(3));
            host.Wait(3);
            Assert.Equal(3, Cards.cardsInHand.Count);
            Assert.Same(first, Cards.cardsInHand[0]);
            Assert.Empty(Cards.discardPile);
            Assert.Single(Cards.deck);
            Assert.Equal(4, Cards.cardsInHand.Concat(Cards.deck).Distinct().Count());

            var reserve = Cards.cardsInHand[1];
            reserve.cardRemainsInHand = true;
            var transient = Cards.cardsInHand[2];
            transient.transientCard = true;
            // Ending the turn keeps the card marked to remain in hand and drops the transient card
            // from every pile. `first` goes to the discard pile.
            Gm.handlePlayerEndTurn();
            Assert.Equal(new[] { reserve }, Cards.cardsInHand);
            Assert.Equal(new[] { first }, Cards.discardPile);
            Assert.DoesNotContain(transient, Cards.depletedPile.Concat(Cards.deck).Concat(Cards.discardPile));

            var last = Cards.deck[0];
            // The first draw empties the deck, the second reshuffles the discard pile (only
            // `first`) into it, and the third finds both piles empty and returns null.
            Assert.Same(last, Gm.DrawCard());
            Assert.Same(first, Gm.DrawCard());
            Assert.Empty(Cards.discardPile);
            Assert.Null(Gm.DrawCard());
        }

        [Fact]
        public void GatlingGunAndMachineEfficiencyAreXEnergyCardsThatSpendAllTheEnergyAndAreRefusedWithoutIt() {
            // Starts the whole game and a first-wave battle with the listed deck, then drives it
            // with scripted input and checks the status text.
            host.Start();
            FirstWaveBattle(new[] { "@EliteAttack" }, "shieldsup", "shieldsup", "gatlinggun", "gatlinggun", "machineefficiency");
            Play("wait 3");
            MoveSarge();
            PlayCard("ShieldsUp", "sarge");
            PlayCard("ShieldsUp", "sarge");
            // Hovering the card shows its panel, so the status includes the X Energy keyword text.
            Play("enter Hand/MachineEfficiency(Clone)", "wait 1");
            Assert.Contains("energy 3, hand [", Status);
            Assert.Contains("; panel MachineEfficiency: ", Status);
            Assert.Contains("X Energy (Cannot be played without energy.)", Status);
            // with 3 energy: 3 shots of 4 on the elite's shield 4 and armour 20, and no energy left
            Play("exit Hand/MachineEfficiency(Clone)");
            // X is the 3 energy: 3 × 4 = 12 damage, of which 4 goes to the shield and 8 to the
            // armour (20 − 8 = 12).
            PlayCard("GatlingGun", "elite");
            Play("wait 5");
            Assert.Contains("energy 0, hand [GatlingGun, MachineEfficiency]", Status);
            Assert.Contains("elite at Hex_5_3 armour 12 shield 0", Status);
            // with none, both are refused
            PlayCard("GatlingGun", "elite");
            PlayCard("MachineEfficiency", "sarge");
            Play("wait 2");
            Assert.Contains("energy 0, hand [GatlingGun, MachineEfficiency]", Status);
            Assert.Contains("elite at Hex_5_3 armour 12 shield 0", Status);
        }
    }
}
