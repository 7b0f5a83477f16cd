/*
 * Runs one dialogue-driven random encounter and exposes game actions to its Lua dialogue scripts.
 * Start seeds Lua's random generator from the shared events generator and registers C# methods
 * under Lua names, and OnDestroy unregisters the same names. When the save system reports that
 * save data has been applied, the handler picks the active encounter from a weighted list, falling
 * back in stages, and schedules its keyword chips. The Lua-callable methods then change dice,
 * cards, ships, credits, reality anchors and battle modifiers, open reward panels, decide dice
 * checks, or leave the system. LoadData reads the sector and the encounter history, and SaveData
 * appends the chosen encounter's name to that history.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using PixelCrushers;
using UnityEngine;
using DG.Tweening;
using TMPro;
using System;
using System.Linq;
using Cinemachine;

/// <summary>
/// Both a scene component and an IDataPersistence participant. LoadData fills sectorData and
/// encounterdEvents, which the encounter pick and leaveSystemSeq read later.
/// </summary>
public class RandomEncounterManager : MonoBehaviour, IDataPersistence {
    public CinemachineImpulseSource source;
    public ShipManager shipManager;

    public PlayerManager playerManager;

    public CardManager cardManager;

    public RandomEncounterBase activeEncounter;

    public BattleModManager battleModManager;

    public NavigationManager navigationManager;

    public DiceManager diceManager;

    public DataPersistenceManager dataPersistenceManager;

    public Transform cardAnchor;

    public List<ChoiceComponent> options;

    public TextMeshProUGUI mainText;

    public SectorData sectorData;

    public GameObject artifactPanel;
    public GameObject ritualRewardPanel;
    public GameObject cardRewardPanel;
    public GameObject cardStorePanel;
    public GameObject researchPanel;
    public GameObject cardRemovalPanel;
    public GameObject cardSelectPanel;

    public Canvas dialogueCanvas;

    /// <summary>
    /// Filled once an encounter is chosen and appended to the saved history by SaveData.
    /// </summary>
    public string randomEncounterSelectedName;

    /// <summary>
    /// History of encounter names from save data; the last three entries are copied into
    /// lastEncounters when an encounter is picked.
    /// </summary>
    public List<string> encounterdEvents;

    public GameObject randomEncounterDialogueBackground;

    /// <summary>
    /// Encounter used while the dice tutorial is pending, and the last fallback when the weighted
    /// pick yields nothing.
    /// </summary>
    public RandomEncounterBase tutEnc;

    /// <summary>
    /// evaluateDice checks this before forceWinRoll, so a forced fail wins when both flags are set.
    /// </summary>
    public bool forceFailRoll = false;

    public bool forceWinRoll = false;

    /// <summary>
    /// The card currently shown at cardAnchor; summonCardToAnchor covers it with its HideCard child
    /// before showing a new one.
    /// </summary>
    public Card anchoredCard;

    public GameObject animateResourcesAnchor;

    public GameObject bmGainedAnimPrefab;

    public Animator dialogueBackground;

    public GameObject dialoguePortrait;

    public GameObject diceBackground;

    public GameObject dicePanel;
    public GameObject keywordsPanel;
    public GameObject keywordPrefab;

    /// <summary>
    /// Weighted encounter pool; entries whose encounter reports isActive() false are disabled
    /// before each pick.
    /// </summary>
    public RNGNeeds.ProbabilityList<RandomEncounterBase> encounterProb;
    /// <summary>
    /// Rebuilt from the tail of encounterdEvents each time an encounter is picked, holding at most
    /// three names.
    /// </summary>
    public List<string> lastEncounters;

    public enum REType {
        ShipDrama,
        ScifiUniverse,
        Ruins,
        MeetShips,
        Entities,
        Eldritch,
        Dice,
        Special
    }

    /// <summary>
    /// Counts pettingCat calls; with a threshold of 1 the first call already sets the flag.
    /// </summary>
    int catPetCounter = 0;

    // Start is called before the first frame update
    void Start() {
        // The handler unsubscribes itself, so encounter selection runs once per instance.
        SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;

        // The seed comes from the events generator, so Lua's math.random draws follow that
        // generator's state rather than an independent seed.
        double seed = getRandomNumber();
        Lua.Run("math.randomseed(" + seed + ")");

        // GetMethodInfo only reads which method the lambda names; the placeholder arguments in
        // these lambdas are never passed. Numeric parameters are double because Lua numbers arrive
        // as doubles. The Lua name can differ from the C# method, as with duplicateCard and
        // duplicatedCard.
        Lua.RegisterFunction("leaveSystem", this, SymbolExtensions.GetMethodInfo(() => leaveSystem()));

        Lua.RegisterFunction("addRandomDice", this, SymbolExtensions.GetMethodInfo(() => addRandomDice()));
        Lua.RegisterFunction("addDice", this, SymbolExtensions.GetMethodInfo(() => addDice(2)));
        Lua.RegisterFunction("addDamageToAllShips", this, SymbolExtensions.GetMethodInfo(() => addDamageToAllShips(0)));
        Lua.RegisterFunction("canPay", this, SymbolExtensions.GetMethodInfo(() => canPay(0)));
        Lua.RegisterFunction("getCredit", this, SymbolExtensions.GetMethodInfo(() => getCredit()));
        Lua.RegisterFunction("evaluateDice", this, SymbolExtensions.GetMethodInfo(() => evaluateDice(0)));
        Lua.RegisterFunction("setDiceValue", this, SymbolExtensions.GetMethodInfo(() => setDiceValue(0, 0)));
        Lua.RegisterFunction("addCredit", this, SymbolExtensions.GetMethodInfo(() => addCredit(0)));
        Lua.RegisterFunction("removeShard", this, SymbolExtensions.GetMethodInfo(() => removeShard(0)));
        Lua.RegisterFunction("repairAllShips", this, SymbolExtensions.GetMethodInfo(() => repairAllShips(0)));
        Lua.RegisterFunction("teleportToRandomFacility", this, SymbolExtensions.GetMethodInfo(() => teleportToRandomFacility()));

        Lua.RegisterFunction("addBattleMod", this, SymbolExtensions.GetMethodInfo(() => addBattleMod("")));
        Lua.RegisterFunction("addBattleModDelay", this, SymbolExtensions.GetMethodInfo(() => addBattleModDelay("")));

        Lua.RegisterFunction("rewardArtifact", this, SymbolExtensions.GetMethodInfo(() => rewardArtifact()));
        Lua.RegisterFunction("rewardCard", this, SymbolExtensions.GetMethodInfo(() => rewardCard(0)));
        Lua.RegisterFunction("rewardRitual", this, SymbolExtensions.GetMethodInfo(() => rewardRitual()));
        Lua.RegisterFunction("sellCards", this, SymbolExtensions.GetMethodInfo(() => sellCards()));
        Lua.RegisterFunction("researchCards", this, SymbolExtensions.GetMethodInfo(() => researchCards()));
        Lua.RegisterFunction("removeCards", this, SymbolExtensions.GetMethodInfo(() => removeCards()));

        Lua.RegisterFunction("acquireRandomCurse", this, SymbolExtensions.GetMethodInfo(() => acquireRandomCurse()));
        Lua.RegisterFunction("acquireRandomBoon", this, SymbolExtensions.GetMethodInfo(() => acquireRandomBoon()));
        Lua.RegisterFunction("acquireRandomStatus", this, SymbolExtensions.GetMethodInfo(() => acquireRandomStatus()));
        Lua.RegisterFunction("acquireRandomCurseCard", this, SymbolExtensions.GetMethodInfo(() => acquireRandomCurseCard()));
        Lua.RegisterFunction("acquireRandomDiceAdvantage", this, SymbolExtensions.GetMethodInfo(() => acquireRandomDiceAdvantage()));

        Lua.RegisterFunction("diceGod", this, SymbolExtensions.GetMethodInfo(() => diceGod(0)));

        Lua.RegisterFunction("selectCards", this, SymbolExtensions.GetMethodInfo(() => selectCards()));
        Lua.RegisterFunction("duplicateCard", this, SymbolExtensions.GetMethodInfo(() => duplicatedCard()));
        Lua.RegisterFunction("removeCard", this, SymbolExtensions.GetMethodInfo(() => removeCard()));
        Lua.RegisterFunction("upgradeRandom", this, SymbolExtensions.GetMethodInfo(() => upgradeRandom(0)));
        Lua.RegisterFunction("selectRandomCardAndDisplay", this, SymbolExtensions.GetMethodInfo(() => selectRandomCardAndDisplay()));

        Lua.RegisterFunction("addMaxArmorAllShips", this, SymbolExtensions.GetMethodInfo(() => addMaxArmorAllShips(0)));
        Lua.RegisterFunction("addMaxShieldAllShips", this, SymbolExtensions.GetMethodInfo(() => addMaxShieldAllShips(0)));

        //Random Number
        Lua.RegisterFunction("getRandomNumber", this, SymbolExtensions.GetMethodInfo(() => getRandomNumber()));

        //Lazy fun cat petting
        Lua.RegisterFunction("pettingCat", this, SymbolExtensions.GetMethodInfo(() => pettingCat()));

        //warship
        Lua.RegisterFunction("removeAllLaserFire", this, SymbolExtensions.GetMethodInfo(() => removeAllLaserFire()));
        Lua.RegisterFunction("removeAllEnergyToShields", this, SymbolExtensions.GetMethodInfo(() => removeAllEnergyToShields()));
        Lua.RegisterFunction("upgradeAllLaserFire", this, SymbolExtensions.GetMethodInfo(() => upgradeAllLaserFire()));

        //unlocking random ships
        Lua.RegisterFunction("addIceShip", this, SymbolExtensions.GetMethodInfo(() => addIceShip(0)));
    }

    /// <summary>
    /// Chooses the active encounter only after save data is in place, because the tutorial flags
    /// and encounterdEvents come from it.
    /// </summary>
    private void SaveSystemOnsaveDataApplied() {
        SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;

        GameObject[] encounters = ReferenceManager.instance.RandomEncounterBases.ToArray();

        // While in tutorial mode without the dice tutorial done, the tutorial encounter is forced
        // and the weighted pool is skipped.
        if (playerManager.tutorialMode && !playerManager.tutorialData.hadDiceTutorial) {
            activeEncounter = tutEnc;
        } else {

            lastEncounters = new List<string>();
            // Starts three from the end, clamped at zero. With five entries i runs 2 to 4; with
            // two entries it runs 0 to 1.
            for (int i = Mathf.Max(encounterdEvents.Count - 3, 0); i < encounterdEvents.Count; i++) {
                lastEncounters.Add(encounterdEvents[i]);
            }

            for (int i = 0; i < encounterProb.ItemCount; i++) {
                if (!encounterProb.GetProbabilityItem(i).Value.isActive()) {
                    encounterProb.GetProbabilityItem(i).Enabled = false;
                }
            }

            // Only the still-enabled entries take part in this weighted pick.
            activeEncounter = encounterProb.PickValue();
        }

        // If no encounter came out, every entry is re-enabled and the pick is repeated without the
        // isActive filter. This also runs when the tutorial branch set a null tutEnc.
        if (activeEncounter == null) {
            encounterProb.SetAllItemsEnabled(true);
            activeEncounter = encounterProb.PickValue();
        }

        //fallback in the even they throw a null
        if (activeEncounter == null) {
            activeEncounter = tutEnc;
        }

        // The name is taken now so that SaveData can record it later.
        randomEncounterSelectedName = activeEncounter.getEncounterName();

        // Gives the encounter a back-reference so its play logic can reach this manager.
        activeEncounter.GetComponent<RandomEncounterBase>().randomEncounterManager = this;
        dataPersistenceManager = DataPersistenceManager.instance;
        source = this.gameObject.GetComponent<CinemachineImpulseSource>();
        navigationManager = NavigationManager.instance;
        // Keywords are built in a coroutine so that they start a frame later than this handler.
        StartCoroutine(AddKeywordsFlow());
    }

    private IEnumerator AddKeywordsFlow() {
        // Yielding a plain number makes Unity resume on the next frame; it is not a two-second
        // wait.
        yield return 2;
        // Any exception from building keywords is swallowed, so the rest of the encounter carries
        // on without the chips.
        try {
            createKeywords();
        } catch (Exception) {
            
        }
    }

    /// <summary>
    /// Creates one KeywordUI per keyword ID of the active encounter under keywordsPanel. It then
    /// slides the panel to y -1.5 after a 3 s delay, and leaveSystemSeq slides it back out.
    /// </summary>
    public void createKeywords() {
        RandomEncounterBase re = activeEncounter.GetComponent<RandomEncounterBase>();
        if (re.keywords.Count == 0) { //We want to return out of animating keywords if there arent going to be keywords.
            return;
        }
        // Each ID is resolved through the keyword manager, and every chip is instantiated at the
        // origin before being parented to the panel.
        foreach (string s in re.keywords) {
            GameObject newKeyword = Instantiate(keywordPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            Keyword k = ReferenceManager.instance.keywordManager.getKeywordByID(s);
            newKeyword.GetComponent<KeywordUI>().SetUI(k, true);
            newKeyword.transform.SetParent(keywordsPanel.transform);
        }
        // An OutBack ease over 0.5 s makes the panel overshoot slightly as it settles.
        keywordsPanel.GetComponent<RectTransform>().DOAnchorPosY(-1.5f, .5f).SetEase(Ease.OutBack).SetDelay(3f);
    }

    /// <summary>
    /// The names here match the set registered in Start. A function added there needs a matching
    /// line here, or Lua keeps a function bound to a destroyed component.
    /// </summary>
    private void OnDestroy() {
        //Always nuke the function on our way out
        Lua.UnregisterFunction("leaveSystem");
        Lua.UnregisterFunction("addRandomDice");
        Lua.UnregisterFunction("addDice");
        Lua.UnregisterFunction("addDamageToAllShips");
        Lua.UnregisterFunction("getCredit");
        Lua.UnregisterFunction("canPay");
        Lua.UnregisterFunction("evaluateDice");
        Lua.UnregisterFunction("setDiceValue");
        Lua.UnregisterFunction("addCredit");
        Lua.UnregisterFunction("removeShard");
        Lua.UnregisterFunction("repairAllShips");

        Lua.UnregisterFunction("teleportToRandomFacility");

        Lua.UnregisterFunction("addBattleMod");
        Lua.UnregisterFunction("addBattleModDelay");

        Lua.UnregisterFunction("rewardArtifact");
        Lua.UnregisterFunction("rewardCard");
        Lua.UnregisterFunction("rewardRitual");

        Lua.UnregisterFunction("sellCards");
        Lua.UnregisterFunction("researchCards");
        Lua.UnregisterFunction("removeCards");

        Lua.UnregisterFunction("acquireRandomCurse");
        Lua.UnregisterFunction("acquireRandomBoon");
        Lua.UnregisterFunction("acquireRandomStatus");
        Lua.UnregisterFunction("acquireRandomCurseCard");
        Lua.UnregisterFunction("acquireRandomDiceAdvantage");

        Lua.UnregisterFunction("diceGod");

        Lua.UnregisterFunction("selectCards");
        Lua.UnregisterFunction("duplicateCard");
        Lua.UnregisterFunction("removeCard");
        Lua.UnregisterFunction("upgradeRandom");
        Lua.UnregisterFunction("selectRandomCardAndDisplay");

        Lua.UnregisterFunction("addMaxArmorAllShips");
        Lua.UnregisterFunction("addMaxShieldAllShips");

        Lua.UnregisterFunction("getRandomNumber");
        Lua.UnregisterFunction("pettingCat");

        //WarShip
        Lua.UnregisterFunction("removeAllLaserFire");
        Lua.UnregisterFunction("removeAllEnergyToShields");
        Lua.UnregisterFunction("upgradeAllLaserFire");

        Lua.UnregisterFunction("addIceShip");
    }

    /// <summary>
    /// Next() yields a non-negative int, returned as double so Lua receives a number.
    /// </summary>
    public double getRandomNumber() {
        return RandomManager.instance.eventsRandom.Next();
    }

    /// <summary>
    /// Collects the deck positions of every laserfire card first and then upgrades by those
    /// positions. The position in initialDeck is passed as the save ID.
    /// </summary>
    public void upgradeAllLaserFire() {
        List<int> fireBallIndexes = new List<int>();
        int x = 0;
        foreach (Card c in cardManager.initialDeck) {
            if (c.getInternalID() == "laserfire") {
                fireBallIndexes.Add(x);
            }
            x++;
        }

        foreach (int index in fireBallIndexes) {
            cardManager.upgradeCardBySaveID(index);
        }
    }

    /// <summary>
    /// Collecting the matches in a first pass keeps the removals out of the enumeration of
    /// initialDeck.
    /// </summary>
    public void removeAllLaserFire() {
        List<Card> fireBalls = new List<Card>();
        foreach (Card c in cardManager.initialDeck) {
            if (c.getInternalID() == "laserfire") {
                fireBalls.Add(c);
            }
        }

        foreach (Card c in fireBalls) {
            cardManager.removeCardFromInitialDeck(c);
        }
    }

    /// <summary>
    /// Adds the endurance ship just before the ship named payload, or at the end of shipData when
    /// no payload ship exists. A nonzero damage scales the starting armor, so 0.5 halves it, while
    /// 0 leaves it full. It also sets the endurance_unlocked dialogue variable for scripts to test.
    /// </summary>
    public void addIceShip(double damage = 0) {
        BaseShip details = ObjectGeneration.findInList<BaseShip>(shipManager.shipPrefabs, "endurance").GetComponent<BaseShip>();
        ShipManager.ShipDetails sd = shipManager.shipDetailsByPrefab(details);
        shipManager.ApplyTierStacking(sd, details, true);
        int pos = 0;
        // pos ends at the payload ship's index; without a match it equals shipData.Count, so
        // Insert appends.
        foreach(ShipData s in shipManager.shipData) {
            if (s.shipName == "payload") {
                break;
            }
            pos++;
        }
        if(damage != 0) {
            sd.currentArmor *= (float)damage;
        }

        DialogueLua.SetVariable("endurance_unlocked", true);
        ShipData shipData = shipManager.shipDataByShipDetails(sd);
        shipManager.shipData.Insert(pos, shipData);
    }

    /// <summary>
    /// Gathers every card with ID energytoshield from cardManager.deck, then removes each one in a
    /// second pass.
    /// </summary>
    public void removeAllEnergyToShields() {
        List<Card> laserFires = new List<Card>();
        foreach (Card c in cardManager.deck) {
            if (c.getInternalID() == "energytoshield") {
                laserFires.Add(c);
            }
        }

        foreach (Card c in laserFires) {
            cardManager.removeCardFromInitialDeck(c);
        }
    }

    /// <summary>
    /// Opens the selection panel and hooks its hover and selection events; the selection handler
    /// unhooks both.
    /// </summary>
    public void selectCards() {
        cardSelectPanel.SetActive(true);
        (cardSelectPanel.GetComponent<CardSelectionManager>()).OnCardHover += onCardHover;
        (cardSelectPanel.GetComponent<CardSelectionManager>()).OnCardSelected += onCardSelectedInCardSelection;
    }

    /// <summary>
    /// After unhooking, it sends the CardSelected sequencer message so a dialogue sequence waiting
    /// for it can continue.
    /// </summary>
    public void onCardSelectedInCardSelection(object sender, System.EventArgs e) {
        SoundEffectManager.instance.uiButtonLightClicked();
        (cardSelectPanel.GetComponent<CardSelectionManager>()).OnCardHover -= onCardHover;
        (cardSelectPanel.GetComponent<CardSelectionManager>()).OnCardSelected -= onCardSelectedInCardSelection;
        Sequencer.Message("CardSelected");
    }

    public void onCardHover(object sender, System.EventArgs e) {
        SoundEffectManager.instance.uiButtonHover();
    }

    public void pettingCat() {
        catPetCounter++;
        if (catPetCounter >= 1) {
            playerManager.catInTheHouse = true;
        }
        ReferenceManager.instance.achievementManager.PetTheCat();
    }

    /// <summary>
    /// Acts on whatever card the selection panel holds in cardSelected, which the panel or
    /// selectRandomCardAndDisplay sets.
    /// </summary>
    public void duplicatedCard() {
        cardManager.addCardToInitalDeck(cardSelectPanel.GetComponent<CardSelectionManager>().cardSelected);
    }

    public void removeCard() {
        cardManager.removeCardFromInitialDeck(cardSelectPanel.GetComponent<CardSelectionManager>().cardSelected);
    }
    /// <summary>
    /// Shuffles the unupgraded cards by giving each a random key from 0 to 99, then upgrades the
    /// first count of them by their save ID in Item2. With five candidates and count 2, two cards
    /// are upgraded. With no candidates it returns before the sound plays.
    /// </summary>
    public void upgradeRandom(double count) {
        List<Tuple<Card, int>> upgradableCards = cardManager.getUnupgradedCardNamesFromDeck();
        if (upgradableCards.Count == 0) {
            return;
        }
        upgradableCards = upgradableCards.OrderBy(x => RandomManager.instance.gmRandom.Next(0, 100)).ToList();
        SoundEffectManager.instance.cardUpgraded();
        for (int i = 0; i < count && i < upgradableCards.Count; i++) {
            cardManager.upgradeCardBySaveID(upgradableCards[i].Item2);
        }
    }

    /// <summary>
    /// Applies one dice effect chosen by mode 1 to 6; any other value, including a fraction, does
    /// nothing. addDice ignores requests while the dice panel is full, so effects that add dice can
    /// add fewer than intended.
    /// </summary>
    public void diceGod(double mode) {
        switch (mode) {
            case 1:
                //Duplicate the highest die
                if (diceManager.dices.Count > 0) {
                    List<Dice> sortedDice = diceManager.dices.OrderByDescending(d => d.value).ToList();
                    diceManager.addDice(sortedDice[0].value);
                }
                break;
            case 2:
                //Reroll all dice at random
                if (diceManager.dices.Count > 0) {
                    int count = diceManager.dices.Count;
                    // This loop only ends because destroyDice takes the die out of
                    // diceManager.dices, and the same applies in mode 3.
                    while (diceManager.dices.Count > 0) {
                        diceManager.destroyDice(diceManager.dices[0], DiceManager.RandomEvent);
                    }
                    // Rerolling keeps the count: three dice in give three new random dice out.
                    for (int i = 0; i < count; i++) {
                        addRandomDice();
                    }
                }
                break;
            case 3:
                //Set all dice to 1
                if (diceManager.dices.Count > 0) {
                    while (diceManager.dices.Count > 0) {
                        diceManager.destroyDice(diceManager.dices[0], DiceManager.RandomEvent);
                    }
                }
                // Adds up to maxDice dice showing 1, even when the panel held fewer dice before.
                for (int i = 0; i < diceManager.maxDice; i++) {
                    addDice(1);
                }
                break;
            case 4:
                //Add two dice
                addRandomDice();
                addRandomDice();
                break;
            case 5:
                //The biggest die is split into two halves, the second biggest too if there is room.    8 -> 4 4
                if (diceManager.dices.Count > 0 && !diceManager.dicePanelFull()) {
                    List<Dice> sortedDice = diceManager.dices.OrderByDescending(d => d.value).ToList();
                    Dice bigDice = sortedDice[0];
                    Dice bigDice2 = null;
                    if (sortedDice.Count > 1) {
                        bigDice2 = sortedDice[1];
                    }
                    addDice(Mathf.Ceil(((float)bigDice.value) / 2));
                    addDice(Mathf.Ceil(((float)bigDice.value) / 2));
                    diceManager.destroyDice(bigDice,DiceManager.RandomEvent);
                    if (bigDice2 != null) {
                        // The second-biggest die is split only when at least three slots are free
                        // by maxDice minus the current count at this point.
                        if (diceManager.maxDice - diceManager.dices.Count >= 3) {
                            addDice(Mathf.Ceil(((float)bigDice2.value) / 2));
                            addDice(Mathf.Ceil(((float)bigDice2.value) / 2));
                            diceManager.destroyDice(bigDice2,DiceManager.RandomEvent);
                        }
                    }
                }
                break;
            case 6:
                //Lowest dice goes up by 3, to a max of 6
                if (diceManager.dices.Count > 0) {
                    // Raises the lowest die by replacing it. A 2 becomes 5, and a 4 becomes 7,
                    // which the clamp to 6 turns into 6.
                    List<Dice> sortedDice = diceManager.dices.OrderBy(d => d.value).ToList();
                    int value = Mathf.Clamp(sortedDice[0].value + 3, 0, 6);
                    diceManager.destroyDice(sortedDice[0], DiceManager.RandomEvent);
                    addDice(value);
                }
                break;
            default:
                break;
        }
    }
    public void acquireRandomCurse() {
        ReferenceManager.instance.playerManager.addBmAnimated(battleModManager.getHindrance(), animateResourcesAnchor.transform.position);
    }

    public void acquireRandomBoon() {
        ReferenceManager.instance.playerManager.addBmAnimated(battleModManager.getAdvantage(), animateResourcesAnchor.transform.position);
    }

    /// <summary>
    /// Picks a weighted entry from the dice modifiers and passes its internal name, the same form
    /// addBattleMod takes.
    /// </summary>
    public void acquireRandomDiceAdvantage() {
        ReferenceManager.instance.playerManager.addBmAnimated(battleModManager.diceMods.PickValue().GetComponent<BattleModifierBase>().details.internalName, animateResourcesAnchor.transform.position);
    }

    /// <summary>
    /// Creates a new card instance from the random status card's ID, adds it to the starting deck
    /// and shows it at the anchor. acquireRandomCurseCard follows the same path with a random curse
    /// card.
    /// </summary>
    public void acquireRandomStatus() {
        Card c = cardManager.createCardFromName(cardManager.getRandomStatusCard().getInternalID()).GetComponent<Card>();
        cardManager.addCardToInitalDeck(c);
        StartCoroutine(summonCardToAnchor(c));
    }

    public void acquireRandomCurseCard() {
        Card c = cardManager.createCardFromName(cardManager.getRandomCurseCard().getInternalID()).GetComponent<Card>();
        cardManager.addCardToInitalDeck(c);
        StartCoroutine(summonCardToAnchor(c));
    }

    /// <summary>
    /// Picks a random card from the deck that is not CURSE, MAGIC, STATUS or MALFUNCTION and stores
    /// it as the panel's cardSelected, so duplicateCard or removeCard can act on it next. It needs
    /// at least one such card in the deck, because it reads index 0 of the filtered list.
    /// </summary>
    public void selectRandomCardAndDisplay() {
        List<Card.CardType> cursedTypes = new List<Card.CardType>();
        cursedTypes.Add(Card.CardType.CURSE);
        cursedTypes.Add(Card.CardType.MAGIC);
        cursedTypes.Add(Card.CardType.STATUS);
        cursedTypes.Add(Card.CardType.MALFUNCTION);

        Card cardToShow = cardManager.deck.Where(c => !cursedTypes.Contains(c.getCardType())).ToList().OrderBy(x=> RandomManager.instance.gmRandom.Next(0, 100)).ToList()[0];
        cardSelectPanel.GetComponent<CardSelectionManager>().cardSelected = cardToShow;
        StartCoroutine(summonCardToAnchor(cardToShow));
    }

    /// <summary>
    /// The HideCard child covers the card for 0.25 s while the reveal animator starts, then the
    /// cover is lifted.
    /// </summary>
    IEnumerator summonCardToAnchor(Card card) {
        if (anchoredCard != null) {
            anchoredCard.gameObject.transform.Find("HideCard").gameObject.SetActive(true);
        }
        anchoredCard = card;
        card.disableInteractability();
        card.transform.position = cardAnchor.position;
        card.gameObject.transform.Find("HideCard").gameObject.SetActive(true);
        card.GetComponent<PreviewCard>().revealCard.SetActive(true);
        card.GetComponent<PreviewCard>().revealCard.GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(.25f);
        card.gameObject.transform.Find("HideCard").gameObject.SetActive(false);
    }

    public void showEncounter() {
        activeEncounter.GetComponent<RandomEncounterBase>().play();
    }

    public void showBackground() {
        randomEncounterDialogueBackground.SetActive(true);
    }

    /// <summary>
    /// Runs as a coroutine so the closing animations can play before the scene changes.
    /// </summary>
    public void leaveSystem() {
        StartCoroutine(leaveSystemSeq());
    }

    /// <summary>
    /// Toggles the portrait off and on at 0.1 s steps and ends hidden, after 0.4 s.
    /// </summary>
    private IEnumerator blinkOutDialoguePortrait() {
        dialoguePortrait.SetActive(false);
        yield return new WaitForSeconds(.1f);
        dialoguePortrait.SetActive(true);
        yield return new WaitForSeconds(.1f);
        dialoguePortrait.SetActive(false);
        yield return new WaitForSeconds(.1f);
        dialoguePortrait.SetActive(true);
        yield return new WaitForSeconds(.1f);
        dialoguePortrait.SetActive(false);
    }

    /// <summary>
    /// Same blink pattern as the portrait, offset by 0.1 s, and ends hidden after 0.5 s.
    /// </summary>
    private IEnumerator blinkOutDicePanelBackground() {
        yield return new WaitForSeconds(.1f);
        diceBackground.SetActive(false);

        yield return new WaitForSeconds(.1f);
        diceBackground.SetActive(true);

        yield return new WaitForSeconds(.1f);
        diceBackground.SetActive(false);

        yield return new WaitForSeconds(.1f);
        diceBackground.SetActive(true);

        yield return new WaitForSeconds(.1f);
        diceBackground.SetActive(false);
    }

    /// <summary>
    /// Starts every closing effect at once and waits 1 s, longer than the 0.5 s blinks and the 0.5
    /// s keyword tween, before loading the next scene.
    /// </summary>
    private IEnumerator leaveSystemSeq() {
        // Clearing the trigger before setting it means close is set fresh for this exit.
        dialogueBackground.ResetTrigger("close");
        dialogueBackground.SetTrigger("close");
        dicePanel.gameObject.SetActive(false);
        StartCoroutine(blinkOutDialoguePortrait());
        StartCoroutine(blinkOutDicePanelBackground());
        keywordsPanel.GetComponent<RectTransform>().DOAnchorPosY(-2.261f, .5f).SetEase(Ease.InBack);
        yield return new WaitForSeconds(1f);
        SoundEffectManager.instance.transitionWormholeSpaceAmbienceStop();

        // A pre-random-encounter sector continues to the scene mapped from its map point type;
        // otherwise the player returns to the wormhole choices.
        if (sectorData.preRandomEncounter) {
            navigationManager.loadEncounter(WarmholeManager.pointsMapping[sectorData.mapPointType].scene, true);
        } else {
            navigationManager.loadEncounter(NavigationManager.SceneEnums.WormholeChoices, true);
        }
    }

    /// <summary>
    /// Both arguments are truncated by the int casts, so 2.9 selects option 2.
    /// </summary>
    public void setDiceValue(double choicePos, double val) {
        options[(int)choicePos].setChoiceDice((int)val);
    }

    /// <summary>
    /// Returns whether the check for option choicePos succeeds, using a roll from 0 to 99 where 100
    /// - roll runs from 1 to 100. Without a slotted die it succeeds 25% of the time (50% with Lucky
    /// Cat). Below the requirement it succeeds 50% (75%). At or above the requirement it always
    /// succeeds, or 85% with the max-85 modifier. A requirement of 0 always passes and plays no
    /// sound.
    /// </summary>
    public bool evaluateDice(double choicePos) {
        if (forceFailRoll) {
            return false;
        }
        if (forceWinRoll) {
            return true;
        }
        ChoiceComponent option = options[(int)choicePos];
        if (option.requiredDiceVal == 0) {
            return true;
        }
        BattleModManager bmm = ReferenceManager.instance.battleModManager;
        // A missing battle mod manager counts as both modifiers being off.
        bool maxEightyFive = bmm != null && bmm.MaxEightyFivePercentEnabled();
        bool luckyCat = bmm != null && bmm.LuckyCatEnabled();
        int luckyCatFailure = luckyCat ? 50 : 25;
        int luckyCatCheck = luckyCat ? 75 : 50;
        int diceRoll = RandomManager.instance.gmRandom.Next(0, 100);
        if (option.getSlottedDiceVal() == 0) {
            // Example without Lucky Cat: a roll of 80 gives 20, which is at most 25, so it
            // succeeds. Only rolls from 75 to 99 pass, which is 25 of 100.
            if ((100 - diceRoll) <= luckyCatFailure) {
                SoundEffectManager.instance.diceRollSuccess();
                return true;
            } else {
                SoundEffectManager.instance.diceRollFailure();
                return false;
            }
        } else if (option.getSlottedDiceVal() < option.requiredDiceVal && (100 - diceRoll) <= luckyCatCheck) {
            SoundEffectManager.instance.diceRollSuccess();
            return true;
        } else if (option.getSlottedDiceVal() >= option.requiredDiceVal) {
            if (maxEightyFive) {
                if ((100 - diceRoll) <= 85) {
                    SoundEffectManager.instance.diceRollSuccess();
                    return true;
                } else {
                    SoundEffectManager.instance.diceRollFailure();
                    return false;
                }
            } else {
                SoundEffectManager.instance.diceRollSuccess();
                return true;
            }
        }
        SoundEffectManager.instance.diceRollFailure();
        return false;
    }

    public bool canPay(double val) {
        return playerManager.canPay((int)val);
    }

    public double getCredit() {
        return playerManager.getCredit();
    }

    /// <summary>
    /// The sign picks the animation. Below zero, the amount goes to removeCreditAnimated with its
    /// sign unchanged and animates from the credit icon to the anchor; zero or more goes to
    /// addCredit_animated. The cast truncates, so -2.7 becomes -2.
    /// </summary>
    public void addCredit(double val) {
        if (val < 0) {
            playerManager.removeCreditAnimated((int)val, ReferenceManager.instance.creditIconPosition.transform.position, animateResourcesAnchor.transform.position);
        } else {
            playerManager.addCredit_animated((int)val, animateResourcesAnchor.transform.position);
        }
    }

    public void addMaxArmorAllShips(double val) {
        shipManager.addMaxArmorAllShips((int)val);
    }

    public void addMaxShieldAllShips(double val) {
        shipManager.addMaxShieldAllShips((int)val);
    }

    /// <summary>
    /// Each ship loses the given percentage of its current armor, rounded up, so 25% of 10 deals 3.
    /// The impulse fires once for the whole volley.
    /// </summary>
    public void addDamageToAllShips(double damagePercentage) {
        source.GenerateImpulse();
        for (int i = 0; i < shipManager.shipData.Count; i++) {
            int damage = Mathf.CeilToInt(((float)damagePercentage / 100f) * shipManager.getShipDataCurrentArmor(i));
            shipManager.addDamageToShip(i, damage);
        }
    }

    public void repairAllShips(double repairPercentage) {
        shipManager.repairAllShipsByPercentage(repairPercentage);
    }

    /// <summary>
    /// Only the sign of val is used and the amount is not passed on. Below zero a reality anchor is
    /// gained; zero or more loses one.
    /// </summary>
    public void removeShard(double val) {
        if (val < 0) {
            playerManager.addRealityAnchorAnimated(animateResourcesAnchor.transform.position);
        } else {
            playerManager.removeRealityAnchorAnimated(ReferenceManager.instance.realityAnchorGainPosition.transform.position, animateResourcesAnchor.transform.position);
        }
    }

    /// <summary>
    /// Waits 1 s before granting the modifier, so its animation follows other on-screen effects
    /// rather than overlapping them.
    /// </summary>
    public void addBattleModDelay(string s) {
        StartCoroutine(addBattleModRoutine(s));
    }
    private IEnumerator addBattleModRoutine(string s) {
        yield return new WaitForSeconds(1f);
        ReferenceManager.instance.playerManager.addBmAnimated(s, animateResourcesAnchor.transform.position);
    }

    public void addBattleMod(string s) {
        ReferenceManager.instance.playerManager.addBmAnimated(s, animateResourcesAnchor.transform.position);
    }

    public void removeCards() {
        cardRemovalPanel.SetActive(true);
    }

    /// <summary>
    /// Next(1, 7) excludes its upper bound, so faces 1 to 6 come out evenly.
    /// </summary>
    public void addRandomDice() {
        addDice(RandomManager.instance.gmRandom.Next(1, 7));
    }

    /// <summary>
    /// Returns without effect when the panel is full. The new die spawns at a random spot within
    /// 0.5 units of the anchor, and joins the panel only when diceGainSeq ends.
    /// </summary>
    public void addDice(double val) {
        if (diceManager.dicePanelFull()) {
            return;
        }
        int value = (int)val;
        SoundEffectManager.instance.diceRoll();
        Dice d = diceManager.createDice(value);
        d.gameObject.transform.position = animateResourcesAnchor.transform.position + (Vector3)UnityEngine.Random.insideUnitCircle * .5f;
        StartCoroutine(diceGainSeq(d));
    }

    /// <summary>
    /// Flickers random faces for about 0.6 s, then shows the real face at index value - 1, so value
    /// must be at least 1. Random.Range with int bounds excludes 5, so the flicker uses faces 0 to
    /// 4 only. Fullness is checked again at the end because other dice may have filled the panel
    /// meanwhile.
    /// </summary>
    private IEnumerator diceGainSeq(Dice dice) {
        dice.gameObject.transform.localScale = new Vector3(.01f, .01f, .01f);
        dice.gameObject.transform.DOPunchScale(new Vector3(.02f, .02f, .02f), .25f, 2, 1f);
        dice.image.sprite = dice.diceSprites[UnityEngine.Random.Range(0, 5)];
        yield return new WaitForSeconds(.05f);
        dice.image.sprite = dice.diceSprites[UnityEngine.Random.Range(0, 5)];
        yield return new WaitForSeconds(.05f);
        dice.image.sprite = dice.diceSprites[UnityEngine.Random.Range(0, 5)];
        yield return new WaitForSeconds(.05f);
        dice.image.sprite = dice.diceSprites[UnityEngine.Random.Range(0, 5)];
        yield return new WaitForSeconds(.1f);
        dice.image.sprite = dice.diceSprites[UnityEngine.Random.Range(0, 5)];
        yield return new WaitForSeconds(.15f);
        dice.image.sprite = dice.diceSprites[dice.value - 1];
        yield return new WaitForSeconds(.2f);
        if (diceManager.dicePanelFull()) {
            dice.animateDestroy();
        } else {
            diceManager.addDice(dice);
        }
    }

    /// <summary>
    /// Next(0, 2) yields 0 or 1, so the card store and the ship store are equally likely.
    /// </summary>
    public void teleportToRandomFacility() {
        int value = RandomManager.instance.gmRandom.Next(0, 2);
        if (value == 0) {
            navigationManager.loadEncounter(NavigationManager.SceneEnums.CardStore, true);
        } else if (value == 1) {
            navigationManager.loadEncounter(NavigationManager.SceneEnums.ShipStore, true);
        }
    }

    /// <summary>
    /// Picks a counter-horror artifact when a roll from 0 to 64 of 100 comes up (65%) or the deck
    /// has no factions; otherwise it uses a random faction from a copy of the deck's factions. The
    /// details get their internal name filled in, and the panel is activated before
    /// populateArtifact runs.
    /// </summary>
    public void rewardArtifact() {
        GameObject newObject;
        List<Card.CardFaction> faction = new List<Card.CardFaction>(cardManager.deckFactions);

        if (RandomManager.instance.artifactsRandom.Next(0, 100) < 65 || faction.Count == 0) {
            newObject = shipManager.getRewardArtifact(Card.CardFaction.COUNTER_HORROR);
        } else {
            newObject = shipManager.getRewardArtifact(faction[RandomManager.instance.artifactsRandom.Next(faction.Count)]);
        }

        newObject.GetComponent<ArtifactBase>().artifactDetails.internalName = newObject.GetComponent<ArtifactBase>().getInternalID();

        ShipManager.ArtifactDetails ad = newObject.GetComponent<ArtifactBase>().artifactDetails;
        ad.internalName = newObject.GetComponent<ArtifactBase>().getInternalID();
        artifactPanel.GetComponent<ArtifactScreen>().artifactDetails = ad;
        artifactPanel.GetComponent<ArtifactScreen>().onPanelUp += onArtifactPanelUp;
        artifactPanel.SetActive(true);
        artifactPanel.GetComponent<ArtifactScreen>().populateArtifact();

    }
    public void sellCards() {
        cardStorePanel.SetActive(true);
    }

    public void researchCards() {
        researchPanel.SetActive(true);
    }


    /// <summary>
    /// Offers a single random ritual card. The loop runs once, and the do-while rerolls any card
    /// already in the list.
    /// </summary>
    public void rewardRitual() {
        List<GameObject> newCards = new List<GameObject>();
        for (int i = 0; i < 1; i++) {
            Card card;
            do {
                card = cardManager.getRandomRitualCard(true).GetComponent<Card>();
            } while (newCards.Contains(card.gameObject));
            newCards.Add(card.gameObject);
        }
        ritualRewardPanel.SetActive(true);
        ritualRewardPanel.GetComponent<CardScreen>().createNewCards(newCards);
    }

    /// <summary>
    /// Rolls three distinct rewardable cards. Rarity 1 draws from RARE, with an epic chance by act;
    /// rarity 2 marks the cards upgraded; other values use the default draw. A rejected card (not
    /// rewardable or already offered) is retried by undoing i, so the panel always receives three
    /// cards.
    /// </summary>
    public void rewardCard(double rarity) {
        List<GameObject> newCards = new List<GameObject>();
        Card card;

        bool guarenteedRare = rarity == 1; 
        //1 == Rare


        List<Card.CardFaction> available = cardManager.getRewardableCardFactions(null);
        List<Card.CardFaction> rolledFactionList = new List<Card.CardFaction>();

        bool upgradeEpic = false;
        for (int i = 0; i < 3; i++) {
            // This is the same list object as available, so Remove takes the faction out for every
            // later roll. That happens once the first two accepted cards share a faction.
            List<Card.CardFaction> rolledFaction = available;
            if (rolledFactionList.Count > 1) {
                if (rolledFactionList[0] == rolledFactionList[1]) {
                    rolledFaction.Remove(rolledFactionList[0]);
                }
            }
            if (guarenteedRare) {
                bool epicRoll = false;
                // At most one epic per reward. Next(0, 100) <= 6 hits 7 values (7%) in acts 1 and
                // 2, then 13% in act 3 and 21% in act 4; later acts never roll epic.
                if (!upgradeEpic) {
                    if (playerManager.actNum <= 2) {
                        epicRoll = RandomManager.instance.cardsRandom.Next(0, 100) <= 6;
                    }
                    else if (playerManager.actNum == 3) {
                        epicRoll = RandomManager.instance.cardsRandom.Next(0, 100) <= 12;
                    }
                    else if (playerManager.actNum == 4) {
                        epicRoll = RandomManager.instance.cardsRandom.Next(0, 100) <= 20;
                    }
                }

                if (epicRoll) {
                    card = cardManager.getRandomCard(rolledFaction, Card.CardRarity.EPIC, null).GetComponent<Card>();
                    upgradeEpic = true;
                }
                else {
                    card = cardManager.getRandomCard(rolledFaction, Card.CardRarity.RARE, null).GetComponent<Card>();
                }

                
            } else {
                card = cardManager.getRandomCard(rolledFaction).GetComponent<Card>();
            }

            if(rarity == 2) {
                card.upgraded = true;
            }

            if (!card.notRewardable && !newCards.Contains(card.gameObject)) {
                rolledFactionList.Add(card.GetCardFaction());
                // Normal rewards update the card manager's rarity counters: an epic resets both, a
                // rare resets commons and adds to rares, and a common adds to commons.
                // Guaranteed-rare rewards leave the counters alone.
                if (!guarenteedRare) {
                    if (card.getCardRarity() == Card.CardRarity.EPIC) {
                        cardManager.rareCardsRolled = 0;
                        cardManager.commonCardsRolled = 0;
                    }
                    else if (card.getCardRarity() == Card.CardRarity.RARE) {
                        cardManager.commonCardsRolled = 0;
                        cardManager.rareCardsRolled++;
                    }
                    else {
                        cardManager.commonCardsRolled++;
                    }
                }
                



                newCards.Add(card.gameObject);
            } else {
                i--;
            }
        }

        cardRewardPanel.SetActive(true);
        cardRewardPanel.GetComponent<CardScreen>().createNewCards(newCards);
    }

    public void onArtifactPanelUp(object sender, System.EventArgs e) {
    }

    private void OnEnable() {
    }

    /// <summary>
    /// encounterdEvents refers to the loaded list itself, not a copy.
    /// </summary>
    public void LoadData(GameData data) {
        sectorData = data.sectorData;

        encounterdEvents = data.randomEncountersEncountered;
    }

    /// <summary>
    /// Appends on every call, so saving twice records the same name twice.
    /// </summary>
    public void SaveData(GameData data) {
        data.randomEncountersEncountered.Add(randomEncounterSelectedName);
    }

    public int LoadPriority() {
        return 0;
    }
}
